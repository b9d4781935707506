/*
 * Reads one int flag into onOffAdmob, which execute compares with 1.
 */
namespace RenbeDor
{
	public class SCOnOffAdmob : MessageInCore {
		private int onOffAdmob;
		public SCOnOffAdmob(byte[] data) : base(data) {
			this.onOffAdmob = this.readInt();
		}
		public override void execute() {
			if (this.onOffAdmob == 1){

			}else{
			}
		}
	}

}
