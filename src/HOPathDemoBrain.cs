/*
 * Moves CubeTrans1 around the points of its HOPath component as a closed curved path, one lap per
 * 10 seconds, with linear easing, restarting forever.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Path;
using Holoville.HOTween.Plugins;
public class HOPathDemoBrain : MonoBehaviour
{

    public Transform CubeTrans1, target1;

    void Start()
    {
        // You'll probably only need the these two settings
        HOTween.Init(true, true, true);
        Vector3[] path = CubeTrans1.GetComponent<HOPath>().Points;
        HOTween.To(CubeTrans1, 10, new TweenParms().Prop("position", new PlugVector3Path(path, false, PathType.Curved).ClosePath().OrientToPath(Axis.None)).Loops(-1, LoopType.Restart).Ease(EaseType.Linear));
    }
}
