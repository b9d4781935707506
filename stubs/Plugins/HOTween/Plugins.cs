// Stand-in for HOTween's path plug-in (Holoville.HOTween.Plugins.PlugVector3Path) and its base ABSTweenPlugin.
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>The tween goes from the start value through the points (offset by the start
	/// value when relative), back to the start when closed. Orientation is not simulated.</summary>
	public class PlugVector3Path : ABSTweenPlugin
	{
		internal readonly Vector3[] points;
		internal readonly bool isRelative;
		internal bool closed;

		public PlugVector3Path(Vector3[] p_path, bool p_isRelative, PathType p_type)
		{
			points = p_path ?? new Vector3[0];
			isRelative = p_isRelative;
		}

		public PlugVector3Path ClosePath()
		{
			closed = true;
			return this;
		}

		public PlugVector3Path Is2D(bool p_isInverse)
		{
			return this;
		}

		public PlugVector3Path OrientToPath()
		{
			return this;
		}

		public PlugVector3Path OrientToPath(Axis p_lockRotationAxis)
		{
			return this;
		}
	}
}
