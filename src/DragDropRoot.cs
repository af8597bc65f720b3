using UnityEngine;

/// <summary>
/// Make sure that the Drag and Drop items have a parent of a panel, and that this DragDropRoot component is also somewhere within it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Root")]
public class DragDropRoot : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances; the most recent Awake sets it.
	/// </summary>
	static public Transform root;

	void Awake () { root = transform; }
}
