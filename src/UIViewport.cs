using UnityEngine;

/// <summary>
/// This script makes it possible to move the camera, keeping the UI always pixel-perfect.
/// Attach to a camera that has an orthographic projection and is a child of UICamera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Normalized viewport; screen y grows upward, so the bottom-right point gives the
			// bottom edge.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Size follows height fraction, keeping pixels constant: fullSize 1 at half height
			// gives 0.5.
			float screenSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != screenSize) mCam.orthographicSize = screenSize;
		}
	}
}
