/*
 * Fills a popup with an activity's localized name and description, then stretches a border and
 * moves the content to fit the description's height. Awake sets up the fade mask, scale target and
 * close collider. Closing blocks touch, queues touch release and DismissPanel on the scaler's
 * finish, and then scales and fades out.
 */
using UnityEngine;

public class M3ActIntro : M3UI2DFrame
{
	public UILabel namedLabel;
	public UILabel desc1;
	public GameObject Intro;
	public GameObject borderTop;
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;
	private TabScaler SScaler = new TabScaler();
	private Vector3 BasePos = Vector3.zero;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);

		InitTabBiaoTi();

		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_001);
	}

	private void ForceNoMatch()
	{
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetTeLabelInst(desc1, false);
	}

	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect(true);

		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);

		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void Build(int nActID)
	{
		// Labels are hidden first, so an unknown activity ID leaves the panel blank instead of
		// showing the previous activity's text.
		ForceNoMatch();

		if (!mb.activity_map.ContainsKey(nActID))
			return;


		M3CC_LABEL.SetTeLabelInst(namedLabel, true);
		M3CC_LABEL.SetTeLabelInst(desc1, true);

		mb_activity actRow = mb.activity_map[nActID];
		namedLabel.text = mb.GetLangByTag(actRow.szName);

		var szStr = mb.GetLangByTag(actRow.szDesc);
		var szRStr = szStr;
		// Only descriptions containing a {0} placeholder are formatted with byData; any other text
		// is used as it is.
		if (szStr.Contains("{0}"))
			szRStr = string.Format(szStr, actRow.byData);

		ToBuildOnBounds(szRStr);
	}

	private void ToBuildOnBounds(string szStr)
	{
		//---segLabel
		var szSegs = szStr.Split('|');
		if (szSegs.Length <1)
		{
			desc1.text = szStr;
		}
		else
		{
			// Each '|' becomes a line break, so "A|B|C" is shown as three lines.
			string szBuild = szSegs[0];
			for (int i = 1, iLen = szSegs.Length; i < iLen; i++)
			{
				szBuild += "\n";
				szBuild += szSegs[i];
			}

			desc1.text = szBuild;
		}

		//---borderUp
		Transform tb = desc1.transform;
		Vector3 vLocalPos = tb.localPosition;
		Bounds bds = NGUIMath.CalculateRelativeWidgetBounds(tb);
		Vector3 vPreScale = tb.localScale;
		bds.min = Vector3.Scale(bds.min, vPreScale);
		bds.max = Vector3.Scale(bds.max, vPreScale);
		// The border height is the label's y moved down by its scaled height plus a 40 margin: a
		// label at y -100 that is 60 high gives -200, so the border gets 200 and Intro is raised
		// to 100.
		vLocalPos += new Vector3(0, (-bds.size.y - 40f), 0);

		float y = Mathf.Abs(vLocalPos.y);

		tb = borderTop.transform;
		Vector3 tbSs = tb.localScale;
		tbSs.y = y;
		tb.localScale = tbSs;

		//---theTE
		tb = Intro.transform;
		Vector3 tvTep = Vector3.zero;
		tvTep.y = y * .5f;
		tb.localPosition = tvTep;
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
}
