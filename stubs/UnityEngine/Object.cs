// Stand-in for UnityEngine.Object, GameObject, Component, Transform, Behaviour and ScriptableObject: plain objects kept by the Engine class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		/// <summary>Unity's null rule: a destroyed object equals null.</summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return exists != null; }

		public override bool Equals(object o)
		{
			if (o != null && !(o is Object))
				return false;
			return this == (Object)o;
		}
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored, so this destroys the object just as the one-argument form does.
		/// Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }

		public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() { return (T)(object)Engine.FindObjects(typeof(T)).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool kept;
		internal bool dying;
		readonly Transform tr;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			tr = new Transform();
			Engine.Register(this, tr);
		}

		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when a tag that is not defined is
		/// assigned.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T AddComponent<T>() { return (T)(object)Engine.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }

		/// <summary>An active scene object of that name, or one reached by a path "a/b" ("/a/b" starts at a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects)
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (name.StartsWith("/") && g.transform.parent != null))
					continue;
				Transform t = g.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool dying;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public Camera camera { get { return go.camera; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		internal bool live;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				Engine.RefreshEnabled(this);
			}
		}
	}

	/// <summary>Positions and scales relative to the parent: position = parent.position + parent's scale * localPosition. Rotations are only stored.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Vector3 ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }

		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.position + Vector3.Scale(parentT.lossyScale, lp); }
			set { lp = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			// The parent's Euler angles are subtracted from the new ones. This agrees with Unity's
			// Quaternion.Inverse(parent.rotation) * value only when both rotations turn about the
			// same single axis.
			set { lr = parentT == null ? value : Quaternion.Euler(value.eulerAngles - parentT.rotation.eulerAngles); }
		}

		/// <summary>Setting the parent keeps the world position and scale, as in Unity.</summary>
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT)
				return;
			for (Transform t = p; t != null; t = t.parentT)
				if (t == this)
					return;
			Vector3 pos = position;
			Vector3 scale = lossyScale;
			Quaternion rot = rotation;
			Engine.Attach(this, p);
			if (worldPositionStays)
			{
				position = pos;
				ls = p == null ? scale : Divide(scale, p.lossyScale);
				rotation = rot;
			}
			Engine.HierarchyChanged(gameObject);
		}

		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>A child by name, or by a path "a/b" of child names; inactive children too.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
		/// <summary>
		/// The offset is added in world axes. Unity's one-argument Translate moves along the
		/// object's own rotated axes, so the two agree only while the object's rotation is the
		/// identity.
		/// </summary>
		public void Translate(Vector3 translation) { position = position + translation; }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() { return (T)(object)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}
	}
}
