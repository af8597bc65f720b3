/*
 * Displays one row of a scrollable list of past kingdom rulers, filled from the log entry that
 * KingsData returns for the row's gid. Setting gid or calling ResetItem only raises hasChanged.
 * The next LateUpdate hides every widget, looks up the entry and rebuilds the row, so a missing
 * entry leaves the row blank. BindAtlas must come before Init, because Init hands the atlas to the
 * signet. The last row may show a button that asks KingsData for the next page of ten entries.
 */
using UnityEngine;

public class KingsLogItem : ScrollSurface
{
    #region Inspector

    public GameObject StickLeft;
    public GameObject StickRight;

    #endregion

    #region Tpl-2 Main Building Block

    private UISprite kingsIcon;
    private UILabel kingsNameLabel;
    private UILabel kingsIdxLabel;
    private UILabel dateLabel;

    private IconAtlasList mAtlas;

    public GameObject BoxColInst;
    private GameObject moreBtn;
    private UILabel moreBtnLabel;
    public GameObject moreBtnTop;

    #region Generic

    private int mAutoItemID;

    /// <summary>
    /// Dirty flag that LateUpdate clears, so several gid changes in one frame cause a single
    /// rebuild.
    /// </summary>
    private bool hasChanged;

    private HordeSignet mSignet;

    #endregion
    #endregion

    /// <summary>
    /// Formats used for the index label only when the language is English and the entry id is below
    /// 3; the array is indexed directly by that id.
    /// </summary>
    private static string[] sIdxAppoint = new string[] { "the {0}st president", "the {0}st president", "the {0}nd president" };

    #region Ordinary Interface

    public override int gid
    {
        get { return mAutoItemID; }
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

    #endregion

    public void Init()
    {
        kingsNameLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "man");
        M3CC_LABEL.SetTeLabelScale(kingsNameLabel, M3CC_LABEL.FONT_HEAD_003);
        kingsIdxLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "logIdx");
        M3CC_LABEL.SetTeLabelScale(kingsIdxLabel, M3CC_LABEL.FONT_HEAD_004);
        kingsIcon = M3CC_LABEL.FindCall_imgX(StickLeft, "Scale/chaIcon");

        dateLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "online");
        M3CC_LABEL.SetTeLabelScale(dateLabel, M3CC_LABEL.FONT_COUNT_004);

        UIEventListener.Get(BoxColInst).onClick = M3UI_onKingLogHandler;

        #region [btnBottom/Bottom]

        moreBtn = M3CC_LABEL.FindCall_objX(moreBtnTop, "bg");
        M3CC_LABEL.SetTeColDepth(moreBtn, -9.75f);
        UIEventListener.Get(moreBtn).onClick = M3UI_onMoreBtnHandler;

        moreBtnLabel = M3CC_LABEL.FindCall_labelX(moreBtnTop, "Label");
        moreBtnLabel.text = mb.GetLangByTag("showMore");

        M3CC_LABEL.SetButtonIcon(moreBtnTop, false);

        InitTabSignet();

        #endregion

    }

    private void InitTabSignet()
    {
        GameObject Signet = M3CC_LABEL.FindCall_objX(StickRight, "SignetIcon50");
        mSignet = Signet.GetComponent<HordeSignet>();
        mSignet.SetSAtlas(mAtlas);
        mSignet.Init();
    }

    /// <summary>
    /// Hides every data widget, so a row whose entry cannot be found shows nothing left over from
    /// its previous gid.
    /// </summary>
    private void ForceNoMatch()
    {
        M3CC_LABEL.SetTeLabelInst(dateLabel, false);

        M3CC_LABEL.SetTeIconInst(kingsIcon, false);

        M3CC_LABEL.SetTeLabelInst(kingsNameLabel, false);

        M3CC_LABEL.SetTeLabelInst(kingsIdxLabel, false);

        M3CC_LABEL.SetButtonIcon(mSignet.signet, false);
    }
    
    public void BindAtlas(IconAtlasList s)
    {
        mAtlas = s;
    }

    private void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;

            ForceNoMatch();

            KingsLogSCard card = KingsData.GetKingsLog(mAutoItemID);
            if (card == null) return;

            ToBuild(card);
            ToBuild_moreBtn(card);
        }
    }

    private void ToBuild(KingsLogSCard newCard)
    {
        M3CC_LABEL.SetTeIconInst(kingsIcon, true);
        M3CC_PHOTO.SetPhotoSprite(kingsIcon, mAtlas, newCard.byIcon11);

        M3CC_LABEL.SetTeLabelInst(kingsNameLabel, true);
        kingsNameLabel.text = newCard.szKingName10;

        M3CC_LABEL.SetTeLabelInst(dateLabel, true);
        string szYMD = xd_gameware.YMD_TimeIntToStr(newCard.nKingTime12);
        string szTip = mb.GetLangByTag("kings_appoint_tip_2");
        dateLabel.text = string.Format(szTip, szYMD);

        if(M3LangId.enLangState() && newCard.nID1<3)
        {
            szTip = sIdxAppoint[newCard.nID1];
        }
        else
        {
            szTip = mb.GetLangByTag("kings_log_tip_1");
        }
        kingsIdxLabel.text = string.Format(szTip, newCard.nID1);
        M3CC_LABEL.SetTeLabelInst(kingsIdxLabel, true);

        // bExist is true when the nickname is empty, so the signet is shown only for an entry with
        // a nickname; SetSignetX is still called in both cases.
        bool bExist = string.IsNullOrEmpty(newCard.szHordeNick5);
        M3CC_LABEL.SetSignetIcon(mSignet, !bExist);
        HordeSignetShortcut.SetSignetX(mSignet,
            newCard.szHordeNick5,
            newCard.byIconColor6,
            newCard.byIconShape7,
            newCard.byIconPat8);
    }

    /// <summary>
    /// Rebuilds at once instead of waiting for LateUpdate; M3KingsLog calls it for every row when
    /// the list size has not changed.
    /// </summary>
    public void ToBuild_pub()
    {
        KingsLogSCard card = KingsData.GetKingsLog(mAutoItemID);
        if (card == null) return;

        ToBuild(card);
        ToBuild_moreBtn(card);
    }

    private void ToBuild_moreBtn(KingsLogSCard newMail)
    {
        int nSize = KingsData.IDs_kings_log.Count;
        bool bReachTail = KingsData.KingsLogIsReachTail(mAutoItemID);

        // The button appears only on the last row, and only while KingsData reports that the log
        // has more to fetch; with 10 entries, only gid 9 can show it.
        bool bTopBottom = ( (mAutoItemID == nSize-1) && bReachTail == false );
        M3CC_LABEL.SetButtonIcon(moreBtnTop, bTopBottom);
    }


    #region Event Handler

    private void M3UI_onKingLogHandler(GameObject go)
    {
    }

    private void M3UI_onMoreBtnHandler(GameObject go)
    {
        KingsLogSCard card = KingsData.GetKingsLog(mAutoItemID);
        if (card == null) return;

        int nSize = KingsData.IDs_kings_log.Count;
        // Page index for a page size of ten: with 20 entries loaded, page 2 is requested. The
        // result callback refreshes the open M3KingsLog frame.
        int nFirstPage = nSize / 10;
        KingsData.SetOnGetKingsLogRst(M3KingsLog.StatsUpdateKingsLog);
        KingsData.ReqGetKingLog(10, nFirstPage);
    }

    #endregion
}
