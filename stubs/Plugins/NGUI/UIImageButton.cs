// Stand-in for NGUI's UIImageButton: a button that swaps its sprite for its state (normal, hover,
// pressed, disabled).
using UnityEngine;

/// <summary>
/// A button drawn with one of four sprite names on its target sprite. isEnabled is its
/// collider's state (its own flag when it has no collider).
/// </summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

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
			bool was = isEnabled;
			if (col != null)
				col.enabled = value;
			mEnabled = value;
			if (was != value)
				UpdateImage();
		}
	}

	void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<UISprite>();
	}

	void OnEnable()
	{
		UpdateImage();
	}

	void UpdateImage()
	{
		if (target != null)
		{
			target.spriteName = isEnabled ? normalSprite : disabledSprite;
			target.MakePixelPerfect();
		}
	}

	void OnHover(bool isOver)
	{
		if (isEnabled && target != null)
		{
			target.spriteName = isOver ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			if (isEnabled && target != null)
			{
				target.spriteName = pressedSprite;
				target.MakePixelPerfect();
			}
		}
		else
		{
			UpdateImage();
		}
	}
}
