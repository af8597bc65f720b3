// Stand-in for NGUI's UIInput: a text field drawn by a UILabel, with a default text shown while
// empty, a length limit, a per-character validator, focus (selected) and submit events. Typing
// comes from the on-screen keyboard, which UICamera.SimulateInput stands in for.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text input field. Its label shows the text, or the default text while the field is empty.
/// </summary>
public class UIInput : MonoBehaviour
{
	/// <summary>
	/// Checks one typed character; returns it (or another) to keep, or 0 to drop it.
	/// </summary>
	public delegate char Validator(string currentText, char nextChar);

	/// <summary>
	/// The input running its submit events.
	/// </summary>
	public static UIInput current;

	/// <summary>
	/// The label that shows the text (the first label under the object when left empty).
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Most characters kept; 0 for no limit.
	/// </summary>
	public int maxChars = 0;

	public Validator validator;

	/// <summary>
	/// The label's colour while the field has focus or holds text.
	/// </summary>
	public Color activeColor = Color.white;

	/// <summary>
	/// Gets functionName(string text) on submit (this object when left empty). Empty unless the view names it.
	/// </summary>
	[HideInInspector]
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	/// <summary>
	/// Run on submit, with UIInput.current set.
	/// </summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mText = "";
	string mDefaultText = "";
	Color mDefaultColor = Color.white;
	bool mDoInit = true;

	/// <summary>
	/// The text typed. Setting it shows it on the label (the default text when empty).
	/// </summary>
	public string text
	{
		get
		{
			if (mDoInit)
				Init();
			return mText;
		}
		set
		{
			if (mDoInit)
				Init();
			mText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { return text; }
		set { text = value; }
	}

	/// <summary>
	/// Shown while the field is empty: the label's text at the start.
	/// </summary>
	public string defaultText
	{
		get
		{
			if (mDoInit)
				Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit)
				Init();
			if (label != null && label.text == mDefaultText)
				label.text = value;
			mDefaultText = value;
		}
	}

	/// <summary>
	/// Whether the field has the input focus.
	/// </summary>
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (!value && UICamera.selectedObject == gameObject)
				UICamera.selectedObject = null;
			else if (value)
				UICamera.selectedObject = gameObject;
		}
	}

	void Init()
	{
		if (mDoInit)
		{
			mDoInit = false;
			if (label == null)
				label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				mDefaultText = label.text;
				mDefaultColor = label.color;
				label.supportEncoding = false;
			}
		}
	}

	void Awake()
	{
		Init();
	}

	void OnSelect(bool isSelected)
	{
		if (mDoInit)
			Init();
		if (label != null && enabled)
			UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null)
			return;
		bool sel = selected;
		string shown = string.IsNullOrEmpty(mText) && !sel ? mDefaultText : mText;
		label.text = shown;
		label.color = (sel || shown != mDefaultText) ? activeColor : mDefaultColor;
	}

	/// <summary>
	/// Takes the keyboard's text: every character through the validator, then cut to maxChars.
	/// </summary>
	internal void Type(string typed)
	{
		if (mDoInit)
			Init();
		string result = "";
		if (typed != null)
		{
			for (int i = 0; i < typed.Length; ++i)
			{
				char ch = typed[i];
				if (validator != null)
					ch = validator(result, ch);
				if (ch != 0)
					result += ch;
			}
		}
		if (maxChars > 0 && result.Length > maxChars)
			result = result.Substring(0, maxChars);
		mText = result;
		UpdateLabel();
		SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Submits the text: onSubmit, then functionName(text) to the event receiver; the field loses
	/// the focus.
	/// </summary>
	public void Submit()
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = prev;
		selected = false;
	}
}
