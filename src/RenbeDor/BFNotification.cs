using UnityEngine;

namespace RenbeDor
{
	/// <summary>
	/// Toast added by BF.ShowNotification: shows the text for the given seconds, then removes
	/// itself.
	/// </summary>
	public class BFNotification : PanelBase
	{
		public void SetParameters(float time, string text)
		{
			CreateRoot("BFNotification");
			AddLabel("NotificationText", text);

			Invoke("DestroySelf", time);
		}
	}
}
