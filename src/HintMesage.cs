/*
 * Plays a label in, holds it, plays it out, then destroys its game object. Awake sorts the
 * object's tweens by tweenGroup into in and out. Show sets the text and plays the in tweens. When
 * the in-position tween finishes, Hide runs one second later, and the finish of the out-position
 * tween destroys the object. Each half lasts duration/2, so Show(msg, 2) takes about 1 + 1 + 1
 * seconds.
 */
using UnityEngine;

public class HintMesage : MonoBehaviour {

    private UILabel hintMessage;
    private TweenAlpha tweenAlphaIn;
    private TweenAlpha tweenAlphaOut;
    private TweenPosition tweenPositionIn;
    private TweenPosition tweenPositionOut;

    private Transform myTransform;
    private float duration;

    void Awake()
    {
        hintMessage = GetComponent<UILabel>();

        //Get components and find match IN/OUT animation
        var tweenAlphas = GetComponents<TweenAlpha>();
        foreach (var tweenAlpha in tweenAlphas)
        {
            // A TweenAlpha in group 2 counts as "in" and any other group as "out", while a
            // TweenPosition uses group 1 for "in". If one side has several tweens, the last one
            // found is used.
            if (tweenAlpha.tweenGroup == 2)
                tweenAlphaIn = tweenAlpha;
            else
                tweenAlphaOut = tweenAlpha;
        }

        var tweenPositions = GetComponents<TweenPosition>();
        foreach (var tweenPosion in tweenPositions)
        {
            if (tweenPosion.tweenGroup == 1)
                tweenPositionIn = tweenPosion;
            else
                tweenPositionOut = tweenPosion;
        }

        myTransform = transform;

    }

    public void Show(string message, float duration)
    {
        this.duration = duration;
        hintMessage.text = message;

        //Prepare in animation and play
        var inPos = myTransform.position;
        // The in-motion rises 100 units to the current position, e.g. y=20 animates from -80 to
        // 20.
        inPos.y -= 100;
        tweenPositionIn.from = inPos;
        tweenPositionIn.duration = duration / 2;
        inPos.y += 100;
        tweenPositionIn.to = inPos;

        tweenAlphaIn.duration = duration / 2;

        tweenAlphaIn.enabled = true;
        tweenAlphaIn.PlayForward();

        tweenPositionIn.enabled = true;
        tweenPositionIn.PlayForward();

        tweenPositionIn.onFinished.Add(new EventDelegate(OnTweenInFinish));
    }

    void OnTweenInFinish()
    {
        //Play Out animation
        Invoke("Hide",1);
    }

    void OnTweenOutFinish()
    {
        //Destroy when out is completed
        DestroyImmediate(gameObject, true);
    }

    void Hide()
    {
        var outPos = myTransform.position;

        tweenPositionOut.from = outPos;
        tweenPositionOut.duration = duration / 2;
        // The out-motion continues 100 units upward from where the hint rests, e.g. 20 to 120,
        // while fading.
        outPos.y +=100;
        tweenPositionOut.to = outPos;

        tweenPositionOut.PlayForward();

        tweenAlphaOut.duration = duration/2;
        tweenAlphaOut.enabled = true;
        tweenAlphaOut.PlayForward();

        tweenPositionOut.enabled = true;
        tweenPositionOut.onFinished.Add(new EventDelegate(OnTweenOutFinish));
    }

    void Update()
    {

    }
}
