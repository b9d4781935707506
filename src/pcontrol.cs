/*
 * Moves this object one grid cell of 119 units per arrow key press, using HOTween tweens on
 * localPosition. Update accepts input only in IDLE and checks Up before Left and Right. Each
 * tween's completion callback returns the state to IDLE, so moves never overlap.
 */
using UnityEngine;
using Holoville.HOTween;

public class PControl : MonoBehaviour {
    const float GRID_WIDTH = 119f;
	/// <summary>
	/// Used as the HOTween duration in seconds, so a larger value makes each move slower.
	/// </summary>
	public float speed;
    
    private Transform myTransform;
	private tk2dSpriteAnimator animator;
	enum CState{
		IDLE = 0,
		JUMPING = 1,
		RUNNING = 2
	}
	
	private CState state;
	
	/// <summary>
	/// Set to -1 for left and 1 for right; Run multiplies it by the cell width, so a right move
	/// adds 119 to x.
	/// </summary>
	private int normalizedDirection;
	
	void Start () {
		state = CState.IDLE;
		
		animator = GetComponent<tk2dSpriteAnimator> ();
        myTransform = transform;
	}
	
	
	void Update () {
		
		if (Input.GetKey (KeyCode.UpArrow)){
			if(state == CState.IDLE)
				Jump();
		}else if(Input.GetKey (KeyCode.LeftArrow)){
			if(state == CState.IDLE){
				normalizedDirection = -1;
				Run ();
			}
		}else if(Input.GetKey (KeyCode.RightArrow)){
			if(state == CState.IDLE){
				normalizedDirection = 1;
				Run ();
			}
		}
	}
	
	public void Run(){
		
		if(state != CState.RUNNING){
			
            state = CState.RUNNING;
		
			ChangeDirection();
            
            Vector3 posTarget = myTransform.localPosition;
            posTarget.x += normalizedDirection * GRID_WIDTH;
            
            HOTween.To(myTransform,speed,
                       new TweenParms().
                        Prop("localPosition",posTarget).
                        Ease(EaseType.EaseOutSine ).
                       OnComplete(delegate(TweenEvent p_callback)
                        {
                                state = CState.IDLE;
                        } )
            );
            
            
           
           
			
		}
		
	}
	
	public void Jump(){

        if (state == CState.IDLE)
        {
			
            state = CState.JUMPING;
		
			ChangeDirection();
			
            Vector3 posTarget = myTransform.localPosition;
            // A jump rises one cell with no horizontal change and does not return to the starting
            // height by itself.
            posTarget.y += GRID_WIDTH;
            
            HOTween.To(myTransform, speed,
                       new TweenParms().
                        Prop("localPosition", posTarget).
                        Ease(EaseType.EaseOutSine).
                      
                       OnComplete(delegate(TweenEvent p_callback)
                        {
                            state = CState.IDLE;
                        })
            );
			
		}
		
	}
	
	private void ChangeDirection(){
	}
}
