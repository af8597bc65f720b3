// Stand-in for NGUI's UIButton: a clickable button that runs its onClick event delegates while it
// is enabled.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button. isEnabled is its collider's state (its own flag when it has no collider).
/// </summary>
public class UIButton : MonoBehaviour
{
	/// <summary>
	/// The button running its onClick.
	/// </summary>
	public static UIButton current;

	/// <summary>
	/// Run on each click while enabled.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mEnabled = true;

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			Collider col = collider;
			if (col != null)
				col.enabled = value;
			mEnabled = value;
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			UIButton prev = current;
			current = this;
			EventDelegate.Execute(onClick);
			current = prev;
		}
	}
}
