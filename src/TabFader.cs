using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades every widget (or every 2D Toolkit sprite) under a root together: alpha 1 shows each one
/// at the alpha it had when bound, 0 hides them. The fade itself is a tween kept in Fader (see
/// M3CC_LABEL.FadeTo and friends), which calls completeCallback_s / onStartedCallback_s.
/// </summary>
public class TabFader
{
	public Tweener			Fader		= null;

	UIWidget[]				mWidgets	= new UIWidget[0];
	tk2dSprite[]			mSprites	= new tk2dSprite[0];
	//! Alpha of each widget, then of each sprite, as bound.
	float[]					mAlphas		= new float[0];
	float					mAlpha		= 1f;

	List<EventDelegate>		onFinished	= new List<EventDelegate>();
	List<EventDelegate>		onStarted	= new List<EventDelegate>();

	//! Binds the NGUI widgets under go, the hidden ones too.
	public void	Init(GameObject go)
	{
		mWidgets	= go.GetComponentsInChildren<UIWidget>(true);
		mSprites	= new tk2dSprite[0];
		mAlphas		= new float[mWidgets.Length];
		for (int i = 0; i < mWidgets.Length; i++)
			mAlphas[i] = mWidgets[i].color.a;
		mAlpha		= 1f;
	}

	//! Binds the 2D Toolkit sprites under go, the hidden ones too.
	public void	InitTk2dSprite(GameObject go)
	{
		mWidgets	= new UIWidget[0];
		mSprites	= go.GetComponentsInChildren<tk2dSprite>(true);
		mAlphas		= new float[mSprites.Length];
		for (int i = 0; i < mSprites.Length; i++)
			mAlphas[i] = mSprites[i].color.a;
		mAlpha		= 1f;
	}

	public float	alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			int n = mWidgets.Length;
			for (int i = 0; i < n; i++)
			{
				Color c		= mWidgets[i].color;
				c.a			= mAlphas[i] * value;
				mWidgets[i].color = c;
			}
			for (int i = 0; i < mSprites.Length; i++)
			{
				Color c		= mSprites[i].color;
				c.a			= mAlphas[n + i] * value;
				mSprites[i].color = c;
			}
		}
	}

	//! The alpha last set: 0 when faded out.
	public float	value
	{
		get { return mAlpha; }
	}

	public float	AlphaGetter()
	{
		return mAlpha;
	}

	public void	AlphaSetter(float a)
	{
		alpha = a;
	}

	public void	completeCallback_s()
	{
		if (EventDelegate.IsValid(onFinished))
			EventDelegate.Execute(onFinished);
	}

	public void	onStartedCallback_s()
	{
		if (EventDelegate.IsValid(onStarted))
			EventDelegate.Execute(onStarted);
	}

	//! Set* replaces every queued callback, Add* appends; oneShot ones are dropped after they run.
	public void	SetOnFinished(EventDelegate.Callback del, bool oneShot = false)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del, oneShot);
	}

	public void	AddOnFinished(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Add(onFinished, del, oneShot);
	}

	public void	SetOnStarted(EventDelegate.Callback del, bool oneShot = false)
	{
		onStarted.Clear();
		EventDelegate.Add(onStarted, del, oneShot);
	}
}
