using DG.Tweening;
using UnityEngine;

/// <summary>
/// A fader with no callbacks, for the built-in panels (see M3CC_LABEL.UpdownFadeTo): alpha 1 shows
/// the widgets under the bound root as they were, 0 hides them.
/// </summary>
public class BuiltinFader
{
	public Tweener	Fader		= null;

	TabFader		mWidgets	= new TabFader();

	public void	Init(GameObject go)
	{
		mWidgets.Init(go);
	}

	public float	alpha
	{
		get { return mWidgets.alpha; }
		set { mWidgets.alpha = value; }
	}

	public float	AlphaGetter()
	{
		return mWidgets.alpha;
	}

	public void	AlphaSetter(float a)
	{
		mWidgets.alpha = a;
	}
}
