// Stand-in for 2D Toolkit's tk2dTiledSprite: a sprite repeated to fill its dimensions.
using UnityEngine;

/// <summary>
/// A tiled sprite filling dimensions (in pixels).
/// </summary>
public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50.0f, 50.0f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set
		{
			if (value != _dimensions)
			{
				_dimensions = value;
				mDirty = true;
			}
		}
	}

	public override void Build()
	{
		mDirty = false;
	}
}
