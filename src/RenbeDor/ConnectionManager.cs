/*
 * Owns the single TCP connection. A background thread reconnects when offline and feeds received
 * bytes into ByteBuffer, while Send writes masked messages from any caller. Public fields carry
 * the shared state: isOnline drives reconnects, lastPingReceivedTime the 20000 timeout,
 * validationCode the masking, and the two sequence counters the headers.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using UnityEngine;

namespace RenbeDor
{
	public class ConnectionManager
	{
		#region singleton
		public ConnectionManager(){ }
		private Thread mThread;
		private static ConnectionManager mInstance = null;
		
		public static ConnectionManager Instance{
			get{
				if (mInstance == null){
					mInstance = new ConnectionManager();
				}
				return mInstance;
			}
		}
		#endregion singleton

		#region attribute
		
		private TcpClient client = null;
		private Stream stream;
		private BinaryReader reader;
		private BinaryWriter writer;

		/// <summary>
		/// Caps packet size: ByteBuffer treats any length field above 65000 as corrupt and forces a
		/// reconnect.
		/// </summary>
		private ByteBuffer buffer = new ByteBuffer(65000);
		private byte[] readBuffer = new byte[1000];
		
		public bool isSendingLogin = false;
		public long lastPingReceivedTime = 0;
		/// <summary>
		/// Incremented by each outgoing writeHeader, even for messages that Send later drops.
		/// </summary>
		public int curMSequence = 0;
		/// <summary>
		/// Set from each parsed incoming header; outgoing headers echo it.
		/// </summary>
		public int curSSequence = 0;
		public int validationCode = 0;
		
		public bool isOnline = false;
		public bool isReceivedUserInfo = false;
		
		public bool isStarted = false;
		
		private String serverIP;
		private int serverPort;
		
		private bool isTryingConnect = false;
		
		#endregion attribute
	
		/// <summary>
		/// Starts the connection thread
		/// </summary>
		public void Start(String _serverIp, int _serverPort){
			serverIP = _serverIp;
			serverPort = _serverPort;
			// IP and port are updated on each call, but the thread starts only once, so later
			// calls only change the target of the next reconnect.
			if(!isStarted){
				mThread = new Thread(new ThreadStart(Run));
				mThread.Start();
				isStarted = true;
			}
		}
		

		/// <summary>
		/// Run thread that read packages from server
		/// </summary>
		private void Run ()
		{
			while(true){
				try{
					long interval = -lastPingReceivedTime + Utils.getCurTime();
					if(interval >= 20000){
						this.isOnline = false;
					}
					if(!isOnline){
						this.tryConnectToServer ();
						Thread.Sleep(1000);
					}else{
						if(stream.CanRead){
		                    int count = stream.Read(readBuffer,0,readBuffer.Length);
		                    buffer.add (readBuffer, count);
		                }
						Thread.Sleep(100);
					}
				} catch (Exception e){
					Debug.Log (e);
					Thread.Sleep(100);
				}
			}
		}
		
		private void tryConnectToServer ()
		{
			this.isReceivedUserInfo = false;
			try{
				client = new TcpClient();
				buffer.Reset();
				client.Connect(serverIP,serverPort);
				stream = client.GetStream();
				reader = new BinaryReader(stream);
				writer = new BinaryWriter(stream);

				// Resetting the receive time keeps Run from timing out the fresh connection at
				// once. Starting the sequence at -1 makes the first message written after connect
				// carry 0.
				this.lastPingReceivedTime = Utils.getCurTime();
				this.isOnline = true;
				this.curMSequence = -1;
			} catch (Exception e){
				Debug.Log (e);
			}
		}

		/// <summary>
		/// Send packages to server
		/// </summary>
		/// <param name="message">
		/// A <see cref="MessageOut"/>
		/// </param>
		public void Send(MessageOut message){
			if(!this.isOnline){
				BF.ShowNotification(3,"Check Wifi or 3G !");
				return;
			}
			if (message.getTag() != MessageTags.CS_CLIENT_INFO){
				// Until SCUserInfo sets isReceivedUserInfo, every tag except CS_CLIENT_INFO is
				// dropped silently.
				if (!this.isReceivedUserInfo) return;
			}
			try{
				if (stream == null){
					return;
				}
				byte[] data = message.toBytes();
				stream.Write(data, 0, data.Length);
				stream.Flush();
			}catch (Exception){
				// Marking the connection offline makes Run reconnect on its next pass.
				this.isOnline = false;
			}
		}
	}
}
