// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of an animation clip (a sprite of a
// collection).
/// <summary>
/// The sprite one frame of a clip shows (from the animated sprite's collection when none is given).
/// </summary>
[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}
