// Stand-in for the Unity engine: finding and calling a script's message methods by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The instance method named name with argCount parameters, of any visibility, in the type or its bases.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			if (s_cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(Flags))
					if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition)
					{
						found = mi;
						break;
					}
			s_cache[key] = found;
			return found;
		}

		/// <summary>Calls a message without arguments; an exception is logged, as the engine logs it.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, 0);
			if (mi == null)
				return;
			object result = Invoke(mb, mi, null);
			if (result is IEnumerator && !mb.m_destroyed)
				mb.StartCoroutine((IEnumerator)result);
		}

		internal static void Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, 1);
			if (mi != null)
				Invoke(mb, mi, new object[] { arg });
			else
				Call(mb, name);
		}

		static object Invoke(object target, MethodInfo mi, object[] args)
		{
			try
			{
				return mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>A delegate for a per-frame message (Update...), or null when the script has none.</summary>
		internal static Action Bind(MonoBehaviour mb, string name)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, 0);
			if (mi == null)
				return null;
			if (mi.ReturnType == typeof(void))
				return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
			return delegate { Invoke(mb, mi, null); };
		}

		/// <summary>Calls methodName on every script of an active object; false when none has it.</summary>
		internal static bool Send(GameObject go, string methodName, object value)
		{
			if (go.m_destroyed || !go.activeInHierarchy)
				return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				MethodInfo mi = FindMethod(mb.GetType(), methodName, 1);
				if (mi != null && (value == null ? !mi.GetParameters()[0].ParameterType.IsValueType : mi.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					Invoke(mb, mi, new object[] { value });
					any = true;
					continue;
				}
				mi = FindMethod(mb.GetType(), methodName, 0);
				if (mi != null)
				{
					Invoke(mb, mi, null);
					any = true;
				}
			}
			return any;
		}
	}
}
