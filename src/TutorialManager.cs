/*
 * Runs a step-by-step tutorial over the buttons array, with stepCount as the shared cursor into
 * every per-step array. Each step lifts its button onto the transparent overlay, points the arrow
 * at it and registers OnStepActionDone. That handler restores the button, schedules the next step
 * by Invoke or by hiding the instructor, then increments stepCount. A step with a message first
 * slides the instructor in, and the finished tween shows the bubble, button and arrow. Reaching
 * MAX_STEP_TO_FINISH hides everything and saves the tutorial as passed.
 * delayTimeForButtonVisibles, arrowDirections and instructorSide are read without bounds checks,
 * so each needs an entry for every step reached.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	
	public int MAX_STEP_TO_FINISH;
	public UIButton[] buttons;
	public float[] delayTimeForButtonVisibles;
	public ArrowDirection[] arrowDirections;

	public string[] messages;

	public InstructorDirection[] instructorSide;
	public InstructorNextAction[] instructorActions;

	public GameObject arrow;
	public TweenPosition instructor;
	public GameObject transparent;
	public GameObject messageBackground;
	public UILabel conversationMessage;
	private int targetButtonDepth;
	private Transform targetButtonParent;
	private int stepCount;
	private bool isInstructorShowed;
	private void Start()
	{
		// Runs only while the update-tutorial flag is set and the tutorial is not passed. Coins
		// below 600 get 600 added (450 becomes 1050, 700 stays 700), and club_man is set to
		// upgrade level 1.
		if (GameSharePref.ShowUpdateTutorial() && !GameSharePref.IsPassTutorial())
		{
			if (GameSharePref.GetCurrentCoins() < 600)
			{
				GameSharePref.SaveCurrentCoins(GameSharePref.GetCurrentCoins() + 600);
			}

			GameSharePref.SetTroopUpgradeLevel("club_man", 1);
			ShowTransparent();
			// Invoke finds the method by its name string, so the string must match StartTutorial
			// exactly.
			Invoke("StartTutorial", 0.2f);	
		}		
	}

	private void StartTutorial()
	{
		if (hasConvensation())
		{
			ShowInstructor();
			return;
		}

		Invoke("ShowNextTutorial", delayTimeForButtonVisibles[stepCount]);
	}

	private void ShowNextTutorial()
	{		
		// A step clicked without dialogue leads here; the next step may have its own.
		if (hasNextTutorial() && hasConvensation())
		{
			ShowInstructor();
			return;
		}
		ShowTransparent();
		EnableTargetButton();
		ShowArrow();
		CheckEndTutorial();
	}


	/// <summary>
	/// Runs as the click listener of the current step's button. hasNextTutorial and hasConvensation
	/// here still read the step just finished, because stepCount rises only at the end, while the
	/// delays are taken from stepCount + 1.
	/// </summary>
	public void OnStepActionDone()
	{
		ResetTargetButton();
		if (isInstructorShowed)
		{
			if (instructorActions.Length > stepCount + 1)
			{
				// DELAY_TO_NEXT on the next entry slides the instructor out; the reverse tween
				// ends in OnInstructorDisapear, which runs after stepCount has risen and so
				// decides from the new step.
				if(instructorActions[stepCount + 1] == InstructorNextAction.DELAY_TO_NEXT) {
					HideInstructor();
				}
				else
				{
					if (hasNextTutorial())
					{
						if (hasConvensation())
						{
							HideArrow();
							HideConversasionMessage();
							// The instructor stays on screen; after the next step's delay,
							// OnInstructorAppear shows the bubble, button and arrow for the
							// incremented stepCount.
							Invoke("OnInstructorAppear", delayTimeForButtonVisibles[stepCount + 1]);
						}
						else
						{
							HideInstructor();
							HideArrow();
							HideConversasionMessage();	
							Invoke("ShowNextTutorial", delayTimeForButtonVisibles[stepCount + 1]);
						}	
					}
					CheckEndTutorial();
				}
			}
			else
			{
				HideInstructor();
			}
			
		}

		// For a step without dialogue, the next step appears after its own delay, or with no delay
		// when instructorActions has no entry for it.
		if (hasNextTutorial() && !hasConvensation())
		{
			if (instructorActions.Length > stepCount + 1)
			{
				HideArrow();
				HideConversasionMessage();
				Invoke("ShowNextTutorial", delayTimeForButtonVisibles[stepCount + 1]);
				CheckEndTutorial();
			}
			else
			{
				HideArrow();
				HideConversasionMessage();
				Invoke("ShowNextTutorial", 0f);
				CheckEndTutorial();
			}
		}

		// Incremented last, so every method scheduled above runs with stepCount already on the
		// next step.
		stepCount++;
	}


	private void OnInstructorAppear()
	{
		ShowConversasionMessage();
		EnableTargetButton();		
		ShowArrow();
	}

	void OnInstructorDisapear()
	{
		Debug.Log("OnInstructorDisapear: ");
		if (hasNextTutorial())
		{
			if (hasConvensation())
			{
				ShowInstructor();
			}
			else
			{
				Invoke("ShowNextTutorial", delayTimeForButtonVisibles[stepCount]);
			}	
		}

		CheckEndTutorial();
	}

	private bool hasNextTutorial()
	{
		if (stepCount >= buttons.Length) {
			return false;
		}
		else {
			return true;
		}
	}

	private bool hasConvensation()
	{
		// A null or empty message marks a step without the instructor; steps beyond the end of
		// messages count the same.
		if (stepCount < messages.Length) {		
			return !string.IsNullOrEmpty(messages[stepCount]);
		}
		return false;
	}


	private void HideConversasionMessage()
	{
		messageBackground.SetActive(false);
	}

	private void ShowConversasionMessage()
	{
		if(instructorSide[stepCount] == InstructorDirection.LEFT_SIDE)
		{
			conversationMessage.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			conversationMessage.gameObject.transform.localPosition = new Vector3(-118.25f, 50f, 0);
		}
		else
		{
			conversationMessage.gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
			conversationMessage.gameObject.transform.localPosition = new Vector3(118.25f, 50f, 0);
		}
		
		conversationMessage.text = messages[stepCount];
		messageBackground.SetActive(true);
	}

	private void ShowInstructor()
	{
		// The flag turns a second call made while the instructor is out into a no-op, so the
		// slide-in does not restart.
		if (isInstructorShowed == false)
		{
			isInstructorShowed = true;
			instructor.gameObject.SetActive(true);	
			if (instructorSide[stepCount] == InstructorDirection.RIGHT_SIDE)
			{
				Vector3 fromTo = new Vector3(782.0499f, -135f, 0);
				instructor.gameObject.transform.localPosition = fromTo;
				instructor.gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
				instructor.from = fromTo;
				instructor.to = new Vector3(330, -135, 0);
			}
			else
			{
				Vector3 fromTo = new Vector3(-782.0499f, -135f, 0);
				instructor.gameObject.transform.localPosition =fromTo;
				instructor.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				instructor.from = fromTo;
				instructor.to = new Vector3(-330, -135, 0);
			}

			instructor.enabled = true;		
			// Clearing first leaves only the appear handler on the forward play; HideInstructor
			// swaps in the disappear handler before it plays the tween in reverse.
			instructor.onFinished.Clear();
			instructor.onFinished.Add(new EventDelegate(OnInstructorAppear));
			ShowTransparent();
			instructor.PlayForward();			
		}
	}

	private void HideInstructor()
	{
		if (isInstructorShowed == true)
		{
			isInstructorShowed = false;
			HideArrow();
			HideConversasionMessage();					
			instructor.onFinished.Clear();
			instructor.onFinished.Add(new EventDelegate(OnInstructorDisapear));
			instructor.enabled = true;			
			instructor.PlayReverse();
		}
	}



	private void ShowArrow()
	{
		if (stepCount < buttons.Length)
		{
			// The arrow is placed on the button and then bobs between 120 and 150 units off it on
			// the chosen side. For TOP_SIDE on a button at (40, 0), x stays 40 and y moves between
			// 120 and 150 with rotation 0. Any direction other than top, left or right is placed
			// below the button, rotated 180.
			Vector3 btnPos = buttons[stepCount].transform.localPosition;
			arrow.transform.localPosition = btnPos;
			arrow.gameObject.SetActive(true);
			TweenPosition tweenPostion = arrow.gameObject.GetComponent<TweenPosition>();
			if (arrowDirections[stepCount] == ArrowDirection.TOP_SIDE)
			{				
				RotateInstructArrow(0);
				tweenPostion.from.x = btnPos.x;
				tweenPostion.to.x = btnPos.x;
				tweenPostion.from.y = arrow.transform.localPosition.y + 120;
				tweenPostion.to.y = arrow.transform.localPosition.y + 150;
			}
			else if (arrowDirections[stepCount] == ArrowDirection.LEFT_SIDE)
			{
				RotateInstructArrow(90);
				tweenPostion.from.y = btnPos.y;
				tweenPostion.to.y = btnPos.y;
				tweenPostion.from.x = arrow.transform.localPosition.x - 120;
				tweenPostion.to.x = arrow.transform.localPosition.x - 150;
			}
			else if (arrowDirections[stepCount] == ArrowDirection.RIGHT_SIDE)
			{
				RotateInstructArrow(-90);
				tweenPostion.from.y = btnPos.y;
				tweenPostion.to.y = btnPos.y;
				tweenPostion.from.x = arrow.transform.localPosition.x + 120;
				tweenPostion.to.x = arrow.transform.localPosition.x + 150;
			}
			else
			{
				RotateInstructArrow(180);
				tweenPostion.from.x = btnPos.x;
				tweenPostion.to.x = btnPos.x;
				tweenPostion.from.y = arrow.transform.localPosition.y - 120;
				tweenPostion.to.y = arrow.transform.localPosition.y - 150;
			}
		}		
	}

	void RotateInstructArrow(float angle)
	{
		Quaternion curQuaternion =  arrow.transform.localRotation;
		curQuaternion.eulerAngles = new Vector3(0, 0, angle);
		arrow.transform.localRotation = curQuaternion;
	}

	private void HideArrow()
	{
		arrow.gameObject.SetActive(false);
	}


	private void EnableTargetButton()
	{
		if (stepCount < buttons.Length)
		{							
			// ResetTargetButton restores this depth and parent, so the two calls must pair up on
			// the same stepCount; while the button sits on the overlay, its first child sprite has
			// 3 extra depth.
			targetButtonDepth = buttons[stepCount].transform.GetChild(0).GetComponent<UISprite>().depth;
			targetButtonParent = buttons[stepCount].gameObject.transform.parent;
			buttons[stepCount].gameObject.transform.parent = transparent.transform;
			buttons[stepCount].transform.GetChild(0).GetComponent<UISprite>().depth += 3;			
			RedrawButton();
			PriraDor.UIUtils.RegisterButtonListener(buttons[stepCount], new EventDelegate.Callback(OnStepActionDone));
		}	
	}


	private void ResetTargetButton()
	{
		if (stepCount < buttons.Length) 
		{
			PriraDor.UIUtils.UnRegisterButtonListener(buttons[stepCount], new EventDelegate.Callback(OnStepActionDone));
			buttons[stepCount].transform.GetChild(0).GetComponent<UISprite>().depth = targetButtonDepth;
			buttons[stepCount].gameObject.transform.parent = targetButtonParent;			
			RedrawButton();
		}
	}

	private void RedrawButton()
	{
		buttons[stepCount].gameObject.SetActive(false);
		buttons[stepCount].gameObject.SetActive(true);
	}
	

	private void ShowTransparent()
	{
		transparent.SetActive(true);
	}

	private void HideTransparent()
	{
		transparent.SetActive(false);
	}

	private void CheckEndTutorial()
	{
		if (MAX_STEP_TO_FINISH == stepCount) 
		{
			EndTutorial();
		} 
	}

	private void EndTutorial()
	{		
		HideTransparent();
		HideArrow();
        HideConversasionMessage();
        HideInstructor();
		// With the update flag cleared and the pass flag set, Start does not run the tutorial
		// again.
		GameSharePref.SetUpdateTutorial(false);
		GameSharePref.SetPassTutorial(true);
	}
}
