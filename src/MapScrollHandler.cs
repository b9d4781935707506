/*
 * Scrolls the map horizontally by dragging and by scripted tweens. A drag sets a target x that is
 * clamped between 0 and the map's far edge, round(-mapSize/100 + 1). LateUpdate then eases the
 * transform toward that target each frame while the static isScroll flag is set. The tween helpers
 * move straight to either edge; the two plain edge tweens also set the drag target on finishing,
 * so a later LateUpdate doesn't pull the map back.
 */
using UnityEngine;

public class MapScrollHandler : MonoBehaviour {

	Vector3 dragPosition;
	GameObject bg;
	Vector3 screenPoint;
	Vector3 offset;
	
	float mapSize;
	float hozLimit;
	private Vector3 startingPos;

	/// <summary>
	/// Static, so it is shared by all instances and readable by other classes; it is set on drag
	/// and cleared once the target is reached.
	/// </summary>
	public static bool isScroll = false;
	Vector3 curPosition;
	Transform bgTransform;

	private float[] dimentions;
	#region Unity events
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		// Map width in the same units as the clamp; e.g. mapSize 2000 gives a far edge of
		// round(-20 + 1) = -19.
		mapSize = GameManager.GetInstance.levelData.mapWidth * Constants.TILE_WIDTH;
		bgTransform = this.transform;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}

	Vector3 mousePos;

	/// <summary>
	/// Raises the mouse down event.
	/// </summary>
	void OnMouseDown(){
		StartDrag ();
	}

	void StartDrag(){
		if (dimentions == null) {
			dimentions = ScreenResolutionManager.GetInstance.GetDimentionTouch ();
		}

		GameManager.GetInstance.HideButtonGroup ();
		// Screen x is scaled by 1.5 both here and in Drag, so the offset and later positions use
		// the same scaling.
		mousePos.x = 1.5f * Input.mousePosition.x;
		mousePos.y = Input.mousePosition.y;
		offset = bgTransform.position - Camera.main.ScreenToWorldPoint (mousePos);
	}

	/// <summary>
	/// Raises the mouse drag event.
	/// </summary>
	void OnMouseDrag(){
		Drag ();
	}

	/// <summary>
	/// Drag to move
	/// </summary>
	private void Drag(){
		isScroll = true;
		mousePos.x = 1.5f * Input.mousePosition.x;
		mousePos.y = Input.mousePosition.y;
		curPosition = Camera.main.ScreenToWorldPoint (mousePos) + offset;
		// Only x is a target; LateUpdate keeps the current y.
		curPosition.y = 0;
		if (curPosition.x > 0) {
			curPosition.x = 0;
		}
		// Clamp to the far edge; together with the check above, x stays within [edge, 0].
		if (curPosition.x < Mathf.Round (-mapSize / 100 + 1)) {
			curPosition.x = Mathf.Round (-mapSize / 100 + 1);
		}
	}
		

	public void ScrollToBegin(){
		LeanTween.moveX (bgTransform.gameObject, 0, 1f).setOnComplete(OnMoveToBeginDone);
	}

	/// <summary>
	/// Syncs the drag target with the tween's end point so LateUpdate holds the map there.
	/// </summary>
	void OnMoveToBeginDone(){
		curPosition.x = 0;
	}

	void OnMoveToEndDone(){
		curPosition.x = Mathf.Round (-mapSize / 100 + 1);
	}

	public void ScrollToEnd(){
		LeanTween.moveX (bgTransform.gameObject, Mathf.Round (-mapSize / 100 + 1),  1f).setOnComplete(OnMoveToEndDone);
	}

	/// <summary>
	/// Goes to the far edge and back to the start, each leg taking `time`, then runs the action;
	/// the drag target is not updated.
	/// </summary>
	public void ScrollRePositionCallback(float time, System.Action action){
		LeanTween.moveX (bgTransform.gameObject, Mathf.Round (-mapSize / 100 + 1), time).setOnComplete (() => {
			LeanTween.moveX (bgTransform.gameObject, 0, time).setOnComplete (() => {
				action ();
			});
		});
	}

	public void ScrollToEndCallback(System.Action action){
		ScrollToEndCallback (1f, action);
	}

	public void ScrollToEndCallback(float time, System.Action action){
		LeanTween.moveX (bgTransform.gameObject, Mathf.Round (-mapSize / 100 + 1), time).setOnComplete (() => {
			action ();
		});
	}

	public void ScrollToBeginCallback(System.Action action){
		ScrollToBeginCallback (1f, action);
	}

	public void ScrollToBeginCallback(float time, System.Action action){
		LeanTween.moveX (bgTransform.gameObject, 0, time).setOnComplete (() => {
			action();
		});
	}

	Vector3 lerpFrom = Vector3.zero;
	Vector3 lerpTo = Vector3.zero;
	Vector3 localPos = Vector3.zero;
	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate () {
		if (GameManager.GetInstance.IsShowBlock()) {
			return;
		}
		if (!isScroll) {
			return;
		}

		lerpFrom.x = bgTransform.position.x;
		lerpFrom.y = bgTransform.position.y;
		lerpTo.x = curPosition.x;
		lerpTo.y = bgTransform.position.y;

		// Stops when positions match to two decimals; the lerp below only approaches the target
		// without reaching it exactly.
		if (System.Math.Round (lerpFrom.x, 2) == System.Math.Round (lerpTo.x, 2)) {
			isScroll = false;
			return;
		}

		// Each frame covers a deltaTime*10 fraction of the remaining distance, about a sixth at 60
		// fps.
		bgTransform.position = Vector3.Lerp (lerpFrom, lerpTo, Time.deltaTime * 10);

		localPos.x = bgTransform.localPosition.x;
		localPos.y = bgTransform.localPosition.y;
		localPos.z = 0;
		// Local z is reset to 0 after the world-space move.
		bgTransform.localPosition = localPos;
	}
		
	#endregion
}
