/*
 * Core incoming base; its byte[] constructor parses the header in the same way as MessageIn's.
 */
namespace RenbeDor
{
	public abstract class MessageInCore : MessageIn
	{
		public MessageInCore ()
		{
		}

		public MessageInCore(byte[] data){
			this.data = data;
			readHeader();
		}
	}
}
