// Stand-in for the Unity player loop: the Engine class (the stand-in's own API for host/ and tests/) keeps the objects, wakes them, steps frames and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Unscaled seconds per frame; Time.deltaTime = FrameTime * Time.timeScale.</summary>
		public static float FrameTime = 0.02f;
		/// <summary>Builds the objects of the named scene (set by host/tests).</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Builds the prefab for a Resources path, or returns null.</summary>
		public static Func<string, GameObject> PrefabProvider;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
		/// <summary>The pointer (the mouse, or one touch) in screen pixels: Input.mousePosition.</summary>
		public static Vector3 PointerPosition;
		static GameObject pressed;
		static bool pressPending, releasePending;
		internal static bool pointerHeld, pointerDown, pointerUp;
		static string guiPending;
		internal static string guiPressed, typedText;
		/// <summary>The texts of the labels drawn by the last frame's OnGUI.</summary>
		public static readonly List<string> GuiLabels = new List<string>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> invokes = new List<Timer>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static int buildDepth;
		static readonly List<Component> built = new List<Component>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		class Timer
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
			public float rate;
		}

		/// <summary>Every live scene object (not assets), in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }
		}

		/// <summary>One frame: FixedUpdate, Update, coroutines, LateUpdate, Invoke timers, destroys at end, then a pending scene load.</summary>
		public static void Step()
		{
			keysNow = keysPending;
			keysPending = new HashSet<KeyCode>();
			Time.frameCount++;
			Time.now += Time.deltaTime;
			StartPending();
			// FixedUpdate and the physics step run once per frame with the frame's own delta here,
			// and not at all while timeScale is 0; Unity runs them zero or more times per frame,
			// each step Time.fixedDeltaTime long.
			if (Time.deltaTime > 0f)
			{
				CallOnLive("FixedUpdate");
				PhysicsWorld.Step(Time.deltaTime);
				ResumeCoroutines(true);
			}
			StartPending();
			SendMouseEvents();
			CallOnLive("Update");
			ResumeCoroutines(false);
			CallOnLive("LateUpdate");
			guiPressed = guiPending;
			guiPending = null;
			GuiLabels.Clear();
			// OnGUI is called once per frame here; Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			CallOnLive("OnGUI");
			guiPressed = null;
			RunInvokes();
			while (pendingDestroy.Count > 0)
			{
				List<Object> list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null;
				pendingOp = null;
				LoadNow(level, op);
			}
			keysNow.Clear();
		}

		/// <summary>Steps frames until that much scaled game time has passed (while timeScale is 0, unscaled frame time counts instead).</summary>
		public static void Run(float seconds)
		{
			double passed = 0;
			while (passed < seconds - 1e-6)
			{
				double before = Time.now;
				Step();
				double d = Time.now - before;
				passed += d > 0 ? d : FrameTime;
			}
		}

		/// <summary>Input.GetKeyDown(key)/GetKey are true during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysPending.Add(key);
		}

		/// <summary>Presses the pointer at that screen point on the object: OnMouseDown next frame, then OnMouseDrag each frame while held.</summary>
		public static void PointerDown(GameObject target, Vector3 position)
		{
			pressed = target;
			PointerPosition = position;
			pressPending = true;
		}

		/// <summary>Releases the pointer where it is: OnMouseUp to the pressed object next frame.</summary>
		public static void PointerUp()
		{
			releasePending = true;
		}

		/// <summary>The OnGUI button of that label (a text, or a texture's name) answers true in the next frame's OnGUI.</summary>
		public static void PressGuiButton(string label)
		{
			guiPending = label;
		}

		/// <summary>The next OnGUI text field returns that text.</summary>
		public static void TypeText(string text)
		{
			typedText = text;
		}

		/// <summary>As Unity does before Update: OnMouseDown in the frame of the press, OnMouseDrag while held, OnMouseUp after the release.</summary>
		static void SendMouseEvents()
		{
			pointerDown = pressPending;
			pointerUp = releasePending && !pressPending && pointerHeld;
			pressPending = false;
			if (pointerDown)
			{
				pointerHeld = true;
				SendMessage(pressed, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
			}
			else if (pointerUp)
			{
				releasePending = false;
				pointerHeld = false;
				SendMessage(pressed, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
			else if (pointerHeld)
			{
				SendMessage(pressed, "OnMouseDrag", null, false, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Destroys every object (kept ones too), clears the assets cache, time, timers and keys; keeps the hooks.</summary>
		public static void Reset()
		{
			pendingLevel = null;
			pendingOp = null;
			pendingDestroy.Clear();
			foreach (GameObject g in objects.Where(o => o.transform.parent == null).ToList())
				DestroyNow(g);
			foreach (GameObject g in objects)
				g.destroyed = true;
			foreach (Component c in comps)
				c.destroyed = true;
			objects.Clear();
			comps.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			built.Clear();
			buildDepth = 0;
			pendingLevel = null;
			Resources.ClearCache();
			PhysicsWorld.Reset();
			Time.Reset();
			keysNow.Clear();
			keysPending.Clear();
			pressed = null;
			pressPending = releasePending = pointerHeld = pointerDown = pointerUp = false;
			PointerPosition = Vector3.zero;
			guiPending = guiPressed = typedText = null;
			GuiLabels.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>For each component in root's hierarchy, each serialized field of a UnityEngine.Object type that is null gets a blank placeholder named after the field.</summary>
		public static void FillPlaceholders(GameObject root)
		{
			FillComponents(Hierarchy(root).SelectMany(g => g.components).ToList());
		}

		// ---- objects and components ----

		internal static void Register(GameObject go, Transform tr)
		{
			tr.go = go;
			go.components.Add(tr);
			objects.Add(go);
			comps.Add(tr);
			tr.awoken = buildDepth == 0;
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(go.transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToList())
				Collect(c, list);
		}

		internal static void Attach(Transform child, Transform parent)
		{
			if (child.parentT != null)
				child.parentT.children.Remove(child);
			child.parentT = parent;
			if (parent != null)
				parent.children.Add(child);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: can't add component " + type + " to " + go.name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in req.types)
					if (r != null && !r.IsAbstract && go.GetComponent(r) == null)
						AddComponent(go, r);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			comps.Add(c);
			if (buildDepth > 0)
				built.Add(c);
			else
				Wake(new List<Component> { c });
			return c;
		}

		static void BeginBuild()
		{
			buildDepth++;
		}

		static void EndBuild()
		{
			if (--buildDepth > 0)
				return;
			List<Component> list = built.ToList();
			built.Clear();
			Wake(list);
		}

		/// <summary>Awake on every not yet awoken component of an active scene object, then OnEnable.</summary>
		static void Wake(List<Component> list)
		{
			foreach (Component c in list)
			{
				if (c.destroyed || c.awoken || c.go.isAsset || !c.go.activeInHierarchy)
					continue;
				c.awoken = true;
				if (c is MonoBehaviour)
					CallMessage(c, "Awake");
			}
			// Here every component in the batch gets Awake before any of them gets OnEnable; Unity
			// calls each script's OnEnable right after its own Awake.
			foreach (Component c in list)
				if (c is Behaviour)
					RefreshEnabled((Behaviour)c);
		}

		/// <summary>Fires OnEnable or OnDisable when the behaviour's live state (awake, enabled, active) changes.</summary>
		internal static void RefreshEnabled(Behaviour b)
		{
			bool want = !b.destroyed && b.awoken && b.enabledValue && !b.dying && !b.go.dying && !b.go.isAsset && b.go.activeInHierarchy;
			if (want == b.live)
				return;
			b.live = want;
			if (b is MonoBehaviour)
				CallMessage(b, want ? "OnEnable" : "OnDisable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelfValue == value)
				return;
			go.activeSelfValue = value;
			HierarchyChanged(go);
		}

		internal static void HierarchyChanged(GameObject go)
		{
			List<Component> list = Hierarchy(go).SelectMany(g => g.components).ToList();
			if (buildDepth == 0)
				Wake(list);
			else
				foreach (Component c in list)
					if (c is Behaviour)
						RefreshEnabled((Behaviour)c);
			foreach (Component c in list)
				if (c is MonoBehaviour && !c.go.activeInHierarchy)
					StopCoroutines((MonoBehaviour)c, co => true);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject))
				return objects.Where(g => !g.isAsset && !g.destroyed && g.activeInHierarchy).Cast<Object>().ToList();
			return comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed && !c.go.isAsset && c.go.activeInHierarchy).Cast<Object>().ToList();
		}

		// ---- destroying ----

		internal static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			GameObject g = obj as GameObject ?? (obj is Component ? ((Component)obj).go : null);
			if (g != null && g.isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (!pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				List<GameObject> gos = Hierarchy(go).ToList();
				foreach (GameObject g in gos)
					g.dying = true;
				List<Component> list = gos.SelectMany(g => g.components).ToList();
				foreach (Component c in list)
					if (c is Behaviour)
						RefreshEnabled((Behaviour)c);
				foreach (Component c in list)
					if (c.awoken && c is MonoBehaviour)
						CallMessage(c, "OnDestroy");
				Attach(go.transform, null);
				foreach (GameObject g in gos)
				{
					g.destroyed = true;
					objects.Remove(g);
				}
				foreach (Component c in list)
					Forget(c);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				c.dying = true;
				if (c is Behaviour)
					RefreshEnabled((Behaviour)c);
				if (c.awoken && c is MonoBehaviour)
					CallMessage(c, "OnDestroy");
				c.go.components.Remove(c);
				Forget(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			comps.Remove(c);
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, co => true);
				invokes.RemoveAll(t => t.owner == (object)c);
			}
		}

		internal static void Keep(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			// Unity's rule: only a root object is kept across scene loads.
			if (go != null && go.transform.parent == null)
				go.kept = true;
			else if (go != null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
		}

		// ---- scenes and prefabs ----

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			pendingLevel = name;
			pendingOp = op;
		}

		static void LoadNow(string name, AsyncOperation op)
		{
			foreach (GameObject g in objects.Where(o => !o.isAsset && !o.kept && o.transform.parent == null).ToList())
				DestroyNow(g);
			Application.loadedLevelName = name;
			BeginBuild();
			try
			{
				if (SceneBuilder != null)
					SceneBuilder(name);
				FillComponents(built.Where(c => !c.go.isAsset).ToList());
			}
			catch (Exception e)
			{
				LogError(e);
			}
			finally
			{
				EndBuild();
			}
			if (op != null)
				op.isDone = true;
		}

		/// <summary>Calls PrefabProvider in build mode; the result is filled with placeholders and kept as an asset.</summary>
		internal static GameObject BuildPrefab(string path)
		{
			if (PrefabProvider == null)
				return null;
			GameObject go = null;
			BeginBuild();
			try
			{
				go = PrefabProvider(path);
				if (go != null)
				{
					FillPlaceholders(go);
					MarkAsset(go);
				}
			}
			catch (Exception e)
			{
				LogError(e);
			}
			finally
			{
				EndBuild();
			}
			return go;
		}

		internal static void MarkAsset(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go))
				g.isAsset = true;
		}

		static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
		}

		static IEnumerable<FieldInfo> OwnFields(Type type)
		{
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void FillComponents(List<Component> list)
		{
			foreach (Component c in list)
			{
				if (c.destroyed)
					continue;
				foreach (FieldInfo f in OwnFields(c.GetType()).ToList())
				{
					if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType) || (object)f.GetValue(c) != null)
						continue;
					Object p = MakePlaceholder(f.FieldType, f.Name, c.go);
					if ((object)p != null)
						f.SetValue(c, p);
				}
			}
		}

		static Object MakePlaceholder(Type type, string name, GameObject owner)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || IsEngineBase(type))
					return null;
				GameObject g = new GameObject(name);
				Attach(g.transform, owner.transform);
				if (type == typeof(GameObject))
					return g;
				if (type == typeof(Transform))
					return g.transform;
				return AddComponent(g, type);
			}
			if (type.IsAbstract)
				return null;
			try
			{
				Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (Exception)
			{
				return null;
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			BeginBuild();
			try
			{
				clone = CloneTree(src, null, map);
				clone.name = src.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields((Component)pair.Key, (Component)pair.Value, map);
				clone.transform.localPosition = placed ? position : src.transform.position;
				clone.transform.localRotation = placed ? rotation : src.transform.rotation;
			}
			finally
			{
				EndBuild();
			}
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelfValue = src.activeSelfValue;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localScale = src.transform.localScale;
			g.transform.localRotation = src.transform.localRotation;
			if (parent != null)
				Attach(g.transform, parent);
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				comps.Add(n);
				built.Add(n);
				if (c is Behaviour)
					((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToList())
				CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		/// <summary>Copies field values; references into the cloned hierarchy go to the clones; arrays, lists and [Serializable] classes are copied; other reference values keep the clone's own.</summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			// Every field the component type declares below the engine bases is copied, private
			// non-serialized ones too; Unity's Instantiate copies only serialized fields and
			// leaves the rest at their defaults.
			foreach (FieldInfo f in OwnFields(src.GetType()))
			{
				if (f.IsLiteral)
					continue;
				object copy;
				if (TryCopy(f.GetValue(src), map, 0, out copy))
					f.SetValue(dst, copy);
			}
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType)
				return true;
			if (v is Object)
			{
				Object m;
				if (map.TryGetValue((Object)v, out m))
					copy = m;
				return true;
			}
			if (depth > 8)
				return false;
			Type t = v.GetType();
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					n.SetValue(TryCopy(a.GetValue(i), map, depth + 1, out e) ? e : a.GetValue(i), i);
				}
				copy = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e;
					n.Add(TryCopy(item, map, depth + 1, out e) ? e : item);
				}
				copy = n;
				return true;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
			{
				object n = memberwiseClone.Invoke(v, null);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				{
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object e;
						if (!f.IsLiteral && TryCopy(f.GetValue(v), map, depth + 1, out e))
							f.SetValue(n, e);
					}
				}
				copy = n;
				return true;
			}
			return false;
		}

		// ---- messages ----

		/// <summary>A method of that name declared on the type or a base below MonoBehaviour, private ones too, with that number of parameters.</summary>
		static MethodInfo FindMethod(Type type, string name, int args)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, args);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			for (Type t = type; !IsEngineBase(t) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args)
					{
						found = m;
						break;
					}
			methodCache[key] = found;
			return found;
		}

		static MethodInfo FindLoose(Type type, string name, bool hasArg)
		{
			return FindMethod(type, name, hasArg ? 1 : 0) ?? FindMethod(type, name, hasArg ? 0 : 1);
		}

		static object Run(Component target, MethodInfo m, object value, bool hasArg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { hasArg ? value : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogError(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogError(e);
			}
			return null;
		}

		internal static void LogError(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void StartIfRoutine(Component c, object result)
		{
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour)
				StartCoroutine((MonoBehaviour)c, routine, null);
		}

		/// <summary>A lifecycle message without parameters (Start may return IEnumerator: it runs as a coroutine).</summary>
		internal static void CallMessage(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m != null)
				StartIfRoutine(c, Run(c, m, null, false));
		}

		/// <summary>A message with one argument to every MonoBehaviour of the object, if it declares it.</summary>
		internal static void CallMessage(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, 1);
				if (m != null)
					StartIfRoutine(c, Run(c, m, arg, true));
			}
		}

		/// <summary>Calls a method by name (for Invoke and StartCoroutine(string)); logs when there is none.</summary>
		internal static object CallNamed(MonoBehaviour mb, string name, object value, bool hasArg)
		{
			MethodInfo m = FindLoose(mb.GetType(), name, hasArg);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
				return null;
			}
			return Run(mb, m, value, hasArg);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			if (go != null && go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToList())
				{
					if (!(c is MonoBehaviour) || c.destroyed)
						continue;
					MethodInfo m = FindLoose(c.GetType(), name, hasArg);
					if (m == null)
						continue;
					received = true;
					StartIfRoutine(c, Run(c, m, value, hasArg));
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void CallOnLive(string name)
		{
			foreach (Component c in comps.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.started || !mb.live)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), name, 0);
				if (m != null)
					Run(mb, m, null, false);
			}
		}

		static void StartPending()
		{
			foreach (Component c in comps.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.started || !mb.live)
					continue;
				mb.started = true;
				CallMessage(mb, "Start");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null || mb.destroyed || !mb.go.activeInHierarchy)
			{
				if (routine != null)
					Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return new Coroutine { done = true };
			}
			Coroutine co = new Coroutine { owner = mb, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.stack.Count == 0)
				{
					StopCoroutine(co);
					return;
				}
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogError(e);
					StopCoroutine(co);
					return;
				}
				if (co.done)
					return;
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds)
					co.resumeAt = Time.now + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void ResumeCoroutines(bool fixedPhase)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
				{
					StopCoroutine(co);
					continue;
				}
				object w = co.wait;
				bool ready;
				if (Time.frameCount <= co.yieldFrame)
					ready = false;
				else if (w is WaitForFixedUpdate)
					ready = fixedPhase;
				else if (fixedPhase)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time.now >= co.resumeAt - 1e-6;
				else if (w is Coroutine)
					ready = ((Coroutine)w).done;
				else if (w is WWW)
					ready = ((WWW)w).isDone;
				else if (w is AsyncOperation)
					ready = ((AsyncOperation)w).isDone;
				else
					ready = true;
				if (ready)
					Advance(co);
			}
		}

		static void StopCoroutine(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)mb && which(c)).ToList())
				StopCoroutine(co);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new Timer { owner = mb, name = name, at = Time.now + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(t => t.owner == (object)mb && t.name == name);
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return invokes.Any(t => t.owner == (object)mb && t.name == name);
		}

		static void RunInvokes()
		{
			foreach (Timer t in invokes.ToList())
			{
				if (!invokes.Contains(t) || Time.now < t.at - 1e-6)
					continue;
				if (t.owner.destroyed)
				{
					invokes.Remove(t);
					continue;
				}
				if (t.rate < 0f)
					invokes.Remove(t);
				else
					t.at += t.rate;
				CallNamed(t.owner, t.name, null, false);
			}
		}
	}
}
