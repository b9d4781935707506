/*
 * Builds the CS_CLIENT_INFO message from RenbeDorContext values read at construction time: app id,
 * version, the literal "android", username, password, type, imei, device info and screen size.
 */
using UnityEngine;

namespace RenbeDor
{
	public class CSClientInfo: MessageOutCore {
		public CSClientInfo(){
			this.tag = MessageTags.CS_CLIENT_INFO;
			this.writeHeader ();

			this.writeInt (RenbeDorContext.appId);
			this.writeInt (RenbeDorContext.version);			
			this.writeUTF ("android");
			this.writeUTF (RenbeDorContext.username);
			this.writeUTF (RenbeDorContext.password);
			this.writeInt (RenbeDorContext.type);
			this.writeUTF (RenbeDorContext.imei);
			this.writeUTF (RenbeDorContext.deviceInfo);
			this.writeInt (RenbeDorContext.screenWidth);
			this.writeInt (RenbeDorContext.screenHeight);
		}


	}
}
