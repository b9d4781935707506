using RenbeDor;

// A server-side packet written with MessageOut's writers: the 24-byte header the client reads.
class ServerPacket : MessageOut
{
	public ServerPacket(int tag, int sSequence)
	{
		this.tag = tag;
		writeInt(0); // length, filled in by toBytes
		writeInt(tag);
		writeInt(0); // appId 0: a core message
		writeInt(0); // status
		writeInt(0); // mSequence
		writeInt(sSequence);
	}
}
