using UnityEngine;

/// <summary>
/// If you want to be able to re-parent an object without them eing destroyed, parent them to this object.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Container")]
public class DragDropContainer : MonoBehaviour { }
