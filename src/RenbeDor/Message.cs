/*
 * Holds the six header ints shared by incoming and outgoing messages, in the order
 * MessageIn.readHeader fills them: length, tag, appId, status, mSequence, sSequence. The getters
 * and setters are plain field access. MessageOut writes a checksum after these as a seventh header
 * int.
 */
namespace RenbeDor
{
	public abstract class Message
	{
		protected int length;
		protected int tag;
		protected int appId;
		protected int status;
		protected int mSequence;
		protected int sSequence;

		public Message ()
		{

		}
		
		public int getAppId(){
			return this.appId;
		}
		
		/// <summary>
		/// Reset Application Id
		/// </summary>
		public void setAppId(int appId){
			this.appId = appId;
		}

		public int getLength(){
			return this.length;
		}

		public void setLength(int length){
			this.length = length;
		}

		public int getTag(){
			return this.tag;
		}
		
		public void setTag(int tag){
			this.tag = tag;
		}

		public int getStatus(){
			return this.status;
		}

		public void setStatus(int status){
			this.status = status;
		}

		public int getMSequence(){
			return this.mSequence;
		}
		
		public void setMSequence(int sequence){
			this.mSequence = sequence;
		}

		public int getSSequence(){
			return this.sSequence;
		}

		public void setSSequence (int sSequence){
			this.sSequence = sSequence;
		}
	}
}
