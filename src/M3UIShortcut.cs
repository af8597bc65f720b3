using UnityEngine;

/// <summary>
/// Member-style shortcuts on the NGUI and 2D Toolkit types for the M3CC_LABEL helpers, plus the
/// few checks the screens make on inputs, labels, panels and stretches.
/// </summary>
public static class M3UIShortcut
{
	public static void	SetButtonIcon(this GameObject go, bool inst)
	{
		M3CC_LABEL.SetButtonIcon(go, inst);
	}

	public static void	SetImageButtonInst(this GameObject go, bool inst)
	{
		M3CC_LABEL.SetImageButtonInst(go, inst);
	}

	public static void	SetImageButtonSprite(this GameObject go, string hoverName)
	{
		M3CC_LABEL.SetImageButtonSprite(go, hoverName);
	}

	public static void	SetTeColDepth(this GameObject go, float depthZ)
	{
		M3CC_LABEL.SetTeColDepth(go, depthZ);
	}

	public static void	SetTeLabelInst(this UILabel s, bool inst)
	{
		M3CC_LABEL.SetTeLabelInst(s, inst);
	}

	public static void	SetTeLabelScale(this UILabel s, Vector3 val)
	{
		M3CC_LABEL.SetTeLabelScale(s, val);
	}

	public static void	SetTeIconInst(this UISprite s, bool inst)
	{
		M3CC_LABEL.SetTeIconInst(s, inst);
	}

	public static Transform	FindCall(this Transform s, string n)
	{
		return M3CC_LABEL.FindCall(s, n);
	}

	//! Has the label rebuilt after a change of lineWidth, which does not mark it by itself.
	public static void	MarkAsChangedLite(this UILabel s)
	{
		s.MarkAsChanged();
	}

	/// <summary>
	/// True when every character of the text passes the input's validator (as set by its
	/// UIInputValidator), so text pasted or typed past the keyboard filter is caught too. An input
	/// with no validator takes anything.
	/// </summary>
	public static bool	isValidateText(this UIInput s)
	{
		if (s.validator == null)
			return true;

		string text	= s.text;
		string done	= string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			if (s.validator(done, text[i]) != text[i])
				return false;
			done += text[i];
		}
		return true;
	}

	//! Gets a panel ready before its first frame, e.g. before its clip range is set in Awake.
	public static void	Init(this UIPanel s)
	{
		s.Refresh();
	}

	//! Calls del each time the stretch has placed its widget (once when oneShot).
	public static void	AddOnStretched(this UIStretch s, EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Add(s.onStretched, del, oneShot);
	}

	//! Puts the sprite's own collection material back (after a gray or bright one).
	public static void	UpdateMaterial_now(this tk2dSprite s)
	{
		s.Build();
	}
}
