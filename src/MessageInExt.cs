/*
 * Stores the packet and reads its header first, so subclass reads start at the payload.
 */
using RenbeDor;

public abstract class MessageInExt : MessageIn {
	public MessageInExt() : base() {
	}
	public MessageInExt(byte[] data) : base() {
		this.data = data;
		readHeader();
	}
	
}
