/*
 * Sends a completed purchase. After the header it writes the SKU, gem and coin amounts, order ID,
 * purchase time, state, signature and raw purchase JSON, in that fixed order.
 */
using RenbeDor;

public class CSEPurchaseCompleteReq: MessageOutExt {
	public CSEPurchaseCompleteReq(string sku, int boughtGems, int boughtCoins, string orderId, long purchaseTime, int purchaseState, string signature, string purchaseJson) : base() {
		tag = MessageExtTags.CSE_HOL_PURCHASE_COMPLETE_REQ;
		
		writeHeader();
		
		writeUTF(sku);
		writeInt(boughtGems);
		writeInt(boughtCoins);
		writeUTF(orderId);
		writeLong(purchaseTime);
		writeInt(purchaseState);
		writeUTF(signature);
		writeUTF(purchaseJson);
	}
}
