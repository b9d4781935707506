/*
 * Parses a placement rectangle plus image and download URLs, then shows or hides the mini ad panel
 * on execute.
 */
using System;
using UnityEngine;

namespace RenbeDor
{
	public class SCMiniAds : MessageInCore {
		private int x;
		private int y;
		private int width;
		private int height;
		private String url_image;
		private String url_download;
        
		public SCMiniAds(byte[] data) : base(data) {
			this.x = this.readInt();
			this.y = this.readInt();
			this.width = this.readInt();
			this.height = this.readInt();
			this.url_image = this.readUTF();
			this.url_download = this.readUTF();
		}
		public override void execute() {
            // A width of 0 or less means hide, and none of the other parsed fields are used in
            // that case.
            if (this.width <= 0) {
                RenbeDorMain.Instance.HideMiniAds();
                return;
            }
            // The PanelMiniAds component is added only when absent, so repeated messages reuse one
            // panel.
            if (RenbeDorMain.Instance.gameObject.GetComponent<PanelMiniAds>() == null) {
                RenbeDorMain.Instance.gameObject.AddComponent<PanelMiniAds>();
            }
            RenbeDorMain.Instance.gameObject.GetComponent<PanelMiniAds>().ShowAds(x, y, width, height, url_image, url_download);
		}
	}

}
