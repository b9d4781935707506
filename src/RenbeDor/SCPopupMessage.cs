/*
 * Reads the title, content and download URL strings in that order, and passes them unchanged to
 * BF.ShowMessage on execute.
 */
using UnityEngine;

namespace RenbeDor
{
	public class SCPopupMessage : MessageIn {
		private string title;
		private string content;
		private string url_download;

	   	public SCPopupMessage(byte[] data) : base(data) {
			title = this.readUTF();
			content = this.readUTF();
			url_download = this.readUTF();
	   	}
		public override void execute() {
			BF.ShowMessage(title, content, url_download);
		}
	}
}
