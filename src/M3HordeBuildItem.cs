/*
 * One cell in the build list for a single build site, addressed by Index into the site limit
 * table. BindSAtlas should come before ToBuild, and Init finds the labels and buttons by name
 * under Intro and wires the clicks. ToBuild reads the current build at the site and the player's
 * leader status to decide which controls show, what the value and level labels say, and which
 * status message appears. Each click handler looks the site up again by Index. It then sends a
 * build or upgrade request, opens the help, intro or farm popup, or moves the map to the build's
 * coordinates.
 */
using UnityEngine;

///=============================================================
/// M3HordeBuildItem
/// horde build item
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3HordeBuildItem")]
public class M3HordeBuildItem : MonoBehaviour
{
	public GameObject Intro;

	private UILabel statusLabel;
	private UILabel namedLabel;
	private UILabel sBuildLevel;
	private UILabel sBuildVal;
	private UISprite sBuildIcon;
	private IconAtlasList mAtlas;

	private GameObject rowBorder;

	private GameObject UpButton;
	private GameObject infoButton;
	private GameObject helpButton;

	private GameObject setupButton;
	private GameObject setupPos;

	private GameObject rowStatus;
	private GameObject rowTitle;

	private UILabel coordsLabel;

	/// <summary>
	/// Position in the limit table read through GetBuildPosLimit; the row sets it before each
	/// ToBuild, and every click handler reads it.
	/// </summary>
	public int Index{ get; set; }

	/// <summary>
	/// Must run once before ToBuild, because ToBuild writes to the labels and buttons this fills.
	/// </summary>
	public void Init()
	{
		InitTabBiaoTi();
	}

	void InitTabBiaoTi()
	{
		rowBorder = M3CC_LABEL.FindCall_objX(gameObject, "frameTop");
		rowTitle = M3CC_LABEL.FindCall_objX(Intro, "Title");
		namedLabel = M3CC_LABEL.FindCall_labelX(rowTitle, "Label");
		namedLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_004);
		sBuildLevel = M3CC_LABEL.FindCall_labelX(rowTitle, "BuildLevel");
		sBuildLevel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(sBuildLevel, M3CC_LABEL.FONT_HEAD_004);
		sBuildVal = M3CC_LABEL.FindCall_labelX(rowTitle, "BuildVal");
		sBuildVal.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(sBuildVal, M3CC_LABEL.FONT_HEAD_005);
		rowStatus = M3CC_LABEL.FindCall_objX(Intro, "Status");
		statusLabel = M3CC_LABEL.FindCall_labelX(rowStatus, "Label");
		statusLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(statusLabel, M3CC_LABEL.FONT_HEAD_004);
		UpButton = M3CC_LABEL.FindCall_objX(Intro, "UpButton");
		UIEventListener.Get(UpButton).onClick = M3UI_onUpgradeBtnHandler;
		infoButton = M3CC_LABEL.FindCall_objX(Intro, "infoButton");
		UIEventListener.Get(infoButton).onClick = M3UI_onInfoBtnHandler;
		helpButton = M3CC_LABEL.FindCall_objX(Intro, "helpButton");
		UIEventListener.Get(helpButton).onClick = M3UI_onHelpBtnHandler;
		setupButton = M3CC_LABEL.FindCall_objX(Intro, "createButton");
		UILabel t = M3CC_LABEL.FindCall_labelX(setupButton, "Label");
		t.text = mb.GetLangByTag("setupFortress");
		M3CC_LABEL.SetTeLabelScale(t, M3CC_LABEL.FONT_STATUS);
		UIEventListener.Get(setupButton).onClick = M3UI_onCreateBtnHandler;
		setupPos = M3CC_LABEL.FindCall_objX(Intro, "Position");
		UIEventListener.Get(setupPos).onClick = M3UI_onGotoFortressHandler;
		coordsLabel = M3CC_LABEL.FindCall_labelX(setupPos, "Label");
		coordsLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(coordsLabel, M3CC_LABEL.FONT_HEAD_004);
		sBuildIcon = M3CC_LABEL.FindCall_imgX(Intro, "sIcon");
	}

	void M3UI_onUpgradeBtnHandler(GameObject go)
	{
		// Upgrades only a site that already has a build, asking for level byLevel3 + 1 with zero
		// grid values; for example, a level 3 build requests level 4.
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (null == buildT)
		{
			return;
		}
		int fortrId = mb.PosAndIDToU16(buildT.nID, buildT.nPos);
		HordeBuild fortrT = default(HordeBuild);
		bool up = FortressData.s_HordeBuildMap.TryGetValue(fortrId, out fortrT);
		if (!up)
		{
			return;
		}
		// ReqHordeBuildGet is registered as the result handler before the request is sent, so the
		// reply leads to that request.
		FortressData.SetAckHordeBuildRst(FortressData.ReqHordeBuildGet);
		FortressData.ReqHordeBuildUpgrade(buildT.nID, buildT.nPos, 1 + fortrT.byLevel3, 0, 0, 0);
	}

	void M3UI_onHelpBtnHandler(GameObject go)
	{
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (null == buildT)
		{
			return;
		}
		float DEPTH = M3UI2DParent.GetNearDEPTH<M3HordeBuildable>(M3UI2DParent.DEPTH_TOP4);
		M3HordeBuildHelp.M3UI_ToBuild_build(buildT.nID, DEPTH);
	}

	void M3UI_onInfoBtnHandler(GameObject go)
	{
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (null == buildT)
		{
			return;
		}
		int fortrId = mb.PosAndIDToU16(buildT.nID, buildT.nPos);
		HordeBuild fortrT = default(HordeBuild);
		bool up = FortressData.s_HordeBuildMap.TryGetValue(fortrId, out fortrT);
		M3CC_LABEL.PlayButtonSound();
		M3HordeBuildIntro intro = M3UI2DParent.GetOrCreateFrame<M3HordeBuildIntro>();
		if (null == intro)
		{
			return;
		}
		// An unbuilt site shows the level 1 requirements; a built site shows those for byLevel3 +
		// 1.
		int nextLevel = 1;
		if (up)
		{
			nextLevel = 1 + fortrT.byLevel3;
		}
		// Callbacks are queued first, then Build fills the rows, and only then does the frame pop
		// up.
		M3GameTe.TouchProtect(true);
		intro.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		intro.AddOnFinished(intro.M3UI_DOUpdateScaler, true);
		intro.AddOnFinished(intro.M3UI_DOUpdateFader, true);
		intro.Build(buildT.nID, buildT.nPos, nextLevel);
		float DEPTH = M3UI2DParent.GetNearDEPTH<M3HordeBuildable>(M3UI2DParent.DEPTH_TOP4);
		intro.Popup(DEPTH);
	}

	void M3UI_onGotoFortressHandler(GameObject go)
	{
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (null == buildT)
		{
			return;
		}
		int fortrId = mb.PosAndIDToU16(buildT.nID, buildT.nPos);
		HordeBuild fortrT = default(HordeBuild);
		bool up = FortressData.s_HordeBuildMap.TryGetValue(fortrId, out fortrT);
		if (!up)
		{
			return;
		}
		GotoFortress(fortrT.wPosX4, fortrT.wPosY5);
	}

	static void DestroyHordeBuildable()
	{
		M3UI2DParent.DestroyFrame<M3HordeBuildable>();
	}

	void M3UI_onCreateBtnHandler(GameObject go)
	{
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (null == buildT)
		{
			return;
		}
		// Id 4 opens the M3HordeFarm popup with this Index, and destroys the M3HordeBuildable
		// frame when that popup finishes. Other ids send a level 1 build request at the tile held
		// by M3HordeBuildable and destroy that frame when the reply arrives.
		if (buildT.nID == 4)
		{
			M3HordeFarm farm = M3UI2DParent.GetOrCreateFrame<M3HordeFarm>();
			if (null == farm)
			{
				return;
			}
			M3GameTe.TouchProtect(true);
			farm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
			farm.AddOnFinished(DestroyHordeBuildable, true);
			farm.AddOnFinished(farm.M3UI_DOUpdateFader, true);
			farm.AddOnFinished(farm.M3UI_DOUpdateScaler, true);
			farm.Index = Index;
			float DEPTH = M3UI2DParent.GetNearDEPTH<M3HordeBuildable>(M3UI2DParent.DEPTH_TOP3);
			farm.Popup(DEPTH);
		}
		else
		{
			int gridX = M3HordeBuildable.Build_Tiled_X;
			int gridY = M3HordeBuildable.Build_Tiled_Y;
			FortressData.SetAckHordeBuildRst(M3UI_onAckGetHordeBuildRst);
			FortressData.ReqHordeBuildUpgrade(buildT.nID, buildT.nPos, 1, gridX, gridY, 0);
		}
	}

	void M3UI_onAckGetHordeBuildRst()
	{
		M3UI2DParent.DestroyFrame<M3HordeBuildable>();
	}

	public void BindSAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	public void ToBuild(int nID, int nSitePos, int nLimitLevel)
	{
		mb_horde_build_app appNNN = null;
		mb_fortress.horde_build_app_map.TryGetValue(nID, out appNNN);
		int fortrId = mb.PosAndIDToU16(nID, nSitePos);
		HordeBuild fortrT = default(HordeBuild);
		// Create needs leadership, M3HordeBuildable.BuildItem and no build yet; the upgrade path
		// needs leadership and an existing build.
		bool HordeLead = HordeAnnounce.isHordeLeader(ChaID.szCharName);
		bool up = FortressData.s_HordeBuildMap.TryGetValue(fortrId, out fortrT);
		bool IsSetup = HordeLead && M3HordeBuildable.BuildItem;
		bool useCreate = !up && IsSetup;
		M3CC_LABEL.SetButtonIcon(setupButton, !up);
		M3CC_LABEL.SetImageButtonInst(setupButton, useCreate);
		M3CC_LABEL.SetButtonIcon(setupPos, up);
		// For a leader with an existing build, the upgrade button replaces the info button; in
		// every other case info shows and upgrade does not, until the status checks below adjust
		// them.
		bool BtnInfo = up && HordeLead;
		M3CC_LABEL.SetButtonIcon(infoButton, !BtnInfo);
		M3CC_LABEL.SetButtonIcon(UpButton, BtnInfo);
		if (up)
		{
			coordsLabel.text = string.Format("X:{0} Y:{1}", fortrT.wPosX4, fortrT.wPosY5);
			if (nID == 4)
			{
				// For id 4 the level is clamped to at least 1. The value label shows the level's
				// Power minus nCurVal7, after the type name picked from sNames by byType9. For
				// example, Power 500 and nCurVal7 120 give 380.
				int mapId = mb.LvAndIDToInt32(nID, Mathf.Max(1, fortrT.byLevel3));
				mb_horde_build buildT = null;
				mb_fortress.horde_build_map.TryGetValue(mapId, out buildT);
				string typeL = M3DemandAni.sNames[fortrT.byType9];
				string nameT = mb.GetLangByTag(typeL);
				string nCurV = Currency.get_dot_2(buildT.Power - fortrT.nCurVal7);
				string valT = string.Format("{0} {1}", nameT, nCurV);
				sBuildVal.text = valT;
				sBuildLevel.text = string.Empty;
			}
			else
			{
				// Other ids show the current value and the level filled into the gradeDesc2
				// format.
				string valT = mb.GetLangByTag("building_value");
				string nCurV = Currency.get_dot_2(fortrT.nCurVal7);
				sBuildVal.text = string.Format("{0} {1}", valT, nCurV);
				string lvlT = mb.GetLangByTag("gradeDesc2");
				sBuildLevel.text = string.Format(lvlT, fortrT.byLevel3);
			}
		}
		else
		{
			sBuildVal.text = string.Empty;
			sBuildLevel.text = string.Empty;
		}
		M3CC_LABEL.SetTeColInst(sBuildIcon.gameObject, false);

		if (null != appNNN)
		{
			string nName = mb.GetLangByTag(appNNN.name);
			namedLabel.text = string.Format("{0} {1}", nName, nSitePos);
			mAtlas.SetSprite(sBuildIcon, appNNN.szIconAddr);
			sBuildIcon.MakePixelPerfect();
			// An empty site gets a red status: haveNoBuild by default, or cantBeOpen, which also
			// turns off upgrade and the create button's state.
			if (!up)
			{
				string str = mb.GetLangByTag("haveNoBuild");
				if (appNNN.nID == 1)
				{
					// For id 1, a site above 1 shows cantBeOpen while the highest fortress level
					// is below that site's limit level; for example, a limit of 5 with a highest
					// level of 3. A -2 from CheckCanBuildFortress at level 1 shows it too.
					if (nSitePos > 1)
					{
						mb_horde_build_limit horT = null;
						mb_fortress.horde_build_limit.TryGetValue(fortrId, out horT);
						if (null != horT)
						{
							int lvl = FortressData.GetMaxFortressLevel();
							if (lvl < horT.nLimitLevel)
							{
								str = mb.GetLangByTag("cantBeOpen");
								M3CC_LABEL.SetButtonIcon(UpButton, false);
								M3CC_LABEL.SetImageButtonInst(setupButton, false);
							}
						}
					}
					int nNextErrorID = mb_fortress.CheckCanBuildFortress(nID, 1);
					if (nNextErrorID == -2)
					{
						str = mb.GetLangByTag("cantBeOpen");
						M3CC_LABEL.SetButtonIcon(UpButton, false);
						M3CC_LABEL.SetImageButtonInst(setupButton, false);
					}
				}
				else
				{
					// Other ids compare the highest fortress level with the nLimitLevel passed in,
					// rather than with a limit-table lookup.
					int lvl = FortressData.GetMaxFortressLevel();
					if (lvl < nLimitLevel)
					{
						str = mb.GetLangByTag("cantBeOpen");
						M3CC_LABEL.SetButtonIcon(UpButton, false);
						M3CC_LABEL.SetImageButtonInst(setupButton, false);
					}
				}
				
				M3CC_LABEL.SetButtonIcon(rowStatus, true);
				statusLabel.text = string.Format("[FF0000]{0}[-]", str);
			}
			else if (fortrT.byStatus8 == 0)
			{
				int NextError = 0;
				if (nID == 1)
				{
					NextError = mb_fortress.CheckCanBuildFortress(nID, 1 + fortrT.byLevel3);
				}
				else
				{
					NextError = mb_fortress.CheckCanBuildOther(nID, 1 + fortrT.byLevel3);
				}
				bool NextStatus = BtnInfo && (0== NextError);
				M3CC_LABEL.SetButtonIcon(UpButton, NextStatus);
				if (NextError == -2)
				{
					M3CC_LABEL.SetButtonIcon(infoButton, false);
					M3CC_LABEL.SetButtonIcon(rowStatus, true);
					string str = mb.GetLangByTag("maxBuildLevel");
					statusLabel.text = string.Format("[FFFF00]{0}[-]", str);
				}
				else
				{
					// For id 4 info stays hidden; other ids show info whenever upgrade is not
					// shown.
					if (nID == 4)
					{
						M3CC_LABEL.SetButtonIcon(infoButton, false);
					}
					else
					{
						M3CC_LABEL.SetButtonIcon(infoButton, !NextStatus);
					}
					statusLabel.text = string.Empty;
					M3CC_LABEL.SetButtonIcon(rowStatus, false);
				}
			}
			else if (fortrT.byStatus8 == 1)
			{
				string str = mb.GetLangByTag("statusBuild");
				statusLabel.text = string.Format("[FFFF00]{0}[-]", str);
				M3CC_LABEL.SetButtonIcon(infoButton, false);
				M3CC_LABEL.SetButtonIcon(UpButton, false);
				M3CC_LABEL.SetButtonIcon(rowStatus, true);
			}
			else if (fortrT.byStatus8 == 128)
			{
				sBuildLevel.text = string.Empty;
				statusLabel.text = string.Empty;
				M3CC_LABEL.SetButtonIcon(infoButton, false);
				M3CC_LABEL.SetButtonIcon(UpButton, false);
				M3CC_LABEL.SetButtonIcon(rowStatus, false);
			}
			else
			{
				sBuildLevel.text = string.Empty;
				statusLabel.text = string.Empty;
				M3CC_LABEL.SetButtonIcon(infoButton, false);
				M3CC_LABEL.SetButtonIcon(UpButton, false);
				M3CC_LABEL.SetButtonIcon(rowStatus, false);
			}
		}
		else
		{
			statusLabel.text = string.Empty;
			namedLabel.text = string.Empty;
			M3CC_LABEL.SetButtonIcon(infoButton, false);
			M3CC_LABEL.SetButtonIcon(UpButton, false);
			M3CC_LABEL.SetButtonIcon(rowStatus, false);
		}
		bool infoA = NGUITools.GetActiveSelf(infoButton);
		bool upgradeA = NGUITools.GetActiveSelf(UpButton);
		// The help button sits at x 35 when info or upgrade is active, and at x 65 when neither
		// is.
		if (infoA || upgradeA)
		{
			Transform tran = helpButton.transform;
			tran.localPosition = new Vector3(35.0f, 60.0f, 0.0f);
		}
		else
		{
			Transform tran = helpButton.transform;
			tran.localPosition = new Vector3(70.0f - 5.0f, 60.0f, 0.0f);
		}
	}

	public void SetOnSticker(float s1)
	{
		Transform tran = rowBorder.transform;
		Vector3 localScl = tran.localScale;
		// The width is 160 times the factor, floored, then rounded down to an even number by the
		// shift pair; for example, a factor of 0.995 gives 159.2, then 159, then 158.
		int t = Mathf.FloorToInt(160.0f * s1);
		localScl.x =( t >> 1) << 1;
		tran.localScale = localScl;
		// TabSticker children are refreshed after the border has been rescaled.
		TabSticker[] ss = GetComponentsInChildren<TabSticker>();
		for (int i = 0, t1 = ss.Length; i < t1; ++i)
		{
			ss[i].DoSticker();
		}
	}

	private static void GotoFortress(int PosX, int PosY)
	{
		// Inside the fortress scene the world map is rebuilt at the coordinates; elsewhere they
		// are stored as the map midpoint and the world map is opened through MissionGoto.
		if (M3UIGame.s_SceneState == SPAREA.SA_FORTRESS)
		{
			GlobeMapLocation.byFastLocation = 1;
			GlobeMapLocation.PosX = PosX;
			GlobeMapLocation.PosY = PosY;
			if (null != M3AreaRoot.worldMap)
			{
				M3AreaRoot.worldMap.Build();
			}
		}
		else
		{
			GlobeMapLocation.byFocusMid = 1;
			GlobeMapLocation.MidX = PosX;
			GlobeMapLocation.MidY = PosY;
			MissionGoto.GotoCheckWorldMap();
		}
		// In both cases the M3HordeBuildable frame is destroyed and FrameOnDismissedCall is
		// invoked for M3UIHorde.
		M3UI2DParent.DestroyFrame<M3HordeBuildable>();
		M3UI2DParent.FrameOnDismissedCall<M3UIHorde>();
	}
}
