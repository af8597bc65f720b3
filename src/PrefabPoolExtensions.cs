using UnityEngine;

/// <summary>
/// Spawning from and giving back to the effect pool (PrefabManager).
/// </summary>
public static class PrefabPoolExtensions
{
	/// <summary>
	/// An object of the prefab at path (a full resource path, e.g. "Ui/effect/BulletFire"), active
	/// under parent at the local position pos: a pooled one when there is one. Null when the prefab
	/// is missing.
	/// </summary>
	public static GameObject	SpawnGameObject(this Transform parent, string path, Vector3 pos)
	{
		return PrefabManager.Spawn(parent, path, pos);
	}

	//! Hides the object and keeps it for the next spawn; one the pool did not make is destroyed.
	public static void	GreenRecycle(this GameObject go)
	{
		PrefabManager.Recycle(go);
	}

	//! Drops the object from the pool; called from OnDestroy of the pooled effects.
	public static void	GreenSafeDispose(this GameObject go)
	{
		PrefabManager.Forget(go);
	}
}
