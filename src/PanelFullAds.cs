using UnityEngine;

/// <summary>
/// Full-screen ad asked for by the server (SCTask): the picture, a download button that opens
/// the link, and a close button.
/// </summary>
public class PanelFullAds : PanelBase
{
	private string urlDownload;

	public void SetParams(string url_image, string url_download)
	{
		urlDownload = url_download;

		CreateRoot("PanelFullAds");
		AddImage("FullAdsImage", url_image, Screen.width, Screen.height);
		AddButton("FullAdsDownload", "Download", OnDownloadClick);
		AddButton("FullAdsClose", "Close", DestroySelf);
	}

	void OnDownloadClick()
	{
		Application.OpenURL(urlDownload);
		DestroySelf();
	}
}
