// Stand-in for the NGUI toolkit: NGUITools helpers, BetterList and EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	/// <summary>New child GameObject under parent (local position zero, scale one) carrying a new T.
	/// Callable as NGUITools.AddChild&lt;T&gt;(parent) or parent.AddChild&lt;T&gt;().</summary>
	public static T AddChild<T>(this GameObject parent) where T : Component
	{
		string name = typeof(T).Name;
		if (name.StartsWith("UI")) name = name.Substring(2);
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<T>();
	}

	/// <summary>The first T on go or on one of its parents.</summary>
	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		while (trans != null)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
			trans = trans.parent;
		}
		return null;
	}
}

/// <summary>NGUI's growable list with a public backing buffer.</summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }
}

/// <summary>A call wired in the editor: a target behaviour and the name of a method (given its
/// parameters' objects, or none), or a plain callback.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>An argument the editor gives the method: an object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public Parameter() { }
		public Parameter(UnityEngine.Object obj) { this.obj = obj; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		object[] args = parameters == null ? null : Array.ConvertAll(parameters, p => (object)p.obj);
		Type[] types = args == null ? Type.EmptyTypes : Array.ConvertAll(args, a => a.GetType());
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
				BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
			if (mi != null) { mi.Invoke(target, args); return; }
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A copy, so a callback may change the list.
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
