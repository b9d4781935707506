/*
 * Serializes an outgoing message into a byte list. writeHeader must run first and after tag is
 * set, because it copies the tag and takes the next sequence number. Write calls then append
 * payload fields in wire order. toBytes patches in the real length and masks the bytes for
 * ConnectionManager.Send.
 */
using System;

namespace RenbeDor
{
	public abstract class MessageOut : Message
	{
		private int checksum;
		private System.Collections.ArrayList data = new System.Collections.ArrayList();

		protected MessageOut ()
		{

		}
		public void writeHeader()
		{
			ConnectionManager.Instance.curMSequence ++;
			setMSequence(ConnectionManager.Instance.curMSequence);
			// This length is a placeholder that toBytes overwrites. The header totals seven ints,
			// or 28 bytes.
			this.writeInt (getLength ());
			this.writeInt (getTag ());
			this.writeInt (getAppId ());
			this.writeInt (getStatus ());
			this.writeInt (getMSequence ());
			this.writeInt (ConnectionManager.Instance.curSSequence);
			this.writeInt (getChecksum ());
		}

		public int getChecksum(){
			return this.checksum;
		}

		public void writeInt(int value){
			byte[] val = Utils.toBytes(value);
			for (int i = 0; i < 4; i++){
				data.Add(val[i]);
			}
		}

		public void writeLong(long value){
			byte[] val = Utils.toBytes(value);
			for (int i = 0; i < 8; i++){
				data.Add(val[i]);
			}
		}
		
		public void writeShort(short value){
			byte[] val = Utils.toBytes(value);
			for (int i = 0; i < 2; i++){
				data.Add(val[i]);
			}
		}
		
		public void writeByte(byte value){
			data.Add(value);
		}

		public void writeUTF(string value){
			byte[] val = Utils.toBytes(value);
			for (int i = 0; i < val.Length; i++){
				data.Add(val[i]);
			}
		}

		/// <summary>
		/// Int16 and Byte are widened to 4-byte ints. Other types append nothing, and a null
		/// argument throws at GetType.
		/// </summary>
		public void writeObject(Object o){
			if (o.GetType ().Equals (typeof(Int32))){
				this.writeInt ((Int32)o);
				return;
			}
			
			if (o.GetType ().Equals (typeof(int))){
				this.writeInt ((int)o);
				return;
			}
			
			if (o.GetType ().Equals (typeof(Int16))){
				this.writeInt ((Int16)o);
				return;
			}
			
			if (o.GetType ().Equals (typeof(Byte))){
				this.writeInt ((Byte)o);
				return;
			}
			
			if (o.GetType ().Equals (typeof(String))){
				this.writeUTF ((String)o);
				return;
			}

			if (o.GetType ().Equals (typeof(Int64))){
				this.writeLong ((Int64)o);
				return;
			}
		}

		public byte[] toBytes(){
			byte[] result = new byte[data.Count];
			int length = data.Count;
			for (int i = 0; i < data.Count; i++){
				result[i] = (byte)data[i];
			}
			// A 28-byte header plus one int gives a length of 32 here.
			byte[] lengthBytes = Utils.toBytes(length);
			for (int i = 0; i < 4; i++){
				result[i] = lengthBytes[i];
			}
			UnityEngine.Debug.Log ("Validation = " + ConnectionManager.Instance.validationCode);
			UnityEngine.Debug.Log ("Tag = " + tag);
			// Bytes from index 4 onward are XORed with the low byte of validationCode; a code of
			// 0x1234 masks each byte with 0x34.
			for (int i = 4; i < data.Count; i++){
				result[i] = (byte)((result[i]^(ConnectionManager.Instance.validationCode)) & 0xff);
			}
			return result;
		}
	}
}
