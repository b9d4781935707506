/*
 * Parses a username, password and full name. On execute it saves them through DataManager, records
 * the user type as 1 and copies them into RenbeDorContext. The context is updated before
 * GameContext.Instance.OnLoginFBSuccess runs, so that callback and any later CSClientInfo see the
 * new values.
 */
using System;

namespace RenbeDor
{
	public class SCFacebookLoginRsp : MessageInCore {
		private String username;
		private String password;
		private String fullname;

		public SCFacebookLoginRsp(byte[] data) : base(data) {
			username = this.readUTF();
			password = this.readUTF();
			fullname = this.readUTF();
		}
		
		public override void execute (){
			DataManager.Instance.SaveString("username", username);
			DataManager.Instance.SaveString("password", password);
			DataManager.Instance.SaveInt("usertype", 1);
			DataManager.Instance.SaveString("fullname",fullname);
			RenbeDorContext.username = username;
			RenbeDorContext.password = password;
            RenbeDorContext.fullname = fullname;
			RenbeDorContext.type = 1;
			GameContext.Instance.OnLoginFBSuccess();
		}
	}
}
