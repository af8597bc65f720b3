/*
 * Drives one row of a troop list; its gid is the key FortressData.GetTroop resolves to a troop
 * card. Init caches the icon and name labels and wires the info and back buttons. Setting gid or
 * calling ResetItem marks the row dirty, and LateUpdate then hides the buttons, fetches the card
 * and lets ToBuild fill the name, icon and button states from the card and from the tile at its
 * position. The info button opens the scout view of the card's ships. The back button asks for
 * confirmation before sending a mining or build return request, depending on the tile.
 */
using UnityEngine;

public class HordeTroopItem : ScrollSurface
{
    ulong HordeTroopTEID;
    private int mAutoItemID;

	private bool hasChanged;
    public GameObject backButton;
    public GameObject infoButton;
    public GameObject TroopIntro;
    private UISprite troopIcon;
    private UILabel charNameLabel;
    private UILabel backBtnLabel;
    private int TeSavedStatus;

    /// <summary>
    /// Must run before the first redraw, since ToBuild writes to the icon and name fields found
    /// here. The button handlers are assigned, not added.
    /// </summary>
    public void Init()
    {
        troopIcon = M3CC_LABEL.FindCall_imgX(TroopIntro, "troopIcon");
        charNameLabel=M3CC_LABEL.FindCall_labelX(TroopIntro,"Label");
        M3CC_LABEL.SetTeLabelScale(charNameLabel, M3CC_LABEL.FONT_HEAD_004);

        backBtnLabel=M3CC_LABEL.FindCall_labelX(backButton,"Label");
        backBtnLabel.text=mb.GetLangByTag("coverFleetBack");
        M3CC_LABEL.SetTeLabelScale(backBtnLabel, M3CC_LABEL.FONT_BUTTON);

        UIEventListener.Get(infoButton).onClick=M3UI_onHordeTroopHandler;
        UIEventListener.Get(backButton).onClick=M3UI_onBackTroopHandler;
    }

    /// <summary>
    /// Opens the scout view for the troop's ships at a depth near the top layer. Nothing happens
    /// when the card is gone.
    /// </summary>
    void M3UI_onHordeTroopHandler(GameObject go)
    {
        TEHordeTroopSCard card = FortressData.GetTroop(mAutoItemID);
        if(null == card) return;

        float depth = M3UI2DParent.GetNearDEPTH<M3HordeTroop>(M3UI2DParent.DEPTH_TOP4);
        M3ScoutTroop.M3UI_ScoutTroop_Build(ref card.TEShip, depth);
    }

    /// <summary>
    /// Asks for confirmation before sending the troop back. The message depends on whether the tile
    /// at the troop's position has subtype 4. No dialog opens when the card, the tile or the frame
    /// is missing.
    /// </summary>
    void M3UI_onBackTroopHandler(GameObject go)
    {
        TEHordeTroopSCard card = FortressData.GetTroop(mAutoItemID);
        if(null == card) return;
        TiledName al = TiledStorgeCacheData.GetTiled(card.PosX, card.PosY);
        if (null == al) return;

        M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (null == frame)
            return;

        string tipMsg = mb.GetLangByTag("fleetCovering");
        if(4 == al.bySubtype4)
            tipMsg=mb.GetLangByTag("fleetStaying");

        frame.M3UC_SetChoice(1);

        // Touch input stays blocked while the dialog animates. The first finished callback lifts
        // the block, and the fade and scale updates follow.
        M3GameTe.TouchProtect(true);
        frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);

        frame.Build(tipMsg, M3UI_onBackTEHordeTroopHome);
        
        float curDepth = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
        frame.Popup(curDepth);
    }

    /// <summary>
    /// Runs when the dialog is confirmed. The card and tile are looked up again here, so a troop or
    /// tile that is gone by now sends nothing. Subtype 4 sends the mining return request and any
    /// other subtype the build return request, both with the troop's combat id.
    /// </summary>
    void M3UI_onBackTEHordeTroopHome()
    {
        TEHordeTroopSCard card = FortressData.GetTroop(mAutoItemID);
        if(null == card) return;
        TiledName al = TiledStorgeCacheData.GetTiled(card.PosX, card.PosY);
        if(null == al) return;

        if (4 == al.bySubtype4)
        {
            FortressData.ReqTEHordeMiningBackhome(card.qwCombatID3);
        }
        else
        {
            FortressData.ReqTEHordeBuildBackhome(card.qwCombatID3);
        }
    }

    override public int gid
    {
        get
        {
            return this.mAutoItemID;
        }
        set
        {
            mAutoItemID = value;

            hasChanged = true;
        }
    }

    override public void ResetItem()
    {
        hasChanged = true;
    }

    /// <summary>
    /// Redraws at once instead of waiting for LateUpdate. Only the info button is hidden first, so
    /// the back button keeps its state when the card is gone.
    /// </summary>
    public void ToBuild_1st()
    {
        M3CC_LABEL.SetButtonIcon(infoButton, false);
        TEHordeTroopSCard card = FortressData.GetTroop(mAutoItemID);
        if(null == card) return;

        HordeTroopTEID = card.qwCombatID3;

        ToBuild(card);
    }

    /// <summary>
    /// supportEncoding is turned on so the green color tag around the name is rendered rather than
    /// shown as text.
    /// </summary>
    void ToBuild(TEHordeTroopSCard newCard)
    {
	    bool bHordeLeader = HordeAnnounce.isHordeLeader(ChaID.szCharName);
	    bool isSelfCharName = ChaID.isSelf(newCard.szCharName);
        string camp_style = "[77D966]{0}[-]";
        charNameLabel.supportEncoding = true;
        charNameLabel.text = string.Format(camp_style, newCard.szCharName);

        // The icon comes from the first recognized ship id, with the sprite named format as the
        // fallback when none matches.
        int shipid_ = GetShipID_form(ref newCard.TEShip);
        if(mb.ship_app_map.ContainsKey(shipid_))
        {
            mb_ship_app app_ = mb.ship_app_map[shipid_];
            troopIcon.spriteName = app_.szIconAddr;
        }
        else
        {
            troopIcon.spriteName = "format";
        }
        int formDcount = newCard.TEShip.Length;
        // The info button is shown only when the troop has at least one ship.
        M3CC_LABEL.SetButtonIcon(infoButton, 0 < formDcount);

        TiledName tiled_ = TiledStorgeCacheData.GetTiled(newCard.PosX, newCard.PosY);
        if(null != tiled_)
        {
            // The back button is shown only on tiles of type 5. There it is enabled only when
            // HordeAnnounce.isHordeLeader holds for the current player or the card's name is the
            // player's own. Every other tile type and a missing tile hide it.
            if(3 == tiled_.byType) // 采集
            {
                M3CC_LABEL.SetButtonIcon(backButton, false);
	        }
	        else 
            if(5 == tiled_.byType) // 建设
	        {
                M3CC_LABEL.SetButtonIcon(backButton, true);
                M3CC_LABEL.SetImageButtonInst(backButton, bHordeLeader || isSelfCharName);
            }
            else // 状态不明确
            {
                M3CC_LABEL.SetButtonIcon(backButton, false);
            }
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(backButton, false);
        }
	    
    }
    /// <summary>
    /// Both buttons are hidden before the card lookup, so a row whose card is gone keeps no stale
    /// buttons. ToBuild shows them again as needed.
    /// </summary>
    void LateUpdate() 
    {
	    if(hasChanged)
	    {
	        hasChanged=false;
            M3CC_LABEL.SetButtonIcon(infoButton, false);
            M3CC_LABEL.SetButtonIcon (backButton, false);
            TEHordeTroopSCard card = FortressData.GetTroop(mAutoItemID);
            if(null == card) return;

            HordeTroopTEID = card.qwCombatID3;

            ToBuild(card);
	    }
    }

    /// <summary>
    /// Returns the first ship id, among at most the first six entries, that has an entry in
    /// mb.ship_app_map. It returns 0 when the list is empty or nothing matches. For ids 12 and 40
    /// with only 40 in the map, the result is 40.
    /// </summary>
    static int GetShipID_form(ref TECombatAShip[] formset)
    {
        if(formset.Length < 1)
            return 0;

        for (int i=0; i<6 && i<formset.Length; ++i)
        {
            int id_ = formset[i].wShipID1;
            if(mb.ship_app_map.ContainsKey(id_))
            {
                return id_;
            }
        }

        return 0;
    }
}
