using UnityEngine;

/// <summary>
/// Place this script on an object you wish to be an item on a drag and drop surface.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Surface")]
public class DragDropSurface : MonoBehaviour
{
	/// <summary>
	/// NGUI delivers drops here with the dragged object; nothing is done with it.
	/// </summary>
	void OnDrop (GameObject go)
	{
		
	}
}
