/*
 * Shows one leaderboard row. When the scroll list recycles a row and gives it a new gid,
 * hasChanged is set, and LateUpdate then looks the card up in M3CC_LADS_LIST and rebuilds the row
 * once. ToBuild colours and decorates the row by rank, and ToBuild_moreBtn shows a load-more
 * button on the last row. The click handlers request either the next 20 rows or the clicked
 * player's chat data.
 */
using UnityEngine;

public class M3LadItem : ScrollSurface {

	public int AutoLadID = 0;

	public UILabel namedLabel;
	public UILabel byLadLabel;
	public UILabel byGradeLabel;
	public UILabel byValLabel;
	public UILabel moreBtnLabel;

	public GameObject moreBtn;
	public GameObject moreBtnTop;

	public UISprite icon;
	public UISprite ladBmp;

	bool hasChanged = false;

	public GameObject playerClick;

	static string[] LadIcon = {
		"IconDis", "top1", "top2", "top3"
	};
	
	static string[] LadBmp = {
		"RankItemBg", "rank1ItemBg", "rank2ItemBg", "rank3ItemBg"
	};

	/// <summary>
	/// Indices 1 to 3 colour the top three ranks, index 0 leaves the text plain, and index 4 is
	/// used for the player's own row.
	/// </summary>
	static string[] LadColor = {
		"{0}", "[FE6038]{0}[-]", "[F550FF]{0}[-]", "[31F2F3]{0}[-]", "[00FF00]{0}[-]"
	};

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(byLadLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(byGradeLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(byValLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(moreBtnLabel, M3CC_LABEL.FONT_BUTTON);

		moreBtnLabel.text = mb.GetLangByTag("showMore");
	
		M3CC_LABEL.SetButtonIcon(this.moreBtnTop, false);
		M3CC_LABEL.SetTeColDepth(this.moreBtn, -2.75f);
		UIEventListener.Get(this.moreBtn).onClick = this.M3UI_onMoreBtnHandler;

		UIEventListener.Get(this.playerClick).onClick = this.M3UI_onPlayerDataGUI;
	}

	public void SetMOREBTN_ARENA()
	{
		UIEventListener.Get(this.moreBtn).onClick = this.M3UI_ARENA_onMoreBtnHandler;
	}

	public void ToBuild(STLadSCard newCard, bool isSelf)
	{
		M3CC_LABEL.SetTeLabelInst(this.moreBtnLabel, !isSelf);
		// Ranks above 3 show the number and ranks below 4 show the icon instead, so rank 0 shows
		// the IconDis icon.
		M3CC_LABEL.SetTeLabelInst(this.byLadLabel, (newCard.byLad1 > 3));
		M3CC_LABEL.SetTeIconInst(this.icon, (newCard.byLad1 < 4));
		
		string strLadColor	= LadColor[0];
		
		if (isSelf)
		{
			// The own row always uses colour index 4, whatever its rank.
			strLadColor	= LadColor[4];
			if (newCard.byLad1 < 4)
			{
				icon.spriteName	= LadIcon[newCard.byLad1];
				icon.MakePixelPerfect();
			}
		}
		else if (newCard.byLad1 < 4)
		{
			strLadColor		= LadColor[newCard.byLad1];
			icon.spriteName	= LadIcon[newCard.byLad1];
			icon.MakePixelPerfect();
		}
		
		ladBmp.spriteName	= LadBmp[0];
		
		byGradeLabel.text = string.Format(strLadColor, newCard.byLevel4);
		byLadLabel.text = string.Format(strLadColor, newCard.byLad1);
		namedLabel.text = string.Format(strLadColor, newCard.szName2);
		if (newCard.byPageType == 1)
		{
			byValLabel.text = string.Format(strLadColor, Currency.get_dot_2((int)newCard.nVal5));
		}
		else if (newCard.byPageType == 3)
		{
			byValLabel.text = string.Format(strLadColor, Currency.get_dot_2((int)newCard.nVal5));
		}
		else if (newCard.byPageType == 4)
		{
			byValLabel.text = string.Format(strLadColor, Currency.get_dot_2((int)newCard.nVal5));
		}
		else
		{
			byValLabel.text = string.Format(strLadColor, Currency.get_dot_2((int)newCard.nVal5));
		}
	}

	public override int gid { get { return AutoLadID;}
		// Setting gid only flags the row; the rebuild happens in the next LateUpdate.
		set { AutoLadID = value; hasChanged = true;} }

	public override void ResetItem()
	{
		hasChanged = true;
	}

	void LateUpdate()
	{
		// The flag is cleared before the lookup, so a missing card is not retried every frame. The
		// load-more button is hidden first, and ToBuild_moreBtn decides its visibility again.
		if (this.hasChanged)
		{
			M3CC_LABEL.SetButtonIcon(this.moreBtnTop, false);
			hasChanged = false;
			STLadSCard card = M3CC_LADS_LIST.GetLad(AutoLadID);
			if (null == card)
				return;
			this.ToBuild(card, false);
			this.ToBuild_moreBtn(card);
		}
	}	// LateUpdate

	public void ToBuild_pub()
	{
		M3CC_LABEL.SetButtonIcon(this.moreBtnTop, false);
		STLadSCard card = M3CC_LADS_LIST.GetLad(AutoLadID);
		if (null == card)
			return;
		this.ToBuild(card, false);
		this.ToBuild_moreBtn(card);
	}
	
	void ToBuild_moreBtn(STLadSCard newCard)
	{
		int _Pannum = M3CC_LADS_LIST.IDs.Count;
		bool _Pansf = ForbesData.IsReachTail(newCard.byPageType, AutoLadID);
		// Shown only on the last row, and only while this page type has not reached its tail.
		// Example: with 40 rows loaded, AutoLadID 39 gets the button and 38 does not.
		bool ispubs = (AutoLadID == (_Pannum - 1) && (!_Pansf));
		
		M3CC_LABEL.SetButtonIcon(this.moreBtnTop, ispubs);
	}

	void M3UI_onMoreBtnHandler(GameObject go)
	{
		STLadSCard card = M3CC_LADS_LIST.GetLad(AutoLadID);
		if (null == card)
			return;

		int itemCount = M3CC_LADS_LIST.IDs.Count;
		// Integer division turns the row count into startIndex. For example, 40 rows give 2, and
		// 45 rows also give 2.
		int startIndex = itemCount / 20;

		ForbesData.onAckGetLadRst = M3UIForbes.BeSetLadUpdate_now;
		ForbesData.ReqGetLad(card.byPageType, startIndex, 20);
	}

	void M3UI_ARENA_onMoreBtnHandler(GameObject go)
	{
		STLadSCard card = M3CC_LADS_LIST.GetLad(AutoLadID);
		if (null == card)
			return;
		
		int itemCount = M3CC_LADS_LIST.IDs.Count;
		int startIndex = itemCount / 20;
		
		// Works like the handler above, but the page type is fixed at 4 and the result goes to
		// M3UIArena. SetMOREBTN_ARENA swaps this handler in.
		ForbesData.onAckGetLadRst = M3UIArena.BeSetLadUpdate_now;
		ForbesData.ReqGetLad(4, startIndex, 20);
	}

	void M3UI_onPlayerDataGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		STLadSCard card = M3CC_LADS_LIST.GetLad(AutoLadID);
		if (null == card)
			return;
		ChatData.onAckGetChaChatRst = M3AF_onAckGetChaChatRst;
		// The popup opens only when the chat-data reply arrives, through M3AF_onAckGetChaChatRst.
		ChatData.ReqGetChaInChat( card.szName2);
	}
	
	void M3AF_onAckGetChaChatRst()
	{
		M3SIDChat comp	= M3UI2DParent.GetOrCreateFrame<M3SIDChat>();
		if (comp == null)
			return;
		M3GameTe.TouchProtect(true);
		comp.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		comp.AddOnFinished(comp.M3UI_DOUpdateScaler, true);
		comp.AddOnFinished(comp.M3UI_DOUpdateFader, true);
		comp.Build(2);
		// The popup depth is derived from the M3UIForbes frame and DEPTH_TOP3 before Popup is
		// called.
		float gunf			= M3UI2DParent.GetNearDEPTH<M3UIForbes>(M3UI2DParent.DEPTH_TOP3);
		comp.Popup(gunf);
	}
}
