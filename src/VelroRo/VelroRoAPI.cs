/*
 * Wraps static methods of two Android Java classes through Unity's AndroidJavaClass bridge, and
 * adds a persistent MonoBehaviour. Most methods pass their arguments straight through to a Java
 * static method. getApplicationName also passes the current Unity activity, which CurrentActivity
 * reads from UnityPlayer.currentActivity. VelroRoPlugin creates its own GameObject in its static
 * constructor and keeps it alive across scene loads.
 */
using UnityEngine;

namespace VelroRo
{
	public class VelroRoAPI
	{
		/// <summary>
		/// Both Java classes are looked up when VelroRoAPI is first used, and every method shares
		/// them.
		/// </summary>
		public static AndroidJavaClass VELRORO_API_JAVA_CLASS = new AndroidJavaClass("vn.com.velroro.android.plugin.VelroRoAPI");
		public static AndroidJavaClass DOWNLOADER_JAVA_CLASS = new AndroidJavaClass("vn.com.velroro.android.utils.Downloader");

		public static bool isDebugLog()
		{
			return VELRORO_API_JAVA_CLASS.CallStatic<bool>("isDebugLog");
		}

		public static void enableDebugLogging(bool enabled)
		{
			VELRORO_API_JAVA_CLASS.CallStatic("enableDebugLogging", enabled);
		}

		public static void enableDebugLogging(bool enabled, string tag)
		{
			VELRORO_API_JAVA_CLASS.CallStatic("enableDebugLogging", enabled, tag);
		}

		public static void openApk(string path)
		{
			DOWNLOADER_JAVA_CLASS.CallStatic ("openApk", path);
		}

		public static int getVersionCode() 
		{
			return VELRORO_API_JAVA_CLASS.CallStatic<int>("getVersionCode");
		}

		public static bool isGooglePlayServicesAvailable() 
		{
			return VELRORO_API_JAVA_CLASS.CallStatic<bool>("isGooglePlayServicesAvailable", true ,true);
		}
	
		public static string getApplicationName()
		{
			return VELRORO_API_JAVA_CLASS.CallStatic<string>("getApplicationName", CurrentActivity());
		}

		/// <summary>
		/// Returns 1 when the reported language string starts with "vi", and 0 otherwise, including
		/// when it is null.
		/// </summary>
		public static int getLanguage()
		{
			string lang = VELRORO_API_JAVA_CLASS.CallStatic<string>("getLanguage");
			if (lang != null && lang.StartsWith("vi"))
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Comes from Unity's SystemInfo rather than from the Java plugin.
		/// </summary>
		public static string getDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}


		public static void compose(string phoneNo ,string text)
		{
			Debug.Log ("send sms: " + text  + " | to: " + phoneNo);
			VELRORO_API_JAVA_CLASS.CallStatic("composeMessage", phoneNo ,text );
		}

		public static void toast(string text)
		{
			Debug.Log ("toast : " + text);
			VELRORO_API_JAVA_CLASS.CallStatic ("toast", text);
		}

		public static void toastLong(string text)
		{
			Debug.Log ("toast : " + text);
			VELRORO_API_JAVA_CLASS.CallStatic ("toastLong", text);
		}

		public static AndroidJavaObject CurrentActivity()
		{
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			return currentActivity;
		}

		/// <summary>
		/// Looks up the activity and the plugin class again on every call instead of using the
		/// static fields.
		/// </summary>
		private static void CallStatic(string methodName, params object[] args)
		{
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass jc = new AndroidJavaClass("vn.com.velroro.android.plugin.VelroRoAPI");
			jc.CallStatic(methodName, currentActivity, args);
		}
	}



	public class VelroRoPlugin : MonoBehaviour {
		private static VelroRoPlugin _plugin;

		/// <summary>
		/// Runs on first access to VelroRoPlugin, so the GameObject exists before any member is
		/// used.
		/// </summary>
		static VelroRoPlugin()
		{
			_plugin = new GameObject("VelroRoPlugin").AddComponent(typeof(VelroRoPlugin)) as VelroRoPlugin;
		}

		void Awake()
		{
			// Renames the object to the namespace-qualified "VelroRo.VelroRoPlugin" and keeps it
			// across scene loads.
			gameObject.name = GetType().ToString();
			DontDestroyOnLoad( this );
		}

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Only logs the result code string it receives.
		/// </summary>
		void OnDownloadFileComplete(string resultCode){
			Debug.Log("OnDownloadFileComplete----" + resultCode);
		}
	}
}
