// Stand-in for HOTween 1.x (Holoville.HOTween): HOTween.To/Kill/Init, Tweener, TweenEvent, TweenDelegate and the enums that src uses.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutSine, EaseOutQuad, EaseOutBounce }
	public enum LoopType { Restart }
	public enum PathType { Linear, Curved }
	public enum Axis { None = 0 }

	public class TweenDelegate
	{
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	public class TweenEvent
	{
		internal TweenEvent()
		{
		}
	}

	/// <summary>
	/// Tweens run on scaled game time: after delay plus duration (times the loops) each property
	/// holds its end value and the completion callback runs. Values move linearly on the way
	/// (Vector3 and float; a path goes through its points); easing is not applied. A tween with
	/// infinite loops never completes.
	/// </summary>
	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static bool overwrite;

		public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowOverwriteManager)
		{
			overwrite = p_allowOverwriteManager;
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			tweens.RemoveAll(t => t.killed || (t.target is UnityEngine.Object && (UnityEngine.Object)t.target == null));
			if (overwrite) {
				foreach (Tweener old in tweens)
					if (old.target == p_target && old.parms.props.Exists(p => p_parms.props.Exists(q => q.name == p.name)))
						old.killed = true;
			}
			Tweener tween = new Tweener(p_target, p_duration, p_parms);
			tweens.Add(tween);
			PluginRunner.Add(tween.Step);
			return tween;
		}

		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (Tweener t in tweens) {
				if (!t.killed && t.target == p_target) {
					t.killed = true;
					count++;
				}
			}
			tweens.RemoveAll(t => t.killed);
			return count;
		}
	}

	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		internal readonly TweenParms parms;
		internal bool killed;
		readonly float duration;
		float elapsed;
		bool started;
		readonly List<Func<float, object>> setters = new List<Func<float, object>>();

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		internal bool Step(float dt)
		{
			if (killed || (target is UnityEngine.Object && (UnityEngine.Object)target == null)) {
				killed = true;
				return true;
			}
			elapsed += dt;
			if (elapsed < parms.delay)
				return false;
			if (!started) {
				started = true;
				foreach (TweenParms.PropSpec prop in parms.props)
					setters.Add(Setter(prop));
			}
			float t = duration > 0f ? (elapsed - parms.delay) / duration : 1f;
			bool done = parms.loops >= 0 && t >= Math.Max(parms.loops, 1);
			if (done) {
				t = 1f;
			} else if (t >= 1f) {
				t -= (int)t;
			}
			foreach (Func<float, object> set in setters)
				set(t);
			if (!done)
				return false;
			killed = true;
			if (parms.onComplete != null)
				parms.onComplete(new TweenEvent());
			return true;
		}

		// Reads the start value now and gives a function that sets the value for a time ratio.
		Func<float, object> Setter(TweenParms.PropSpec prop)
		{
			Type type = target.GetType();
			PropertyInfo pi = type.GetProperty(prop.name, BindingFlags.Public | BindingFlags.Instance);
			FieldInfo fi = pi == null ? type.GetField(prop.name, BindingFlags.Public | BindingFlags.Instance) : null;
			if (pi == null && fi == null)
				throw new ArgumentException("HOTween: " + type.Name + " has no property or field " + prop.name);
			Func<object> get = () => pi != null ? pi.GetValue(target, null) : fi.GetValue(target);
			Action<object> set = v => { if (pi != null) pi.SetValue(target, v, null); else fi.SetValue(target, v); };
			object start = get();

			if (prop.path != null) {
				Vector3 from = (Vector3)start;
				PlugVector3Path plug = prop.path;
				List<Vector3> points = new List<Vector3>();
				points.Add(from);
				foreach (Vector3 p in plug.points)
					points.Add(plug.isRelative || prop.isRelative ? Add(from, p) : p);
				if (plug.closed)
					points.Add(from);
				return r => { Vector3 v = OnPath(points, r); set(v); return v; };
			}
			object end = prop.endValue;
			if (start is Vector3 && end is Vector3) {
				Vector3 a = (Vector3)start;
				Vector3 b = prop.isRelative ? Add(a, (Vector3)end) : (Vector3)end;
				return r => { Vector3 v = Lerp(a, b, r); set(v); return v; };
			}
			if (start is float) {
				float a = (float)start;
				float b = Convert.ToSingle(end) + (prop.isRelative ? a : 0f);
				return r => { float v = a + (b - a) * r; set(v); return v; };
			}
			// A start value of any other type, such as Color, Quaternion or int, holds still and
			// then jumps to its end value only at the end. HOTween has plug-ins that tween those
			// types smoothly instead.
			return r => { if (r >= 1f) set(end); return end; };
		}

		static Vector3 Add(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float r)
		{
			return new Vector3(a.x + (b.x - a.x) * r, a.y + (b.y - a.y) * r, a.z + (b.z - a.z) * r);
		}

		/// <summary>
		/// Each segment gets an equal share of time, whatever its length, and a PathType.Curved
		/// path is still followed as straight segments, unlike HOTween, which curves it. For
		/// example, with 4 points and r 0.5: s is 1.5, i is 1, and the value lies halfway between
		/// points[1] and points[2].
		/// </summary>
		static Vector3 OnPath(List<Vector3> points, float r)
		{
			int segments = points.Count - 1;
			if (segments < 1 || r >= 1f)
				return points[points.Count - 1];
			float s = r * segments;
			int i = (int)s;
			return Lerp(points[i], points[i + 1], s - i);
		}
	}

	public class TweenParms
	{
		internal class PropSpec
		{
			public string name;
			public object endValue;
			public PlugVector3Path path;
			public bool isRelative;
		}

		internal readonly List<PropSpec> props = new List<PropSpec>();
		internal float delay;
		internal int loops = 1;
		internal TweenDelegate.TweenCallbackWParms onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new PropSpec { name = p_propName, endValue = p_endVal });
			return this;
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			return Prop(p_propName, p_plugin, false);
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin, bool p_isRelative)
		{
			props.Add(new PropSpec { name = p_propName, path = (PlugVector3Path)p_plugin, isRelative = p_isRelative });
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			return this;
		}

		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			return this;
		}

		/// <summary>
		/// The extra parameters are dropped, and the TweenEvent handed to the callback carries none
		/// of them, unlike HOTween, whose TweenEvent.parms holds them.
		/// </summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = p_function;
			return this;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
	}
}
