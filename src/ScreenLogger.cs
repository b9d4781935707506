using UnityEngine;

/// <summary>
/// Debug log of the Tapjoy calls (TapjoyManager).
/// </summary>
public class ScreenLogger
{
	public static void LogMessage(string message)
	{
		Debug.Log(message);
	}
}
