using UnityEngine;

namespace RenbeDor
{
	/// <summary>
	/// The SDK's persistent key/value store (username, password, usertype, fullname, country),
	/// kept in PlayerPrefs so it outlives the session.
	/// </summary>
	public class DataManager
	{
		private static DataManager mInstance;

		public static DataManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new DataManager();
				}
				return mInstance;
			}
		}

		public string GetString(string key)
		{
			return PlayerPrefs.GetString(key, string.Empty);
		}

		public int GetInt(string key)
		{
			return PlayerPrefs.GetInt(key, 0);
		}

		public void SaveString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public void SaveInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}
}
