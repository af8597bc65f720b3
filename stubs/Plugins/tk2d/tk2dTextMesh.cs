// Stand-in for 2D Toolkit's tk2dTextMesh: a text drawn with a bitmap font. There is no font data
// here: each character is half a line high wide (a full line for wide CJK characters), on lines one
// unit high, times the scale; the text grows right and down from the object (upper-left anchor).
using UnityEngine;

/// <summary>
/// A text mesh. Changes are taken by Commit, as 2D Toolkit rebuilds the mesh then.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	bool mDirty;

	public string text
	{
		get { return _text; }
		set
		{
			_text = value ?? "";
			mDirty = true;
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			mDirty = true;
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			mDirty = true;
		}
	}

	/// <summary>
	/// Whether there are changes not yet committed.
	/// </summary>
	public bool isDirty { get { return mDirty; } }

	/// <summary>
	/// Takes the changes (rebuilds the mesh in 2D Toolkit).
	/// </summary>
	public void Commit()
	{
		mDirty = false;
	}

	/// <summary>
	/// The bounds the text str would take, in the object's local space.
	/// </summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		float maxX = 0f, x = 0f;
		int lines = 1;
		if (str != null)
		{
			for (int i = 0; i < str.Length; ++i)
			{
				char ch = str[i];
				if (ch == '\n')
				{
					++lines;
					x = 0f;
					continue;
				}
				x += UIFont.GetAdvance(ch);
				if (x > maxX)
					maxX = x;
			}
		}
		float w = maxX * Mathf.Abs(_scale.x);
		float h = lines * Mathf.Abs(_scale.y);
		Bounds b = new Bounds();
		b.SetMinMax(new Vector3(0f, -h, 0f), new Vector3(w, 0f, 0f));
		return b;
	}
}
