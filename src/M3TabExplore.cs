using System.Collections;
using UnityEngine;

/// <summary>
/// Exploration tab of the daily frame: a row of the heroes one may meet exploring
/// (M3ExploreItem), the explorations used today, and the explore button. Exploring lights the
/// cards in turn until the server's answer, shown on the flash card (LootID); the player then
/// keeps what was found or lets it go (HeroSData.ReqExploreChoice).
/// </summary>
public class M3TabExplore : MonoBehaviour
{
	//! Rounds of the roll over the cards before it stops on the answer.
	const int					k_roll_rounds = 2;

	public M3ExploreItem[]		heroCards = new M3ExploreItem[0];
	//! Marks the card the roll is on.
	public GameObject			rollMarker;

	public GameObject			flashSCard;
	public M3ExploreItem		flashItem;
	public UILabel				flashLabel;
	public GameObject			keepButton;
	public GameObject			dropButton;

	public UILabel				timesLabel;
	public UILabel				pointLabel;
	public GameObject			exploreButton;
	public GameObject			flushButton;

	/// <summary>
	/// Whether an exploration is left today (fewer used than the cmndef limit); set by the
	/// exploration reply, read by the daily markers.
	/// </summary>
	public static bool			canExploreMore = false;

	IconAtlasList				STabAtlas;
	TabFader					SFader = new TabFader();
	bool						mRolling = false;

	public void Init()
	{
		InitTabAtlas();
		InitTabBiaoTi();
		InitTabCards();

		SFader.Init(gameObject);
		SetFlashSCard(false);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		if (pRes == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, pRes);
		go.name = "IconAtlas";
		STabAtlas = go.GetComponent<IconAtlasList>();
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(timesLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(pointLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(flashLabel, M3CC_LABEL.FONT_DESC_001);

		SetButtonLabel(exploreButton, "explore");
		SetButtonLabel(flushButton, "exploreFlush");
		SetButtonLabel(keepButton, "exploreKeep");
		SetButtonLabel(dropButton, "exploreDrop");

		UIEventListener.Get(exploreButton).onClick = M3UI_onExploreHandler;
		UIEventListener.Get(flushButton).onClick = M3UI_onFlushHandler;
		UIEventListener.Get(keepButton).onClick = M3UI_onKeepHandler;
		UIEventListener.Get(dropButton).onClick = M3UI_onDropHandler;
	}

	static void SetButtonLabel(GameObject button, string szTag)
	{
		UILabel l = M3CC_LABEL.FindCall_labelX(button, "Label");
		l.text = mb.GetLangByTag(szTag);
		M3CC_LABEL.SetTeLabelScale(l, M3CC_LABEL.FONT_BUTTON);
	}

	void InitTabCards()
	{
		for (int i = 0; i < heroCards.Length; ++i)
		{
			heroCards[i].Init();
		}
		if (flashItem != null)
		{
			flashItem.Init();
		}
		M3CC_LABEL.SetButtonIcon(rollMarker, false);
	}

	/// <summary>
	/// Fills the cards with the explore heroes in id order; cards past the last hero are hidden.
	/// </summary>
	public void SetHeroCardRow()
	{
		M3CC_HERO.CopyExploreToList();
		for (int i = 0; i < heroCards.Length; ++i)
		{
			int nHeroID = M3CC_HERO.GetExploreHeroID(i);
			M3CC_LABEL.SetButtonIcon(heroCards[i].gameObject, nHeroID != 0);
			if (nHeroID != 0)
			{
				ToBuild_card(heroCards[i], nHeroID);
			}
		}
	}

	void ToBuild_card(M3ExploreItem s, int nHeroID)
	{
		s.AutoHeroID = nHeroID;
		mb_explore_hero_app app = null;
		if (!mb_explore_sp.explore_hero_app_map.TryGetValue(nHeroID, out app))
		{
			M3CC_LABEL.SetTeIconInst(s.kIcon, false);
			return;
		}
		STabAtlas.SetSprite(s.kIcon, app.szIconAddr);
		M3CC_LABEL.SetTeIconInst(s.kIcon, true);
		for (int i = 0; i < s.kIconStars.Length; ++i)
		{
			M3CC_LABEL.SetTeIconInst(s.kIconStars[i], i < app.nStars);
		}
	}

	/// <summary>
	/// Shows today's explorations and points, and greys the explore button once none is left.
	/// </summary>
	public void Build()
	{
		int nLimit = (int)xd_gameware.GetCmndef((int)CMD_DEF.EXPLORE_LIMIT, 5f);
		string szTimes = mb.GetLangByTag("exploreResTimes");
		timesLabel.text = string.Format(szTimes, SExplorSCard.nResTimes, nLimit);
		string szPoint = mb.GetLangByTag("explorePoint");
		pointLabel.text = string.Format(szPoint, SExplorSCard.nPoint5);

		doCheckGrayExplore();
		LightFader();
	}

	void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	//! The explore buttons take no tap while a roll runs or none is left today.
	public void doCheckGrayExplore()
	{
		int nLimit = (int)xd_gameware.GetCmndef((int)CMD_DEF.EXPLORE_LIMIT, 5f);
		canExploreMore = SExplorSCard.nResTimes < nLimit;
		M3CC_LABEL.SetImageButtonInst(exploreButton, canExploreMore && !mRolling);
		M3CC_LABEL.SetImageButtonInst(flushButton, !mRolling);
	}

	/// <summary>
	/// Shows or hides the card of the last find; it shows only while a find waits for the
	/// player's choice.
	/// </summary>
	public void SetFlashSCard(bool inst)
	{
		bool hasFind = inst && SExplorSCard.LootID != 0;
		M3CC_LABEL.SetButtonIcon(flashSCard, hasFind);
		if (!hasFind)
		{
			return;
		}
		ToBuild_card(flashItem, SExplorSCard.LootID);
		mb_explore_hero_app app = null;
		if (mb_explore_sp.explore_hero_app_map.TryGetValue(SExplorSCard.LootID, out app))
		{
			string szFind = mb.GetLangByTag("exploreFind");
			flashLabel.text = string.Format(szFind, mb.GetLangByTag(app.szName));
		}
	}

	//=======================================================================
	//					explore
	//=======================================================================
	void M3UI_onExploreHandler(GameObject go)
	{
		ReqExplore(0);
	}

	//! Explores again at once, paid in gems.
	void M3UI_onFlushHandler(GameObject go)
	{
		ReqExplore(1);
	}

	void ReqExplore(int byGem)
	{
		M3CC_LABEL.PlayButtonSound();
		if (mRolling)
		{
			return;
		}
		SetFlashSCard(false);
		HeroSData.onAckExploreGotRst = M3UI_onAckExploreGotRst;
		HeroSData.ReqGetExplore(byGem);
	}

	void M3UI_onAckExploreGotRst()
	{
		Build();
		StopExploreRoll();
		mRolling = true;
		doCheckGrayExplore();
		StartCoroutine("ExploreRoll", SExplorSCard.LootID);
	}

	/// <summary>
	/// Lights each card in turn, k_roll_rounds times round the row and on to the card of the
	/// find, then shows the find. A find missing from the row ends the roll on the last card.
	/// </summary>
	IEnumerator ExploreRoll(int nLootID)
	{
		int nCards = 0;
		int nStop = -1;
		for (int i = 0; i < heroCards.Length; ++i)
		{
			if (!NGUITools.GetActiveSelf(heroCards[i].gameObject))
			{
				break;
			}
			if (heroCards[i].AutoHeroID == nLootID)
			{
				nStop = i;
			}
			++nCards;
		}
		if (nCards > 0)
		{
			if (nStop < 0)
			{
				nStop = nCards - 1;
			}
			M3CC_LABEL.SetButtonIcon(rollMarker, true);
			int nSteps = k_roll_rounds * nCards + nStop;
			for (int step = 0; step <= nSteps; ++step)
			{
				Transform t = rollMarker.transform;
				t.localPosition = heroCards[step % nCards].transform.localPosition;
				yield return CoroutineTool.waitForSeconds_0_15;
			}
		}
		mRolling = false;
		doCheckGrayExplore();
		SetFlashSCard(true);
	}

	//! Stops a roll under way; the marker stays where it is.
	public void StopExploreRoll()
	{
		StopCoroutine("ExploreRoll");
		mRolling = false;
	}

	//=======================================================================
	//					choice
	//=======================================================================
	void M3UI_onKeepHandler(GameObject go)
	{
		ReqChoice(1);
	}

	void M3UI_onDropHandler(GameObject go)
	{
		ReqChoice(0);
	}

	void ReqChoice(int byOption)
	{
		M3CC_LABEL.PlayButtonSound();
		HeroSData.onAckExploreChoiceRst = M3UI_onAckExploreChoiceRst;
		HeroSData.ReqExploreChoice(byOption);
	}

	/// <summary>
	/// Class 0 gave loot, shown in the reward popup; a class above 0 gave the hero, so the heroes
	/// are fetched again. The find is settled either way.
	/// </summary>
	void M3UI_onAckExploreChoiceRst(int byClass, string szLoots)
	{
		SExplorSCard.LootID = 0;
		SetFlashSCard(false);
		if (byClass == 0)
		{
			string szLang = mb.GetLangByTag("daily_lotto_tip_10");
			M3GotxxIntro.g_rept(szLang, szLoots);
		}
		else
		{
			HeroSData.ReqGetHero();
		}
		Build();
	}
}
