// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named list of frames played at fps frames a
// second, in one of the wrap modes.
/// <summary>
/// A clip of a sprite animation.
/// </summary>
[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		/// <summary>Loops from the start.</summary>
		Loop,
		/// <summary>Plays the frames before loopStart once, then loops from loopStart.</summary>
		LoopSection,
		/// <summary>Plays once and stops on the last frame (AnimationCompleted).</summary>
		Once,
		/// <summary>Forwards then backwards, over and over.</summary>
		PingPong,
		/// <summary>Shows one random frame and stops.</summary>
		RandomFrame,
		/// <summary>Shows random frames over and over.</summary>
		RandomLoop,
		/// <summary>Shows the first frame and stops.</summary>
		Single,
	}

	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30.0f;
	public int loopStart = 0;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationFrame GetFrame(int frame)
	{
		return frames[frame];
	}
}
