/*
 * Holds the server IP, server port, game id and in-app publish key. Instance loads the asset named
 * by settingsAssetName from Resources on first access and caches it. When no such asset is found,
 * it creates an in-memory instance with an empty IP, port 0 and id 0, and RenbeDorMain.Init
 * reports those as unset.
 */
using UnityEngine;

public class RenbeDorSettings : ScriptableObject
{
	private const string settingsAssetName = "RenbeDorSettings";
	private const string settingsPath = "RenbeDor/Resources";
	private const string settingsAssetExtension = ".asset";
	
	private static RenbeDorSettings instance;
	
	[SerializeField] private int serverPort;
	public static string InappPublishKey
	{
		get
		{
			return Instance.inapp_publish_key;
		} 
	}
	
	public static int ServerPort
	{
		get
		{
			return Instance.serverPort;
		} 
	}
	
	public static string ServerIP
	{
		get
		{
			return Instance.serverIp;
		} 
	}

	[SerializeField] private int gameId;

	public static int GameId
	{
		get
		{
			return Instance.gameId;
		} 
	}

	/// <summary>
	/// The empty-string default is what RenbeDorMain.Init compares against to detect a missing IP.
	/// </summary>
	[SerializeField] private string serverIp = string.Empty;

	[SerializeField] private string inapp_publish_key = string.Empty;

	public static RenbeDorSettings Instance
	{
		get
		{
			if (instance == null)
			{
				// The as cast yields null when the asset has another type, which falls through to
				// CreateInstance.
				instance = Resources.Load(settingsAssetName) as RenbeDorSettings;

				if (instance == null)
				{
					// If not found, autocreate the asset object.
					instance = CreateInstance<RenbeDorSettings>();
				}
			}
			return instance;
		}
	}

    private static void DirtyEditor()
    {
    }
}
