// Stand-in for NGUI: EventDelegate, a callback (or a target component and method name, as a prefab wires it) run from lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		// Only a method with no parameters is found here, whereas NGUI's EventDelegate can also
		// call a method whose parameters are set in the inspector.
		MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m == null) return false;
		m.Invoke(mTarget, null);
		return true;
	}

	bool matches(Callback call) { return mCallback != null && mCallback == call; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may change the list while it runs, so a snapshot is executed.
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback call)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.matches(call)) return d;
		EventDelegate added = new EventDelegate(call);
		list.Add(added);
		return added;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback call)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, call);
	}

	public static bool Remove(List<EventDelegate> list, Callback call)
	{
		// Every matching entry is removed here, where NGUI's Remove takes out only the first
		// match.
		return list != null && list.RemoveAll(d => d != null && d.matches(call)) > 0;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		return list != null && list.Remove(ev);
	}
}
