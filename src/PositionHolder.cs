using UnityEngine;

/// <summary>
/// An asset holding a list of positions (under "mb/" in the resources), read by the story and
/// dark-earth screens.
/// </summary>
public class PositionHolder : ScriptableObject
{
	public Vector3[]	content	= new Vector3[0];
}
