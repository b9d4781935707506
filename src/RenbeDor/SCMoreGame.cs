/*
 * Parses a count followed by that many four-string entries into gameItems; a count of 0 or less
 * leaves the list empty. execute does nothing, so the parsed list is reachable only through the
 * public field.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RenbeDor
{
	public class SCMoreGame : MessageInCore {
		public ArrayList gameItems = new ArrayList();
		public SCMoreGame(byte[] data) : base(data) {
			int length = this.readInt();
			for(int i=0 ; i < length; i++){
				String title = this.readUTF();
				String description = this.readUTF();
				String url_image = this.readUTF();
				String url_download = this.readUTF();
                MoreGameItem item = new MoreGameItem (title, description, url_image, url_download);
				this.gameItems.Add (item);
			}
		}
		public override void execute() {
		}
	}

}
