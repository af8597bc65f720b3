// Stand-in for NGUI's UISprite: a widget that shows one named sprite of an atlas. No art is drawn;
// the sprite keeps its atlas and sprite name.
using UnityEngine;

/// <summary>
/// A widget showing the sprite spriteName of its atlas.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	UIAtlas.Sprite mSprite;

	/// <summary>
	/// The atlas the sprite comes from. An atlas set on a sprite without a name shows its first sprite.
	/// </summary>
	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
					mSpriteName = mAtlas.spriteList[0].name;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The name of the sprite shown.
	/// </summary>
	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(mSpriteName))
					return;
				mSpriteName = "";
				mSprite = null;
				mChanged = true;
			}
			else if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The atlas entry of the sprite shown, or null when the atlas has none of that name.
	/// </summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null)
			mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	/// <summary>
	/// Sizes the widget to the sprite's pixel size (when the atlas knows the sprite), then rounds it
	/// onto pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp != null)
		{
			Transform t = cachedTransform;
			Vector3 scale = t.localScale;
			scale.x = Mathf.RoundToInt(sp.outer.width) * Mathf.Sign(scale.x);
			scale.y = Mathf.RoundToInt(sp.outer.height) * Mathf.Sign(scale.y);
			scale.z = 1f;
			t.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
