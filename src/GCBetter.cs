using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Garbage-free helpers: small numbers turn into cached strings (a number in -128..1023 is made
/// into a string once), and component lookups in one form for objects and components.
/// </summary>
public static class GCBetter
{
	const int			k_MIN		= -128;
	static string[]		sNumbers	= new string[1024 - k_MIN];

	public static T	X_GetComponent<T>(this GameObject go) where T : Component
	{
		return go.GetComponent<T>();
	}

	public static T	X_GetComponent<T>(this Component c) where T : Component
	{
		return c.GetComponent<T>();
	}

	public static string	X_IntToString(int n)
	{
		int i = n - k_MIN;
		if (i < 0 || i >= sNumbers.Length)
			return n.ToString();

		string s = sNumbers[i];
		if (s == null)
		{
			s = n.ToString();
			sNumbers[i] = s;
		}
		return s;
	}

	public static string	X_ByteToString(byte n)
	{
		return X_IntToString(n);
	}

	public static string	X_SByteToString(sbyte n)
	{
		return X_IntToString(n);
	}

	public static string	X_UShortToString(ushort n)
	{
		return X_IntToString(n);
	}

	//! The value under key, or the type's default when there is none.
	public static V	X_TryGetValue<K, V>(this Dictionary<K, V> map, K key)
	{
		V val;
		map.TryGetValue(key, out val);
		return val;
	}
}
