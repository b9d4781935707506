/*
 * Parses only the task type in the constructor. execute reads any further fields, whose layout
 * depends on that type, and then acts on them; unknown types do nothing.
 */
using System;

namespace RenbeDor
{
	public class SCTask : MessageIn {
		public const int TYPE_QUIT_GAME = 0;
		public const int TYPE_FULL_ADS_POPUP = 1;
		public const int TYPE_INVITE_FB2 = 2;
		public const int TYPE_POST_WALL = 3;
		
		private int type;
		private string url_download;
		private string url_image;
		
		public SCTask(byte[] data) : base(data) {
			type = readInt ();
		}
		
		public override void  execute ()
		{
			// Type 1 carries two more strings and type 3 carries five; types 0 and 2 carry none.
			switch(type){
		   	case TYPE_FULL_ADS_POPUP:
				url_image = this.readUTF();
				url_download = this.readUTF();
                RenbeDorMain.Instance.ShowFullAds(url_image, url_download);
			   	break;
		   	case TYPE_QUIT_GAME:
                RenbeDorMain.Instance.Quit();
			   	break;
			case TYPE_INVITE_FB2:
				BF.InviteFB2();
				break;
			case TYPE_POST_WALL:
				// The read order is caption, description, link, picture, name, but name is passed
				// second to BF.FBPostFeed.
				String caption = this.readUTF();
				String description = this.readUTF();
				String link = this.readUTF();
				String picture = this.readUTF();
				String name = this.readUTF();
				BF.FBPostFeed(caption, name, description, link, picture);
				break;
			}
		}
	}

}
