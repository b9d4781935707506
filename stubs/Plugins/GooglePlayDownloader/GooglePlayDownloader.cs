// Stand-in for the Google Play OBB downloader plug-in (GooglePlayDownloader): looks for an expansion file in a folder under persistentDataPath.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	/// <summary>The folder where expansion files would be: persistentDataPath/obb.</summary>
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>The first main.*.obb file in that folder, or null when there is none.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath))
			return null;
		string[] found = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return found.Length > 0 ? found[0] : null;
	}
}
