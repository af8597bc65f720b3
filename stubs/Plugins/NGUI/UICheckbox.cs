// Stand-in for NGUI's UICheckbox: a check box or, with a radioButtonRoot, one option of a radio
// group. A click flips it; each change unchecks the other options of the group and reports it
// (onChange, eventReceiver).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A check box. Before it has started, setting isChecked only sets its start state; at Start the
/// start state (startsChecked) is applied and reported.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	/// <summary>
	/// The check box running its change events.
	/// </summary>
	public static UICheckbox current;

	/// <summary>
	/// Shown (alpha 1) while checked, hidden (alpha 0) while not.
	/// </summary>
	public UISprite checkSprite;

	/// <summary>
	/// Gets functionName(bool checked) on each change (this object when left empty). Empty unless the view names it.
	/// </summary>
	[HideInInspector]
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	public bool startsChecked = true;

	/// <summary>
	/// The check boxes under this transform with the same root form a radio group: checking one
	/// unchecks the others, and a checked one can't be unchecked by a click. Empty (a check box on
	/// its own) unless the view or the code names it.
	/// </summary>
	[HideInInspector]
	public Transform radioButtonRoot;

	/// <summary>
	/// A radio group may have none checked.
	/// </summary>
	public bool optionCanBeNone = false;

	/// <summary>
	/// Run on each change, with UICheckbox.current set.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
				Set(value);
		}
	}

	public bool value
	{
		get { return isChecked; }
		set { isChecked = value; }
	}

	void Awake()
	{
		if (checkSprite != null)
			checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	void Start()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled)
			isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null)
				checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICheckbox cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot)
						cb.Set(false);
				}
			}

			mChecked = state;
			if (checkSprite != null)
				checkSprite.alpha = mChecked ? 1f : 0f;

			UICheckbox prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			current = prev;
		}
	}
}
