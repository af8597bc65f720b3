// Stand-in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite stretched to its dimensions.
using UnityEngine;

/// <summary>
/// A sliced sprite: borders kept, middle stretched to dimensions (in pixels).
/// </summary>
public class tk2dSlicedSprite : tk2dBaseSprite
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
