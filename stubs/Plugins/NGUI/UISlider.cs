// Stand-in for NGUI's UISlider: a bar whose foreground is scaled to its value (0-1), with an
// optional thumb at the foreground's end, and change events (onChange, eventReceiver).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slider or progress bar. Setting the value scales the foreground to value × fullSize, moves
/// the thumb and reports the change.
/// </summary>
public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	/// <summary>
	/// The slider running its change events.
	/// </summary>
	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;

	/// <summary>
	/// Gets functionName(float value) on each change.
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	/// <summary>
	/// More than 1: the value snaps to that many evenly spaced steps.
	/// </summary>
	public int numberOfSteps = 0;

	/// <summary>
	/// The foreground's scale at value 1 (taken from the foreground when left at zero).
	/// </summary>
	public Vector2 fullSize = Vector2.zero;

	/// <summary>
	/// Run on each change of the value, with UISlider.current set.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float rawValue = 1f;

	UIWidget mFGWidget;
	Transform mFGTrans;
	bool mInitDone = false;

	/// <summary>
	/// The value, 0 to 1, snapped to the steps.
	/// </summary>
	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1)
				val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	public float value
	{
		get { return sliderValue; }
		set { Set(value, false); }
	}

	void Init()
	{
		mInitDone = true;
		if (foreground != null)
		{
			mFGWidget = foreground.GetComponent<UIWidget>();
			mFGTrans = foreground;
			if (fullSize == Vector2.zero)
				fullSize = foreground.localScale;
		}
	}

	void Start()
	{
		Init();
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		if (!mInitDone)
			Init();

		float val = Mathf.Clamp01(input);
		if (val < 0.001f)
			val = 0f;

		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;

		if (force || prevStep != nextStep)
		{
			Vector3 scale = fullSize;
			if (direction == Direction.Horizontal)
				scale.x *= nextStep;
			else
				scale.y *= nextStep;

			if (mFGTrans != null)
			{
				scale.z = mFGTrans.localScale.z;
				mFGTrans.localScale = scale;
				if (mFGWidget != null)
				{
					if (nextStep > 0.001f)
					{
						mFGWidget.enabled = true;
						mFGWidget.MarkAsChanged();
					}
					else
					{
						mFGWidget.enabled = false;
					}
				}
			}

			if (thumb != null && mFGTrans != null)
			{
				Vector3 pos = thumb.localPosition;
				if (direction == Direction.Horizontal)
					pos.x = mFGTrans.localPosition.x + scale.x;
				else
					pos.y = mFGTrans.localPosition.y + scale.y;
				thumb.localPosition = pos;
			}

			current = this;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
				eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	/// <summary>
	/// Applies the value again (after fullSize or the foreground changed), reporting it too.
	/// </summary>
	public void ForceUpdate()
	{
		Set(rawValue, true);
	}
}
