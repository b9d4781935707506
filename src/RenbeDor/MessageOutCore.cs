/*
 * Outgoing base for core messages. Its writeHeader hides MessageOut's and writes app id 0, so
 * derived constructors that call this.writeHeader get this version.
 */
namespace RenbeDor
{
	public abstract class MessageOutCore : MessageOut
	{
		
		protected MessageOutCore()
		{
			
		}
		
		new public void writeHeader()
		{
			ConnectionManager.Instance.curMSequence ++;
			setMSequence(ConnectionManager.Instance.curMSequence);
			this.writeInt (getLength ());
			this.writeInt (getTag ());
			this.writeInt (0);
			this.writeInt (getStatus ());
			this.writeInt (getMSequence ());
			this.writeInt (ConnectionManager.Instance.curSSequence);
			this.writeInt (getChecksum ());
		}
	}
}
