// Stand-in for the Facebook Unity SDK (FB, FBResult, FacebookDelegate, Facebook.HttpMethod/InitDelegate/HideUnityDelegate): no sign-in here.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, DELETE }
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	readonly string text;
	readonly string error;

	internal FBResult(string text, string error)
	{
		this.text = text;
		this.error = error;
	}

	public string Error { get { return error; } }
	public string Text { get { return text; } }
	public Texture2D Texture { get { return null; } }
}

/// <summary>
/// Facebook is not rebuilt: Init succeeds, Login answers as cancelled (the user stays logged out),
/// and API, AppRequest and Feed answer as failed. Answers come in the next frame; a failed
/// answer still carries a JSON object as its text.
/// </summary>
public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
			PluginRunner.Later(() => onInitComplete());
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Answer(callback, "{\"is_logged_in\":false,\"cancelled\":true}", "Login cancelled");
	}

	public static void Logout()
	{
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Failed(callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Failed(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Failed(callback);
	}

	static void Failed(FacebookDelegate callback)
	{
		Answer(callback, "{\"error\":\"Facebook is not available\"}", "Facebook is not available");
	}

	static void Answer(FacebookDelegate callback, string text, string error)
	{
		if (callback != null)
			PluginRunner.Later(() => callback(new FBResult(text, error)));
	}
}
