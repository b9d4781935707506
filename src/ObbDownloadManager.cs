using UnityEngine;

/// <summary>
/// C# side of the Android OBB download plug-in (com.obb.main.ObbDownloadUtil), which DownloadObb
/// polls and which reports back to it: init hands the plug-in the activity, FetchOBBFromServer
/// has it download the main expansion file from the game's own server into the expansion folder.
/// </summary>
public class ObbDownloadManager
{
	private const string PLUGIN_CLASS = "com.obb.main.ObbDownloadUtil";

	public static void init()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			using (AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS))
			{
				plugin.CallStatic("init", activity);
			}
		}
	}

	public static void FetchOBBFromServer(string url)
	{
		// The file keeps its name (main.<version>.<package>.obb), where the downloader looks for it.
		string fileName = url.Substring(url.LastIndexOf('/') + 1);
		string savePath = GooglePlayDownloader.GetExpansionFilePath() + "/" + fileName;

		using (AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS))
		{
			plugin.CallStatic("fetchOBBFromServer", url, savePath);
		}
	}
}
