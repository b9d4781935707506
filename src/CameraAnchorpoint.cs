/*
 * Pins an object to one of nine points of an AnchorCamera's screen extents plus an offset, and
 * scales it by the camera's world height over the native resolution height. In the editor it runs
 * again on every LateUpdate. In play mode it runs at Awake, once in the first LateUpdate, and at
 * OnDestroy. Nothing moves while AnchorCamera is unset.
 */
using UnityEngine;

[AddComponentMenu("CustomCamera/CameraAnchorPoint")]
[ExecuteInEditMode]
[System.Serializable]
public class CameraAnchorPoint : MonoBehaviour
{
	public enum Anchor
	{
		TopLeft,TopCenter,TopRight,
		CenterLeft,Center,CenterRight,
		BottomLeft,BottomCenter,BottomRight
	}
    [System.NonSerialized]
    private int playUpdateCount=0;
	public Anchor anchor;
	public Vector2 offset = Vector2.zero;
	
	public AnchorCamera AnchorCamera ;
	
	
	private Vector3 newPosition;
	
	// Cached transform, also used when updating in the editor.
	private Transform __transform;
	private Transform _transform { get { if(__transform == null) __transform = transform; return __transform; } }

	void Awake()
	{
		UpdateTransform(); 
	}
	
	void UpdateTransform() {
		UpdateScale();
		
		if(AnchorCamera != null) {
				Rect extents = AnchorCamera.ScreenExtents;
				
				float top = extents.yMin;
				float bottom = extents.yMax;
				float middle = ( bottom + top ) * 0.5f;
			
				float left = extents.xMin;
				float right = extents.xMax;
				float center = ( left + right ) * 0.5f;
			
				Vector3 pos = Vector3.zero;
				
				// Every anchor places z at 10; only x and y change.
				switch(anchor)
				{
				case Anchor.TopLeft:
					pos = new Vector3(left,top,10);break;
				case Anchor.TopCenter:
					pos = new Vector3(center,top,10);break;
				case Anchor.TopRight:
					pos = new Vector3(right,top,10);break;
				case Anchor.CenterLeft:
					pos = new Vector3(left,middle,10);break;
				case Anchor.Center:
					pos = new Vector3(center,middle,10);break;
				case Anchor.CenterRight:
					pos = new Vector3(right,middle,10);break;
				case Anchor.BottomLeft:
					pos = new Vector3(left,bottom,10);break;
				case Anchor.BottomCenter:
					pos = new Vector3(center,bottom,10);break;
				case Anchor.BottomRight:
					pos = new Vector3(right,bottom,10);break;
				}
				
				newPosition = pos + new Vector3(offset.x, offset.y, 0);
			Vector3 currentPosition = _transform.localPosition;
				// Writes only on change, so repeated edit-mode passes leave an unchanged transform
				// alone.
				if(currentPosition != newPosition) {
					_transform.localPosition = newPosition;
				}
			}
	}
	
	public void UpdateScale() {
		

		
		if(AnchorCamera != null) {
			
			// Twice the orthographic size is the view height in world units; a size of 3.2 over a
			// native height of 640 gives 0.01.
			float scale = AnchorCamera.camera.orthographicSize*2 / AnchorCamera.nativeResolutionHeight;
			
			Vector3 newScale = new Vector3(scale, scale, scale);
			Vector3 currentScale = _transform.localScale;
			if(currentScale != newScale) {
				_transform.localScale = newScale;
			}
		}
	}
	
	public void ForceUpdateTransform() {
	}
	
	void OnDestroy() {
		
		if (Application.isPlaying) {
			UpdateTransform();
		}
	}
	
	void LateUpdate() {
		if (!Application.isPlaying)
		{
			UpdateTransform();
		}
        else
        {
            if (playUpdateCount<1)
            {
                playUpdateCount++;
                UpdateTransform();
            }
            
        }
	}
}
