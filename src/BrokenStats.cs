/*
 * Builds two columns of six labels each by cloning prefab under tbRoot1 and tbRoot2, and sets font
 * scales on those rows and on the fixed header labels. Init must run before GetSTab_s or
 * GetSTab_d, because until then both arrays hold only nulls. SetBiaoTiLabel later fills the header
 * texts from one MailSCard. tipsLabel is optional, and both methods skip it when it is unassigned.
 */
using System;
using UnityEngine;

[Serializable]
public class BrokenStats
{
	public UILabel namedLabel;

	public UILabel defendLabel;

	public UILabel tipsLabel;

	public UILabel empLabel1;

	public UILabel empLabel2;

	public Transform tbRoot1;

	public Transform tbRoot2;

	public GameObject prefab;

	private UILabel[] tbTab1 = new UILabel[6];

	private UILabel[] tbTab2 = new UILabel[6];

	public void Init()
	{
		// Row i sits at y = i * step, so the six rows land at 0, -23, -46, -69, -92 and -115, all
		// at x = 30.
		float step = -23f;
		for (int i = 0; i < 6; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.tbRoot1.gameObject, this.prefab);
			Transform transform = gameObject.transform;
			transform.localPosition = new Vector3(30f, (float)i * step, 0f);
			UILabel component = gameObject.GetComponent<UILabel>();
			// Row i is stored at index i, so array order matches top-to-bottom screen order.
			this.tbTab1[i] = component;
			M3CC_LABEL.SetTeLabelInst(component, false);
			M3CC_LABEL.SetTeLabelScale(component, M3CC_LABEL.FONT_MEMO_005);
		}
		for (int j = 0; j < 6; j++)
		{
			GameObject rowObject = NGUITools.AddChild(this.tbRoot2.gameObject, this.prefab);
			Transform rowTransform = rowObject.transform;
			rowTransform.localPosition = new Vector3(30f, (float)j * step, 0f);
			UILabel rowLabel = rowObject.GetComponent<UILabel>();
			this.tbTab2[j] = rowLabel;
			M3CC_LABEL.SetTeLabelInst(rowLabel, false);
			M3CC_LABEL.SetTeLabelScale(rowLabel, M3CC_LABEL.FONT_MEMO_005);
		}
		M3CC_LABEL.SetTeLabelScale(this.defendLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(this.namedLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(this.empLabel1, M3CC_LABEL.FONT_MEMO_005);
		M3CC_LABEL.SetTeLabelScale(this.empLabel2, M3CC_LABEL.FONT_MEMO_005);
		// tipsLabel may be left unassigned in the inspector; the other labels are used without a
		// null check.
		if (this.tipsLabel != null)
		{
			M3CC_LABEL.SetTeLabelScale(this.tipsLabel, M3CC_LABEL.FONT_STATUS);
		}
	}

	/// <summary>
	/// Returns the live array rather than a copy, so text a caller writes into it shows on the
	/// first column's rows.
	/// </summary>
	public UILabel[] GetSTab_s()
	{
		return this.tbTab1;
	}

	public UILabel[] GetSTab_d()
	{
		return this.tbTab2;
	}

	public void SetBiaoTiLabel(MailSCard newMail)
	{
		if (this.tipsLabel != null)
		{
			this.tipsLabel.text = mb.GetLangByTag("fight_content_tip_1");
		}
		M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
		M3CC_LABEL.SetTeLabelInst(this.defendLabel, true);
		string attackerFormat = mb.GetLangByTag("fight_content_attacker");
		string defenderFormat = mb.GetLangByTag("fight_content_defender");
		// newMail is not null-checked; szName6 fills the first placeholder of the fetched format
		// text, and szObjName18 fills the same placeholder for defendLabel.
		this.namedLabel.text = string.Format(attackerFormat, newMail.szName6);
		this.defendLabel.text = string.Format(defenderFormat, newMail.szObjName18);
		this.empLabel1.text = mb.GetLangByTag("fight_content_null");
		this.empLabel2.text = mb.GetLangByTag("fight_content_null");
	}
}
