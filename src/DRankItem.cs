/*
 * Shows one leaderboard row: SetData fills the labels and builds the avatar URL, Update then
 * starts the avatar download, and the coroutine puts the picture on the texture. avatarDownloaded
 * is a one-shot gate for that start. OnDisable reopens the gate while no picture has been assigned
 * yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRankItem : DGridItem {

	public UILabel userIndex;
	public UILabel userName;
	public UILabel userCoin;
	public UILabel userLevel;
	public UILabel userGem;
    public UITexture UserAvatar;

	private string avatarUrl;
	private bool avatarDownloaded = false;
	private bool haveData = false;
    private bool downLoadFinish = false;
	/// <summary>
	/// The number shown is the index passed in, not the item's grid index.
	/// </summary>
	public void SetData(PlayerRankItem item, int index)
	{
        userIndex.text = index.ToString();
        userCoin.text = item.balance.ToString();
        userName.text = item.fbName;
        userLevel.text = item.level.ToString();
        userGem.text = item.gem.ToString();
        // Built from the player's id; the download waits for Update to see haveData.
        avatarUrl = "https://graph.facebook.com/" + item.fbId +  "/picture?type=large";
        
        haveData = true;
	}

    void Update()
	{
        if (!avatarDownloaded && haveData)
		{
			// Closed before the coroutine starts, so later frames do not start a second download.
			avatarDownloaded = true;
			StartCoroutine(DownloadImage(UserAvatar, avatarUrl));
		}
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Once a picture has been assigned, downLoadFinish keeps the gate closed for good.
        if (!downLoadFinish)
        {
            avatarDownloaded = false;
        }
    }
	public IEnumerator DownloadImage(UITexture attachTexture, string url)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			yield return null;		
		}

		// A texture already assigned is never overwritten; a failed request or failures inside the
		// try leave the avatar empty, and the download starts again when the row is shown again.
		if (attachTexture.mainTexture == null && string.IsNullOrEmpty(www.error))
		{
			try{
                Texture2D texture = www.texture;
                // The texture is assigned only when this shader is found; the shader itself is not
                // applied.
                Shader shader = Shader.Find("Unlit/Transparent Colored");
                if (shader != null && texture != null)
                {
					attachTexture.mainTexture = texture;
                    downLoadFinish = true;
                }
			}
			catch{
				
			}
		}
		// Reached on success and on failure, so the request is disposed either way.
		www.Dispose();
	}
}
