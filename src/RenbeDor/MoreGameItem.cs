/*
 * Holds one entry parsed by SCMoreGame: the title, description, image URL and download URL, filled
 * in the order the four strings are read.
 */
using System;

namespace RenbeDor
{
	public class MoreGameItem {
		public String title;
		public String description;
		public String url_image;
		public String url_download;
		
		public MoreGameItem(String title,String description, String url_image, String url_download){
			this.title = title;
			this.description = description;
			this.url_image = url_image;
			this.url_download = url_download;
		}
	}
}
