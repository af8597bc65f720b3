// Stand-in for NGUI's UIToggledObjects as the game has it: a tab that shows its target page while
// the check box on the same object is checked and hides it when unchecked, with the game's
// additions: onToggle (run when the page is shown), Activate and SetStartChecked.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows target while the UICheckbox beside it is checked. onToggle runs each time the page goes
/// from hidden to shown (and each time when there is no target).
/// </summary>
public class UIToggledObjects : MonoBehaviour
{
	/// <summary>
	/// The page of the tab.
	/// </summary>
	public GameObject target;

	/// <summary>
	/// Run when the page is shown.
	/// </summary>
	public List<EventDelegate> onToggle = new List<EventDelegate>();

	UICheckbox mCheck;
	int mShows;

	void Awake()
	{
		Hook();
	}

	void Start()
	{
		Hook();
	}

	void Hook()
	{
		if (mCheck == null)
		{
			mCheck = GetComponent<UICheckbox>();
			if (mCheck != null)
				EventDelegate.Add(mCheck.onChange, Toggle);
		}
	}

	/// <summary>
	/// Follows the check box: shows the page when it is checked, hides it when not.
	/// </summary>
	public void Toggle()
	{
		if (!enabled)
			return;
		bool val = UICheckbox.current != null ? UICheckbox.current.value : (mCheck != null && mCheck.value);
		if (val)
			Show();
		else if (target != null)
			NGUITools.SetActive(target, false);
	}

	void Show()
	{
		++mShows;
		bool turnedOn = target == null || !target.activeSelf;
		if (target != null)
			NGUITools.SetActive(target, true);
		if (turnedOn)
			EventDelegate.Execute(onToggle);
	}

	/// <summary>
	/// Makes this the selected tab: checks its check box (unchecking the other tabs of the radio
	/// group) and shows its page, running onToggle if the page was hidden.
	/// </summary>
	public void Activate()
	{
		Hook();
		if (mCheck != null && !mCheck.isChecked)
		{
			int shows = mShows;
			mCheck.isChecked = true;
			if (mShows != shows)
				return;
		}
		Show();
	}

	/// <summary>
	/// Makes this the tab checked from the start, and selects it now.
	/// </summary>
	public void SetStartChecked()
	{
		Hook();
		if (mCheck != null)
			mCheck.startsChecked = true;
		Activate();
	}
}
