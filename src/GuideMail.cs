using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells the guide that a mail has been opened (the mail frame finished popping up), so a guide
/// step waiting on it can go on.
/// </summary>
public static class GuideMail
{
	private static List<EventDelegate> onGuideMail = new List<EventDelegate>();

	/// <summary>
	/// Set replaces the step waiting before.
	/// </summary>
	public static void SetOnGuideMail(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideMail, del);
	}

	public static void AckOnGuideMailEvent()
	{
		if (EventDelegate.IsValid(onGuideMail))
		{
			EventDelegate.Execute(onGuideMail);
		}
	}
}
