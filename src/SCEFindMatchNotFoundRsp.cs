/*
 * Tells the player that a request found no opponent, reacting according to which request it was.
 */
using RenbeDor;
using UnityEngine;

public class SCEFindMatchNotFoundRsp: MessageInExt {
	private int type;
	
	public SCEFindMatchNotFoundRsp(byte[] data) : base(data) {
		type = readInt();
	}
	
	public override void execute() {
		switch (type) {
		case MessageExtTags.CSE_HOL_REVENGE_FIGHT_REQ:
			Warning.GetInstance.Show("Can't revenge", Vector3.zero);
			break;
		case MessageExtTags.CSE_HOL_FIND_MATCH_REQ:
			BoardManager.GetInstance.NotFound();
			break;
		// Replay failures get no reaction, and neither do unknown types.
		case MessageExtTags.CSE_HOL_REPLAY_FIGHT_REQ:
			break;
		// For a fight start, a hint is shown, and after two seconds the game loads HomeScene.
		case MessageExtTags.CSE_HOL_START_FIGHT_REQ:
			HintSystem.Instance.ShowHint("No opponent found", Vector3.zero, 1.0f, 20, 500);
			LeanTween.delayedCall(2.0f, () => {
				Application.LoadLevel("HomeScene");
			});
			break;
		default:
			break;
		}
	}
}
