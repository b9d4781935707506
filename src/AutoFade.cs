using UnityEngine;
using System.Collections;

/// <summary>
/// Scene change behind a full-screen colour: fades out, loads the scene, fades back in. It lives on
/// its own object that survives the load and removes itself afterwards.
/// </summary>
public class AutoFade : MonoBehaviour {
	private static AutoFade instance;

	private Color color;
	private float alpha;
	private Texture2D texture;

	/// <summary>
	/// Ignored while another fade is running, so the scene is loaded once.
	/// </summary>
	public static void LoadLevel(string levelName, float fadeOutTime, float fadeInTime, Color color)
	{
		if (instance != null) {
			return;
		}
		GameObject go = new GameObject("[AutoFade]");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<AutoFade>();
		instance.color = color;
		instance.StartCoroutine(instance.Fade(levelName, fadeOutTime, fadeInTime));
	}

	IEnumerator Fade(string levelName, float fadeOutTime, float fadeInTime)
	{
		float time = 0;
		while (time < fadeOutTime) {
			alpha = time / fadeOutTime;
			yield return null;
			time += Time.deltaTime;
		}
		alpha = 1;
		Application.LoadLevel(levelName);
		// the scene is loaded at the end of this frame
		yield return null;
		time = 0;
		while (time < fadeInTime) {
			alpha = 1 - time / fadeInTime;
			yield return null;
			time += Time.deltaTime;
		}
		instance = null;
		Destroy(gameObject);
	}

	void OnGUI()
	{
		if (texture == null) {
			texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, Color.white);
			texture.Apply();
		}
		GUI.depth = -1000;
		GUI.color = new Color(color.r, color.g, color.b, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
	}
}
