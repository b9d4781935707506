// Stand-in for the Android OBB download plug-in (the Java class com.obb.main.ObbDownloadUtil, reached through the Android bridge): this machine has no network, so a fetch is answered with the plug-in's "Network not connected" error; its other calls do nothing.
using UnityEngine;

namespace com.obb.main
{
	public static class ObbDownloadUtil
	{
		/// <summary>The object whose DownloadObb gets the plug-in's answers as Unity messages.</summary>
		const string RECEIVER = "DownloadObb";

		public static void fetchOBBFromServer(string url, string savePath)
		{
			PluginRunner.Later(() => {
				GameObject receiver = GameObject.Find(RECEIVER);
				if (receiver != null)
					receiver.SendMessage("onDownloadError", "Network not connected");
			});
		}
	}
}
