/*
 * A popup frame that names whoever struck the last blow on the boss and lists the loot. Awake sets
 * up the fade mask, the scaler, the title label, the reward list and the close click. Build fills
 * in the killer and the loot and then resizes the frame to fit. Closing plays the scale-out and
 * fade-out, and the panel is only dismissed once the scaling finishes.
 */
using UnityEngine;
using AnimationOrTween;

public class M3BossTerminator : M3UI2DFrame
{
    public RewardGotList GotReward;

    UILabel namedLabel;
	public GameObject Intro;
    public GameObject borderTop;
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;

	/// <summary>
	/// The scale tween for the GE object. Its finish callbacks drive the close sequence.
	/// </summary>
	TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }

	void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
		InitTabBiaoTi();
		InitTabGotxx();

		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
		namedLabel.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);
	}

	/// <summary>
	/// If the reward item prefab fails to load, the reward list is left uninitialized.
	/// </summary>
	void InitTabGotxx()
	{
		GameObject mRCol = M3CC_LABEL.LoadUI("preload/ItemGotIntro");
		if(null == mRCol)
			return;

        GotReward.InitTabBoonAtlas();
        GotReward.RewardGotxx_Init(mRCol, -32.0f);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        // Touch protection stays on from this point until the scale-out finishes. The finish
        // callbacks then release it and dismiss the panel.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void Build()
	{
		string szKiller = mb.GetLangByTag("boss_terminator");
		// The localized template's {0} is replaced with the last killer's name.
		namedLabel.text = string.Format(szKiller, BossLastKiller.szName);
        GotReward.ToBuild_loot(BossLastKiller.szLootStr);
        ToSetBoundsBorder();
    }

    /// <summary>
    /// Sizes the frame to the reward list. It scales the list's widget bounds by the list's local
    /// scale, then places a point 10 units below the list's bottom. The top border is stretched to
    /// that distance and Intro is centered at half of it. For example, a list at y -20 with a
    /// scaled height of 100 gives y -130, a border height of 130 and Intro at y 65.
    /// </summary>
    private void ToSetBoundsBorder()
    {
        Transform Atm = GotReward.TbGots.transform;
        Vector3 Apos = Atm.localPosition;
        Bounds Acb = NGUIMath.CalculateRelativeWidgetBounds(Atm);
        Vector3 Ascale = Atm.localScale;
        Acb.min = Vector3.Scale(Acb.min, Ascale);
        Acb.max = Vector3.Scale(Acb.max, Ascale);
        Apos += new Vector3(0.0f, -Acb.size.y - 10.0f, 0.0f);

        float Adis = Mathf.Abs(Apos.y);
        Transform TrTop = borderTop.transform;
        Vector3 s = TrTop.localScale; s.y = Adis; TrTop.localScale = s;

        Transform TrIntro = Intro.transform;
        Vector3 IntroPos = Vector3.zero;
        IntroPos.y = Adis * 0.5f;
        TrIntro.localPosition = IntroPos;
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
