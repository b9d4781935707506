/*
 * Reassembles length-prefixed packets from raw socket reads in a fixed-size ring buffer. add
 * appends bytes after the stored data, wrapping modulo size, and then scan cuts out each complete
 * packet. scan unmasks each packet and hands it to MessageFactory.execute, queueing non-null
 * results in RenbeDorContext.incomingMessages. beginIndex marks the oldest stored byte and
 * realDataLength the number of bytes held.
 */
namespace RenbeDor
{
	public class ByteBuffer
	{
		private byte[] buff;
		private int size;
		private int beginIndex; 
		private int realDataLength;
		
		private bool overLoad;
		
		private const int HEADER_LENGTH = 24;
		
		public ByteBuffer (int size)
		{
			this.size = size;
			this.buff = new byte[size];
		}
		
		public void Reset(){
			this.beginIndex = 0;
			this.realDataLength = 0;
			this.overLoad = false;
		}
		
		///<summary>
		///add new bytes to buffer
		///</summary>
		public void add(byte[] bytes,int len){
			if(len == 0) return;
			// Any received data refreshes the time that ConnectionManager.Run compares against its
			// 20000 timeout.
			ConnectionManager.Instance.lastPingReceivedTime = Utils.getCurTime();
			// Bytes that do not all fit are dropped whole and overLoad is set; scan still runs on
			// the data already held.
			if(realDataLength + len > size){
				overLoad = true;
			}else{
				for(int i = 0; i < len; i++){
					// With size 10, beginIndex 8 and nothing stored, five new bytes land at
					// indexes 8, 9, 0, 1 and 2.
					this.buff[(beginIndex + realDataLength + i) % size] = bytes[i];
				}
				this.realDataLength += len;
			}
			
			this.scan();
		}
		
		public void add(byte[] bytes){
			this.add (bytes, bytes.Length);
		}
		
		/// <summary>
		/// Extracts every complete packet from the buffer
		/// </summary>
		private void scan(){
			while(true){
				if(this.realDataLength >= 4){
					int pLen = Utils.getInt(this.buff[this.beginIndex % size],
					                        this.buff[(this.beginIndex + 1) % size],
					                        this.buff[(this.beginIndex + 2) % size],
					                        this.buff[(this.beginIndex + 3) % size]);
					
					// These bytes may be stale while fewer than eight are stored, but tag is only
					// used once pLen bytes are held, and pLen is at least 24.
					int tag = Utils.getInt(this.buff[(this.beginIndex + 4) % size],
					                        this.buff[(this.beginIndex + 5) % size],
					                        this.buff[(this.beginIndex + 6) % size],
					                        this.buff[(this.beginIndex + 7) % size]);
					
					if(pLen < HEADER_LENGTH || pLen > size){
						//packet length can never be satisfied, drop the stream and reconnect
						this.Reset();
						ConnectionManager.Instance.isOnline = false;
						break;
					}
					
					if(this.realDataLength >= pLen){
						//enough information for a packet
						byte[] packet = new byte[pLen];
						for(int i = 0; i < pLen; i++){
							packet[i] = this.buff[(this.beginIndex + i) % size];
							// The length prefix stays as received. Every later byte is XORed with
							// the low byte of validationCode, except in the packet that delivers
							// that code.
							if(i >= 4 && tag != MessageTags.SC_VALIDATION_CODE){
								packet[i] = (byte)((packet[i] ^ ConnectionManager.Instance.validationCode) & 0xff);
							}
						}
						
						this.beginIndex = (this.beginIndex + pLen) % size;
						this.realDataLength = this.realDataLength - pLen;
						
						MessageIn mi = MessageFactory.execute(packet);
						if (mi!=null){
							RenbeDorContext.incomingMessages.Add (mi);
						}
					}else{
						//need read more
						break;
					}
				}else{
					//need read more
					break;
				}
			}
		}
	}
}
