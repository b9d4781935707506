// Stand-in for Unity's attributes, Camera, Renderer, audio, GUI, textures, Handheld and the Android bridge: no drawing, no sound, no device.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>AddComponent adds the required components first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
	}

	/// <summary>Camera.main is the active camera on the object tagged MainCamera; screen points map orthographically onto the world around the camera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// This stub ignores the camera's rotation and its viewport rect. Unity's conversion
		/// accounts for both.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float s = UnitsPerPixel;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * s, p.y + (position.y - Screen.height / 2f) * s, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float s = UnitsPerPixel;
			return new Vector3((position.x - p.x) / s + Screen.width / 2f, (position.y - p.y) / s + Screen.height / 2f, position.z - p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// This stub always gives 0. Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	/// <summary>Plays nothing audible; isPlaying follows Play and Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null when no shader has the given name. This stub always returns a new
		/// shader with that name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }

		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	/// <summary>Immediate-mode GUI without drawing: labels are kept for the host's show; a button answers true when the host presses its label (Engine.PressGuiButton); a text field returns the text the host typed (Engine.TypeText), else its own.</summary>
	public static class GUI
	{
		public static int depth { get; set; }
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;

		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, Texture image) { return image != null && Pressed(image.name); }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text) { Engine.GuiLabels.Add(text); }
		public static string TextField(Rect position, string text)
		{
			string typed = Engine.typedText;
			Engine.typedText = null;
			return typed ?? text;
		}

		static bool Pressed(string label)
		{
			if (Engine.guiPressed == null || Engine.guiPressed != label)
				return false;
			Engine.guiPressed = null;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		/// <summary>
		/// This stub returns the passed text unchanged and never reads the host's typed text,
		/// unlike GUI.TextField here.
		/// </summary>
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Rect GetScreenRect() { return new Rect(); }
	}

	public enum AndroidActivityIndicatorStyle
	{
		Small = 2
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	/// <summary>No Java device: every call answers its type's default value, but for the static calls of a Java class that has a plug-in stand-in of the same full name.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args)
		{
			Type plugin = typeof(AndroidJavaObject).Assembly.GetType(className);
			System.Reflection.MethodInfo method = plugin == null ? null : plugin.GetMethod(methodName);
			if (method != null)
				method.Invoke(null, args);
		}
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
