/*
 * Reads a time int and a message string, and passes both to BF.ShowNotification on execute.
 */
using UnityEngine;

namespace RenbeDor
{
	public class SCNotification : MessageIn {
		 
				private int time;
				private string message;
				
		   		public SCNotification(byte[] data) : base(data) {
					time = this.readInt();
					message = this.readUTF();
			   	}
		   		public override void execute() {
					BF.ShowNotification(time,message);
		    	}
	}
}
