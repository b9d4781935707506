/*
 * Runs a background loop that sends CS_PING_REQ with Utils.getCurTime() every 5000 ms while
 * ConnectionManager reports online. Exit only clears isActive, so the loop stops at its next
 * check, up to one sleep later.
 */
using System.Threading;
using System.Net;
using UnityEngine;

namespace RenbeDor
{
	public class PingThread {
		
		private Thread mThread;
		public bool isActive = true;
		
		public PingThread ()
		{
		}
		
		public void Start(){
			this.mThread = new Thread(new ThreadStart(this.Run));
			this.mThread.Start();
		}
		
		private void Run(){
			while(isActive){
				try{
					if(ConnectionManager.Instance.isOnline){
						ConnectionManager.Instance.Send(new CSSimple(MessageTags.CS_PING_REQ,Utils.getCurTime()));
					}
				}catch(WebException){
				}
				Thread.Sleep(5000);
			}
		}
		
		public void Exit(){
			this.isActive = false;
		}
	}
}
