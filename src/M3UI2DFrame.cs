using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the 2D screens. A frame is shown by Popup (it grows into place) or ToSlide (it slides in
/// from the right), each at a depth (its local z, see M3UI2DParent.DEPTH_*); the callbacks queued
/// with AddOnFinished / AddOnSlideTo run once that tween ends. DismissPanel and FadeInBackground
/// put it in the background at once: the object is deactivated, so a frame in the background takes
/// no touch and starts no coroutine. The dismissed callbacks run only through FrameOnDismissed,
/// which the screens call when they begin to close.
/// </summary>
public class M3UI2DFrame : MonoBehaviour
{
	//! Rates of the speed-based tweens: units a second for the slide, scale a second for the pop.
	//! M3AreaRoot reloads both from the cmndef table.
	public static float	SlideSpeed	= 1828f;
	public static float	ScaleSpeed	= 2.15f;

	//! Scale a popup grows from.
	const float			k_POP_FROM	= 0.85f;

	//! Fader and slider of the screen's own parts; each screen binds them in its Init.
	public TabFader		SFader_s	= new TabFader();
	public TabSlider	SSlide_s	= new TabSlider();

	List<EventDelegate>	onFinished	= new List<EventDelegate>();
	List<EventDelegate>	onSlideTo	= new List<EventDelegate>();
	List<EventDelegate>	onDismissed	= new List<EventDelegate>();

	float				mDepth			= 0f;
	//! A frame just made is not shown yet: it counts as in the background until Popup or ToSlide.
	bool				mInBackground	= true;
	Tweener				mPopper			= null;

	public bool	DepthInBackground
	{
		get { return mInBackground; }
	}

	public float	GetDepth()
	{
		return mDepth;
	}

	//=======================================================================
	//					show
	//=======================================================================
	/// <summary>
	/// Shows the frame at depth, growing from 0.85 to full size; then the finished callbacks run.
	/// </summary>
	public void	Popup(float depth)
	{
		ToFront(depth, 0f);

		transform.localScale = new Vector3(k_POP_FROM, k_POP_FROM, 1f);
		mPopper = DOTween.To(PopGetter, PopSetter, 1f, ScaleSpeed);
		mPopper.SetSpeedBased(true);
		mPopper.SetEase(Ease.Linear);
		mPopper.SetAutoKill(true);
		mPopper.SetUpdate(UpdateType.Fixed, true);
		mPopper.OnComplete(PopupCallback);
		mPopper.Play();
	}

	/// <summary>
	/// Shows the frame at depth, sliding in from one screen width to the right; then the slide
	/// callbacks run, and after them the finished ones.
	/// </summary>
	public void	ToSlide(float depth)
	{
		ToFront(depth, M3UI2DParent.MANUAL_WIDTH_n);

		mPopper = DOTween.To(SlideGetter, SlideSetter, 0f, SlideSpeed);
		mPopper.SetSpeedBased(true);
		mPopper.SetEase(Ease.Linear);
		mPopper.SetAutoKill(true);
		mPopper.SetUpdate(UpdateType.Fixed, true);
		mPopper.OnComplete(SlideToCallback);
		mPopper.Play();
	}

	//! Brings the frame back where it was before it went to the background, without a tween.
	public void	DODepthRecovery()
	{
		ToFront(mDepth, 0f);
	}

	void	ToFront(float depth, float x)
	{
		KillPopper();

		mDepth			= depth;
		mInBackground	= false;
		NGUITools.SetActiveSelf(gameObject, true);

		// A part slid out by the last close comes back with the frame; this runs before the frame
		// is placed, as SSlide_s may be bound to the frame itself.
		if (SSlide_s.Fader != null)
		{
			SSlide_s.Fader.Kill(false);
			SSlide_s.Fader = null;
		}
		SSlide_s.slide2 = Vector3.zero;

		Transform t		= transform;
		t.localPosition	= new Vector3(x, 0f, depth);
		t.localScale	= Vector3.one;
	}

	void	PopupCallback()
	{
		mPopper = null;
		if (EventDelegate.IsValid(onFinished))
			EventDelegate.Execute(onFinished);
	}

	void	SlideToCallback()
	{
		mPopper = null;
		if (EventDelegate.IsValid(onSlideTo))
			EventDelegate.Execute(onSlideTo);
		if (EventDelegate.IsValid(onFinished))
			EventDelegate.Execute(onFinished);
	}

	float	PopGetter()
	{
		return transform.localScale.x;
	}

	void	PopSetter(float s)
	{
		transform.localScale = new Vector3(s, s, 1f);
	}

	float	SlideGetter()
	{
		return transform.localPosition.x;
	}

	void	SlideSetter(float x)
	{
		Transform t	= transform;
		Vector3 pos	= t.localPosition;
		pos.x		= x;
		t.localPosition = pos;
	}

	internal void	KillPopper()
	{
		if (mPopper != null)
		{
			mPopper.Kill(false);
			mPopper = null;
		}
	}

	//=======================================================================
	//					hide
	//=======================================================================
	//! Puts the frame in the background at once; a pop or slide under way is dropped with its callbacks.
	public void	FadeInBackground()
	{
		KillPopper();

		mInBackground = true;
		NGUITools.SetActiveSelf(gameObject, false);
	}

	public virtual void	DismissPanel()
	{
		FadeInBackground();
	}

	//! Runs the dismissed callbacks now, ahead of the close animation.
	public void	FrameOnDismissed()
	{
		if (EventDelegate.IsValid(onDismissed))
			EventDelegate.Execute(onDismissed);
	}

	/// <summary>
	/// Slides the part bound to s (the screen's SSlide_s) one screen width to the right, then runs
	/// s's finished callbacks.
	/// </summary>
	public static void	FrameSlideOut(TabSlider s)
	{
		if (s.Fader != null)
		{
			s.Fader.Kill(false);
			s.Fader = null;
		}

		Vector3 vS = new Vector3(M3UI2DParent.MANUAL_WIDTH_n, 0f, 0f);
		s.Fader = DOTween.To(s.Slide2Getter, s.Slide2Setter, vS, SlideSpeed);
		s.Fader.SetSpeedBased(true);
		s.Fader.SetEase(Ease.Linear);
		s.Fader.SetAutoKill(true);
		s.Fader.SetUpdate(UpdateType.Fixed, true);
		s.Fader.OnComplete(s.completeCallback_infeed);
		s.Fader.Play();
	}

	//=======================================================================
	//					callbacks
	//=======================================================================
	//! Set* replaces every queued callback, Add* appends; oneShot ones are dropped after they run.
	public void	Set1stOnFinished(EventDelegate.Callback del, bool oneShot = false)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del, oneShot);
	}

	public void	AddOnFinished(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Add(onFinished, del, oneShot);
	}

	public void	Set1stOnSlideTo(EventDelegate.Callback del, bool oneShot = false)
	{
		onSlideTo.Clear();
		EventDelegate.Add(onSlideTo, del, oneShot);
	}

	public void	AddOnSlideTo(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Add(onSlideTo, del, oneShot);
	}

	public void	SetOnDismissed(EventDelegate.Callback del, bool oneShot = false)
	{
		onDismissed.Clear();
		EventDelegate.Add(onDismissed, del, oneShot);
	}

	public void	AddOnDismissed(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Add(onDismissed, del, oneShot);
	}

	//! Runs when the screen's own fade-in (SFader_s) ends.
	public void	SetOnFadeTo(EventDelegate.Callback del, bool oneShot = false)
	{
		SFader_s.SetOnFinished(del, oneShot);
	}
}
