/*
 * Drives one recyclable row of a hero list. Setting gid or calling ResetItem only raises a flag,
 * and LateUpdate turns that flag into at most one rebuild per frame. The rebuild blanks the row
 * and maps the item index to a hero ID. It fills the icon, stars and name from the explore hero
 * table, then reads the live hero record to set the status icon, the equipped-item slots, the
 * active buttons and an optional countdown coroutine. The countdown, the refresh methods and the
 * reborn button each look the hero up again by AutoHeroID in HeroSData.s_HeroDevSMap, so they act
 * on the record that is current when they run.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class M3HeroItem : ScrollSurface
{
	public GameObject RightUp;
	public GameObject Intro;
	UILabel heroNameDesc;
	UILabel heroStatusDesc;
	UILabel heroTimeDesc;
	public GameObject TeCol;
	public GameObject TbStars;
	UISprite heroIcon;
	public int AutoHeroID;
	public UISprite busyIcon;
	public GameObject Updown;
	public GameObject heroInfor;
	GameObject RebornButton;
	UILabel rebornBtnDesc;
	int mAutoItemID;
	bool hasChanged;

	IconAtlasList mAtlas;
	M3UIRollObjects mTab;

	/// <summary>
	/// Busy-status sprite names indexed by SetHeroStatusIcon: 0 for status 0, 1 for any other
	/// status except 99 and 100, 2 for status 99 and 3 for status 100.
	/// </summary>
	static string[] StrBusyIcon = {
		"IconDis",
		"hero_march_icon",
		"hero_jail_icon",
		"hero_relive_icon",
	};

	UISprite[] sStar = new UISprite[5];
	/// <summary>
	/// Skill slots; index 0 is never initialised, filled or hidden by this class, so the usable
	/// slots are 1 to 6.
	/// </summary>
	public M3DeviceAni[] proSkill = new M3DeviceAni[7];

	/// <summary>
	/// Order matters: InitTabBiaoTi finds the labels, icon and buttons that ForceNoMatch then
	/// blanks, and the star sprites must exist before ToBuild sets them.
	/// </summary>
	public void Init()
	{
		InitTabBiaoTi();
		InitTabSStar();
		ForceNoMatch();
	}

	void InitTabBiaoTi()
	{
		heroNameDesc = M3CC_LABEL.FindCall_labelX(Intro, "heroName");
		M3CC_LABEL.SetTeLabelScale(heroNameDesc, M3CC_LABEL.FONT_HEAD_003);

		heroStatusDesc = M3CC_LABEL.FindCall_labelX(Intro, "status");
		M3CC_LABEL.SetTeLabelScale(heroStatusDesc, M3CC_LABEL.FONT_PROP_LOC);

		heroTimeDesc = M3CC_LABEL.FindCall_labelX(Intro, "timeout");
		M3CC_LABEL.SetTeLabelScale(heroTimeDesc, M3CC_LABEL.FONT_COUNT_002);

		heroIcon = M3CC_LABEL.FindCall_imgX(Intro, "heroIcon");

		RebornButton = M3CC_LABEL.FindCall_objX(RightUp, "RebornButton");
		rebornBtnDesc = M3CC_LABEL.FindCall_labelX(RebornButton, "Label");
		rebornBtnDesc.text = mb.GetLangByTag("hero_relive");
		M3CC_LABEL.SetTeLabelScale(rebornBtnDesc, M3CC_LABEL.FONT_BTNIMAGE);
		UIEventListener.Get(RebornButton).onClick = M3UI_onRebornHandler;

		UIEventListener.Get(TeCol).onClick = M3UI_onSelectHandler;
		UIEventListener.Get(heroInfor).onClick = M3UI_onHeroInforHandler;

		int iCount = proSkill.Length;
		for (int i = 1; i < iCount; ++i) {
			proSkill[i].Init();
		}
	}

	void M3UI_onHeroInforHandler(GameObject go)
	{
		float parentDEPTH = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP3);
		string strip = mb.GetLangByTag("hero_tip2");
		M3TearIntro.M3UI_GotoIntro_px(strip, parentDEPTH);
	}

	/// <summary>
	/// Does nothing if the hero has no live record; the hero ID and timeout are handed to the frame
	/// through static fields of M3AccelProps, which are set before the frame is opened.
	/// </summary>
	void M3UI_onRebornHandler(GameObject go)
	{
		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];
			int BuildTimeout = (int)xd_gameware.GetCmndef(138, 7200f);
			float parentDEPTH = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP3);
			M3AccelProps.AutoRebornHeroID = newHero.nHeroID;
			M3AccelProps.BuildTimeout = BuildTimeout;
			M3AccelProps.ACCEL_PROP_Frame_X1(parentDEPTH);
		}
	}

	// 初始星标
	void InitTabSStar()
	{
		GameObject SLAB = M3CC_LABEL.LoadUI("preload/M3Star");
		if (SLAB == null)
			return;

		// Each star is scaled to 18x18 and placed 14 units right of the previous one, so x runs 0,
		// 14, 28, 42, 56; if the prefab fails to load, sStar keeps null entries.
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

	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	// implement ScrollSurface interface property
	public override int gid {
		// Setting the index only marks the row dirty; the rebuild waits for LateUpdate, so several
		// changes in one frame cost one rebuild.
		set { mAutoItemID = value; hasChanged = true; }
		get { return mAutoItemID; }
	}
    // call by UIWrapContent
	public override void ResetItem()
	{
		hasChanged = true;
	}

	//-----------------------------------------------------
	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeIconInst(heroIcon, false);
		M3CC_LABEL.SetButtonIcon(RebornButton, false);
		M3CC_LABEL.SetButtonIcon(heroInfor, false);
		heroNameDesc.text = string.Empty;
		heroStatusDesc.text = string.Empty;
		heroTimeDesc.text = string.Empty;
		busyIcon.spriteName = StrBusyIcon[0];

		int iCount = proSkill.Length;
		for (int i = 1; i < iCount; ++i) {
			GameObject S = proSkill[i].gameObject;
			M3CC_LABEL.SetButtonIcon(S, false);
		}
	}

	void CheckHeroTECancel()
	{
		// Stopping by name only ends a coroutine that was started by name, which is how Begin
		// starts it.
		StopCoroutine("ArrestStatusTime");
		heroTimeDesc.text = string.Empty;
	}

	/// <summary>
	/// Counts down to EndTimeSecs as measured by xd_gameware.GetCurTime, rewriting the timeout
	/// label about once per second. The hero's status and character name are read once at start:
	/// status 99 formats the status line with that name, and status 100 uses a fixed text. When
	/// time runs out the status text is cleared, and if the status seen at start was 100 the reborn
	/// button is hidden. Example: with an end 3 seconds ahead the label shows 3, 2, 1 and 0 before
	/// the loop exits.
	/// </summary>
	IEnumerator ArrestStatusTime(int EndTimeSecs)
	{
		const string FromTime = "hero_timeout";
		string FromName = mb.GetLangByTag(FromTime);

		string StrCharName = string.Empty;
		int byStatus2 = 0;

		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];

			byStatus2 = newHero.byStatus2;
			StrCharName = newHero.szCharName4;
			if (newHero.byStatus2 == 99) {
				const string From = "hero_jail_status_defense";
				string Name2 = mb.GetLangByTag(From);
				heroStatusDesc.text = string.Format(Name2, StrCharName);
			}
			else if (newHero.byStatus2 == 100) {
				const string From = "hero_reliving";
				string Name2 = mb.GetLangByTag(From);
				heroStatusDesc.text = Name2;
			}
		}

		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		// A past end time clamps to zero, so the loop never runs and only the closing steps
		// execute.
		if (secs < 0) {
			secs = 0;
		}
		while (secs > 0) {
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			string s1 = StringTime.HMS_getStringFromSecs(secs);
			heroTimeDesc.text = string.Format(FromName, s1);
			yield return M3CC_BUFF.wait1sec;
		}
		heroStatusDesc.text = string.Empty;
		if (byStatus2 == 100) {
			M3CC_LABEL.SetButtonIcon(RebornButton, false);
		}
	}

	void Begin(int EndTimeSecs)
	{
		// Stopping first keeps at most one countdown running per row.
		StopCoroutine("ArrestStatusTime");
		StartCoroutine("ArrestStatusTime", EndTimeSecs);
	}

    /// <summary>
    ///  0;等待出征
    ///  1:已经出征
    ///  2;被监狱关 99
    ///  3:复活 100
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="hero"></param>
	public static void SetHeroStatusIcon(UISprite s1, HeroDevSCard hero)
	{
		// Statuses 100 and 99 are tested before the zero test, so every other non-zero status,
		// such as 1, falls to the march sprite.
		bool bWaitRender = (0 == hero.byStatus2);
		if (hero.byStatus2 == 100) {
			s1.spriteName = StrBusyIcon[3];
		}
		else if (hero.byStatus2 == 99) {
			s1.spriteName = StrBusyIcon[2];
		}
		else if (!bWaitRender) {
			s1.spriteName = StrBusyIcon[1];
		}
		else {
			s1.spriteName = StrBusyIcon[0];
		}
	}

    // 按编号进行创建渲染
	public void ToBuild()
	{
		// Static look comes from the explore hero table; if the ID is missing there, the icon
		// stays hidden and the name blank, while the live record can still fill the rest.
		if (mb_explore_sp.explore_hero_app_map.ContainsKey(AutoHeroID)) {
			mb_explore_hero_app newApp = mb_explore_sp.explore_hero_app_map[AutoHeroID];
			mAtlas.SetSprite(heroIcon, newApp.szIconAddr);
			M3CC_LABEL.SetTeIconInst(heroIcon, true);
			M3HeroIcon.SetStar(ref sStar, newApp.nStars);
			heroNameDesc.text = mb.GetLangByTag(newApp.szName);
		}

		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];
			// Only a hero with status 0 gets the select collider and the Updown control enabled.
			bool bWaitRender = (0 == newHero.byStatus2);

			M3CC_LABEL.SetTeColInst(TeCol, bWaitRender);
			M3CC_LABEL.SetButtonIcon(Updown, bWaitRender);
			SetHeroStatusIcon(busyIcon, newHero);

			// Equipped items are packed into consecutive slots starting at 1. If only pro[2] and
			// pro[5] hold item IDs found in mb.item_app_map, slots 1 and 2 show them and the next
			// loop hides slots 3 to 6. pro must have at least 7 entries, since indices 1 to 6 are
			// read.
			int iCount = 1;
			for (int i = 1; i < 7; ++i) {
				int nitemID3 = newHero.pro[i].nItemID3;
				if (mb.item_app_map.ContainsKey(nitemID3)) {
					GameObject S = proSkill[iCount].gameObject;
					M3CC_LABEL.SetButtonIcon(S, true);

					proSkill[iCount].ToBuild_proIcon_x1(nitemID3);
					iCount ++;
				}
			}
			for (int i = proSkill.Length; iCount < i; ++iCount) {	//隐藏未使用的技能格
				GameObject S = proSkill[iCount].gameObject;
				M3CC_LABEL.SetButtonIcon(S, false);
			}

			// The end time defaults to now, so for status 0 or any status other than 99 and 100
			// the remaining time is zero and no countdown starts.
			int secsNow = xd_gameware.GetCurTime();
			int EndTimeSecs = secsNow;
			if (newHero.byStatus2 == 99) {		//囚禁 99
				EndTimeSecs = newHero.nJailTimeout5;
			}
			else if (newHero.byStatus2 == 100) {	//复活
				EndTimeSecs = newHero.nRebornTimeout6;
			}

			bool bRebond99 = (newHero.byStatus2 == 99);
			M3CC_LABEL.SetButtonIcon(heroInfor, bRebond99);
			bool bRebond100 = newHero.byStatus2 == 100;
			M3CC_LABEL.SetButtonIcon(RebornButton, bRebond100);

			int secs = EndTimeSecs - secsNow;
			if (secs > 0) {
				Begin(EndTimeSecs);
			}
		}
		else {
			M3CC_LABEL.SetButtonIcon(Updown, false);
			M3CC_LABEL.SetTeColInst(TeCol, false);
		}
	}
	/// <summary>
	/// The flag is cleared before rebuilding, so a gid set during the rebuild still triggers
	/// another pass next frame.
	/// </summary>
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
		AutoHeroID = M3CC_HERO.GetHeroID(mAutoItemID);
		// An ID of 0 means there is no hero; the item stays blank and any running countdown is
		// stopped.
		if (AutoHeroID == 0) {
			CheckHeroTECancel();
			M3CC_LABEL.SetButtonIcon(Updown, false);
			M3CC_LABEL.SetTeColInst(TeCol, false);
			return;
		}

		// The previous hero's countdown is stopped before building; otherwise a recycled row would
		// keep writing the old end time into the new hero's label.
		CheckHeroTECancel();
		ToBuild();
	}

	void M3UI_onSelectHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		// Selection is ignored when the captain frame is absent or sits in the background.
		M3UICaptain Self = M3UI2DParent.Find<M3UICaptain>();
		if (Self == null || Self.DepthInBackground)
			return;

		Self.UpdateInfeedTo(AutoHeroID);
	}

    /// <summary>
    /// 长按关闭其它触发器
    /// </summary>
    /// <param name="b"></param>
	public void disCollider(bool b)
	{
		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];
			bool bWaitRender = (0 == newHero.byStatus2);

			M3CC_LABEL.SetTeColInst(TeCol, b && bWaitRender);
			bool bRebond99 = (newHero.byStatus2 == 99);
			M3CC_LABEL.SetButtonIcon(heroInfor, b && bRebond99);
			bool bRebond100 = newHero.byStatus2 == 100;
			M3CC_LABEL.SetButtonIcon(RebornButton, b && bRebond100);
		}
		else {
			M3CC_LABEL.SetTeColInst(TeCol, b);
			M3CC_LABEL.SetButtonIcon(heroInfor, false);
			M3CC_LABEL.SetButtonIcon(RebornButton, false);
		}
	}

	/// <summary>
	/// Triggers the same selection as a tap on TeCol.
	/// </summary>
	public void GUIDE_DOSelect()
	{
        M3UI_onSelectHandler(TeCol);
	}

    /// <summary>
    /// Repeats ToBuild's slot packing and nothing else; the slots keep their state if the hero has
    /// no live record.
    /// </summary>
    public void Hero_RefreshSetupSLOT()
    {
		int iCount = 1;
		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];
			for (int i = 1; i < 7; ++i) {
				int nitemID3 = newHero.pro[i].nItemID3;
				if (mb.item_app_map.ContainsKey(nitemID3)) {
					GameObject S = proSkill[iCount].gameObject;
					M3CC_LABEL.SetButtonIcon(S, true);

					proSkill[iCount].ToBuild_proIcon_x1(nitemID3);
					iCount++;
				}
			}

			for (int i = proSkill.Length; iCount < i; ++iCount) {	//隐藏未使用的技能格
				GameObject S = proSkill[iCount].gameObject;
				M3CC_LABEL.SetButtonIcon(S, false);
			}
		}
    }

	/// <summary>
	/// Re-reads the live status and resets the controls and the countdown. Unlike ToBuild, b
	/// decides whether the info or reborn button is shown for statuses 99 and 100. When no positive
	/// time remains, the countdown is stopped and the timeout label cleared. Status 0 sets the end
	/// to 0, which leaves no remaining time once the clock is past zero, so it cancels too.
	/// </summary>
	public void Hero_RefreshSTATUS(bool b)
	{
		if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID)) {
			HeroDevSCard newHero = HeroSData.s_HeroDevSMap[AutoHeroID];
			bool bWaitRender = (0 == newHero.byStatus2);

			M3CC_LABEL.SetTeColInst(TeCol, bWaitRender);
			M3CC_LABEL.SetButtonIcon(Updown, bWaitRender);
			SetHeroStatusIcon(busyIcon, newHero);

			int secsNow = xd_gameware.GetCurTime();
			int EndTimeSecs = secsNow;
			if (newHero.byStatus2 == 99) {
				EndTimeSecs = newHero.nJailTimeout5;
				heroStatusDesc.text = string.Empty;
				M3CC_LABEL.SetButtonIcon(heroInfor, b);
			}
			else if (newHero.byStatus2 == 100) {
				EndTimeSecs = newHero.nRebornTimeout6;
				heroStatusDesc.text = string.Empty;
				M3CC_LABEL.SetButtonIcon(RebornButton, b);
			}
			else if (newHero.byStatus2 == 0) {
				EndTimeSecs = 0;
				heroStatusDesc.text = string.Empty;
				M3CC_LABEL.SetButtonIcon(heroInfor, false);
				M3CC_LABEL.SetButtonIcon(RebornButton, false);
			}

			int secs = EndTimeSecs - secsNow;
			if (secs > 0) {
				Begin(EndTimeSecs);
			}
			else {
				CheckHeroTECancel();
			}
		}
		else {
			CheckHeroTECancel();
		}
	}
}
