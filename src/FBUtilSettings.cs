/*
 * Holds Facebook settings: three permission flags, the friend-selector title, message and maximum,
 * and the link, name, caption and picture for a feed post. Instance loads the asset named by
 * FBUtilSettingsAssetName from Resources on first access and caches it. When no such asset is
 * found, it creates an in-memory instance that carries the defaults written below. Every static
 * property reads through Instance, so the first read of any of them triggers the load.
 */
using UnityEngine;

public class FBUtilSettings : ScriptableObject {
	
	private const string FBUtilSettingsAssetName = "FBUtilsSettings";
	private const string FBUtilSettingsPath = "RenbeDor/Facebook/Resources";
	private const string FBUtilSettingsAssetExtension = ".asset";
	
	private static FBUtilSettings instance;

	[SerializeField] private bool enablePublishActions = true;
	[SerializeField] private bool enableUserFriends = true;
	[SerializeField] private bool enableReadFriendList = true;
	/// <summary>
	/// These defaults are the values used when no settings asset exists.
	/// </summary>
	[SerializeField] private string friendSelectorTitle = "You have to write your invite title here";
    [SerializeField] private string friendSelectorMessage = "You have to write your invite message here";
	[SerializeField] private string friendSelectorMax = "Clear this text or You have to write max friend you want to invite here";

	/// <summary>
	/// The feed fields are public as well as exposed through the static getters, so code can change
	/// them at runtime on the cached instance.
	/// </summary>
	[SerializeField] public string feedLink = "Clear this text or You have to Fill URL of link attach to this feed here";
	[SerializeField] public string feedLinkName = "Clear this text or You have to write here";
	[SerializeField] public string feedLinkCaption = "Clear this text or You have to write here";
	[SerializeField] public string feedPicture = "Clear this text or You have to Fill URL of picture attach to this feed here";

	public static FBUtilSettings Instance {
		get {
			if (instance == null) {
				// The as cast yields null when the asset found has another type, which leads to
				// the fallback below.
				instance = Resources.Load(FBUtilSettingsAssetName) as FBUtilSettings;

				if (instance == null) {
					// If not found, autocreate the asset object.
					instance = CreateInstance<FBUtilSettings>();

				}
			}
			// An instance made by CreateInstance is not saved as an asset, so it lasts only while
			// the cache holds it.
			return instance;
		}
	}

	public static string FriendSelectorTitle
	{
		get
		{
			return Instance.friendSelectorTitle;
		}
	}

	public static string FriendSelectorMessage
	{
		get
		{
			return Instance.friendSelectorMessage;
		}
	}

	public static string FriendSelectorMax
	{
		get
		{
			return Instance.friendSelectorMax;
		}
	}

	public static string FeedLink
	{
		get
		{
			return Instance.feedLink;
		}
	}

	public static string FeedLinkName
	{
		get
		{
			return Instance.feedLinkName;
		}
	}

	public static string FeedLinkCaption
	{
		get
		{
			return Instance.feedLinkCaption;
		}
	}

	public static string FeedPicture
	{
		get
		{
			return Instance.feedPicture;
		}
	}

	public static bool EnablePublishActions {
		get {
			return Instance.enablePublishActions;
		}
	}
	
	public static bool EnableUserFriends {
		get {
			return Instance.enableUserFriends;
		}
	}
	
	public static bool EnableReadFriendList {
		get {
			return Instance.enableReadFriendList;
		}
	}
}
