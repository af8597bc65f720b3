/*
 * Shows one jailed hero in a recyclable list row and offers kill and release actions. A gid change
 * only sets a dirty flag. LateUpdate then blanks the row and looks up the jail record for the
 * index. If a record is found, it fills the icon, stars, hero and character names, shows the
 * action group and starts a countdown coroutine to the jail timeout. Both buttons fetch the jail
 * record again by index at click time and open a shared confirm frame whose accept callback sends
 * the request to HeroSData.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class M3JailItem : ScrollSurface
{
	public GameObject JailOpt;
	public GameObject Intro;
	public GameObject TbStars;
	UILabel heroNameDesc;
	UILabel charNameDesc;
	UILabel arrestStatus;
	UISprite heroIcon;

	int mAutoItemID;
	bool hasChanged;

	IconAtlasList mAtlas;
	M3UIRollObjects mTab;

	GameObject killButton;
	UILabel killBtnLabel;
	GameObject freedButton;
	UILabel freedBtnLabel;

	UISprite[] sStar = new UISprite[5];

	/// <summary>
	/// InitTabBiaoTi must run first, because ForceNoMatch clears the hero-name label and hides the
	/// JailOpt group that it sets up.
	/// </summary>
	public void Init()
	{
		InitTabBiaoTi();
		InitTabSStar();
		ForceNoMatch();
	}

	void InitTabBiaoTi()
	{
		charNameDesc = M3CC_LABEL.FindCall_labelX(Intro, "charName");
		M3CC_LABEL.SetTeLabelScale(charNameDesc, M3CC_LABEL.FONT_HEAD_003);

		arrestStatus = M3CC_LABEL.FindCall_labelX(Intro, "status");
		M3CC_LABEL.SetTeLabelScale(arrestStatus, M3CC_LABEL.FONT_HEAD_005);

		heroNameDesc = M3CC_LABEL.FindCall_labelX(Intro, "heroName");
		M3CC_LABEL.SetTeLabelScale(heroNameDesc, M3CC_LABEL.FONT_HEAD_003);

		heroIcon = M3CC_LABEL.FindCall_imgX(Intro, "heroIcon");

		killButton = M3CC_LABEL.FindCall_objX(JailOpt, "KillButton");
		killBtnLabel = M3CC_LABEL.FindCall_labelX(killButton, "Label");
		killBtnLabel.text = mb.GetLangByTag("hero_kill");
		M3CC_LABEL.SetTeLabelScale(killBtnLabel, M3CC_LABEL.FONT_BTNIMAGE);

		freedButton = M3CC_LABEL.FindCall_objX(JailOpt, "JailButton");
		freedBtnLabel = M3CC_LABEL.FindCall_labelX(freedButton, "Label");
		freedBtnLabel.text = mb.GetLangByTag("hero_release");
		M3CC_LABEL.SetTeLabelScale(freedBtnLabel, M3CC_LABEL.FONT_BTNIMAGE);

		UIEventListener.Get(freedButton).onClick = M3UI_onFreedButtonHandler;
		UIEventListener.Get(killButton).onClick = M3UI_onKillButtonHandler;
	}

	// 初始星标
	void InitTabSStar()
	{
		GameObject SLAB = M3CC_LABEL.LoadUI("preload/M3Star");
		if (SLAB == null)
			return;

		// Five 18x18 stars at x = 0, 14, 28, 42, 56; nothing is created if the prefab fails to
		// load.
		Vector3 V3SCAL = new Vector3(18.0f, 18.0f, 0.0f);
		const int MAX_STAR = 5;
		for (int i = 0; i < MAX_STAR; i++) {
			GameObject dup = NGUITools.AddChild(TbStars, SLAB);
			dup.name = "Star-" + i.ToString("D1");
			Transform tf = dup.transform;
			tf.localPosition = new Vector3(i * 14.0f, -1.0f, 0);
			sStar[i] = dup.GetComponent<UISprite>();
			M3CC_LABEL.SetTeIconScale(sStar[i], V3SCAL);
		}
	}

	/// <summary>
	/// Only hides the icon, clears the hero name and hides the action group; the character name and
	/// countdown text keep their last values until ToBuild overwrites them.
	/// </summary>
	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeIconInst(heroIcon, false);
		heroNameDesc.text = string.Empty;
		M3CC_LABEL.SetButtonIcon(JailOpt, false);
	}

	void CheckJailTECancel()
	{
		// Stops by name, matching how Begin starts the coroutine.
		StopCoroutine("ArrestStatus");
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	// implement ScrollSurface interface property
	public override int gid {
		set { mAutoItemID = value; hasChanged = true; }
		get { return mAutoItemID; }
	}
    // call by UIWrapContent
	public override void ResetItem()
	{
		hasChanged = true;
	}

	/// <summary>
	/// Display data needs the hero in the explore hero table; without it the three texts are
	/// cleared and the action group stays hidden by ForceNoMatch. A countdown starts only when the
	/// jail timeout is still ahead of the current time.
	/// </summary>
	public void ToBuild(HeroJailSCard heroJail)
	{
		if (mb_explore_sp.explore_hero_app_map.ContainsKey(heroJail.nHeroID2)) {
			mb_explore_hero_app newApp = mb_explore_sp.explore_hero_app_map[heroJail.nHeroID2];
			mAtlas.SetSprite(heroIcon, newApp.szIconAddr);
			M3CC_LABEL.SetTeIconInst(heroIcon, true);
			M3HeroIcon.SetStar(ref sStar, newApp.nStars);
			heroNameDesc.text = mb.GetLangByTag(newApp.szName);
			
			charNameDesc.text = heroJail.szCharName;

			int secsNow = xd_gameware.GetCurTime();
			int secs = heroJail.nJailTimeout5 - secsNow;
			if (secs > 0) {
				Begin(heroJail.nJailTimeout5);
			}

			M3CC_LABEL.SetButtonIcon(JailOpt, true);
		}
		else {
			heroNameDesc.text = string.Empty;
			charNameDesc.text = string.Empty;
			arrestStatus.text = string.Empty;
		}
	}

	void LateUpdate()
	{
		if (hasChanged == false)
			return;
		
		hasChanged = false;
		ToBuild_now();
	}
	public void ToBuild_now()
	{
		ForceNoMatch();
		HeroJailSCard heroJail = HeroSData.GetHeroJail(mAutoItemID);
		if (heroJail == null)
			return;

		// The old countdown is stopped before ToBuild, so a recycled row does not keep showing a
		// previous prisoner's end time.
		CheckJailTECancel();
		ToBuild(heroJail);
	}

	/// <summary>
	/// 处死（斩首）好汉
	/// </summary>
	/// <param name="go"></param>
	void M3UI_onKillButtonHandler(GameObject go)
	{
		// The record is fetched again here rather than cached, so the request targets the prisoner
		// the row maps to at click time; a null record or frame ends the handler without effect.
		HeroJailSCard newCard = HeroSData.GetHeroJail(mAutoItemID);
		if (newCard == null)
			return;
		M3UIConfirm mFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (mFrame == null)
			return;
		const string n1 = "hero_kill_confirm";
		string sz = mb.GetLangByTag(n1);
		string hname = HeroSData.GetHeroName(newCard.nHeroID2);
		string strLabel = string.Format(sz, hname);

		// Touch protection is switched on before the popup and registered as the frame's first
		// finished callback, which switches it off; the fader and scaler updates follow it.
		M3GameTe.TouchProtect(true);
		mFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		mFrame.AddOnFinished(mFrame.M3UI_DOUpdateFader);
		mFrame.AddOnFinished(mFrame.M3UI_DOUpdateScaler);
		mFrame.M3UC_SetChoice(1);
		// The request is sent only from the accept callback; this handler passes 2 as the type,
		// and the release handler passes 1 to the same call.
		mFrame.Build(strLabel, ()=> {
			int nKillType = 2;
			HeroSData.ReqKillHero(newCard.qwCharID1, newCard.nHeroID2, nKillType);
		});

		float mParentDEPTH = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP4);
		mFrame.Popup(mParentDEPTH);
	}

	/// <summary>
	/// 释放好汉
	/// </summary>
	/// <param name="go"></param>
	void M3UI_onFreedButtonHandler(GameObject go)
	{
		// Mirrors the kill handler except for the text tag and the type value.
		HeroJailSCard newCard = HeroSData.GetHeroJail(mAutoItemID);
		if (newCard == null)
			return;
		M3UIConfirm mFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (mFrame == null)
			return;

		const string n1 = "hero_release_confirm";
		string sz = mb.GetLangByTag(n1);
		string hname = HeroSData.GetHeroName(newCard.nHeroID2);
		string strLabel = string.Format(sz, hname);

		M3GameTe.TouchProtect(true);
		mFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		mFrame.AddOnFinished(mFrame.M3UI_DOUpdateFader);
		mFrame.AddOnFinished(mFrame.M3UI_DOUpdateScaler);
		mFrame.M3UC_SetChoice(1);
		mFrame.Build(strLabel, () => {
			int nKillType = 1;
			HeroSData.ReqKillHero(newCard.qwCharID1, newCard.nHeroID2, nKillType);
		});

		float mParentDEPTH = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP4);
		mFrame.Popup(mParentDEPTH);
	}


	void Begin(int EndTimeSecs)
	{
		StopCoroutine("ArrestStatus");
		StartCoroutine("ArrestStatus", EndTimeSecs);
	}
	/// <summary>
	/// Writes the formatted remaining time into the status label about once per second until the
	/// end time passes; it does not clear the label afterwards.
	/// </summary>
	IEnumerator ArrestStatus(int EndTimeSecs)
	{
		const string kOutLand = "hero_timeout";
		string sz = mb.GetLangByTag(kOutLand);
		
		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if (secs < 0) {
			secs = 0;
		}
		while (secs > 0) {
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			string s1 = StringTime.HMS_getStringFromSecs(secs);
			arrestStatus.text = string.Format(sz, s1);
			yield return M3CC_BUFF.wait1sec;

		}
	}
}
