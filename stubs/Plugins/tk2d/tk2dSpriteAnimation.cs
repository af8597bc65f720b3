// Stand-in for 2D Toolkit's tk2dSpriteAnimation: a library of animation clips, by name or id.
using UnityEngine;

/// <summary>
/// The clips an animator plays.
/// </summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	/// <summary>
	/// The clip with that name, or null.
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		for (int i = 0; i < clips.Length; ++i)
		{
			if (clips[i] != null && clips[i].name == name)
				return clips[i];
		}
		return null;
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		if (id < 0 || id >= clips.Length)
			return null;
		return clips[id];
	}
}
