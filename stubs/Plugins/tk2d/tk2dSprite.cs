// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite.
using UnityEngine;

/// <summary>
/// A sprite drawn at its definition's size times its scale.
/// </summary>
public class tk2dSprite : tk2dBaseSprite
{
	public override void Build()
	{
		mDirty = false;
		BuildCollider();
	}

	/// <summary>
	/// Adds a sprite showing spriteId of the collection to the object.
	/// </summary>
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(spriteCollection, spriteId);
		sprite.Build();
		return sprite;
	}
}
