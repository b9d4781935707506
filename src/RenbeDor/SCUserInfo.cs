/*
 * Parses a country string. execute marks user info as received, which opens ConnectionManager.Send
 * to every tag. It then saves the country, picks a language when none is saved, and calls
 * GameSharePref.SendAllQueueMKessage.
 */
using System;
using UnityEngine;

namespace RenbeDor
{
	public class SCUserInfo : MessageIn {
		private String country;
        
		public SCUserInfo (byte[] data): base(data)
		{
			this.country = this.readUTF ();
		}
        
		public override void execute ()
		{
            ConnectionManager.Instance.isReceivedUserInfo = true;
           
            RenbeDorContext.country = this.country;
            DataManager.Instance.SaveString("country", country);
            // A saved language is never overwritten here. Country "vn" upper-cases to "VN", giving
            // Localization "VN" and saved "vn"; unmatched codes fall back to "EN" and "en".
            if (PlayerPrefs.GetString("language") == null || PlayerPrefs.GetString("language") == string.Empty) {
                if (RenbeDorContext.country.ToUpper().CompareTo("VN") == 0) {
                    Localization.language = "VN";
                    PlayerPrefs.SetString("language", "vn");
                } else if (RenbeDorContext.country.ToUpper().CompareTo("CN") == 0) {
                    Localization.language = "CN";
                    PlayerPrefs.SetString("language", "cn");
                } else if (RenbeDorContext.country.ToUpper().CompareTo("RU") == 0) {
                    Localization.language = "RU";
                    PlayerPrefs.SetString("language", "ru");
                } else {
                    Localization.language = "EN";
                    PlayerPrefs.SetString("language", "en");
                }
            }
            // This call comes after isReceivedUserInfo is set, so anything it sends is not stopped
            // by Send's user-info check.
            GameSharePref.SendAllQueueMKessage();
		}
	}
}
