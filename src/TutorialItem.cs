/*
 * Holds inspector settings for one tutorial step: message text and position, delays and durations
 * for message, arrow and hand, hand start and end points and flips, and whether the next step
 * shows automatically. It has no behaviour of its own.
 */
using UnityEngine;

public class TutorialItem : MonoBehaviour {

    public string message;
    public Vector3 messagePos;

    public float delayTimeToShowMessage;
    public float showMesaageTime;

    public Vector3 personPos;
    public bool isPersonFromRight;

    public bool isKeepPersonVisibleForNextTutorial = false;

    public bool setArrowPositionByObject;
    public float arrowAddationDeltaY;
    public float arrowAddationDeltaX;

    public Vector3 arrowPos;
    public float delayTimeToShowArrow;
    
    public Vector3 handStartPos;
    public Vector3 handEndPos;
    public float delayTimeToShowHand;
    public float showHandTime;
    public bool isHandFlipX;
    public bool isHandFlipY;

    public float showTutorialTime;

    public bool IsAutoShowNextTutorial;
    public float delayTimeToAutoShowNextTutorial;

    public float delayTimeToShowNextTutorial;
}
