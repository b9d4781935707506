using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// BFNetworkUtils under the name the game's screens use, with the connection check they need.
/// </summary>
public class NetworkUtils : BFNetworkUtils
{
    /// <summary>
    /// Coroutine: reports, after one frame, whether the game is connected to its server, the
    /// only network the game's online screens use.
    /// </summary>
    public static IEnumerator CheckInternetConnection(Action<bool> onResult)
    {
        yield return null;

        onResult(RenbeDor.ConnectionManager.Instance.isOnline);
    }
}
