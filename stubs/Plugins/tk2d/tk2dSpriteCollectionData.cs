// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprites of a collection, by id and by
// name. There is no art here; a name the collection doesn't hold gets a definition (and so an id)
// of its own when it is asked for, so that a sprite set by name reads back by id and name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite collection: definitions in id order.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	static tk2dSpriteCollectionData s_default;

	/// <summary>
	/// The collection sprites use when none was given: one for all of them, kept across level loads.
	/// </summary>
	internal static tk2dSpriteCollectionData Default
	{
		get
		{
			if (s_default == null)
			{
				GameObject go = new GameObject("tk2dSpriteCollectionData");
				Object.DontDestroyOnLoad(go);
				s_default = go.AddComponent<tk2dSpriteCollectionData>();
			}
			return s_default;
		}
	}

	public int Count { get { return spriteDefinitions.Length; } }

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length;
	}

	/// <summary>
	/// The id of the sprite with that name; a name not yet in the collection is added to it.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		int id = GetSpriteIdByName(name, -1);
		if (id >= 0)
			return id;
		List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>(spriteDefinitions);
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		defs.Add(def);
		spriteDefinitions = defs.ToArray();
		return spriteDefinitions.Length - 1;
	}

	/// <summary>
	/// The id of the sprite with that name, or defaultValue.
	/// </summary>
	public int GetSpriteIdByName(string name, int defaultValue)
	{
		for (int i = 0; i < spriteDefinitions.Length; ++i)
		{
			tk2dSpriteDefinition def = spriteDefinitions[i];
			if (def != null && def.name == name)
				return i;
		}
		return defaultValue;
	}
}
