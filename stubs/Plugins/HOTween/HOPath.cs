// Stand-in for HOTween's HOPath editor component (Holoville.HOTween.Path.HOPath): holds the path's points.
using UnityEngine;

namespace Holoville.HOTween.Path
{
	public class HOPath : MonoBehaviour
	{
		public Vector3[] Points = new Vector3[0];
	}
}
