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
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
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

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		internal static double now;
		static float scale = 1f;

		/// <summary>Engine.FrameTime * timeScale.</summary>
		public static float deltaTime { get { return Engine.FrameTime * scale; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			now = 0;
			scale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>
	/// Only four of Unity's key codes exist here. Each keeps the number that Unity gives it.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
		UpArrow = 273,
		RightArrow = 275,
		LeftArrow = 276
	}

	/// <summary>Keys pressed through Engine.PressKey, down during the next frame; the pointer that Engine.PointerDown/PointerUp press and release (button 0).</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.PointerPosition; } }

		public static bool GetKey(KeyCode key) { return Engine.keysNow.Contains(key); }
		/// <summary>
		/// GetKeyDown gives the same answer as GetKey here, while Unity's GetKeyDown is true only
		/// in the frame when the key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
		/// <summary>
		/// Only button 0 is ever reported, so buttons 1 and 2 always read false here, whereas Unity
		/// reports the right and middle buttons as well.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Engine.pointerHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pointerDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.pointerUp; }
	}
}
