// Stand-in helper of the plug-in stand-ins (no outside library): the hidden object whose Update drives their tweens and answers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each task is called once a frame with Time.deltaTime and returns true when it is done.
/// The runner lives on a DontDestroyOnLoad object; when that object has been destroyed
/// (Engine.Reset) the pending tasks go with it and a new runner is made on the next Add.
/// </summary>
internal sealed class PluginRunner : MonoBehaviour
{
	static PluginRunner runner;
	static List<Func<float, bool>> tasks = new List<Func<float, bool>>();

	public static void Add(Func<float, bool> task)
	{
		if (runner == null) {
			if ((object)runner != null)
				tasks.Clear();
			GameObject go = new GameObject("[PluginRunner]");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginRunner>();
		}
		tasks.Add(task);
	}

	/// <summary>Runs the action in the next frame's Update.</summary>
	public static void Later(Action action)
	{
		Add(dt => { action(); return true; });
	}

	void Update()
	{
		if (runner != this)
			return;
		float dt = Time.deltaTime;
		List<Func<float, bool>> now = tasks;
		tasks = new List<Func<float, bool>>();
		List<Func<float, bool>> kept = new List<Func<float, bool>>();
		foreach (Func<float, bool> task in now) {
			bool done = true;
			try {
				done = task(dt);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			if (!done)
				kept.Add(task);
		}
		kept.AddRange(tasks);
		tasks = kept;
	}
}
