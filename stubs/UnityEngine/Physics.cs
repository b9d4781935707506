// Stand-in for Unity's colliders, rigidbodies and Physics2D: axis-aligned bounds in x/y, velocities moved and trigger messages sent once per FixedUpdate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds { get { return PhysicsWorld.Box(transform, center, size); } }
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get; set; }
		internal override Bounds WorldBounds { get { return PhysicsWorld.Box(transform, center, size); } }
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// Velocity is the only state here. Each physics step moves the body by it, with no
		/// gravity, mass or collision response, unlike Unity's Rigidbody2D.
		/// </summary>
		public Vector2 velocity { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public float fraction { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>Active colliders on the mask's layers whose bounds overlap the rectangle with corners pointA and pointB.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return PhysicsWorld.Live2D().Where(c => InMask(c, layerMask) && PhysicsWorld.Overlap(c.WorldBounds, min, max)).ToArray();
		}

		/// <summary>Active colliders on the mask's layers that the segment crosses, nearest first.</summary>
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in PhysicsWorld.Live2D())
			{
				float f;
				if (InMask(c, layerMask) && PhysicsWorld.Segment(c.WorldBounds, start, end, out f))
					hits.Add(new RaycastHit2D { collider = c, fraction = f });
			}
			return hits.OrderBy(h => h.fraction).ToArray();
		}

		static bool InMask(Component c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }
	}

	internal static class PhysicsWorld
	{
		static HashSet<Tuple<Component, Component>> touching = new HashSet<Tuple<Component, Component>>();

		internal static void Reset() { touching.Clear(); }

		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Vector3 scaled = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z));
			return new Bounds(t.position + Vector3.Scale(center, s), scaled);
		}

		internal static bool Overlap(Bounds b, Vector2 min, Vector2 max)
		{
			return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y;
		}

		/// <summary>Slab test of the segment against the bounds in x/y; f is where it enters (0..1).</summary>
		internal static bool Segment(Bounds b, Vector2 a, Vector2 e, out float f)
		{
			float t0 = 0f, t1 = 1f;
			f = 0f;
			float[] from = { a.x, a.y }, d = { e.x - a.x, e.y - a.y }, lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (from[i] < lo[i] || from[i] > hi[i])
						return false;
					continue;
				}
				float u = (lo[i] - from[i]) / d[i], v = (hi[i] - from[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(u, v));
				t1 = Math.Min(t1, Math.Max(u, v));
				if (t0 > t1)
					return false;
			}
			f = t0;
			return true;
		}

		static bool Live(Component c)
		{
			return !c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy;
		}

		internal static List<Collider2D> Live2D()
		{
			return Engine.comps.OfType<Collider2D>().Where(c => c.enabled && Live(c)).ToList();
		}

		static bool HasBody(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody2D>() != null || t.gameObject.GetComponent<Rigidbody>() != null)
					return true;
			return false;
		}

		/// <summary>Moves 2D bodies by their velocity, then sends OnTrigger(Enter|Stay|Exit)(2D) between overlapping colliders where one is a trigger and one has a rigidbody.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody2D rb in Engine.comps.OfType<Rigidbody2D>().Where(Live).ToList())
				if (rb.velocity != Vector2.zero)
					rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);

			List<Collider2D> c2 = Live2D();
			List<Collider> c3 = Engine.comps.OfType<Collider>().Where(c => c.enabled && Live(c)).ToList();
			HashSet<Tuple<Component, Component>> now = new HashSet<Tuple<Component, Component>>();
			Pairs(c2.Cast<Component>().ToList(), c => ((Collider2D)c).isTrigger, c => ((Collider2D)c).WorldBounds, now);
			Pairs(c3.Cast<Component>().ToList(), c => ((Collider)c).isTrigger, c => ((Collider)c).WorldBounds, now);

			foreach (Tuple<Component, Component> p in now)
				Send(p, touching.Contains(p) ? "Stay" : "Enter");
			foreach (Tuple<Component, Component> p in touching)
				if (!now.Contains(p))
					Send(p, "Exit");
			touching = now;
		}

		static void Pairs(List<Component> cols, Func<Component, bool> trigger, Func<Component, Bounds> bounds, HashSet<Tuple<Component, Component>> into)
		{
			List<Bounds> bs = cols.Select(bounds).ToList();
			List<bool> bodies = cols.Select(HasBody).ToList();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					// Only pairs in which one collider is a trigger are recorded. Two solid
					// colliders pass through each other and get no OnCollision messages, whereas
					// Unity would block them and send those messages.
					if (cols[i].gameObject == cols[j].gameObject || !(trigger(cols[i]) || trigger(cols[j])) || !(bodies[i] || bodies[j]))
						continue;
					if (Overlap(bs[i], new Vector2(bs[j].min.x, bs[j].min.y), new Vector2(bs[j].max.x, bs[j].max.y)))
						into.Add(Tuple.Create(cols[i], cols[j]));
				}
			}
		}

		static void Send(Tuple<Component, Component> p, string phase)
		{
			string name = "OnTrigger" + phase + (p.Item1 is Collider2D ? "2D" : "");
			if (Live(p.Item1))
				Engine.CallMessage(p.Item1.gameObject, name, p.Item2);
			if (Live(p.Item2))
				Engine.CallMessage(p.Item2.gameObject, name, p.Item1);
		}
	}
}
