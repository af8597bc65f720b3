using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial step that hands out a task's reward: the step's text with the reward row of task
/// GotTaskID and its claim button; the claim asks the server, and once the reward report closes
/// (or the claim fails) the ending step set with SetOnGotListEnding runs.
/// </summary>
public static class GuideGotList
{
	//! The task whose reward the step hands out.
	public static int GotTaskID = 0;

	private static List<EventDelegate> onGotListEnding = new List<EventDelegate>();
	//! True from the claim until its answer ends the step.
	private static bool s_Claiming = false;

	/// <summary>
	/// One-shot; Set replaces the ending set before.
	/// </summary>
	public static void SetOnGotListEnding(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGotListEnding, del, true);
	}

	public static void StartGuide()
	{
		GuideSeries.GotoBorderCancel();
		M3UIGuide.SetOnGotButton(GotList_onGotButton, true);
		GuideData.DOGuide();

		M3UIGuide frame = M3GameTe.guideUI;
		if (frame == null)
		{
			return;
		}
		frame.Task_InitPropIcon(GotTaskID);
	}

	/// <summary>
	/// The claim: the reward report then runs in its guide form, and its closing ends the step.
	/// </summary>
	private static void GotList_onGotButton()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		s_Claiming = true;
		GuideGotxx.SetOnGuideGotxx(GotList_onEnding);
		MissionData.ReqMissionFini(GotTaskID);
	}

	/// <summary>
	/// The claim failed: the tutorial goes on without the reward.
	/// </summary>
	public static void AckGuideGotListErrorEvent()
	{
		if (!s_Claiming)
		{
			return;
		}
		GotList_onEnding();
	}

	private static void GotList_onEnding()
	{
		s_Claiming = false;
		GuideGotxx.SetOnGuideGotxxClear();
		if (EventDelegate.IsValid(onGotListEnding))
		{
			EventDelegate.Execute(onGotListEnding);
		}
	}
}
