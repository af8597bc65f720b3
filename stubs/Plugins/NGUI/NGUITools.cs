// Stand-in for NGUI's NGUITools: helpers to add UI children, switch objects on and off, set
// layers, find components up the hierarchy and find the camera that draws a layer.
using UnityEngine;

/// <summary>
/// Static helpers of NGUI.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// A new empty child object of the parent, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A copy of the prefab as a child of the parent, at the parent's origin with unit scale and
	/// on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A new child object of the parent holding a new T.
	/// </summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).ToString();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Destroys the object; a GameObject is taken out of its parent at once.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			if (go != null)
				go.transform.parent = null;
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Whether the object is active in the scene.
	/// </summary>
	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	/// <summary>
	/// Whether the component is enabled on an object active in the scene.
	/// </summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Whether the object itself is switched on, whatever its parents.
	/// </summary>
	public static bool GetActiveSelf(GameObject go)
	{
		return go && go.activeSelf;
	}

	/// <summary>
	/// Switches the object on or off. Switching it on also switches on its children, down the
	/// tree, where none of them is on (NGUI's compatibility with the old activation scheme).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
			return;
		if (state)
			Activate(go.transform);
		else
			go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		SetActiveSelf(t.gameObject, true);
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				return;
		}
		for (int i = 0, imax = t.childCount; i < imax; ++i)
			Activate(t.GetChild(i));
	}

	/// <summary>
	/// Switches the object itself on or off, leaving its children as they are.
	/// </summary>
	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>
	/// Tells the widgets under the object that their parent changed, so they are redrawn.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0, imax = widgets.Length; i < imax; ++i)
			widgets[i].MarkAsChanged();
	}

	/// <summary>
	/// The first T on the object or on one of its parents.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}

	/// <summary>
	/// The camera that draws the layer: the first enabled camera whose culling mask holds it.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		Camera[] cameras = Camera.allCameras;
		for (int i = 0, imax = cameras.Length; i < imax; ++i)
		{
			Camera cam = cameras[i];
			if ((cam.cullingMask & layerMask) != 0)
				return cam;
		}
		return null;
	}
}
