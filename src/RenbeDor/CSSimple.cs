/*
 * Builds outgoing core messages for any tag the caller chooses, from a few ints, longs or strings.
 * Each overload writes the header and then its arguments in parameter order, so the overload that
 * is picked fixes the wire layout.
 */
using System;

namespace RenbeDor
{
	public class CSSimple : MessageOutCore
	{
		public CSSimple(int tag,String str1){
			this.tag = tag;
			this.writeHeader ();
			this.writeUTF (str1);
		}
		
		public CSSimple(int tag,int i1,String str1){
			this.tag = tag;
			this.writeHeader ();
			this.writeInt (i1);
			this.writeUTF (str1);
		}
		
		/// <summary>
		/// Has the same field types as the previous overload with the string first; argument order
		/// alone picks between them.
		/// </summary>
		public CSSimple(int tag,String str1,int i1){
			this.tag = tag;
			this.writeHeader ();
			this.writeUTF (str1);
			this.writeInt (i1);
		}

		public CSSimple(int tag,String str1,String str2){
			this.tag = tag;
			this.writeHeader ();
			this.writeUTF (str1);
			this.writeUTF(str2);
		}

		public CSSimple(int tag,int i1,int i2,String str1){
			this.tag = tag;
			this.writeHeader ();
			this.writeInt (i1);
			this.writeInt (i2);
			this.writeUTF (str1);
		}
		
		public CSSimple(int tag,int i1,String str1,int i2){
			this.tag = tag;
			this.writeHeader ();
			this.writeInt (i1);
			this.writeUTF (str1);
			this.writeInt (i2);
		}

		public CSSimple(int tag, int i1,int i2, String str1, String str2){
			this.tag = tag;
			this.writeHeader ();
			this.writeInt (i1);
			this.writeInt (i2);
			this.writeUTF (str1);
			this.writeUTF (str2);
		}

		public CSSimple(int tag,int i1,int i2,int i3){
			this.tag = tag;
			this.writeHeader();
			this.writeInt (i1);
			this.writeInt (i2);
			this.writeInt (i3);
		}
		
		public CSSimple(int tag,int i1){
			this.tag = tag;
			this.writeHeader();
			this.writeInt (i1);
		}
		
		/// <summary>
		/// A long argument selects this 8-byte overload: CSSimple(tag, 5L) writes eight bytes,
		/// where CSSimple(tag, 5) writes four.
		/// </summary>
		public CSSimple(int tag,long l1){
			this.tag = tag;
			this.writeHeader();
			this.writeLong (l1);
		}

        /// <summary>
        /// Writes only the header, leaving the payload empty.
        /// </summary>
        public CSSimple (int tag){
			this.tag = tag;
			this.writeHeader();
		}
	}
}
