/*
 * Sends a request with a tag the caller chooses, using one of several fixed payload shapes built
 * from ints, longs and strings.
 */
using RenbeDor;

public class CSESimple : MessageOutExt {
	/// <summary>
	/// Each overload writes its arguments in parameter order after the header, so the receiver must
	/// expect that exact order.
	/// </summary>
	public CSESimple(int tag, string str1) : base() {
		this.tag = tag;
		writeHeader();
		writeUTF(str1);
	}
	
	public CSESimple(int tag, string str1, int i1) : base() {
		this.tag = tag;
		writeHeader();
		writeUTF(str1);
		writeInt(i1);
	}
	
	public CSESimple(int tag, string str1, string str2) : base() {
		this.tag = tag;
		writeHeader();
		writeUTF(str1);
		writeUTF(str2);
	}
	
	public CSESimple(int tag, int i1, string str1, int i2) : base() {
		this.tag = tag;
		writeHeader();
		writeInt(i1);
		writeUTF(str1);
		writeInt(i2);
	}
	
	public CSESimple(int tag, int i1, int i2, string str1, string str2) : base() {
		this.tag = tag;
		writeHeader();
		writeInt(i1);
		writeInt(i2);
		writeUTF(str1);
		writeUTF(str2);
	}
	
	public CSESimple(int tag, int i1, int i2, int i3) : base() {
		this.tag = tag;
		writeHeader();
		writeInt(i1);
		writeInt(i2);
		writeInt(i3);
	}
	
	public CSESimple(int tag, int i1) : base() {
		this.tag = tag;
		writeHeader();
		writeInt(i1);
	}
	
	/// <summary>
	/// An int argument makes C# pick the (int, int) overload, which writes an int. Pass a long such
	/// as 5L to reach writeLong.
	/// </summary>
	public CSESimple(int tag, long l1) : base() {
		this.tag = tag;
		writeHeader();
		writeLong(l1);
	}
	
	public CSESimple(int tag) : base() {
		this.tag = tag;
		writeHeader();
	}
}
