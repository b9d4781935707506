// Plain stand-in for the game's server: the packet format the client's RenbeDor SDK speaks (big-endian, bytes 4.. XOR-ed).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	// A packet from the client: 28-byte header (length, tag, appId, status, mSequence, sSequence, checksum), then the body.
	public class PacketIn
	{
		public readonly int Tag;
		public readonly int AppId;
		private readonly byte[] data;
		private int pos = 28;

		public PacketIn(byte[] packet)
		{
			data = packet;
			Tag = IntAt(4);
			AppId = IntAt(8);
		}

		private int IntAt(int i)
		{
			return (data[i] << 24) | (data[i + 1] << 16) | (data[i + 2] << 8) | data[i + 3];
		}

		public int ReadInt()
		{
			int v = IntAt(pos);
			pos += 4;
			return v;
		}

		public long ReadLong()
		{
			long v = ((long)(uint)IntAt(pos) << 32) | (uint)IntAt(pos + 4);
			pos += 8;
			return v;
		}

		// The length is two bytes; read unsigned, as the client writes long JSON with a wrapped short.
		public string ReadUtf()
		{
			int len = (data[pos] << 8) | data[pos + 1];
			pos += 2;
			string s = Encoding.UTF8.GetString(data, pos, len);
			pos += len;
			return s;
		}

		// Reads one whole packet from the stream and un-XORs bytes 4.. with the key; null at end of stream.
		public static PacketIn Read(Stream stream, int key)
		{
			byte[] head = new byte[4];
			if (!ReadExact(stream, head, 0, 4))
				return null;
			int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
			if (len < 28)
				throw new IOException("bad packet length " + len);
			byte[] packet = new byte[len];
			head.CopyTo(packet, 0);
			if (!ReadExact(stream, packet, 4, len - 4))
				return null;
			for (int i = 4; i < len; i++)
				packet[i] = (byte)(packet[i] ^ (key & 0xff));
			return new PacketIn(packet);
		}

		private static bool ReadExact(Stream stream, byte[] buf, int off, int count)
		{
			while (count > 0)
			{
				int n = stream.Read(buf, off, count);
				if (n <= 0)
					return false;
				off += n;
				count -= n;
			}
			return true;
		}
	}

	// A packet to the client: 24-byte header (length, tag, appId, status, mSequence, sSequence), then the body.
	public class PacketOut
	{
		public readonly int Tag;
		private readonly List<byte> data = new List<byte>();

		public PacketOut(int tag, int appId)
		{
			Tag = tag;
			Int(0).Int(tag).Int(appId).Int(0).Int(0).Int(0);
		}

		public PacketOut Int(int v)
		{
			data.Add((byte)(v >> 24));
			data.Add((byte)(v >> 16));
			data.Add((byte)(v >> 8));
			data.Add((byte)v);
			return this;
		}

		public PacketOut Utf(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			data.Add((byte)(b.Length >> 8));
			data.Add((byte)b.Length);
			data.AddRange(b);
			return this;
		}

		// Fills in length and sequence, then XORs bytes 4.. with the key (the client un-XORs every packet but the validation code).
		public byte[] ToBytes(int sequence, int key)
		{
			byte[] b = data.ToArray();
			Put(b, 0, b.Length);
			Put(b, 16, sequence);
			Put(b, 20, sequence);
			for (int i = 4; i < b.Length; i++)
				b[i] = (byte)(b[i] ^ (key & 0xff));
			return b;
		}

		private static void Put(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}
	}
}
