/*
 * Base for received messages: a byte array plus a read cursor. The byte[] constructor parses the
 * 24-byte header and leaves the cursor at the payload, so subclass constructors read fields in
 * wire order. Each read call advances the cursor by the width of its field.
 */
using System;
using System.Text;
using UnityEngine;

namespace RenbeDor
{
	public abstract class MessageIn : Message
	{
		protected byte[] data;
		private int curIndex = 0;

		public abstract void execute ();

		public MessageIn ()
		{

		}
		
		public MessageIn(byte[] data){
			this.data = data;
			
			readHeader();
		}
		
		
		public void readHeader(){
			setLength (readInt ());
			setTag(readInt ());
			setAppId(readInt ());
			setStatus(readInt ());
			setMSequence(readInt ());
			setSSequence(readInt ());
			// Every parsed message updates the shared curSSequence, which the next outgoing header
			// echoes.
			ConnectionManager.Instance.curSSequence = getSSequence ();
		}
		
		public byte readByte(){
			byte val = data[curIndex];
			curIndex ++;
			return val;
		}
		
		public short readShort(){
			short val = Utils.getShort(data[curIndex], data[curIndex + 1]);
			curIndex += 2;
			return val;
		}
		
		public double readDouble(){
			return 0;
		}

		public String readUTF(){
			// A string is a two-byte length followed by that many UTF-8 bytes; a length of 0 gives
			// an empty string.
			short len = this.readShort ();
			byte[] newData = new byte[len];
			for (int i = 0; i < len; i++){
				newData[i] = data[curIndex + i];
			}
			curIndex += len;
			return Encoding.UTF8.GetString(newData);
		}

		public int readInt(){
			int val = Utils.getInt(data[curIndex],data[curIndex + 1],data[curIndex + 2],data[curIndex + 3]);
			curIndex+=4;
			return val;
		}

		public long readLong(){
			long val = Utils.getLong(data[curIndex],data[curIndex + 1],data[curIndex + 2],data[curIndex + 3],data[curIndex+4],data[curIndex+5],data[curIndex+6],data[curIndex+7]);
			curIndex += 8;
			return val;
		}

		public float readFloat(){
			int x = this.readInt ();
			// Floats travel as ints scaled by 1000, so 2500 reads as 2.5.
			return x/1000.0f;
		}
	}
}
