/*
 * Shows the info popup for a capital tile. It displays a title, the alliance name and signet, a
 * name taken from M3CC_COMBAT, the tile coordinates and, for tiles of type 3, a protection line
 * that depends on the capital status. Awake sets up the signet with its atlas, finds the labels,
 * prepares the scaler and the mask fader, and wires the close and help buttons. An opener then
 * calls BuildCaptial and runs M3UI_DOUpdateFader and M3UI_DOUpdateScaler to show the popup.
 * Closing scales and fades it out, with touch blocked until the panel is dismissed.
 */
using UnityEngine;

public class M3SIDAirport : M3UI2DFrame
{
    public GameObject closeButton;
    public GameObject helpButton;
    public GameObject BaseTop;
    public GameObject AlliesGo;
    public GameObject IntroGo;
	public GameObject MaskGE;

    private IconAtlasList STabAtlas;
    private UILabel mBiaoTi;
    private UILabel mLanderName;
    private UILabel alliesLabel;   
    private UILabel allianceName;   
    private UILabel powerLabel;  
    private UILabel protectLabel;
    private UILabel helpBtnLabel;

    private HordeSignet mSignet;
    private TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // Runs first so that the signet has its atlas and is initialised before any BuildCaptial
        // call sets it.
        InitTabSignet();
        InitTabBiaoTi();
        SScaler.Init(IntroGo);
		SFader_s.Init(MaskGE);
        InitGUIButton();
    }

    void InitTabBiaoTi()
    {
        mBiaoTi = M3CC_LABEL.FindCall_labelX(BaseTop, "BiaoTi");
        M3CC_LABEL.SetTeLabelScale(mBiaoTi, M3CC_LABEL.FONT_HEAD_002);
        mBiaoTi.text = mb.GetLangByTag("city_info_targetInfo");
        alliesLabel = M3CC_LABEL.FindCall_labelX(AlliesGo, "allianceLabel");
        alliesLabel.text = mb.GetLangByTag("player_message_info_alliance");
        M3CC_LABEL.SetTeLabelScale(alliesLabel, M3CC_LABEL.FONT_DESC_002);
        allianceName = M3CC_LABEL.FindCall_labelX(AlliesGo, "alliesName");
        M3CC_LABEL.SetTeLabelScale(allianceName, M3CC_LABEL.FONT_DESC_002);
        powerLabel = M3CC_LABEL.FindCall_labelX(BaseTop, "powerLabel");
        M3CC_LABEL.SetTeLabelScale(powerLabel, M3CC_LABEL.FONT_DESC_002);
        protectLabel = M3CC_LABEL.FindCall_labelX(BaseTop, "protectedLabel");
        M3CC_LABEL.SetTeLabelScale(protectLabel, M3CC_LABEL.FONT_DESC_002);
        mLanderName = M3CC_LABEL.FindCall_labelX(BaseTop, "LanderName");
        M3CC_LABEL.SetTeLabelScale(mLanderName, M3CC_LABEL.FONT_DESC_002);
        helpBtnLabel = M3CC_LABEL.FindCall_labelX(helpButton, "Label");
        helpBtnLabel.text = mb.GetLangByTag("help");
        M3CC_LABEL.SetTeLabelScale(helpBtnLabel, M3CC_LABEL.FONT_BUTTON);
    }
    void InitTabSignet()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
        if (prefab == null) {
            return;
        }
        GameObject clone = NGUITools.AddChild(gameObject, prefab);
        clone.name = "IconAtlasList";
        STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(clone);
        // The HordeSignet is looked up on this frame itself, not on the atlas clone, and it is
        // initialised only if found.
        mSignet = GCBetter.X_GetComponent<HordeSignet>(this);
        if (mSignet != null) {
            mSignet.SetSAtlas(STabAtlas);
            mSignet.Init();
        }
    }
    void InitGUIButton()
    {
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseFrameGUI;
        UIEventListener.Get(helpButton).onClick = M3UI_onHelpHandler;
    }
    private void M3UI_onCloseFrameGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    void M3UI_onHelpHandler(GameObject go)
    {
        M3UIManual frame = M3UI2DParent.GetOrCreateFrame<M3UIManual>();
        if (frame == null) {
            return;
        }
        M3GameTe.TouchProtect(true);
        // Touch stays blocked until the manual's first slide callback runs; the second callback
        // opens the kings war description.
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(frame.M3UI_GotoKingsWarDes, true);
        float depthOut = M3UI2DParent.GetNearDEPTH<M3SIDAirport>(M3UI2DParent.DEPTH_TOP3);
        frame.ToSlide(depthOut);
    }

    /// <summary>
    /// PosX and PosY are not used; the coordinates shown come from entry.
    /// </summary>
    public void BuildCaptial(int PosX, int PosY, TiledName entry)
    {
        BaseToHordeName(entry);
    }
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo (SScaler);
	}
	void BaseToHordeName(TiledName entry)
    {   
        string signetName = entry.szHordeName;
        // An alliance with no name gets placeholder text and a hidden signet. Otherwise the signet
        // is drawn from the entry's nick, colour, shape and pattern.
        if (string.IsNullOrEmpty(entry.szHordeName))
        {
            signetName = mb.GetLangByTag("alliance_info_content");
            M3CC_LABEL.SetSignetIcon(mSignet, false);
        }
        else
        {
            M3CC_LABEL.SetSignetIcon(mSignet, true);
            HordeSignetShortcut.SetSignetX(mSignet, entry.szHordeNick, entry.byIconColor, entry.byIconShape, entry.byIconPat);
        }
        allianceName.text = signetName;
        mLanderName.text = M3CC_COMBAT.szName;
        string lbpos = mb.GetLangByTag("city_info_coordinate");
        string coordStyle = mb.GetLangByTag("city_info_coordinate_style");
        // powerLabel shows the coordinate label followed by entry.PosX and entry.PosY, formatted
        // through the coordinate style pattern.
        powerLabel.text = lbpos + string.Format(coordStyle, entry.PosX, entry.PosY);
        // Only type 3 tiles update protectLabel. It is passed whether getCapitalStatus returned 3
        // and gets the protected text only in that case. For other types it keeps whatever the
        // previous call set.
        if (entry.byType == 3)
        {
            int zi = TiledConst.getCapitalStatus();
            bool desZi = (zi == 3);
            M3CC_LABEL.SetTeLabelInst(protectLabel, desZi);
            if (desZi)
            {
                protectLabel.text = mb.GetLangByTag("city_info_protected_state");
			}
		}
	}

}
