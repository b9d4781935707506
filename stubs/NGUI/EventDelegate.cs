// Stand-in for NGUI's EventDelegate: a callback (or a behaviour's method by name) kept in the event lists of widgets and tweeners.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	MonoBehaviour mTarget;
	string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	// A callback on a behaviour that was destroyed is skipped.
	public void Execute()
	{
		if (mCallback != null)
		{
			if (mCallback.Target is Object && (Object)mCallback.Target == null) return;
			mCallback();
			return;
		}
		if (mTarget == null) return;
		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mTarget, null);
				return;
			}
		}
	}

	// Runs every delegate of the list; a delegate may add to or remove from the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
			if (i < list.Count && list[i] == del) i++;
		}
	}

	// Adds the callback unless an equal one is already in the list.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		foreach (EventDelegate d in list)
			if (del.Equals(d)) return d;
		list.Add(del);
		return del;
	}

	// Two delegates are equal when they call the same method on the same object, so a new wrapper finds the one added before.
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (mCallback != null || other.mCallback != null) return Equals(mCallback, other.mCallback);
		return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
	}

	public override int GetHashCode()
	{
		if (mCallback != null) return mCallback.GetHashCode();
		return mMethodName == null ? 0 : mMethodName.GetHashCode();
	}
}
