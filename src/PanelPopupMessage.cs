using UnityEngine;

/// <summary>
/// Server message (SCPopupMessage): title and text, a download button when a link is given, and
/// a close button.
/// </summary>
public class PanelPopupMessage : PanelBase
{
	private string urlDownload;

	public void SetParams(string title, string message, string url_download)
	{
		urlDownload = url_download;

		CreateRoot("PanelPopupMessage");
		AddLabel("PopupMessageTitle", title);
		AddLabel("PopupMessageText", message);

		if (!string.IsNullOrEmpty(url_download))
		{
			AddButton("PopupMessageDownload", "Download", OnDownloadClick);
		}

		AddButton("PopupMessageClose", "Close", DestroySelf);
	}

	void OnDownloadClick()
	{
		Application.OpenURL(urlDownload);
		DestroySelf();
	}
}
