/*
 * Stores the received masking code in ConnectionManager, restarts the ping thread and sends
 * CSClientInfo. The code is stored first, so CSClientInfo is already masked with it.
 */
using UnityEngine;

namespace RenbeDor
{
	public class SCValidationCode:MessageIn {
		private int validationCode;
		
		public SCValidationCode (byte[] data):base (data)
		{
			this.validationCode = this.readInt ();
		}
		public override void execute ()
		{
			ConnectionManager.Instance.validationCode = this.validationCode;
			if (RenbeDorContext.pingThread != null) {
				RenbeDorContext.pingThread.Exit ();
			}
			RenbeDorContext.pingThread = new PingThread ();
			RenbeDorContext.pingThread.Start ();
			ConnectionManager.Instance.Send(new CSClientInfo());

		}
	}
}
