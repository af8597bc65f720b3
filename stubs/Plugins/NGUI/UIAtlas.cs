// Stand-in for NGUI's UIAtlas: the list of named sprites of one texture atlas. There is no
// texture here; a sprite keeps its name and its rectangle in pixels.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of named sprites that UISprite draws from.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// One sprite of the atlas: its name and its rectangle in pixels.
	/// </summary>
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	/// <summary>
	/// The sprites of the atlas.
	/// </summary>
	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value; }
	}

	/// <summary>
	/// The sprite with this name, or null.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				Sprite s = sprites[i];
				if (!string.IsNullOrEmpty(s.name) && name == s.name)
					return s;
			}
		}
		return null;
	}
}
