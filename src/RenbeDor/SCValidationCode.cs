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
			if (RenbeDorContext.pingT != null) {
				RenbeDorContext.pingT.Exit ();
			}
			RenbeDorContext.pingT = new PingThread ();
			RenbeDorContext.pingT.Start ();
			ConnectionManager.Instance.Send(new CSClientInfo());

		}
	}
}
