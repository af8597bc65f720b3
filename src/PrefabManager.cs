using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of effect objects (bullets, craters, combat texts...) spawned by path through
/// PrefabPoolExtensions: an object given back with GreenRecycle waits, hidden, for the next spawn
/// of the same path.
/// </summary>
public static class PrefabManager
{
	//! Hidden objects ready for reuse, by resource path.
	static Dictionary<string, List<GameObject>>	sFree	= new Dictionary<string, List<GameObject>>();
	//! Path of every object the pool made and that still exists.
	static Dictionary<GameObject, string>			sPaths	= new Dictionary<GameObject, string>();

	//! A new scene starts with an empty pool: the objects of the last one are gone with it.
	public static void	Init()
	{
		sFree.Clear();
		sPaths.Clear();
	}

	//! Destroys every pooled object; called before the login scene is loaded again.
	public static void	RetryPrefabPool()
	{
		foreach (GameObject go in sPaths.Keys)
		{
			if (go != null)
				Object.Destroy(go);
		}
		sFree.Clear();
		sPaths.Clear();
	}

	internal static GameObject	Spawn(Transform parent, string path, Vector3 pos)
	{
		GameObject go = null;
		List<GameObject> free;
		if (sFree.TryGetValue(path, out free))
		{
			while (go == null && free.Count > 0)
			{
				go = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
		}

		if (go == null)
		{
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
				return null;

			go = NGUITools.AddChild(parent.gameObject, prefab);
			sPaths[go] = path;
		}
		else
		{
			Transform t = go.transform;
			t.parent		= parent;
			t.localRotation	= Quaternion.identity;
			t.localScale	= Vector3.one;
			go.layer		= parent.gameObject.layer;
			NGUITools.SetActiveSelf(go, true);
		}

		go.transform.localPosition = pos;
		return go;
	}

	internal static void	Recycle(GameObject go)
	{
		string path;
		if (!sPaths.TryGetValue(go, out path))
		{
			Object.Destroy(go);
			return;
		}

		NGUITools.SetActiveSelf(go, false);

		List<GameObject> free;
		if (!sFree.TryGetValue(path, out free))
		{
			free = new List<GameObject>();
			sFree.Add(path, free);
		}
		if (!free.Contains(go))
			free.Add(go);
	}

	internal static void	Forget(GameObject go)
	{
		string path;
		if (!sPaths.TryGetValue(go, out path))
			return;

		sPaths.Remove(go);
		List<GameObject> free;
		if (sFree.TryGetValue(path, out free))
			free.Remove(go);
	}
}
