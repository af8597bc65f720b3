using UnityEngine;

/// <summary>
/// The pointing of a guide step: where its click area sits and how big it is, and where the arrow
/// points, in the guide overlay's coordinates. They go to the overrides of M3UIGuide (BorderLocation,
/// BorderSize, MarkLocation), which the next Build of the overlay takes before the step's own data.
/// </summary>
public static class GuideSeries
{
	/// <summary>
	/// The empty position a GUIDE_Goto* helper returns when its target is not on screen; it leaves
	/// the step with no click area.
	/// </summary>
	public static int[] PixelGotoZero = new int[0];

	/// <summary>
	/// The overlay of the scene now shown: the game's, else the login scene's.
	/// </summary>
	static M3UIGuide GetGuideUI()
	{
		if (M3GameTe.guideUI != null)
		{
			return M3GameTe.guideUI;
		}
		return M3GlueRoot.guideUI;
	}

	/// <summary>
	/// Drops the overrides, so the next step uses its own data.
	/// </summary>
	public static void GotoBorderCancel()
	{
		M3UIGuide.BorderLocation = new int[0];
		M3UIGuide.MarkLocation = new int[0];
		M3UIGuide.BorderSize = new int[0];
	}

	/// <summary>
	/// The click area is centred on pos (x, y); an empty pos leaves it to the step's data.
	/// </summary>
	public static void GotoClickBorder(ref int[] pos)
	{
		M3UIGuide.BorderLocation = (int[])pos.Clone();
	}

	/// <summary>
	/// The click area takes this size (width, height).
	/// </summary>
	public static void GotoClickBorderSize(ref int[] size)
	{
		M3UIGuide.BorderSize = (int[])size.Clone();
	}

	/// <summary>
	/// The arrow points at the click area moved by (xRel, yRel), e.g. (0, 60) just above it; with
	/// no click area set, the step's own arrow is used.
	/// </summary>
	public static void GotoMarkBorder(int xRel, int yRel)
	{
		int[] border = M3UIGuide.BorderLocation;
		if (border.Length > 1)
		{
			M3UIGuide.MarkLocation = new int[] { border[0] + xRel, border[1] + yRel };
		}
		else
		{
			M3UIGuide.MarkLocation = new int[0];
		}
	}

	/// <summary>
	/// Hides the pointing of the step shown (click area, its frame, the arrows and the text) and
	/// stops a tap on the overlay from answering, while the guide waits for the game.
	/// </summary>
	public static void GotoGuideClickBorderFalse()
	{
		M3UIGuide frame = GetGuideUI();
		if (frame == null)
		{
			return;
		}
		M3CC_LABEL.SetButtonIcon(frame.clickBorder, false);
		M3CC_LABEL.SetButtonIcon(frame.markHollowBorder, false);
		M3CC_LABEL.SetButtonIcon(frame.markBorder, false);
		M3CC_LABEL.SetButtonIcon(frame.markDecline, false);
		M3CC_LABEL.SetButtonIcon(frame.IntroBorder, false);
		frame.MarkUpdownTweenerFalse();
		UIEventListener.Get(frame.TeCol).onClick = null;
	}
}
