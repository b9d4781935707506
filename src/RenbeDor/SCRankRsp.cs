/*
 * Parses the player's own row and rank, then a count-prefixed list of rows, each read as int,
 * string, string, int. C# evaluates the RankItem arguments left to right, which matches that wire
 * order.
 */
using System.Collections;
using UnityEngine;

namespace RenbeDor
{
	public class SCRankRsp : MessageInCore {
		public RankItem youItem;
		public int youRank;
 		public ArrayList rankItems = new ArrayList();
		public SCRankRsp(byte[] data) : base(data) {
			youItem = new RankItem(this.readInt(),this.readUTF(),this.readUTF(),this.readInt ());
			youRank = this.readInt();
			int length = this.readInt();
			for(int i=0 ; i < length; i++){
				RankItem rankItem = new RankItem(this.readInt(),this.readUTF(),this.readUTF(),this.readInt ());
				this.rankItems.Add (rankItem);
			}
		}
		public override void execute() {
            Debug.Log(string.Format("SCRankRsp"));
		}
	}

}
