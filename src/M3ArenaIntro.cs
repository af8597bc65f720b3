/*
 * Shows the arena reward info popup: the player's current or previous-day rank, the reward list
 * and the daily reset time, inside a border sized to the content. Init finds the three labels
 * under Intro by name, loads the reward item prefab into GotReward and hooks the close collider.
 * Build fills the text from M3CC_ARENA state and has GotReward lay out the loot. ToSetBoundsBorder
 * then stacks the intro label under the loot and stretches the border to the total height.
 */
using UnityEngine;

public class M3ArenaIntro : M3UI2DFrame
{
	public RewardGotList GotReward;
	private UILabel namedLabel;
	private UILabel awardLabel;
	private UILabel introLabel;
	public GameObject Intro;
	public GameObject borderTop;
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;
	private TabScaler SScaler = new TabScaler();

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);

		InitTabBiaoTi();
		InitTabGotxx();

		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	private void InitTabBiaoTi()
	{
		namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
		namedLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);

		awardLabel = M3CC_LABEL.FindCall_labelX(Intro, "awardLabel");
		awardLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(awardLabel, M3CC_LABEL.FONT_DESC_LOC);

		introLabel = M3CC_LABEL.FindCall_labelX(Intro, "introLabel");
		introLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(introLabel, M3CC_LABEL.FONT_DESC_LOC);
	}

	private void InitTabGotxx()
	{
		//---panelPrefab
		GameObject objFab = M3CC_LABEL.LoadUI("preload/ItemGotIntro");
		// Without the prefab, GotReward's atlas and item setup are both skipped.
		if (objFab == null)
			return;

		GotReward.InitTabBoonAtlas();
		GotReward.RewardGotxx_Init(objFab, -32f);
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

	public void Build()
	{
		// Yesterday's rank is shown only when a reward is claimable (byCanGot7 is exactly 1 and
		// there is at least one loot entry); otherwise the current rank nID3 is shown.
		bool bCanGot = M3CC_ARENA.byCanGot7 == 1 && M3CC_ARENA.byLootSize8 > 0;

		int nCurrent = 0, nHourStart = 0;
		xd_gameware.GetDailyResetTick(ref nCurrent, ref nHourStart);

		var sMemo = mb.GetLangByTag("challenge_award_info");
		// GetDailyResetTick fills both values by ref, and they go into the localized template as
		// {0} and {1}.
		introLabel.text = string.Format(sMemo, nCurrent, nHourStart);

		awardLabel.text = mb.GetLangByTag("curr_challenge_award");

		if (bCanGot)
		{
			sMemo = mb.GetLangByTag("challenge_scene_yesterday_rank");
			namedLabel.text = string.Format(sMemo, M3CC_ARENA.nLastID6);
		}
		else
		{
			sMemo = mb.GetLangByTag("curr_challenge_rank");
			namedLabel.text = string.Format(sMemo, M3CC_ARENA.nID3);
		}

		GotReward.ToBuild_loot(M3CC_ARENA.szLootsStr);
		ToSetBoundsBorder();
	}

	private void ToSetBoundsBorder()
	{
		//---get_lootBounds
		Transform tb = GotReward.TbGots.transform;
		Vector3 vLocalPos = tb.localPosition;
		Bounds lds = NGUIMath.CalculateRelativeWidgetBounds(tb);

		Vector3 vPreScale = tb.localScale;
		lds.min = Vector3.Scale(lds.min, vPreScale);
		lds.max = Vector3.Scale(lds.max, vPreScale);
		// Layout runs top to bottom: the intro label sits 10 units below the bottom of the loot
		// grid, and the border ends 30 units below the intro label.
		vLocalPos += new Vector3(0, (-lds.size.y - 10f), 0);

		//---tellMeTrue
		tb = introLabel.transform;
		tb.localPosition = vLocalPos;

		//---get_infoBounds
		Bounds ids = NGUIMath.CalculateRelativeWidgetBounds(tb);
		vPreScale = tb.localScale;
		ids.min = Vector3.Scale(ids.min, vPreScale);
		ids.max = Vector3.Scale(ids.max, vPreScale);
		vLocalPos += new Vector3(0, (-ids.size.y - 30f), 0);

		// Abs turns the downward offset into a border height: loot at y -50 that is 100 high puts
		// intro at -160, and an intro 40 high gives 230, so Intro is raised to 115.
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
