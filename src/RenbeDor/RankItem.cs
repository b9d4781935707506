/*
 * Holds one ranking row. SCRankRsp fills it from an int, two strings and an int, read in
 * constructor-argument order.
 */
using System;

namespace RenbeDor
{
	public class RankItem {
		public int usertype;
		public String username;
		public String fullname;
		public int score;
		
		public RankItem(int usertype, String username,String fullname, int score){
			this.usertype = usertype;
			this.username = username;
			this.fullname = fullname;
			this.score = score;
		}
	}
}
