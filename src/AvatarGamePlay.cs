/*
 * Shows a downloaded profile picture on a 2D sprite for either the local player or the enemy,
 * chosen by IsEnemy. Start reads the matching id from BattleUtils, builds a 70 by 70 picture URL
 * and hides avatarDefault. Update then starts DownloadImage once, and DownloadImage waits for the
 * request, puts the texture into the sprite and rebuilds it.
 */
using UnityEngine;
using System.Collections;

public class AvatarGamePlay : MonoBehaviour {

	private bool haveData = false;
	private Transform trans;
	private string avatarUrl;
	private bool avatarDownloaded = false;
	private tk2dSpriteFromTexture avatar;
	private tk2dSprite avatarSprite;
	public GameObject avatarDefault;
	public bool IsEnemy;

	// Use this for initialization
	void Start () 
	{
		avatar = GetComponent<tk2dSpriteFromTexture>();
		if(!IsEnemy)
		{
			if(!string.IsNullOrEmpty(BattleUtils.userInfo.fbId))
			{
				avatarUrl = "https://graph.facebook.com/" + BattleUtils.userInfo.fbId+"/picture?width=70&height=70";
				haveData = true;
				avatarDefault.SetActive(false);
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(BattleUtils.enemyInfo.fbId))
			{
				avatarUrl = "https://graph.facebook.com/" + BattleUtils.enemyInfo.fbId + "/picture?width=70&height=70";
				haveData = true;
				avatarDefault.SetActive(false);
			}
		}
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With an empty id, haveData stays false, so no request is made and the default avatar
		// stays visible. Setting avatarDownloaded first stops the coroutine from starting again on
		// the next frame.
		if(!avatarDownloaded && haveData)
		{
			avatarDownloaded = true;
			Debug.Log(avatarUrl);
			StartCoroutine(DownloadImage(avatarUrl));
		}
	}

	public IEnumerator DownloadImage(string url)
	{
		WWW www = new WWW(url);
		while (!www.isDone) yield return null;

		try{
			Texture2D texture = www.texture;
			Shader shader = Shader.Find("Unlit/Transparent Colored");
			if (shader != null && texture != null)
			{
				avatar.texture = texture;
				avatarSprite = GetComponent<tk2dSprite>();
				avatarSprite.SortingOrder = 40;
				avatarSprite.renderer.sortingLayerName = "PriraRio-HUD";
				avatar.ForceBuild();
                avatarSprite.Build();
			}
		}catch{}
		www.Dispose();
	}
}
