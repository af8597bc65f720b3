using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves a part of a screen by an offset from where it stood when bound; slide and slide2 are two
/// such offsets (slide for a bob, slide2 for a side slide), each placing the part on its own. The
/// part keeps its current z. The tween is kept in Fader (see M3CC_LABEL.SlideInfeedTo and
/// M3UI2DFrame.FrameSlideOut), which calls completeCallback_infeed when it ends.
/// </summary>
public class TabSlider
{
	public Tweener			Fader		= null;

	Transform				mTrans		= null;
	Vector3					mFrom		= Vector3.zero;
	Vector3					mSlide		= Vector3.zero;
	Vector3					mSlide2		= Vector3.zero;

	List<EventDelegate>		onFinished	= new List<EventDelegate>();

	//! Binds go where it stands now, with both offsets at zero.
	public void	Init(GameObject go)
	{
		mTrans	= go.transform;
		mFrom	= mTrans.localPosition;
		mSlide	= Vector3.zero;
		mSlide2	= Vector3.zero;
	}

	//! 2D Toolkit sprites follow their transform, so they are bound the same way.
	public void	InitTk2dSprite(GameObject go)
	{
		Init(go);
	}

	public Vector3	slide
	{
		get { return mSlide; }
		set
		{
			mSlide = value;
			Place(value);
		}
	}

	public Vector3	slide2
	{
		get { return mSlide2; }
		set
		{
			mSlide2 = value;
			Place(value);
		}
	}

	//! Places the part at the side slide of tab n, the tabs lying a screen width apart leftwards.
	public void	SetOnTabSlide2(int n)
	{
		slide2 = new Vector3(-n * M3UI2DParent.MANUAL_WIDTH_n, 0f, 0f);
	}

	//! Unbound (the screen never called Init) the offsets are only kept.
	void	Place(Vector3 offset)
	{
		if (mTrans == null)
			return;

		Vector3 pos	= mFrom + offset;
		pos.z		= mTrans.localPosition.z;
		mTrans.localPosition = pos;
	}

	public Vector3	SlideGetter()
	{
		return mSlide;
	}

	public void	SlideSetter(Vector3 v)
	{
		slide = v;
	}

	public Vector3	Slide2Getter()
	{
		return mSlide2;
	}

	public void	Slide2Setter(Vector3 v)
	{
		slide2 = v;
	}

	public void	completeCallback_infeed()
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
