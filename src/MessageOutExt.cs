/*
 * Base for outgoing requests. writeHeader stamps a new sequence number and writes seven header
 * ints. Parse rebuilds a request that a subclass's SaveJson stored. Subclasses set tag before
 * calling writeHeader, because the header writes getTag().
 */
using RenbeDor;
using System.Collections.Generic;
using JsonFx.Json;

public abstract class MessageOutExt : MessageOut {
	protected MessageOutExt() {
	}
	public void writeHeader() {
		// The shared counter is incremented first, so each header carries one more than the
		// previous counter value.
		ConnectionManager.Instance.curMSequence++;
		setMSequence(ConnectionManager.Instance.curMSequence);
        
		writeInt(getLength());
		writeInt(getTag());
		writeInt(RenbeDorContext.appId);
		writeInt(getStatus());
		writeInt(getMSequence());
		writeInt(ConnectionManager.Instance.curSSequence);
		writeInt(getChecksum());
	}
	
	public static MessageOutExt Parse(string json) {
		Dictionary<string, object> values = JsonReader.Deserialize<Dictionary<string, object>>(json);
		// The (int) cast unboxes, so the stored value must be a boxed int. Tags without a case
		// return null.
		int tag = (int)values["tag"];
		switch (tag) {
		case MessageExtTags.CSE_HOL_LEVEL_START_REQ:
				return CSELevelStartReq.Parse(json);
		case MessageExtTags.CSE_HOL_LEVEL_COMPLETE_REQ:
				return CSELevelCompleteReq.Parse(json);
		case MessageExtTags.CSE_HOL_USE_GEM_COIN_REQ:
				return CSEUseGemCoinsReq.Parse(json);
		case MessageExtTags.CSE_HOL_USE_MAGIC:
				return CSEUseMagicReq.Parse(json);
		case MessageExtTags.CSE_HOL_SAVE_TROOP_JSON_REQ:
				return CSESaveTroopJsonReq.Parse(json);
		}
		return null;
	}
}
