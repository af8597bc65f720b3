using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scales a part of a screen evenly (x and y; z is kept). The tween is kept in Fader (see
/// M3CC_LABEL.ForceScaleTo / ForceScaleOut), which calls completeCallback_s when it ends.
/// </summary>
public class TabScaler
{
	public Tweener			Fader		= null;

	Transform				mTrans		= null;
	float					mScale		= 1f;

	List<EventDelegate>		onFinished	= new List<EventDelegate>();

	public void	Init(GameObject go)
	{
		mTrans	= go.transform;
		mScale	= mTrans.localScale.x;
	}

	//! 2D Toolkit sprites follow their transform, so they are bound the same way.
	public void	InitTk2dSprite(GameObject go)
	{
		Init(go);
	}

	public float	scale
	{
		get { return mScale; }
		set
		{
			mScale = value;
			mTrans.localScale = new Vector3(value, value, mTrans.localScale.z);
		}
	}

	public float	ScaleGetter()
	{
		return mScale;
	}

	public void	ScaleSetter(float s)
	{
		scale = s;
	}

	public void	completeCallback_s()
	{
		if (EventDelegate.IsValid(onFinished))
			EventDelegate.Execute(onFinished);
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
}
