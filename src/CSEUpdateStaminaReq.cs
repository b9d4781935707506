/*
 * Sends the stamina value as the only int after the header.
 */
using RenbeDor;

public class CSEUpdateStaminaReq : MessageOutExt {
	public CSEUpdateStaminaReq(int stamina) : base() {
		tag = MessageExtTags.CSE_HOL_UPDATE_STAMINA_REQ;
		writeHeader();
		writeInt(stamina);
	}
}
