/*
 * Writes the quit-popup settings into RenbeDorContext directly in its constructor. MessageFactory
 * returns null for this tag, so the object is never queued and execute is never reached through
 * the queue.
 */
using UnityEngine;

namespace RenbeDor
{
	public class SCEndGamePopupSetting : MessageInCore {
		public SCEndGamePopupSetting(byte[] data) : base(data) {
			RenbeDorContext.showNewGameOnQuit = this.readInt();
			RenbeDorContext.url_quit_game_image = this.readUTF();
			RenbeDorContext.url_quit_game_download = this.readUTF();
			Debug.Log ("SCEndGamePopupSetting");
		}
		public override void execute() {
		}

	}

}
