using UnityEngine;

/// <summary>
/// Popup where an office of the kingdom is given to a player: the office's icon, title and
/// bonuses, its holder, and a name box with a confirm button that sends the appointment.
/// </summary>
public class M3XAppoint : M3UI2DFrame
{
	public GameObject	GE;
	public GameObject	MaskGE;
	public GameObject	closeBtn;
	public GameObject	TitleTop;

	public GameObject	kStatus1;
	public GameObject	kStatus2;
	public GameObject	kStatus3;

	public GameObject	kInputor;
	public GameObject	okayButton;

	UILabel				biaoTi;
	UISprite			postIcon;
	UILabel				postChaName;
	UILabel[]			statsLabel = new UILabel[3];
	UIInput				mInputor;
	UILabel				promptLabel;
	UILabel				okayBtnLabel;

	IconAtlasList		STabAtlas;
	TabScaler			SScaler = new TabScaler();
	int					sSaveOfficer;

	/// <summary>
	/// Portrait of the player last appointed, as the server's reply gives it (KingsData).
	/// </summary>
	public static int	sSavePostIcon = 0;

	/// <summary>
	/// Bonus texts, indexed like the bonuses of mb_office read in Build; index 0 is never shown.
	/// </summary>
	static string[]		SBufStr = new string[] { "officer_buf_dis"
, "officer_buf_res_grow"
, "officer_buf_res_protect"
, "officer_buf_build"
, "officer_buf_tech"
, "officer_buf_shipmade"
, "officer_buf_attack"
, "officer_buf_health"
, "officer_buf_march"
};

	void Awake()
	{
		Init();
	}

	void Init()
	{
		InitTabAtlas();
		InitTabBiaoTi();
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
	}

	void InitTabAtlas()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("Icon/PostIconAtlas");
		if (prefab == null)
		{
			return;
		}
		GameObject clone = NGUITools.AddChild(gameObject, prefab);
		clone.name = "IconAtlas";
		STabAtlas = clone.GetComponent<IconAtlasList>();
	}

	void InitTabBiaoTi()
	{
		biaoTi = M3CC_LABEL.FindCall_labelX(TitleTop, "biaoTi");
		biaoTi.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		postIcon = M3CC_LABEL.FindCall_imgX(TitleTop, "PostIcon/Icon");
		postChaName = M3CC_LABEL.FindCall_labelX(TitleTop, "chaName");
		postChaName.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(postChaName, M3CC_LABEL.FONT_DESC_001);

		GameObject[] statusCase = new GameObject[] { kStatus1, kStatus2, kStatus3 };
		for (int i = 0; i < 3; ++i)
		{
			statsLabel[i] = M3CC_LABEL.FindCall_labelX(statusCase[i], "Label");
			M3CC_LABEL.SetTeLabelScale(statsLabel[i], M3CC_LABEL.FONT_HEAD_005);
		}

		mInputor = kInputor.GetComponent<UIInput>();
		promptLabel = M3CC_LABEL.FindCall_labelX(kInputor, "prompt");
		promptLabel.text = mb.GetLangByTag("kingdom_appoint_tip");
		M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(mInputor.label, M3CC_LABEL.FONT_DESC_002);

		okayBtnLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
		M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);
		okayBtnLabel.text = mb.GetLangByTag("kingdom_appoint");

		UIEventListener.Get(closeBtn).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(okayButton).onClick = M3UI_onOkayButtonHandler;
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void M3UI_DOUpdateScalar()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	/// <summary>
	/// Only the king appoints, and not to his own office; office 1 (the king himself) is given
	/// from the palace by the alliance that holds the capital.
	/// </summary>
	public static bool CanBeSetPost(int officerID)
	{
		if (ChaID.sData.byOffice113 != 1)
		{
			return false;
		}
		return officerID != 1 && mb_kingwar_sp.office_map.ContainsKey(officerID);
	}

	public void SetOfficer(int byID)
	{
		sSaveOfficer = byID;
	}

	/// <summary>
	/// Shows the office set by SetOfficer: its icon (office 1 uses icon 0), its holder or an empty
	/// name, and up to three bonuses that are not zero. The name box starts empty.
	/// </summary>
	public void Build()
	{
		int byPostID = sSaveOfficer;
		M3CC_PHOTO.SetKingsPostIcon(postIcon, STabAtlas, (byPostID - 1));

		KingsPostSCard tcard = KingsData.GetKingsPost(byPostID);
		postChaName.text = (tcard != null) ? tcard.szName : string.Empty;
		mInputor.text = string.Empty;

		int[] num = new int[9];
		if (mb_kingwar_sp.office_map.ContainsKey(byPostID))
		{
			mb_office titem = mb_kingwar_sp.office_map[byPostID];
			biaoTi.text = mb.GetLangByTag(titem.szName);
			num[1] = titem.nResGrowPct;
			num[2] = titem.nResProtectPct;
			num[3] = titem.nBuildPct;
			num[4] = titem.nTechPct;
			num[5] = titem.nShipMadePct;
			num[6] = titem.nAttackPct;
			num[7] = titem.nHealthPct;
			num[8] = titem.nMarchPct;
		}

		GameObject[] statusCase = new GameObject[] { kStatus1, kStatus2, kStatus3 };
		int qSum = 0;
		for (int i = 1; i < 9 && qSum < 3; ++i)
		{
			int v = num[i];
			if (v == 0)
			{
				continue;
			}
			M3CC_LABEL.SetButtonIcon(statusCase[qSum], true);
			string phraseParent = mb.GetLangByTag(SBufStr[i]);
			// Bonuses are green with a "+", maluses red with their own "-".
			if (v > 0)
			{
				string ds = string.Format(phraseParent, string.Format("+{0}", v));
				statsLabel[qSum].text = "[77D966]" + ds + "[-]";
			}
			else
			{
				string ds = string.Format(phraseParent, v);
				statsLabel[qSum].text = "[DD0000]" + ds + "[-]";
			}
			qSum++;
		}
		for (int i = qSum; i < 3; ++i)
		{
			M3CC_LABEL.SetButtonIcon(statusCase[i], false);
		}
	}

	void M3UI_onOkayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		string szName = mInputor.text;
		if (!mInputor.isValidateText())
		{
			string szErr = mb.GetLangByTag("name is not valid");
			M3CC_LABEL.SimpConfirmOkOnly(szErr);
			return;
		}

		if (!M3UIPrefs.CheckCommonName(szName, M3UIPrefs.k_checkname_charname))
		{
			return;
		}

		KingsData.SetOnSetOfficeRst(M3UI_onAckSetOfficeRst);
		KingsData.ReqSetOffice(sSaveOfficer, szName);
	}

	/// <summary>
	/// The office is given: it is recorded with the name sent and the portrait the reply gave,
	/// the popup closes and the office list and the palace are redrawn.
	/// </summary>
	void M3UI_onAckSetOfficeRst()
	{
		KingsPostSCard card = new KingsPostSCard();
		card.byOffice1 = sSaveOfficer;
		card.szName = mInputor.text;
		card.byIcon4 = sSavePostIcon;
		KingsData.s_KingsPostMap[sSaveOfficer] = card;

		M3UI_onCloseGUI(closeBtn);

		M3KingsPost post = M3UI2DParent.Find<M3KingsPost>();
		if (post != null && !post.DepthInBackground)
		{
			post.Build();
		}
		M3UIPalace.CheckPalaceSubUIOnDis();
	}
}
