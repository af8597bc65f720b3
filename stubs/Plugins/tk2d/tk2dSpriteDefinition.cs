// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a sprite collection. There is no
// art here: a definition keeps its name and its attach points.
using UnityEngine;

/// <summary>
/// One sprite of a collection, found by its name.
/// </summary>
[System.Serializable]
public class tk2dSpriteDefinition
{
	/// <summary>
	/// A named point on the sprite where something can be attached, with its angle in degrees.
	/// </summary>
	[System.Serializable]
	public class AttachPoint
	{
		public string name = "";
		public Vector3 position = Vector3.zero;
		public float angle = 0;
	}

	public string name;

	public AttachPoint[] attachPoints = new AttachPoint[0];
}
