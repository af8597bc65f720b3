/*
 * Finds the first atlas, in array order and skipping null slots, whose sprite list contains the
 * given name, and points a UISprite at it; the sprite is left untouched when no atlas has that
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Icon container
/// </summary>
public class IconAtlasList : MonoBehaviour 
{
	public UIAtlas[] atlases = new UIAtlas[3];
	
	UIAtlas FindAtlas(string n)
	{
		int num = atlases.Length;

		for (int i = 0; i < num; ++i)
		{
			if (atlases[i] == null) continue;
			
			List<UIAtlas.Sprite> sprites = atlases[i].spriteList;
			int ss = sprites.Count;
			for (int j = 0; j < ss; ++j)
			{
				if (sprites[j].name == n)
				{
					return atlases[i];
				}
			}
		}

		return null;
	}

	public void SetSprite(UISprite s, string n)
	{
		UIAtlas r = FindAtlas(n);
		if (r == null) return;
		
		s.atlas = r;
		s.spriteName = n;
	}
}
