/*
 * Parses three count-prefixed lists back to back: SMS items, card items and in-app items. Each
 * section's count follows the previous section, so they must be read in this order. execute hands
 * the whole parsed message to RenbeDorMain.Instance.ShowTopup.
 */
using System.Collections;

namespace RenbeDor
{
	public class SCShopListRsp : MessageInCore {
 		public ArrayList smsItems = new ArrayList();
		public ArrayList cardItems = new ArrayList();
		public ArrayList inappItems = new ArrayList();
		public SCShopListRsp(byte[] data) : base(data) {
			int length = this.readInt();
			for(int i=0 ; i < length; i++){
				// Arguments are evaluated left to right, giving the wire layout int, int, string,
				// string, string.
				SMSItem smsItem = new SMSItem(this.readInt(),this.readInt(),this.readUTF(),this.readUTF(),this.readUTF());
				this.smsItems.Add (smsItem);
			}
			
			length = this.readInt();
			for(int i=0 ; i < length; i++){
				CardItem cardItem = new CardItem(this.readInt(), this.readInt(), this.readUTF(), this.readUTF());
				this.cardItems.Add (cardItem);
			}

			length = this.readInt();
			for(int i=0 ; i < length; i++){
				InappItem inAppItem = new InappItem(this.readUTF(), this.readUTF(), this.readUTF());
				this.inappItems.Add(inAppItem);
			}

		}
		public override void execute() {
			RenbeDorMain.Instance.ShowTopup(this);
		}
	}

}
