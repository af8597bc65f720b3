using UnityEngine;

/// <summary>
/// One line of the VIP table (prefab "preload/M3VipTrait"): a row title in the title column, or
/// one value of a VIP level in the level columns.
/// </summary>
public class M3VipTrait : MonoBehaviour
{
	public UILabel	traitLabel;

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(traitLabel, M3CC_LABEL.FONT_DESC_003);
		traitLabel.text = string.Empty;
	}

	//! A row title, in the title colour.
	public void ToTitle(string szTitle)
	{
		traitLabel.text = string.Format("[FFFF00]{0}[-]", szTitle);
	}

	//! A value of one VIP level, as it is given.
	public void ToValue(string szValue)
	{
		traitLabel.text = szValue;
	}
}
