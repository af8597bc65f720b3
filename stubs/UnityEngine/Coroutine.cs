// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Resumes the coroutine once this many seconds of game time have passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Resumes the coroutine after the next FixedUpdate.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>
	/// A running routine of a MonoBehaviour, stepped by the player; another coroutine can wait for it to finish.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Routine, Www }

		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_frame;
		internal int m_fixedStep;
		internal double m_until;
		internal WWW m_www;
		readonly List<Coroutine> m_waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
			Player.s_coroutines.Add(this);
		}

		/// <summary>Runs the routine on to its next yield and notes what it waits for.</summary>
		internal void Resume()
		{
			while (!m_done)
			{
				m_wait = Wait.None;
				bool more;
				try
				{
					more = m_routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (m_done)
					return;
				if (!more)
				{
					Finish();
					return;
				}
				object y = m_routine.Current;
				m_frame = Time.frameCount;
				m_fixedStep = Player.s_fixedSteps;
				if (y is WaitForSeconds)
				{
					m_wait = Wait.Seconds;
					m_until = Time.s_time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForFixedUpdate)
					m_wait = Wait.FixedUpdate;
				else if (y is WaitForEndOfFrame)
					m_wait = Wait.EndOfFrame;
				else if (y is Coroutine)
				{
					Coroutine c = (Coroutine)y;
					if (c.m_done)
						continue;
					m_wait = Wait.Routine;
					c.m_waiters.Add(this);
				}
				else if (y is IEnumerator)
				{
					Coroutine c = m_owner.StartCoroutine((IEnumerator)y);
					if (c == null || c.m_done)
						continue;
					m_wait = Wait.Routine;
					c.m_waiters.Add(this);
				}
				else if (y is WWW)
				{
					m_wait = Wait.Www;
					m_www = (WWW)y;
				}
				else
					m_wait = Wait.NextFrame;
				return;
			}
		}

		void Finish()
		{
			Stop();
			foreach (Coroutine w in m_waiters.ToArray())
				if (!w.m_done && w.m_wait == Wait.Routine)
					w.Resume();
			m_waiters.Clear();
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		/// <summary>Whether what the routine waits for in the player's main step (after Update) has come.</summary>
		internal bool ReadyAfterUpdate()
		{
			if (m_done || Time.frameCount <= m_frame)
				return false;
			switch (m_wait)
			{
				case Wait.NextFrame: return true;
				case Wait.Seconds: return Time.s_time >= m_until - 1e-6;
				case Wait.Www: return m_www.isDone;
				default: return false;
			}
		}
	}
}
