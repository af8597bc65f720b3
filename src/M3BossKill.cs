/*
 * Renders one row of a boss-kill ranking list. Setting gid or calling ResetItem marks the row
 * dirty. The next LateUpdate then hides every widget, looks up the card for gid and, if one
 * exists, shows the rank, name, a progress bar colored by rank and a count or cup value. Init must
 * run before any rebuild, because it caches the widgets that the rebuild writes to.
 */
using UnityEngine;
using AnimationOrTween;

public class M3BossKill : ScrollSurface
{
	UILabel namedLabel;
	UILabel PctLabel;
	UILabel cupLabel;
    UILabel LadLabel;
	UISlider Pct;
	UISprite FillBar;
	Transform mTrans;
	int mAutoItemID;
	/// <summary>
	/// This starts true, so the first LateUpdate after Init builds the row without waiting for a
	/// gid change.
	/// </summary>
	bool hasChanged = true;

	public void Init()
	{
		mTrans = transform;
		_init();
	}


    private void _init()
    {
        namedLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/namedLabel");
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_001);

        LadLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/LadLabel");
        M3CC_LABEL.SetTeLabelScale(LadLabel, M3CC_LABEL.FONT_DESC_001);

        GameObject PctObj = M3CC_LABEL.FindCall_obj(mTrans, "GE/Pct");
		Pct = PctObj.GetComponent<UISlider>();
        FillBar = M3CC_LABEL.FindCall_img(mTrans, "GE/Pct/Foreground");

        PctLabel = M3CC_LABEL.FindCall_label(mTrans, "GE-1/Label");
        cupLabel = M3CC_LABEL.FindCall_label(mTrans, "GE-1/cupLabel");
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(cupLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(PctLabel, M3CC_LABEL.FONT_DESC_002);
    }

	public override int gid
	{
		get { return mAutoItemID; }
		set { 
			mAutoItemID = value;
			hasChanged = true;
		}
	}

	//ScrollSurface
	public override void ResetItem()
	{
		hasChanged = true;
	}

	/// <summary>
	/// Hides every data widget, so a row whose id has no card shows blank instead of stale text.
	/// </summary>
	private void ForceNoMatch()
	{
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetButtonIcon(Pct.gameObject, false);
        M3CC_LABEL.SetTeLabelInst(PctLabel, false);
        M3CC_LABEL.SetTeLabelInst(cupLabel, false);
	}

	/// <summary>
	/// Rebuilds immediately, the same way LateUpdate does, but leaves hasChanged untouched.
	/// </summary>
	public void ToBuild_pub()
	{
		ForceNoMatch();
		BossKillSCard newCard = M3CC_BOSS_LIST.GetBossKill(mAutoItemID);
		if(null == newCard) 
			return;
		ToBuild(newCard);
	}

	/// <summary>
	/// Several gid or ResetItem calls in one frame collapse into a single rebuild here.
	/// </summary>
	void LateUpdate()
	{
		if(hasChanged) {
			hasChanged = false;
			ForceNoMatch();
			BossKillSCard newCard = M3CC_BOSS_LIST.GetBossKill(mAutoItemID);
			if(null == newCard) 
				return;
			ToBuild(newCard);
		}
	}

	void ToBuild(BossKillSCard newCard)
	{
		// The rank shown is gid plus one, so gid 0 shows "1" and uses color and cup index 1.
		int Alad = mAutoItemID + 1;
        LadLabel.text = string.Format("{0}", Alad);
        namedLabel.text = string.Format("{0}", newCard.szName);

        M3CC_LABEL.SetTeLabelInst(namedLabel, true);

        FillBar.color = BossKillColor.colors[Alad];

		float Amax = M3CC_BOSS_LIST.killed_maxnum;
		// Amax is a float, so this divides as floats. For example, PctNum 30 with killed_maxnum
		// 100 sets the slider to 0.3.
		Pct.sliderValue = newCard.PctNum / Amax;
        M3CC_LABEL.SetButtonIcon(Pct.gameObject, true);
        bool Ainst = M3BossChannel.WorldBossIsDead();
		// For rank type 2, PctLabel shows the count, and cupLabel shows cups[rank] but is only
		// visible when WorldBossIsDead returns true. For other types, the count goes into cupLabel
		// and PctLabel stays hidden.
		if(2 == newCard.byRankType) {
            M3CC_LABEL.SetTeLabelInst(PctLabel, true);
			PctLabel.text = string.Format("{0}", newCard.PctNum);
            M3CC_LABEL.SetTeLabelInst(cupLabel, Ainst);
            cupLabel.text = string.Format("{0}", BossKillColor.cups[Alad]);
		} else {
            M3CC_LABEL.SetTeLabelInst(cupLabel, true);
            cupLabel.text = string.Format("{0}", newCard.PctNum);
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
