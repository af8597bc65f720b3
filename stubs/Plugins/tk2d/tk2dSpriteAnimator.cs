// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays the clips of a library on the sprite of its
// object over the player loop (in LateUpdate, by Time.deltaTime), and calls AnimationCompleted when
// a clip played once ends. There is no art here: a clip name the library doesn't hold is played as a
// clip of its own with one frame (the sprite of that name) at 30 fps, played once.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animates the tk2dBaseSprite beside it (a plain sprite, where it is made without one: a placeholder's).
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId = 0;

	/// <summary>
	/// Plays the default clip when it starts.
	/// </summary>
	public bool playAutomatically = false;

	/// <summary>
	/// Called when a clip played once (WrapMode.Once) reaches its end.
	/// </summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dBaseSprite mSprite;
	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	float clipFps = -1f;
	int previousFrame = -1;
	bool playing;

	//! Clips made for names the library doesn't hold.
	Dictionary<string, tk2dSpriteAnimationClip> mOwnClips;

	public tk2dSpriteAnimation Library
	{
		get { return library; }
		set { library = value; }
	}

	/// <summary>
	/// The sprite animated: the tk2dBaseSprite on the same object.
	/// </summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (mSprite == null)
				mSprite = GetComponent<tk2dBaseSprite>();
			return mSprite;
		}
	}

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return library != null ? library.GetClipById(defaultClipId) : null; }
	}

	/// <summary>
	/// The clip playing or last played.
	/// </summary>
	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	/// <summary>
	/// Whether a clip is playing.
	/// </summary>
	public bool Playing { get { return playing; } }

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	public bool IsPlaying(tk2dSpriteAnimationClip clip)
	{
		return playing && currentClip != null && currentClip == clip;
	}

	/// <summary>
	/// Adds an animator for the library to the object, showing the first frame of clip clipId.
	/// </summary>
	public static tk2dSpriteAnimator AddComponent(GameObject go, tk2dSpriteAnimation anim, int clipId)
	{
		tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
		animator.Library = anim;
		tk2dSpriteAnimationClip clip = anim != null ? anim.GetClipById(clipId) : null;
		if (clip != null && clip.frames.Length > 0)
			animator.SetFrame(clip, 0);
		return animator;
	}

	void Start()
	{
		if (playAutomatically)
			Play(DefaultClip);
	}

	/// <summary>
	/// The clip of that name: the library's, or one of the animator's own (see the file's top).
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
		if (clip != null || name == null)
			return clip;
		if (mOwnClips == null)
			mOwnClips = new Dictionary<string, tk2dSpriteAnimationClip>();
		if (!mOwnClips.TryGetValue(name, out clip))
		{
			clip = new tk2dSpriteAnimationClip();
			clip.name = name;
			clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
			clip.fps = 30f;
			tk2dSpriteAnimationFrame frame = new tk2dSpriteAnimationFrame();
			tk2dBaseSprite sprite = Sprite;
			frame.spriteCollection = sprite != null ? sprite.Collection : null;
			frame.spriteId = frame.spriteCollection != null ? frame.spriteCollection.GetSpriteIdByName(name) : 0;
			clip.frames = new tk2dSpriteAnimationFrame[] { frame };
			mOwnClips[name] = clip;
		}
		return clip;
	}

	/// <summary>
	/// Plays the current clip (the default one when none).
	/// </summary>
	public void Play()
	{
		if (currentClip == null)
			currentClip = DefaultClip;
		Play(currentClip);
	}

	/// <summary>
	/// Plays the clip of that name; if it is already playing it goes on.
	/// </summary>
	public void Play(string name)
	{
		Play(GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		Play(clip, 0f, 0f);
	}

	/// <summary>
	/// Plays the current clip from a frame.
	/// </summary>
	public void PlayFromFrame(int frame)
	{
		if (currentClip == null)
			currentClip = DefaultClip;
		PlayFromFrame(currentClip, frame);
	}

	/// <summary>
	/// Plays the clip of that name from a frame, restarting it if it was playing.
	/// </summary>
	public void PlayFromFrame(string name, int frame)
	{
		PlayFromFrame(GetClipByName(name), frame);
	}

	void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		if (clip == null)
			return;
		Play(clip, (frame + 0.001f) / clip.fps, 0f);
	}

	/// <summary>
	/// Plays the clip of that name from a time in seconds.
	/// </summary>
	public void PlayFrom(string name, float clipStartTime)
	{
		Play(GetClipByName(name), clipStartTime, 0f);
	}

	public void PlayFrom(float clipStartTime)
	{
		if (currentClip == null)
			currentClip = DefaultClip;
		Play(currentClip, clipStartTime, 0f);
	}

	/// <summary>
	/// Plays the clip from clipStartTime seconds at overrideFps (the clip's fps when 0). A clip that is
	/// already playing goes on when clipStartTime is 0.
	/// </summary>
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		if (clip == null)
		{
			playing = false;
			return;
		}
		float fps = overrideFps > 0f ? overrideFps : clip.fps;
		if (clipStartTime == 0f && IsPlaying(clip))
		{
			clipFps = fps;
			return;
		}

		playing = true;
		currentClip = clip;
		clipFps = fps;
		previousFrame = -1;

		int count = clip.frames.Length;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single || count == 0)
		{
			if (count > 0)
				SetFrame(clip, 0);
			clipTime = 0f;
			playing = false;
		}
		else if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomFrame || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomLoop)
		{
			int rnd = UnityEngine.Random.Range(0, count);
			SetFrame(clip, rnd);
			clipTime = rnd;
			if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomFrame)
				playing = false;
		}
		else
		{
			float time = clipStartTime * clipFps;
			if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && time >= count)
			{
				SetFrame(clip, count - 1);
				playing = false;
			}
			else
			{
				clipTime = time;
				SetFrame(clip, FrameAt(clip, time));
			}
		}
	}

	/// <summary>
	/// Stops the clip where it is.
	/// </summary>
	public void Stop()
	{
		playing = false;
	}

	void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	/// <summary>
	/// Moves the clip on by deltaTime seconds.
	/// </summary>
	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || currentClip == null)
			return;
		int count = currentClip.frames.Length;
		if (count == 0)
			return;

		clipTime += deltaTime * clipFps;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			int frame = (int)clipTime;
			if (frame >= count)
			{
				SetFrame(currentClip, count - 1);
				playing = false;
				previousFrame = -1;
				if (AnimationCompleted != null)
					AnimationCompleted(this, currentClip);
			}
			else
			{
				SetFrame(currentClip, frame);
			}
		}
		else if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomLoop)
		{
			int frame = (int)clipTime;
			if (frame != previousFrame)
				SetFrame(currentClip, UnityEngine.Random.Range(0, count), frame);
		}
		else
		{
			SetFrame(currentClip, FrameAt(currentClip, clipTime));
		}
	}

	/// <summary>
	/// The frame shown at clip time t (in frames) of a looping clip.
	/// </summary>
	static int FrameAt(tk2dSpriteAnimationClip clip, float t)
	{
		int count = clip.frames.Length;
		int frame = (int)t;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				if (frame >= clip.loopStart && count > clip.loopStart)
					return clip.loopStart + ((frame - clip.loopStart) % (count - clip.loopStart));
				return Mathf.Min(frame, count - 1);
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				if (count <= 1)
					return 0;
				frame = frame % (count + count - 2);
				if (frame >= count)
					frame = 2 * count - 2 - frame;
				return frame;
			case tk2dSpriteAnimationClip.WrapMode.Once:
				return Mathf.Min(frame, count - 1);
			default:
				return frame % count;
		}
	}

	void SetFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		SetFrame(clip, frame, frame);
	}

	/// <summary>
	/// Shows frame of the clip on the sprite, once per change of step.
	/// </summary>
	void SetFrame(tk2dSpriteAnimationClip clip, int frame, int step)
	{
		if (step == previousFrame)
			return;
		previousFrame = step;
		tk2dBaseSprite sprite = Sprite;
		if (sprite == null)
			return;
		tk2dSpriteAnimationFrame f = clip.frames[frame];
		sprite.SetSprite(f.spriteCollection, f.spriteId);
	}
}
