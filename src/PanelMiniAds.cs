using UnityEngine;

/// <summary>
/// Small banner ad sent by the server (SCMiniAds): the picture at the given place; tapping it
/// opens the download link. A new ShowAds replaces the banner; RenbeDorMain.HideMiniAds removes it.
/// </summary>
public class PanelMiniAds : PanelBase
{
	private string urlDownload;

	public void ShowAds(int x, int y, int width, int height, string url_image, string url_download)
	{
		urlDownload = url_download;

		if (root != null)
		{
			Destroy(root);
		}

		CreateRoot("PanelMiniAds");
		UITexture image = AddImage("MiniAdsImage", url_image, width, height);
		image.transform.localPosition = new Vector3(x, y, 0);
		MakeButton(image.gameObject, OnAdsClick);
	}

	void OnAdsClick()
	{
		Application.OpenURL(urlDownload);
	}
}
