// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A script. The player calls its message methods (Awake, OnEnable, Start, Update...) found by name, of any visibility.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_onEnableCalled;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		[NonSerialized] internal Action m_update;
		[NonSerialized] internal Action m_lateUpdate;
		[NonSerialized] internal Action m_fixedUpdate;

		//! Coroutines -------------------------------------------------------------------------------------

		/// <summary>Runs the routine up to its first yield now, and on from there as its yields say.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			m_coroutines.Add(c);
			c.Resume();
			return c;
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = Messages.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = mi.Invoke(this, value == null ? null : new object[] { value }) as IEnumerator;
			return StartCoroutine(routine, methodName);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_owner == this)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return;
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.m_routine == routine)
					c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.m_methodName == methodName)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				c.Stop();
		}

		//! Invoke -----------------------------------------------------------------------------------------

		/// <summary>Calls the method named methodName after time seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			Player.AddInvoke(this, methodName, time, -1f);
		}

		/// <summary>Calls the method named methodName after time seconds, then every repeatRate seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { Player.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Player.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Player.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Player.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
