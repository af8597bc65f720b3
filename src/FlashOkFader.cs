using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flashes a 2D Toolkit sprite (img) on a tap, in two tweens (Flash1, then Flash2) over its
/// brightness: 1 is the sprite as drawn. Without a bright material the brightness tints the
/// sprite's colour, so it can only darken (the gray flash); BindBright puts a material copy on the
/// sprite whose colour carries the brightness, so it can also light up. The finished callbacks run
/// from completeCallback_s once the flash is over.
/// </summary>
public class FlashOkFader
{
	public tk2dSprite		img			= null;
	public Tweener			Flash1		= null;
	public Tweener			Flash2		= null;

	Material				mBright		= null;
	float					mBrightness	= 1f;

	List<EventDelegate>		onFinished	= new List<EventDelegate>();

	//! The material should be the flasher's own copy: its colour is changed by the flash.
	public void	BindBright(tk2dSprite s, Material bright)
	{
		img		= s;
		mBright	= bright;
		s.GetComponent<Renderer>().sharedMaterial = bright;
	}

	public float	BrightnessGetter()
	{
		return mBrightness;
	}

	public void	BrightnessSetter(float b)
	{
		mBrightness = b;
		if (mBright != null)
		{
			mBright.color = new Color(b, b, b, 1f);
		}
		else if (img != null)
		{
			Color c = img.color;
			img.color = new Color(b, b, b, c.a);
		}
	}

	//! Set* replaces every queued callback; oneShot ones are dropped after they run.
	public void	SetOnFinished(EventDelegate.Callback del, bool oneShot = false)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del, oneShot);
	}

	public static void	completeCallback_s(FlashOkFader s)
	{
		if (EventDelegate.IsValid(s.onFinished))
			EventDelegate.Execute(s.onFinished);
	}
}
