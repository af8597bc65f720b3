/*
 * Popup that explains one attribute: Build fills a title, description and buff icon for an ID, and
 * the opener queues the scaler and fader updates that animate it in. Awake wires TeCol to close,
 * which scales and fades the frame out and dismisses it.
 */
using UnityEngine;

public class M3AtbIntro : M3UI2DFrame
{
	public UILabel biaoTi;
	public UILabel descLabel;
	public UISprite SIcon;

	public GameObject TeCol;
	public GameObject GE;
	public GameObject MaskGE;

	// private
	TabScaler SScaler = new TabScaler();

	#region Engineer

	static string[] ProAtbNames =
	{
		"...",

		"pro_atb_1",
		"pro_atb_2",
		"pro_atb_3",
		"pro_atb_4",
	};

	static string[] ProAtbDesc =
	{
		"...",

		"a_heroskill_desc_1",
		"a_heroskill_desc_2",
		"a_heroskill_desc_3",
		"a_heroskill_desc_4",
	};

	void Awake()
	{
		Init();
    }

	void M3UI_onCloseGUI(GameObject go) {

        M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect(true);

		// Touch protection set above is lifted when the scale-out finishes, and then DismissPanel
		// runs.
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(this.DismissPanel, true);

		M3CC_LABEL.ForceScaleOut(SScaler);

		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	void Init()
	{	
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_002);

		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeLabelInst(biaoTi, false);
		M3CC_LABEL.SetTeLabelInst(descLabel, false);
		M3CC_LABEL.SetTeIconInst(SIcon, false);

	}
	/// <summary>
	/// Everything is hidden first, so an ID missing from mb.ship_buff_map leaves an empty frame; a
	/// found ID must also lie in 0 to 4 to index both tag arrays.
	/// </summary>
	public void Build(int sID)
    {
		ForceNoMatch();

		if (mb.ship_buff_map.ContainsKey(sID))
        {
			mb_ship_buff aBUFF = mb.ship_buff_map[sID];

			biaoTi.text = mb.GetLangByTag(ProAtbNames[sID]);
            descLabel.text = mb.GetLangByTag(ProAtbDesc[sID]);

			SIcon.spriteName = aBUFF.szIconAddr;

			M3CC_LABEL.SetTeLabelInst(biaoTi, true);
			M3CC_LABEL.SetTeLabelInst(descLabel, true);
			M3CC_LABEL.SetTeIconInst(SIcon, true);
        }
    }

	public void M3UI_DOUpdateScaler() {
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	public void M3UI_DOUpdateFader() {
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	#endregion




}
