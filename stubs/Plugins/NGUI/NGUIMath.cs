// Stand-in for NGUI's NGUIMath: widget bounds and the frame-rate independent spring helpers used
// by scrolling panels.
using UnityEngine;

/// <summary>
/// Math helpers of NGUI.
/// </summary>
public static class NGUIMath
{
	/// <summary>
	/// The bounds of all active widgets under the transform, in its own local space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>
	/// The bounds of all active widgets under child, in the local space of root. Each widget covers
	/// its relativeSize moved by its pivot offset, through its transform. No widget gives empty bounds.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return CalculateBounds(root, child.GetComponentsInChildren<UIWidget>());
	}

	/// <summary>
	/// The bounds of the given widgets (a list gathered once and reused), in the local space of
	/// root. Widgets destroyed since are dropped from the list.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, ref UIWidget[] widgets)
	{
		int alive = 0;
		for (int i = 0; i < widgets.Length; ++i)
		{
			if (widgets[i] != null)
				++alive;
		}
		if (alive != widgets.Length)
		{
			UIWidget[] kept = new UIWidget[alive];
			for (int i = 0, j = 0; i < widgets.Length; ++i)
			{
				if (widgets[i] != null)
					kept[j++] = widgets[i];
			}
			widgets = kept;
		}
		return CalculateBounds(root, widgets);
	}

	static Bounds CalculateBounds(Transform root, UIWidget[] widgets)
	{
		if (widgets.Length == 0)
			return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

		for (int i = 0, imax = widgets.Length; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			Transform toWorld = w.cachedTransform;

			float x = (offset.x + 0.5f) * size.x;
			float y = (offset.y - 0.5f) * size.y;
			size *= 0.5f;

			Encapsulate(root, toWorld, new Vector3(x - size.x, y - size.y, 0f), ref vMin, ref vMax);
			Encapsulate(root, toWorld, new Vector3(x - size.x, y + size.y, 0f), ref vMin, ref vMax);
			Encapsulate(root, toWorld, new Vector3(x + size.x, y - size.y, 0f), ref vMin, ref vMax);
			Encapsulate(root, toWorld, new Vector3(x + size.x, y + size.y, 0f), ref vMin, ref vMax);
		}

		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	static void Encapsulate(Transform root, Transform toWorld, Vector3 v, ref Vector3 vMin, ref Vector3 vMax)
	{
		v = root.InverseTransformPoint(toWorld.TransformPoint(v));
		vMax = Vector3.Max(v, vMax);
		vMin = Vector3.Min(v, vMin);
	}

	/// <summary>
	/// How far a spring of the given strength moves towards its goal in deltaTime, as a 0-1 factor,
	/// stepped per millisecond so that it does not depend on the frame rate.
	/// </summary>
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i)
			cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		for (int i = 0; i < ms; ++i)
			from = Mathf.Lerp(from, to, deltaTime);
		return from;
	}

	public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime)
	{
		return Vector2.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	/// <summary>
	/// Slows the velocity down by the strength over deltaTime, and returns how far it moved.
	/// </summary>
	public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector2 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return vTotal * 0.06f;
	}

	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return vTotal * 0.06f;
	}
}
