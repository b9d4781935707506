// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions, Time, Input and KeyCode: driven by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public bool useGUILayout { get; set; }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallNamed(this, methodName, value, value != null) as IEnumerator;
			if (routine == null)
				return new Coroutine { done = true };
			return Engine.StartCoroutine(this, routine, methodName);
		}
		/// <summary>Stops only the coroutines started by that method name.</summary>
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		internal static double now;
		internal static double realNow;
		static float scale = 1f;

		/// <summary>Scaled game time at the start of this frame.</summary>
		public static float time { get { return (float)now; } }
		/// <summary>Engine.FrameTime * timeScale.</summary>
		public static float deltaTime { get { return Engine.FrameTime * scale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		/// <summary>Unscaled time: Engine.FrameTime per frame stepped.</summary>
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			now = 0;
			realNow = 0;
			scale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	/// <summary>Keys pressed through Engine.PressKey, down during the next frame; the pointer that Engine.PointerDown/PointerUp press and release (button 0).</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.PointerPosition; } }
		public static int touchCount { get { return 0; } }
		public static bool anyKeyDown { get { return Engine.keysNow.Count > 0; } }
		public static bool anyKey { get { return Engine.keysNow.Count > 0; } }
		public static bool multiTouchEnabled { get; set; }

		public static bool GetKey(KeyCode key) { return Engine.keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return button == 0 && Engine.pointerHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pointerDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.pointerUp; }
	}
}
