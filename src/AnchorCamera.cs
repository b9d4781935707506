using UnityEngine;

/// <summary>
/// The 2D camera that CameraAnchorPoint sticks objects to: its view in world units, and the screen
/// height the art was made for (one world unit per native pixel).
/// </summary>
[AddComponentMenu("CustomCamera/AnchorCamera")]
[RequireComponent(typeof(Camera))]
public class AnchorCamera : MonoBehaviour
{
	public int nativeResolutionHeight = 640;

	/// <summary>
	/// The visible area around the camera; yMin is the top edge and yMax the bottom edge.
	/// </summary>
	public Rect ScreenExtents
	{
		get
		{
			float halfHeight = camera.orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Rect(-halfWidth, halfHeight, halfWidth * 2, -halfHeight * 2);
		}
	}
}
