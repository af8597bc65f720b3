// Stand-in for NGUI's EventDelegate: a callback kept in a list of event delegates (onClick,
// onChange, onSubmit, onFinished...), with the list helpers Add, Set, Remove, IsValid and Execute.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One callback of an NGUI event list. A callback whose target component has been destroyed
/// no longer counts as valid and is not called.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// Removed from its list after it has run once (EventDelegate.Execute).
	/// </summary>
	public bool oneShot = false;

	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	/// <summary>
	/// Whether there is something to call: a callback whose owning object (if it is an engine
	/// object) still exists.
	/// </summary>
	public bool isValid
	{
		get
		{
			if (mCallback == null)
				return false;
			UnityEngine.Object owner = mCallback.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && owner == null)
				return false;
			return true;
		}
	}

	void Set(Callback call)
	{
		mCallback = call;
	}

	/// <summary>
	/// Calls the callback. Returns false when there was nothing valid to call.
	/// </summary>
	public bool Execute()
	{
		if (!isValid)
			return false;
		mCallback();
		return true;
	}

	/// <summary>
	/// Forgets the callback.
	/// </summary>
	public void Clear()
	{
		mCallback = null;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return !isValid;
		if (obj is Callback)
			return mCallback != null && mCallback.Equals(obj);
		EventDelegate del = obj as EventDelegate;
		if (del != null)
			return Equals(mCallback, del.mCallback);
		return false;
	}

	public override int GetHashCode() { return mCallback == null ? 0 : mCallback.GetHashCode(); }

	//! list helpers --------------------------------------------------------------------------------

	/// <summary>
	/// Runs the delegates that the list holds when the call begins, in order; one-shot delegates are removed after
	/// they ran. Delegates may add to or remove from the list while it runs: one removed before its turn does not
	/// run, and one added runs on the next call.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			int i = list.FindIndex(x => ReferenceEquals(x, del));
			if (del == null || i < 0)
				continue;
			del.Execute();
			i = list.FindIndex(x => ReferenceEquals(x, del));
			if (del.oneShot && i >= 0)
				list.RemoveAt(i);
		}
	}

	/// <summary>
	/// Whether the list holds at least one valid delegate.
	/// </summary>
	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.isValid)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Makes the callback the only delegate of the list.
	/// </summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			list.Clear();
			list.Add(new EventDelegate(callback));
		}
	}

	/// <summary>
	/// Makes the callback the only delegate of the list, run once when oneShot.
	/// </summary>
	public static void Set(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list != null)
		{
			list.Clear();
			EventDelegate del = new EventDelegate(callback);
			del.oneShot = oneShot;
			list.Add(del);
		}
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null)
		{
			list.Clear();
			list.Add(del);
		}
	}

	public static void Add(List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

	/// <summary>
	/// Appends the callback unless the list already holds it.
	/// </summary>
	public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return;
		}
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback))
				return;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return;
		}
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(ev))
				return;
		}
		EventDelegate copy = new EventDelegate(ev.mCallback);
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	/// <summary>
	/// Removes the callback from the list. Returns whether it was there.
	/// </summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.Equals(callback))
				{
					list.RemoveAt(i);
					return true;
				}
			}
		}
		return false;
	}
}
