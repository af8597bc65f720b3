/*
 * Shows one fight-report mail in a panel with stacked tabs for the summary, loot, grabbed amounts,
 * hero stats and ship changes, and turns the report into replay, delete, share, scout and map
 * actions. Awake loads the board frame, localizes headers and button captions and wires the click
 * handlers. The caller then feeds a MailSCard through BindFromGUI and the ToSet methods, which
 * fill labels and place each tab below the previous one. hadNoLootProps and hadNoHeroStats are set
 * by ToSetLootDesc and ToSetHeroIcon and read by later placement steps, so the order of those
 * calls decides the layout. SavedLootMailID1 and SavedOppositeName carry the report's identity to
 * the button handlers, which look the mail up again in MailData.s_MailMap.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class M3MailTe : M3UI2DFrame
{
    public M3SV_cr TeSV;
    public RewardGotList GotReward;
    public GrabTeList TeGrab;
    public BrokenStats TeBDA;
    public HeroStats GotHero;

	public GameObject copyButton;
    public GameObject playButton;
    public GameObject editButton;
    public GameObject sendButton;
    public GameObject delButton;
    public GameObject sendToChat;
    public GameObject sendToHorde;

    public M3UIScrollObjects TeScroll;

    public Transform tabBase;
    public Transform tabLoot;
    public Transform tabBroken;
    public Transform tabGrab;
    public Transform tabHero;

    public GameObject beatButton;

    private static string[] sStrResults = { "fight_content_result_defeat", "fight_content_result_win" };

    public Transform ResultT;
    public UILabel TitleLabel;
    public UILabel SiteLabel;
    public UILabel TimeLabel;
    public UILabel ResultLabel;
    public UILabel CreditLabel;
    public UILabel DeckLabel;

	public UILabel biaoTiTab1;
	public UILabel biaoTiTab2;
	public UILabel biaoTiTab3;
	public UILabel biaoTiTab4;
	public UILabel biaoTiHero;
	UILabel biaoTiEdit;
	UILabel biaoTiPlay;
	UILabel biaoTiSend;
	UILabel biaoTiDel;
	UILabel biaoTiBeat;
	UILabel biaoTiToChat;
	UILabel biaoTiToHorde;

	/// <summary>
	/// Vertical step for tabs that follow an empty loot tab; subtracting it twice puts the next tab
	/// 30 units below the loot tab header instead of below its content.
	/// </summary>
	Vector3 biaoTiVec3 = new Vector3(0, 15, 0);
	M3UIBoard boardUI;
	/// <summary>
	/// Set by ToSetBaseDesc; the copy button and the mail writer use it, and it stays empty when
	/// the mail has no opposing name.
	/// </summary>
	string SavedOppositeName;
	/// <summary>
	/// Set by ToSetBroken_airstrike or ToSetCombatDesc; until then it is 0, and the handlers that
	/// look it up in s_MailMap do nothing when no mail matches.
	/// </summary>
	ulong SavedLootMailID1;

	/// <summary>
	/// Set by ToSetLootDesc; tells the grab, hero and ship tabs whether to skip the height of the
	/// loot list.
	/// </summary>
	bool hadNoLootProps = false;
	bool hadNoHeroStats = false;
	/// <summary>
	/// Overwritten by BindFromGUI and later handed to CombatSCard.OpFromGUI when replay data
	/// arrives.
	/// </summary>
	private int FightByFromGUI = 2;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// InitTabBoard has to run before InitTabBiaoTi, because the latter returns early without
	/// boardUI and would then leave every header and button caption unset.
	/// </summary>
	void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();

		{
			// The fader is set up here before the close button can use it in its fade-out.
			SFader_s.Init(gameObject);
			GotReward.InitTabAtlas();
			GotReward.Init();
			TeGrab.Init();
			TeBDA.Init();
			GotHero.InitTabAtlas();
			GotHero.Init();
			TeSV.Init((int)M3ScrollView.SV_CID.TeFightReport);
			InitGUIButton();
			InitGUIHeroIcon();
		}
	}

	/// <summary>
	/// Both hero icons share one handler, which finds the clicked icon from the GameObject it
	/// receives.
	/// </summary>
	void InitGUIHeroIcon()
	{
		M3HeroIcon heroIcon_a = GotHero.GetHero_a();
		if (heroIcon_a != null)
		{
			UIEventListener.Get(heroIcon_a.TeCol).onClick = M3UI_onHeroIconHandler;
		}
		M3HeroIcon heroIcon_d = GotHero.GetHero_d();
		if (heroIcon_d != null)
		{
			UIEventListener.Get(heroIcon_d.TeCol).onClick = M3UI_onHeroIconHandler;
		}
	}

	void InitGUIButton()
	{
		UIEventListener.Get(copyButton).onClick = M3UI_onCopyButtonHandler;
		UIEventListener.Get(playButton).onClick = M3UI_onPlayButtonHandler;
		UIEventListener.Get(delButton).onClick = M3UI_onDelButtonHandler;
		UIEventListener.Get(editButton).onClick = M3UI_onWriteHandler;
		UIEventListener.Get(sendButton).onClick = M3UI_onSendButtonHandler;
		UIEventListener.Get(sendToChat).onClick = M3UI_onSendToChatHandler;
		UIEventListener.Get(sendToHorde).onClick = M3UI_onSendToHordeHandler;


		// The beat button is wired to the world-map focus handler, which centres the map on the
		// mail's position.
		UIEventListener.Get(beatButton).onClick = M3UI_DOScoutFocus_Handler;
	}

	/// <summary>
	/// Codes 7 and 8 hide send, delete and edit. For example, n = 8 gives sRst true, so all three
	/// are hidden, and the beat and edit rules below also see true and stay hidden. n = 2 leaves
	/// them visible, but SetWriteMailState then decides the edit button again.
	/// </summary>
	public void BindFromGUI(MailSCard m1, int n)
	{
		FightByFromGUI = n;
		bool sRst = (FightByFromGUI == 8 || FightByFromGUI == 7);
		M3CC_LABEL.SetImageButtonInst(sendButton, !sRst);

		M3CC_LABEL.SetImageButtonInst(delButton, !sRst);

		M3CC_LABEL.SetImageButtonInst(editButton, !sRst);

		// !true is false, so both share targets always start hidden; the send button toggles them
		// later.
		M3CC_LABEL.SetButtonIcon(sendToHorde, !true);
		M3CC_LABEL.SetButtonIcon(sendToChat, !true);

		SetBeatbackState(m1, sRst);
		SetWriteMailState(m1, sRst);
	}

	/// <summary>
	/// The beat button needs three things: sharing is off, the mail's szObjName18 is the current
	/// character, and the type is 2 or 7. ToSetBaseDesc sets the same button without the share
	/// check, so the method called last decides it.
	/// </summary>
	void SetBeatbackState(MailSCard newMail, bool canBeShare)
	{
		bool isMine = (newMail.szObjName18 == ChaID.szCharName);

		{
			bool isPVE = (2 == newMail.byType3 || 7 == newMail.byType3);
			M3CC_LABEL.SetButtonIcon(beatButton, (!canBeShare && isMine && isPVE));
		}

	}

	/// <summary>
	/// Edit is only offered for types 1, 6, 2 and 7 when not in share mode. Type 4, for example,
	/// leaves it hidden even though BindFromGUI showed it just before.
	/// </summary>
	void SetWriteMailState(MailSCard newMail, bool canBeShare)
	{
		bool isFightRP = (1 == newMail.byType3 || 6 == newMail.byType3);
		bool isPvERP = (2 == newMail.byType3 || 7 == newMail.byType3);
		bool canTmp = (isFightRP || isPvERP);
		M3CC_LABEL.SetImageButtonInst(editButton, (!canBeShare && canTmp));
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return;
		}
		{
			biaoTiTab1.text = mb.GetLangByTag("fight_content_fight_info");
			M3CC_LABEL.SetTeLabelScale(biaoTiTab1, M3CC_LABEL.FONT_HEAD_003);

			biaoTiTab2.text = mb.GetLangByTag("fight_content_fight_award");
			M3CC_LABEL.SetTeLabelScale(biaoTiTab2, M3CC_LABEL.FONT_HEAD_003);

			biaoTiTab3.text = mb.GetLangByTag("fight_content_resource_info");
			M3CC_LABEL.SetTeLabelScale(biaoTiTab3, M3CC_LABEL.FONT_HEAD_003);


			biaoTiTab4.text = mb.GetLangByTag("fight_content_ship_lose");
			M3CC_LABEL.SetTeLabelScale(biaoTiTab4, M3CC_LABEL.FONT_HEAD_003);

			biaoTiHero.text = mb.GetLangByTag("fight_content_hero_stats");
			M3CC_LABEL.SetTeLabelScale(biaoTiHero, M3CC_LABEL.FONT_HEAD_003);

			boardUI.biaoTi.text = mb.GetLangByTag("fight_content_fight_title");
			M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

			M3CC_LABEL.SetTeLabelScale(TimeLabel, M3CC_LABEL.FONT_DESC_002);
			M3CC_LABEL.SetTeLabelScale(TitleLabel, M3CC_LABEL.FONT_DESC_002);
			M3CC_LABEL.SetTeLabelScale(SiteLabel, M3CC_LABEL.FONT_DESC_002);
			M3CC_LABEL.SetTeLabelScale(ResultLabel, M3CC_LABEL.FONT_DESC_002);
			M3CC_LABEL.SetTeLabelScale(CreditLabel, M3CC_LABEL.FONT_DESC_002);
			M3CC_LABEL.SetTeLabelScale(DeckLabel, M3CC_LABEL.FONT_DESC_002);
		}

		{
			// Each button caption is found with GetComponentInChildren, so every button needs a
			// UILabel somewhere below it or the next line has nothing to scale.
			biaoTiPlay = playButton.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiPlay, M3CC_LABEL.FONT_BUTTON);
			biaoTiPlay.text = mb.GetLangByTag("read_email_report_play");

			biaoTiEdit = editButton.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiEdit, M3CC_LABEL.FONT_BUTTON);
			biaoTiEdit.text = mb.GetLangByTag("read_email_report_write");

			biaoTiSend = sendButton.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiSend, M3CC_LABEL.FONT_BUTTON);
			biaoTiSend.text = mb.GetLangByTag("read_email_report_share");

			biaoTiDel = delButton.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiDel, M3CC_LABEL.FONT_BUTTON);
			biaoTiDel.text = mb.GetLangByTag("read_email_report_delete");

			biaoTiBeat = beatButton.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiBeat, M3CC_LABEL.FONT_BUTTON);
			biaoTiBeat.text = mb.GetLangByTag("read_email_report_attack");



			biaoTiToChat = sendToChat.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiToChat, M3CC_LABEL.FONT_BUTTON);
			biaoTiToChat.text = mb.GetLangByTag("report_to_world");

			biaoTiToHorde = sendToHorde.GetComponentInChildren<UILabel>();
			M3CC_LABEL.SetTeLabelScale(biaoTiToHorde, M3CC_LABEL.FONT_BUTTON);
			biaoTiToHorde.text = mb.GetLangByTag("report_to_alliance");
        }

		// The deck line stays blank until ToSetLootDesc fills it for types 1 and 2.
		DeckLabel.text = string.Empty;
	}

	/// <summary>
	/// Creates the board as a child of this panel. If the prefab fails to load, it returns with
	/// boardUI still null.
	/// </summary>
	void InitTabBoard()
	{
		GameObject o = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (o == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, o);
		go.name = "M3UIBoard";

		boardUI = go.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick =
			delegate(GameObject go1)
		{
			M3CC_LABEL.PlayCloseSound();

			// Touch protection goes on before the fade starts and is removed when the fade
			// finishes, so clicks during fade-out are blocked; the panel is dismissed after that.
			M3GameTe.TouchProtect(true);
			SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
			SFader_s.AddOnFinished(DismissPanel, true);
			M3CC_LABEL.ForceFadeOut(ref SFader_s);
		};
	}

	/// <summary>
	/// Places ResultT below the title label by the label's scaled height minus half its y scale.
	/// For example, a 20-unit-high title at scale 1 gives |20 − 0.5| = 19.5, so ResultT sits 19.5
	/// units under the title.
	/// </summary>
	void ToSetResultPos()
	{
		Transform tTe = TitleLabel.transform;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(tTe);
		Vector3 vTmp = tTe.localScale;
		b.min = Vector3.Scale(b.min, vTmp);
		b.max = Vector3.Scale(b.max, vTmp);
		Vector3 v3 = new Vector3(0, Mathf.Abs(b.size.y - vTmp.y * 0.5f), 0);
		ResultT.localPosition = tTe.localPosition - v3;
	}

	/// <summary>
	/// Scans the loot groups in LootBytes and returns 16 or 17 for the first group whose leading
	/// number is one of them, or 0 when neither occurs. Groups with fewer than three numbers are
	/// skipped. For example, groups [1,5,200] and [17,3,0] return 17.
	/// </summary>
	public static int CheckCaptiveHero(MailSCard newMail)
	{
		string s = xd_gameware.BytesToStr(newMail.LootBytes);
		string[] s1 = xd_gameware.load_string_dot(s);
		for (int i = s1.Length, m = 0; m < i; m++)
		{
			int[] n = xd_gameware.load_int(s1[m]);
			if (n.Length < 3)
			{
				continue;
			}
			if (16 == n[0])
			{
				return 16;
			}
			if (17 == n[0])
			{
				return 17;
			}
		}
		return 0;
	}

	/// <summary>
	/// Fills the title, site, time and result lines and decides the copy and beat buttons. The
	/// wording and which name is shown depend on byType3, whether a group with code 17 is present,
	/// and whether an assist name exists.
	/// </summary>
	public void ToSetBaseDesc(MailSCard newMail)
	{
		SavedOppositeName = string.Empty;
		// In this branch the opposing name comes from szObjName18. Type 14 and all other types use
		// szName6.
		if (1 == newMail.byType3 || 4 == newMail.byType3 || 30 == newMail.byType3 || 6 == newMail.byType3 || 12 == newMail.byType3)
		{
			{
				string sTmp = mb.GetLangByTag("fight_content_fight_type_2");
				TitleLabel.text = string.Format(sTmp, newMail.szObjName18);
				SavedOppositeName = newMail.szObjName18;

				if (1 == newMail.byType3)
				{
					// For type 1 only, an assist name switches to the two-name title. A code 17
					// group in the loot keeps the plain title.
					if (17 != CheckCaptiveHero(newMail))
					{
						if (!string.IsNullOrEmpty(newMail.szAssistName27))
						{
							sTmp = mb.GetLangByTag("fight_content_fight_type_5");
						TitleLabel.text = string.Format(sTmp, newMail.szAssistName27, newMail.szObjName18);
						}
					}
				}
			}
		}
		else if (14 == newMail.byType3)
		{
			string sTmp = mb.GetLangByTag("fight_content_fight_type_9");
			TitleLabel.text = string.Format(sTmp, newMail.szName6);
			SavedOppositeName = newMail.szName6;
		}
		else
		{
			{
				string sTmp = mb.GetLangByTag("fight_content_fight_type_3");
				TitleLabel.text = string.Format(sTmp, newMail.szName6);
				SavedOppositeName = newMail.szName6;


				if (2 == newMail.byType3)
				{
					if (17 != CheckCaptiveHero(newMail))
					{
						if (!string.IsNullOrEmpty(newMail.szAssistName27))
						{
							sTmp = mb.GetLangByTag("fight_content_fight_type_9");
						TitleLabel.text = string.Format(sTmp, newMail.szName6);
						}
					}
				}
			}
		}

		{
			// The copy button appears only when an opposing name was stored above.
			bool canCopy = !string.IsNullOrEmpty(SavedOppositeName);
			M3CC_LABEL.SetButtonIcon(copyButton, canCopy);
		}

		{
			bool isMine = (newMail.szObjName18 == ChaID.szCharName);

			{
				bool isPVE = (2 == newMail.byType3 || 7 == newMail.byType3);
				M3CC_LABEL.SetButtonIcon(beatButton, (isMine && isPVE));
			}
		}

		ToSetResultPos();

		string sSite = mb.GetLangByTag("fight_content_place");
		// Coordinates are shown only when the current character is one of the three named parties,
		// or for type 14. Otherwise both coordinates print as "-".
		if (newMail.szName6 == ChaID.szCharName ||
			newMail.szObjName18 == ChaID.szCharName ||
			newMail.szAssistName27 == ChaID.szCharName
		  )
		{
			SiteLabel.text = string.Format(sSite, newMail.szObjName18, newMail.wPosX15, newMail.wPosY16);
		}
		else if (14 == newMail.byType3)
		{
			SiteLabel.text = string.Format(sSite, newMail.szObjName18, newMail.wPosX15, newMail.wPosY16);
		}
		else
		{
			SiteLabel.text = string.Format(sSite, newMail.szObjName18, "-", "-");
		}

		sSite = mb.GetLangByTag("fight_content_time");
		string sTime = xd_gameware.TimeIntToStr(newMail.nTime2);
		TimeLabel.text = string.Format(sSite, sTime);

		// A zero wDataSize means there is no combat data, so only the "no play" text is shown.
		if (0 < newMail.wDataSize)
		{
			sSite = mb.GetLangByTag("fight_content_result");
			if (14 == newMail.byType3)
			{
				string sTmp1 = mb.GetLangByTag("fight_content_null");
				ResultLabel.text = string.Format("{0} {1}", sSite, sTmp1);
			}
			else if (1 == newMail.byType3 ||
				6 == newMail.byType3 ||
				4 == newMail.byType3 ||
				30 == newMail.byType3 ||
				12 == newMail.byType3)
			{
				// byRst7 indexes sStrResults directly, 0 (defeat text) or 1 (win text); any other
				// value, such as 2 (no fight), gets no result text.
				string sTmp1 = (newMail.byRst7 < sStrResults.Length) ? mb.GetLangByTag(sStrResults[newMail.byRst7]) : string.Empty;
				// Attack-side types put the attack wording before the win/defeat text; types 2, 7
				// and 13 below use the defend wording.
				string sTmp2 = mb.GetLangByTag("fight_content_attack_type");
				ResultLabel.text = string.Format("{0} {1}{2}", sSite, sTmp2, sTmp1);
			}
			else if (2 == newMail.byType3 ||
				7 == newMail.byType3 ||
				13 == newMail.byType3)
			{
				string sTmp1 = (newMail.byRst7 < sStrResults.Length) ? mb.GetLangByTag(sStrResults[newMail.byRst7]) : string.Empty;
				string sTmp2 = mb.GetLangByTag("fight_content_defende_type");
				ResultLabel.text = string.Format("{0} {1}{2}", sSite, sTmp2, sTmp1);
			}
			else
			{
				string sTmp1 = mb.GetLangByTag("fight_content_null");
				ResultLabel.text = string.Format("{0} {1}", sSite, sTmp1);
			}
		}
		else
		{
			ResultLabel.text = mb.GetLangByTag("fight_content_result_no_play");
		}
	}

	public void ToSetGrabUnpack(bool inst)
	{
		M3CC_LABEL.SetButtonIcon(tabGrab.gameObject, inst);
	}
	public void ToSetHeroUnpack(bool inst)
	{
		M3CC_LABEL.SetButtonIcon(tabHero.gameObject, inst);
	}

	/// <summary>
	/// hadNoHeroStats is true only when both hero data sizes are 0. For types 4, 30, 12 and 13 the
	/// hero tab goes below the loot tab. Otherwise it goes 7 units below the grab content. For
	/// example, tabGrab y −200 with a grab offset of −120 gives −327. This reads tabGrab's
	/// position, so ToSetGrabDesc should run first.
	/// </summary>
	public void ToSetHeroIcon(MailSCard newMail)
	{
		GotHero.SetBiaoTiLabel(newMail);

		hadNoHeroStats = (0 == newMail.byHeroDataASize24 && 0 == newMail.byHeroDataDSize25);

		if (4 == newMail.byType3 || 30 == newMail.byType3 || 12 == newMail.byType3 || 13 == newMail.byType3)
		{
			Vector3 v3A = tabLoot.localPosition;

			if (hadNoLootProps)
			{
				v3A -= this.biaoTiVec3 * 2;
			}
			else
			{
				Vector3 v3B = GotReward.GetBasedOnPos();
				v3A.y += v3B.y;
			}

			tabHero.localPosition = v3A;
		}
		else
		{
			Vector3 v3A = tabGrab.localPosition;
			v3A += TeGrab.GetBasedOnPos();
			v3A += new Vector3(0, -7, 0);

			tabHero.localPosition = v3A;
		}
	}

	/// <summary>
	/// Puts the grab tab below the loot tab: 30 units lower when there was no loot, otherwise lower
	/// by GotReward's content height. For example, loot y −100 and offset −150 give −250.
	/// </summary>
	public void ToSetGrabDesc(MailSCard newMail)
	{
		Vector3 v3 = this.tabLoot.localPosition;
		
		if (hadNoLootProps)
		{
			v3 -= this.biaoTiVec3 * 2;
		}
		else
		{
			Vector3 v3B = GotReward.GetBasedOnPos();
			v3.y += v3B.y;
		}

		this.tabGrab.localPosition = v3;

		{
			string s = xd_gameware.BytesToStr(newMail.RobBytes);
			int[] inn = xd_gameware.load_int_dot(s);
			// Parsed values go into slots 1 to 5 and slot 0 stays 0, so RobBytes may hold at most
			// five numbers or Array.Copy throws.
			int[] loots = new int[6];
			System.Array.Copy(inn, 0, loots, 1, inn.Length);
			// A defence report with byRst7 0 shows the amounts as losses. For example,
			// [0,100,200,0,50,0] becomes [0,−100,−200,0,−50,0].
			if (2 == newMail.byType3 || 7 == newMail.byType3)
			{
				if (0 == newMail.byRst7)
				{
					for (int i = 0; i < 6; i++)
					{
						loots[i] = -1 * loots[i];
					}
				}
			}

			M3GrabItem[] rewards = TeGrab.GetTab();
			// Items 1 to 5 are built, each with its index and the whole array, so the grab list
			// must have at least six entries.
			for (int i = loots.Length, m = 1; m < i; m++)
			{
				rewards[m].ToBuild_fight_te(m, ref loots);
			}
		}
	}

    /// <summary>
    /// Splits LootBytes into groups of at least three numbers. Code 1 groups are pushed as (third,
    /// second) pairs into t1. Any other code stores its second number at lootA[code], so codes must
    /// be below 20, and a repeated code keeps the last value.
    /// </summary>
    public void ToSetLootDesc(MailSCard newMail)
    {
        string s = xd_gameware.BytesToStr(newMail.LootBytes);
        string[] props = xd_gameware.load_string_dot(s);

        List<int> t1 = new List<int>();
        int[] lootA = new int[20];
        for (int i = props.Length, m = 0; m < i; m++)
        {
            int[] group = xd_gameware.load_int(props[m]);
            if (group.Length < 3)
            {
                continue;
            }

            int nId = group[0];
            if (1 == nId)
            {
                t1.Add(group[2]);
                t1.Add(group[1]);
            }
            else
            {
                lootA[nId] = group[1];
            }
        }

        // Credits (slot 10) are taken out before the reward list is built, so they only appear on
        // CreditLabel.
        int credits = lootA[10];
        lootA[10] = 0;

        int nType = 0;
        if (2 == newMail.byType3 || 13 == newMail.byType3 || 7 == newMail.byType3)
        {
            nType = 1;
        }
        string assistName = newMail.szAssistName27;
        int[] sss = t1.ToArray();
        int lootC = GotReward.ToBuild_loot_x3(nType, ref sss, ref lootA, assistName);
        // A count of 0 hides the reward list, and the header gets the "null" text appended.
        hadNoLootProps = (0 == lootC);

        M3CC_LABEL.SetButtonIcon(GotReward.TbGots, !hadNoLootProps);
        if (hadNoLootProps)
        {
            string s1 = mb.GetLangByTag("fight_content_fight_award");
            string s2 = mb.GetLangByTag("fight_content_null");
            biaoTiTab2.text = string.Format("{0}{1}", s1, s2);
        }
        else
        {
            biaoTiTab2.text = mb.GetLangByTag("fight_content_fight_award");
        }
        {
            string sTmp = mb.GetLangByTag("email_honor");
            string sFmt = "[FFFFFF]{0}  {1}[-]";

            // Positive credits use NGUI colour tags: red and negated when byRst7 is 0, green
            // otherwise. Zero or negative values stay white. For example, 30 credits with byRst7 0
            // print "[FF0000]<honor> -30[-]".
            if (1 == newMail.byType3 || 2 == newMail.byType3 || 12 == newMail.byType3 || 13 == newMail.byType3)
            {
                if (0 < credits)
                {
                    if (0 == newMail.byRst7)
                    {
                        sFmt = "[FF0000]{0} {1}[-]";
                        credits = -1 * credits;
                    }
                    else
                    {
                        sFmt = "[00FF00]{0} {1}[-]";
                    }
                }

                CreditLabel.text = string.Format(sFmt, sTmp, credits);
            }
            else
            {
                CreditLabel.text = string.Empty;
            }
        }
        {
            if (1 == newMail.byType3 || 2 == newMail.byType3)
            {
                // Decks are read from slot 15 after the array has been passed by ref to
                // ToBuild_loot_x3, and use the same colour and sign rule as credits.
                int decks = lootA[15];
                string sTmp = mb.GetLangByTag("destroy_deck");
                string sFmt = "[FFFFFF]{0}  {1}[-]";

                if (0 < decks)
                {
                    if (0 == newMail.byRst7)
                    {
                        sFmt = "[FF0000]{0} {1}[-]";
                        decks = -1 * decks;
                    }
                    else
                    {
                        sFmt = "[00FF00]{0} {1}[-]";
                    }
                }

                DeckLabel.text = string.Format(sFmt, sTmp, decks);
            }
            else
            {
                DeckLabel.text = string.Empty;
            }
        }
    }

	/// <summary>
	/// Places the ship tab like the grab tab and records the mail id. The first side is always
	/// shown as empty because nV2 stays 0. The defending ships from MailBytes are listed as
	/// negative counts and the rows are stacked 23 units apart. With namedLabel at y 0 and two
	/// ships: defendLabel −46, tbRoot2 −69, tips −138. With no ships: tbRoot2 −46, tips −115.
	/// </summary>
	public void ToSetBroken_airstrike(MailSCard newMail)
    {
		TeBDA.SetBiaoTiLabel(newMail);

		SavedLootMailID1 = newMail.qwMailID1;

		{
			Vector3 v3A = tabLoot.localPosition;
			if (hadNoLootProps)
			{
				v3A -= this.biaoTiVec3 * 2;
			}
			else
			{
				Vector3 v3B = GotReward.GetBasedOnPos();
				v3A.y += v3B.y;
			}

			tabBroken.localPosition = v3A;
		}

		int nV1 = 0;
		int nV2 = 0;

		Transform tTe = TeBDA.namedLabel.transform;
		Vector3 v3Te = tTe.localPosition;

		Vector3 vBase = Vector3.zero;
		float fTmp = -23f;

		string ssTmp = xd_gameware.BytesToStr(newMail.MailBytes);
		TECombatAShip[] ss = BrokenStr_To_ship(ssTmp);

		M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel1, (0 == nV2));
		TeBDA.tbRoot1.localPosition = v3Te;
		UILabel[] sSTab = TeBDA.GetSTab_s();
		for (int i1 = nV2; i1 < 6; i1++)
		{
			M3CC_LABEL.SetTeLabelInst(sSTab[i1], false);
		}
		vBase = new Vector3(0, nV2 * fTmp, 0);
		vBase += TeBDA.tbRoot1.localPosition;

		if (0 == nV2)
		{
            vBase += new Vector3(0, 2 * fTmp, 0);
		}

		nV2 = 0;
		UILabel[] dSTab = TeBDA.GetSTab_d();
		for (int i2 = 0; i2 < 6; i2++, nV1++)
		{
            TECombatAShip ship = ss[nV1];
			// Entries with ship id 0 or a zero count are skipped, so only real losses use up a
			// label row.
			if (0 == ship.wShipID1)
			{
				continue;
			}
			if (0 == ship.wNum2)
			{
				continue;
			}
			SetBDA_ship(dSTab[nV2], ship.wShipID1, -1 * ship.wNum2);
			nV2++;
		}
		for (int i2 = nV2; i2 < 6; i2++)
		{
			M3CC_LABEL.SetTeLabelInst(dSTab[i2], false);
		}
		M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel2, (0 == nV2));

		Transform tb1 = TeBDA.defendLabel.transform;
		tb1.localPosition = vBase;

		if (0 == nV2)
		{
			TeBDA.tbRoot2.localPosition = vBase;
		}
		else
		{
			vBase += new Vector3(0, fTmp, 0);
			TeBDA.tbRoot2.localPosition = vBase;
		}

		if (0 == nV2)
		{
			vBase += new Vector3(0, 3 * fTmp, 0);
		}
		else
		{
			Vector3 v3Tmp = new Vector3(0, (1 + nV2) * fTmp, 0);
			vBase += v3Tmp;
		}

		Transform t3 = TeBDA.tipsLabel.transform;
		t3.localPosition = vBase;

		// An airstrike report never offers a replay.
		M3CC_LABEL.SetImageButtonInst(playButton, false);
	}


	/// <summary>
	/// Turns each group into one entry, reading the first two numbers as ship id and count. s must
	/// hold no more than six groups. The ushort cast wraps large values, so 70000 becomes 4464.
	/// </summary>
	static TECombatAShip[] BrokenStr_To_ship(string s)
	{
		string[] ss = xd_gameware.load_string_dot(s);
		TECombatAShip[] shipss = new TECombatAShip[6];
		for (int i = 0; i < ss.Length; i++)
		{
			int[] pdt1 = xd_gameware.load_int(ss[i]);
			shipss[i].wShipID1 = (ushort)pdt1[0];
			shipss[i].wNum2 = (ushort)pdt1[1];
		}
		return shipss;
	}

	/// <summary>
	/// Unknown ship ids show "...". The line is always red and shows num exactly as passed,
	/// including its sign. For example, "[FF0000]... -4[-]".
	/// </summary>
	static void SetBDA_ship(UILabel BDA, int nShipID, int num)
	{
		string sTmp = "...";
		if (mb.ship_app_map.ContainsKey(nShipID))
		{
			mb_ship_app ship = mb.ship_app_map[nShipID];
			sTmp = mb.GetLangByTag(ship.szName);
		}
		BDA.text = string.Format("[FF0000]{0} {1}[-]", sTmp, num);
		M3CC_LABEL.SetTeLabelInst(BDA, true);
	}

	/// <summary>
	/// Places the ship tab below the hero tab, adding GotHero's content height in both branches.
	/// For byRst7 2 both lists are emptied. Otherwise twelve Combat records are read: the first six
	/// are the attacker's, the next six the defender's, because nV1 keeps counting. Each row shows
	/// wNum2 − wNumInit13; for example, 7 − 10 shows −3. Layout with two attacker rows and one
	/// defender row: tbRoot1 −23, defendLabel −69, tbRoot2 −92, tips −138.
	/// </summary>
	public void ToSetCombatDesc(MailSCard newMail)
    {
		TeBDA.SetBiaoTiLabel(newMail);

		SavedLootMailID1 = newMail.qwMailID1;

		{
			Vector3 v3A = tabHero.localPosition;

			if (hadNoHeroStats)
			{
				Vector3 v3B = GotHero.GetBasedOnPos();
				v3A.y += v3B.y;
			}
			else
			{
				Vector3 v3B = GotHero.GetBasedOnPos();
				v3A.y += v3B.y;
			}

			tabBroken.localPosition = v3A;
		}

		int nV1 = 0;
		int nV2 = 0;

		Transform tTe = TeBDA.namedLabel.transform;
		Vector3 v3Te = tTe.localPosition;

		Vector3 vBase = Vector3.zero;
		float fTmp = -23f;

		//byRst7   1攻击方胜利 0防守方胜利 2没有战斗
		if (2 == newMail.byRst7)
		{
			M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel1, (0 == nV2));
			TeBDA.tbRoot1.localPosition = v3Te;
            UILabel[] sSTab = TeBDA.GetSTab_s();
            for (int i1 = nV2; i1 < 6; i1++)
			{
				M3CC_LABEL.SetTeLabelInst(sSTab[i1], false);
			}

			M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel2, (0 == nV2));

			vBase = v3Te + new Vector3(0, 2 * fTmp, 0);

			Transform tb1 = TeBDA.defendLabel.transform;
			tb1.localPosition = vBase;
			TeBDA.tbRoot2.localPosition = vBase;

			UILabel[] dSTab = TeBDA.GetSTab_d();
			for (int i2 = nV2; i2 < 6; i2++)
			{
				M3CC_LABEL.SetTeLabelInst(dSTab[i2], false);
			}
		}
		else
		{
			Combat[] ss = xd_pack.ByteToStructArray<Combat>(newMail.MailBytes, 0, 12);

			nV2 = 0;
			UILabel[] sSTab = TeBDA.GetSTab_s();
			for (int i1 = 0; i1 < 6; i1++, nV1++)
			{
				Combat s = ss[nV1];
				if (s.wShipID1 == 0)
				{
					continue;
				}
				int nTmp = s.wNum2 - s.wNumInit13;
				if (nTmp == 0)
				{
					continue;
				}
				SetBDA_ship(sSTab[nV2], s.wShipID1, nTmp);
				nV2++;
			}
			for (int i1 = nV2; i1 < 6; i1++)
			{
				M3CC_LABEL.SetTeLabelInst(sSTab[i1], false);
			}
			M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel1, (0 == nV2));

			if (0 == nV2)
			{
				TeBDA.tbRoot1.localPosition = v3Te;
			}
			else
			{
				// A non-empty attacker list moves its root one row down, below the title row.
				v3Te += new Vector3(0, fTmp, 0);
				TeBDA.tbRoot1.localPosition = v3Te;
			}

			vBase = new Vector3(0, nV2 * fTmp, 0);
			vBase += TeBDA.tbRoot1.localPosition;

			if (0 == nV2)
			{
				vBase += new Vector3(0, 2 * fTmp, 0);
			}


			nV2 = 0;
			UILabel[] dSTab = TeBDA.GetSTab_d();
			for (int i2 = 0; i2 < 6; i2++, nV1++)
			{
				Combat s = ss[nV1];
				if (s.wShipID1 == 0)
				{
					continue;
				}
				int nTmp = s.wNum2 - s.wNumInit13;
				if (nTmp == 0)
				{
					continue;
				}
				SetBDA_ship(dSTab[nV2], s.wShipID1, nTmp);
				nV2++;
			}
			for (int i2 = nV2; i2 < 6; i2++)
			{
				M3CC_LABEL.SetTeLabelInst(dSTab[i2], false);
			}
			M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel2, (0 == nV2));

			Transform tb1 = TeBDA.defendLabel.transform;
			tb1.localPosition = vBase;

			if (0 == nV2)
			{
				TeBDA.tbRoot2.localPosition = vBase;
			}
			else
			{
				vBase += new Vector3(0, fTmp, 0);
				TeBDA.tbRoot2.localPosition = vBase;
			}
		}


		// Tips go three rows below an empty defender list, or one row more than the number of
		// defender rows.
		if (0 == nV2)
		{
			vBase += new Vector3(0, 3 * fTmp, 0);
		}
		else
		{
			Vector3 v3Tmp = new Vector3(0, (1 + nV2) * fTmp, 0);
			vBase += v3Tmp;
		}

		Transform t3 = TeBDA.tipsLabel.transform;
		t3.localPosition = vBase;

		bool isPVE = (2 == newMail.byRst7);
		// Replay is offered for every byRst7 value except 2.
		M3CC_LABEL.SetImageButtonInst(playButton, !isPVE);
	}

	/// <summary>
	/// Scrolls back to the top, and does nothing without a scroll component.
	/// </summary>
	public void ToSetTop()
	{
		if (TeScroll == null)
		{
			return;
		}

		TeScroll.ResetPosition(false);
	}

	public void M3UI_DOUpdateFader()
	{
		if (SFader_s == null)
		{
			return;
		}
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	/// <summary>
	/// The scout cost comes from the mail's level. Having too little gold is checked first, then a
	/// cost of 0 is rejected as an error. Otherwise a confirm dialog appears, and accepting it runs
	/// M3UI_DOScout_callback.
	/// </summary>
	void M3UI_onBeatButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];

			int nScoutV = xd_gameware.GetGoldForScout(mail.byLvl21);
			int gold = (int)ChaID.sData.nGold14;
			if (gold < nScoutV)
			{
				string sTmp = mb.GetLangByTag("city_info_not_enough_money");
				string sStr = string.Format(sTmp, nScoutV);
				M3UIAck.GO_ack(sStr, null);
				return;
			}

			if (0 == nScoutV)
			{
				string sTmp = mb.GetLangByTag("mail_type_error");
				M3UIAck.GO_ack(sTmp, null);
				return;
			}

			string nn1 = mb.GetLangByTag("city_info_scout_tip");
			string nn2 = string.Format(nn1, nScoutV);

			M3UIConfirm cUI = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
			if (cUI == null)
			{
				return;
			}
			{				
				// Touch protection is enabled before the dialog opens and is removed by the
				// dialog's first finish callback.
				M3GameTe.TouchProtect(true);
				cUI.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
				cUI.AddOnFinished(cUI.M3UI_DOUpdateFader, true);
				cUI.AddOnFinished(cUI.M3UI_DOUpdateScaler, true);
				cUI.M3UC_SetChoice(1);

				cUI.Build(nn2, M3UI_DOScout_callback);
				cUI.Popup(M3UI2DParent.DEPTH_TOP3);
			}
		}
	}

	/// <summary>
	/// Looks the mail up again, so a mail removed in the meantime does nothing. The combat state is
	/// cleared and then filled with the target's name, level and position. The request's reply
	/// handler reads byLevel and ScoutType from this state.
	/// </summary>
	void M3UI_DOScout_callback()
	{
		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];

			{
				M3CC_COMBAT.Clear();
				M3CC_COMBAT.CombatType = 1;
				M3CC_COMBAT.ScoutType = 2;
				M3CC_COMBAT.BookObj = 0;
				{
					M3CC_COMBAT.szName = mail.szName6;
					M3CC_COMBAT.byFarm = 0;
					M3CC_COMBAT.byResByAct = 0;
					M3CC_COMBAT.wUseItem1 = 0;
					M3CC_COMBAT.wUseItem2 = 0;
					M3CC_COMBAT.byLevel = mail.byLvl21;
					M3CC_COMBAT.PosX = mail.wPosXA22;
					M3CC_COMBAT.PosY = mail.wPosYA23;

					ScoutData.s_ScoutType = 0;
					ScoutData.onAckScoutTeRst = M3UI_onAckBeatGetScoutTeRst;
					ScoutData.ReqScoutTe(M3CC_COMBAT.ScoutType, mail.wPosXA22, mail.wPosYA23);
				}
			}
		}
	}

	/// <summary>
	/// Needs an existing world frame, otherwise it returns. It switches to the world map, clears
	/// march data, centres the map on the mail's A-side position, then closes this frame and the
	/// mail list.
	/// </summary>
	void M3UI_DOScoutFocus_Handler(GameObject go)
	{
		M3UIWorld cUI = M3UI2DParent.Find<M3UIWorld>();
        if (cUI == null)
        {
            return;
        }

		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];
			MissionGoto.GotoCheckWorldMap();
			TiledMarchData.TroopsMarch_Clear();
            cUI.GPS.SetLocation(mail.wPosXA22, mail.wPosYA23);

			M3UI2DParent.DestroyFrame<M3MailTe>();
			M3UIMail.GUIDE_DOMail_Close();
		}
    }

	/// <summary>
	/// Gold is deducted using the level stored by M3UI_DOScout_callback. The scout frame only opens
	/// while ScoutType is still 2, at a depth near this panel.
	/// </summary>
	void M3UI_onAckBeatGetScoutTeRst()
	{
		int nReduce = xd_gameware.GetGoldForScout(M3CC_COMBAT.byLevel);
		M3GameTe.Deduct_gold(nReduce);

		M3CC_COMBAT.qwObjID = ScoutData.s_ScoutPlayer.qwCharID6;

		bool canScout = (M3CC_COMBAT.ScoutType == 2);
		if (!canScout)
        {
            return;
        }
		{
			M3UIScout sUI1 = M3UI2DParent.GetOrCreateFrame<M3UIScout>();
			if (sUI1 == null)
			{
				return;
			}

			M3GameTe.TouchProtect(true);
			sUI1.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
			sUI1.AddOnFinished(sUI1.M3UI_DOUpdateFader, true);
			sUI1.Build_player();

			float dF = M3UI2DParent.GetNearDEPTH<M3MailTe>(M3UI2DParent.DEPTH_TOP3);
			sUI1.Popup(dF);
		}
	}

	/// <summary>
	/// Replays a mail from s_MailMap, or the shared mail when the id is not there. Both paths
	/// register the same two result handlers before unpacking.
	/// </summary>
	void M3UI_onPlayButtonHandler(GameObject go)
	{
		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];

			{
				MailData.SetOnCombatRst(M3UI_onAckCombatDataRst, true);
				MailData.AddOnCombatRst(M3UICombat.M3UI_DOCombatUI_canpopo, true);
				MailData.UnpackMail_combat_sim(mail);
			}
		}
		else
		{
			MailSCard mail = MailData.s_MailShare;
			if (mail == null)
			{
				return;
			}

			MailData.SetOnCombatRst(M3UI_onAckCombatDataRst, true);
			MailData.AddOnCombatRst(M3UICombat.M3UI_DOCombatUI_canpopo, true);
			MailData.UnpackMail_combat_sim(mail);
		}
	}

	/// <summary>
	/// Passes the code received in BindFromGUI (7, 8 or another) to the combat screen as a byte.
	/// </summary>
	void M3UI_onAckCombatDataRst()
	{
		CombatSCard.OpFromGUI = (byte)FightByFromGUI;
	}

	/// <summary>
	/// Only sends the request; the mail is removed locally in M3UI_onAckDeleteMailRst.
	/// </summary>
	void M3UI_onDelButtonHandler(GameObject go)
	{
		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];

			MailData.onAckOpMailRst = M3UI_onAckDeleteMailRst;
			MailData.ReqDeleteMail(qwMailID, mail.byType3);
		}
	}

	/// <summary>
	/// Opens the writer with the opposing name filled in. When the writer finishes,
	/// completeCallback_ce dismisses this panel.
	/// </summary>
	void M3UI_onWriteHandler(GameObject go)
	{
		M3MailWriter cUI = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
		if (cUI == null)
		{
			return;
		}

		cUI.Set1stOnFinished(completeCallback_ce, true);
        cUI.Build(0, SavedOppositeName);
		float dF = M3UI2DParent.GetNearDEPTH<M3MailTe>(M3UI2DParent.DEPTH_TOP4);
		cUI.Popup(dF);
	}

	/// <summary>
	/// Builds "share:{id}*{title}{detail}", for example "share:123456*&lt;title&gt;&lt;detail&gt;".
	/// Types 1, 4, 30 and 6 name szObjName18; every other type, type 12 included here, names
	/// szName6.
	/// </summary>
	void M3UI_onSendToChat(int channel)
	{
		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];
			string strTitle = mb.GetLangByTag("fight_content_fight_title");

			string ss = "share:{0}*{1}{2}";
			string strDetail = string.Empty;

			if (1 == mail.byType3 ||
				4 == mail.byType3 ||
				30 == mail.byType3 ||
				6 == mail.byType3)
			{
				string sTmp = mb.GetLangByTag("email_figth_title1");

				strDetail = string.Format(sTmp, mail.szObjName18);
			}
			else
			{
				string sTmp = mb.GetLangByTag("email_figth_title2");
				{
					strDetail = string.Format(sTmp, mail.szName6);
				}
			}

			string content = string.Format(ss, mail.qwMailID1, strTitle, strDetail);
			ChatData.onAckSendChatRst = M3UI_onAckSendChatRst;
			ChatData.ReqSendChat(channel, content);
		}
	}

	/// <summary>
	/// Toggles both share targets from sendToChat's current state. The alliance target is forced
	/// hidden when the character has no horde id (0).
	/// </summary>
	void M3UI_onSendButtonHandler(GameObject go)
	{
		bool sRst = !NGUITools.GetActive(sendToChat);

		M3CC_LABEL.SetButtonIcon(sendToChat, sRst);
		M3CC_LABEL.SetButtonIcon(sendToHorde, sRst);

		if (0 == ChaID.sData.qwHordeID91)
		{
			M3CC_LABEL.SetButtonIcon(sendToHorde, false);
		}
	}

	void M3UI_onSendToChatHandler(GameObject go)
	{
		// Channel 1 is used for chat and channel 3 for the alliance. Calling the send handler
		// afterwards toggles the share targets again, and since they were visible it hides them.
		int nV = 1;
		M3UI_onSendToChat(nV);

		M3UI_onSendButtonHandler(go);
	}

	void M3UI_onSendToHordeHandler(GameObject go)
	{
		int nV = 3;
		M3UI_onSendToChat(nV);

		M3UI_onSendButtonHandler(go);
	}

	void M3UI_onAckSendChatRst()
	{
		string sTmp = mb.GetLangByTag("read_email_report_share_sucess");
		M3UIAck.GO_ack(sTmp, null);
	}


	static void completeCallback_ce()
	{
		M3UI2DParent.DismissFrame<M3MailTe>();
	}

	/// <summary>
	/// Removes the mail locally. If more than 10 mails exist and 10 or fewer are listed, the first
	/// page of 10 is fetched again. For example, a count of 25 with 10 ids refetches, while a count
	/// of 8 with 8 ids becomes 7 and refreshes. The panel closes either way.
	/// </summary>
	void M3UI_onAckDeleteMailRst()
	{
		ulong qwMailID = SavedLootMailID1;
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mail = MailData.s_MailMap[qwMailID];

			MailData.s_MailMap.Remove(qwMailID);
			bool hasMoreData = (MailData.TeMail_Count > 10);
			int dCount = M3CC_MAIL_LIST.IDs.Count;
			if (dCount <= 10 && hasMoreData)
			{
				MailData.ReqGetMailList(mail.byPageType, 0, 10);
			}
			else
			{
				int nOri = MailData.TeMail_Count;
				MailData.TeMail_Count = Mathf.Max(0, nOri - 1);
				M3UIMail.ForceSetMailUpdate_now(mail.byPageType);
			}
			DismissPanel();
		}
	}

	/// <summary>
	/// Opens the intro of the clicked hero icon at a depth near this panel; clicks on objects
	/// without the component are ignored.
	/// </summary>
	void M3UI_onHeroIconHandler(GameObject go)
	{
		M3HeroIcon sScript = GCBetter.X_GetComponent<M3HeroIcon>(go);
		if (sScript == null)
		{
			return;
		}

		float dF = M3UI2DParent.GetNearDEPTH<M3MailTe>(M3UI2DParent.DEPTH_TOP2);
		sScript.M3UI_X1_DOIntro(dF);
	}

	void M3UI_onCopyButtonHandler(GameObject go)
	{
		// Copies the stored opposing name; the button is hidden whenever that name is empty.
		ClipboardManager.CopyToClipboard(SavedOppositeName);
	}
}
