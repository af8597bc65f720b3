/*
 * Runs the panel where the player picks one of three gifts and enters a name. Awake builds the
 * shared board, the title, the input and the three gift rows, caching each row's widgets and
 * wiring its info button. ToBuild and the static StatsUpdateKingsGift1..3 methods fill the rows
 * from the static KingsGiftSCard counters and mb.gift_map, hiding any row whose gift id is absent.
 * They enable input only when the capital status is not 1 and the player's office field is 1. The
 * okay button validates the name, takes the first checked gift and sends
 * KingsData.ReqSetKingsGift.
 */
using UnityEngine;

public class M3KingsGift : M3UI2DFrame
{
    #region Inspector

    public GameObject gift1;
    public GameObject gift2;
    public GameObject gift3;

    public GameObject kInputor;
    private UIInput mInputor;

    private UILabel promptLabel;

    public GameObject okayButton;
    private UILabel okayBtnLabel;

    #endregion

    #region Cached Var

    private UILabel gift1Name;
    private UILabel gift2Name;
    private UILabel gift3Name;

    private UILabel gift1Num;
    private UILabel gift2Num;
    private UILabel gift3Num;

    private UISprite gift1Icon;
    private UISprite gift2Icon;
    private UISprite gift3Icon;

    private UICheckbox gift1Check;
    private UICheckbox gift2Check;
    private UICheckbox gift3Check;

    /// <summary>
    /// Info button objects in row order. The click handler finds a row by its position here, so
    /// indexes 0 to 2 must match gifts 1 to 3.
    /// </summary>
    private GameObject[] mInfoGo = new GameObject[3];

    #endregion

    #region Private Var
    /// <summary>
    /// Board instance loaded in InitTabBoard; it stays null if the prefab fails to load, and
    /// InitTabBiaoTi then returns early without wiring the okay button or the input.
    /// </summary>
    M3UIBoard boardUI;
    #endregion

    #region Main Body

    void Awake()
    {
        Init();
    }

    void Init()
    {
        InitTabBoard();
        // Must follow InitTabBoard, since it reads boardUI.
        InitTabBiaoTi();

        InitTabGiftList();

        #region Slide 和氏璧

        SFader_s.Init(gameObject);

        #endregion
    }

    private void InitTabBoard()
    {
        GameObject kPrefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (kPrefab == null) return;

        GameObject kInst = NGUITools.AddChild(gameObject, kPrefab);
        boardUI = kInst.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onSFadeCloseGUI;
        
    }
    /// <summary>
    /// Turns touch protection on before the fade starts, so no input reaches the panel while it
    /// closes; the fader's finish callbacks release touch and dismiss the panel.
    /// </summary>
    void M3UI_onSFadeCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();

        M3GameTe.TouchProtect(true);
        SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SFader_s.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    #region [btnBottom/Body]

    private void InitTabBiaoTi()
    {
        if (boardUI==null)
        {
            return;
        }
        boardUI.biaoTi.text = mb.GetLangByTag("kings_gift_title");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        
        okayBtnLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
        M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);
        okayBtnLabel.text = mb.GetLangByTag("confirm");


        mInputor = kInputor.GetComponent<UIInput>();

        promptLabel = M3CC_LABEL.FindCall_labelX(kInputor, "prompt");
        promptLabel.text = mb.GetLangByTag("kings_gift_post_tip_1");
        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_DESC_001);
        M3CC_LABEL.SetTeLabelScale(mInputor.label, M3CC_LABEL.FONT_DESC_002);
        UIEventListener.Get(okayButton).onClick = M3UI_onOkayButtonHandler;

    }

    private void InitTabGiftList()
    {
        gift1Name = M3CC_LABEL.FindCall_labelX(gift1, "StickLeft/namedLabel");
        M3CC_LABEL.SetTeLabelScale(gift1Name, M3CC_LABEL.FONT_HEAD_005);
        gift1Num = M3CC_LABEL.FindCall_labelX(gift1, "StickLeft/numLabel");
        M3CC_LABEL.SetTeLabelScale(gift1Num, M3CC_LABEL.FONT_COUNT_002);
        gift1Icon = M3CC_LABEL.FindCall_imgX(gift1, "StickLeft/SIcon");
        gift1Check = gift1.GetComponent<UICheckbox>();
        mInfoGo[0] = M3CC_LABEL.FindCall_objX(gift1, "infoButton");
        UIEventListener.Get(mInfoGo[0]).onClick = M3UI_onInfoBtnHandler;


        gift2Name = M3CC_LABEL.FindCall_labelX(gift2, "StickLeft/namedLabel");
        M3CC_LABEL.SetTeLabelScale(gift2Name, M3CC_LABEL.FONT_HEAD_005);
        gift2Num = M3CC_LABEL.FindCall_labelX(gift2, "StickLeft/numLabel");
        M3CC_LABEL.SetTeLabelScale(gift2Num, M3CC_LABEL.FONT_COUNT_002);
        gift2Icon = M3CC_LABEL.FindCall_imgX(gift2, "StickLeft/SIcon");
        gift2Check = gift2.GetComponent<UICheckbox>();
        mInfoGo[1] = M3CC_LABEL.FindCall_objX(gift2, "infoButton");
        UIEventListener.Get(mInfoGo[1]).onClick = M3UI_onInfoBtnHandler;

        gift3Name = M3CC_LABEL.FindCall_labelX(gift3, "StickLeft/namedLabel");
        M3CC_LABEL.SetTeLabelScale(gift3Name, M3CC_LABEL.FONT_HEAD_005);
        gift3Num = M3CC_LABEL.FindCall_labelX(gift3, "StickLeft/numLabel");
        M3CC_LABEL.SetTeLabelScale(gift3Num, M3CC_LABEL.FONT_COUNT_002);
        gift3Icon = M3CC_LABEL.FindCall_imgX(gift3, "StickLeft/SIcon");
        gift3Check = gift3.GetComponent<UICheckbox>();
        mInfoGo[2] = M3CC_LABEL.FindCall_objX(gift3, "infoButton");
        UIEventListener.Get(mInfoGo[2]).onClick = M3UI_onInfoBtnHandler;

    }
    #endregion
    #endregion

    #region Event Handler

    private void M3UI_onInfoBtnHandler(GameObject go)
    {
        // Maps the clicked object to its row; a sender that is not in mInfoGo is ignored.
        int nSeat = System.Array.IndexOf(mInfoGo, go);
        if (nSeat == -1)
        {
            return;
        }
        int[] nGiftTable = new int[]
        {
            KingsGiftSCard.nGiftId1,
            KingsGiftSCard.nGiftId2,
            KingsGiftSCard.nGiftId3
        };

        float DEPTH = M3UI2DParent.GetNearDEPTH<M3KingsGift>(M3UI2DParent.DEPTH_TOP3);

        int byIcon = GetPropIcon(nGiftTable[nSeat]);
        M3IAPGiftIntro.M3UI_D3X_Intro(byIcon, DEPTH);
    }

    private void M3UI_onOkayButtonHandler(GameObject go)
    {
        string post = mInputor.text;
        // The input's own validation runs first and shows a message on failure; CheckCommonName
        // then applies the name rules, and a false result stops here without sending anything.
        if (!mInputor.isValidateText())
        {
            string szErr = mb.GetLangByTag("name is not valid");
            M3CC_LABEL.SimpConfirmOkOnly(szErr);
            return;
        }

        if (!M3UIPrefs.CheckCommonName(post, M3UIPrefs.k_checkname_charname))
        {
            return;
        }

        #region Select & Submit

        // Boxes are tested in the order 1, 2, 3, and the first checked one wins. With none checked
        // the id stays 0, and the request is sent only if gift_map has key 0.
        int nGiftSelected = 0;

        if (gift1Check.value)
        {
            nGiftSelected = KingsGiftSCard.nGiftId1;
        }
        else if (gift2Check.value)
        {
            nGiftSelected = KingsGiftSCard.nGiftId2;
        }
        else if (gift3Check.value)
        {
            nGiftSelected = KingsGiftSCard.nGiftId3;
        }

        if (!mb.gift_map.ContainsKey(nGiftSelected))
        {
            return;
        }

        KingsData.ReqSetKingsGift(post, nGiftSelected);
        #endregion
    }
    #endregion

    #region Action By Outside

    /// <summary>
    /// Closes the open panel from outside by running the same path as the close button.
    /// </summary>
    public static void ForceStatsDismiss()
    {
        M3KingsGift inst = M3UI2DParent.Find<M3KingsGift>();
        if (inst == null) return;

        inst.M3UI_onSFadeCloseGUI(inst.boardUI.closeButton);
    }

    /// <summary>
    /// Refreshes only row 1 after its counts change; it does nothing when the panel is not open or
    /// sits behind another frame.
    /// </summary>
    public static void StatsUpdateKingsGift1()
    {
        M3KingsGift inst = M3UI2DParent.Find<M3KingsGift>();
        if (inst == null || inst.DepthInBackground) return;

        bool bHas = mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId1);
        M3CC_LABEL.SetButtonIcon(inst.gift1, bHas);
        if (!bHas) return;
        ToBuild_gift(inst.gift1Name, inst.gift1Num, inst.gift1Icon,
            KingsGiftSCard.nGiftId1, KingsGiftSCard.nCur1, KingsGiftSCard.nMax1);
    }

    public static void StatsUpdateKingsGift2()
    {
        M3KingsGift inst = M3UI2DParent.Find<M3KingsGift>();
        if (inst == null || inst.DepthInBackground) return;

        bool bHas = mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId2);
        M3CC_LABEL.SetButtonIcon(inst.gift2, bHas);
        if (!bHas) return;
        ToBuild_gift(inst.gift2Name, inst.gift2Num, inst.gift2Icon,
            KingsGiftSCard.nGiftId2, KingsGiftSCard.nCur2, KingsGiftSCard.nMax2);
    }

    public static void StatsUpdateKingsGift3()
    {
        M3KingsGift inst = M3UI2DParent.Find<M3KingsGift>();
        if (inst == null || inst.DepthInBackground) return;

        bool bHas = mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId3);
        M3CC_LABEL.SetButtonIcon(inst.gift3, bHas);
        if (!bHas) return;
        ToBuild_gift(inst.gift3Name, inst.gift3Num, inst.gift3Icon,
            KingsGiftSCard.nGiftId3, KingsGiftSCard.nCur3, KingsGiftSCard.nMax3);
    }
    #endregion

    public void ToBuild()
    {
        if (mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId1))
        {
            M3CC_LABEL.SetButtonIcon(gift1, true);
            ToBuild_gift(gift1Name, gift1Num, gift1Icon, 
                KingsGiftSCard.nGiftId1, KingsGiftSCard.nCur1, KingsGiftSCard.nMax1);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(gift1, false);
        }

        if (mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId2))
        {
            M3CC_LABEL.SetButtonIcon(gift2, true);
            ToBuild_gift(gift2Name, gift2Num, gift2Icon,
                KingsGiftSCard.nGiftId2, KingsGiftSCard.nCur2, KingsGiftSCard.nMax2);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(gift2, false);
        }

        if (mb.gift_map.ContainsKey(KingsGiftSCard.nGiftId3))
        {
            M3CC_LABEL.SetButtonIcon(gift3, true);
            ToBuild_gift(gift3Name, gift3Num, gift3Icon,
                KingsGiftSCard.nGiftId3, KingsGiftSCard.nCur3, KingsGiftSCard.nMax3);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(gift3, false);
        }
        #region CaseStatsInAdvance

        int byCapStats = TiledConst.getCapitalStatus();
        // Capital status 1 hides the okay button and the input for everyone, leaves gift 1
        // unchecked by default and turns off the rows' colliders. Otherwise only a player whose
        // office field is 1 gets these controls.
        if (byCapStats == 1)
        {
            M3CC_LABEL.SetButtonIcon(okayButton, false);
            M3CC_LABEL.SetButtonIcon(kInputor, false);
            gift1Check.startsChecked = false;

            M3CC_LABEL.SetTeColInst(gift1, false);
            M3CC_LABEL.SetTeColInst(gift2, false);
            M3CC_LABEL.SetTeColInst(gift3, false);
        }
        else
        {
            bool bHost = (ChaID.sData.byOffice113 == 1);
            M3CC_LABEL.SetButtonIcon(okayButton, bHost);
            M3CC_LABEL.SetButtonIcon(kInputor, bHost);
            gift1Check.startsChecked = bHost;

            M3CC_LABEL.SetTeColInst(gift1, bHost);
            M3CC_LABEL.SetTeColInst(gift2, bHost);
            M3CC_LABEL.SetTeColInst(gift3, bHost);
        }
        #endregion
    }

    #region Util Functions modular

    /// <summary>
    /// Count colors: index 0 (green) while cur is below nMax, and index 1 (red) once cur reaches or
    /// passes nMax.
    /// </summary>
    private static string[] sColorHex = new string[] {"00FF00", "FF0000"};
    /// <summary>
    /// Callers check that SID is in gift_map first, because the dictionary indexer below throws for
    /// a missing key.
    /// </summary>
    private static void ToBuild_gift(UILabel nameLabel, UILabel numLabel, UISprite SIcon,
        int SID, int cur, int nMax)
    {
        mb_gift info = mb.gift_map[SID];

        nameLabel.text = string.Empty;

        // Example: cur 2 and nMax 5 give "[00FF00]2/5[-]", which is inserted into the localized
        // tip; cur 5 switches to the red color.
        int nColor = (cur < nMax) ? 0 : 1;
        string kTp = mb.GetLangByTag("kings_gift_send_tip_3");
        string kSt = string.Format("[{0}]{1}/{2}[-]", sColorHex[nColor], cur, nMax);
        numLabel.text = string.Format(kTp, kSt);

        int byIcon = GetPropIcon(SID);

        // The name stays empty and the icon stays hidden when the icon id has no item entry.
        if (mb.item_app_map.ContainsKey(byIcon))
        {
            M3CC_LABEL.SetTeIconInst(SIcon, true);
            mb_item_app item = mb.item_app_map[byIcon];
            SIcon.spriteName = item.szIconAddr;
            string itemName = mb.GetLangByTag(item.szName);
            nameLabel.text = string.Format("[77D966]{0}[-]", itemName);
        }
        else
        {
            M3CC_LABEL.SetTeIconInst(SIcon, false);
        }
    }

    /// <summary>
    /// Turns a null or empty field into "0", so the int.Parse call below gets a number for a blank
    /// third field.
    /// </summary>
    private static string cast_0(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return "0";
        }
        return s;
    }

    /// <summary>
    /// Reads the first comma-separated entry of the gift's szGift, splits it on '*' and parses the
    /// third field. For "a*b*7,c*d*9" the result is 7. A missing gift, fewer than three fields or
    /// an empty third field give 0, while non-numeric text makes int.Parse throw.
    /// </summary>
    public static int GetPropIcon(int byGiftId)
    {
        int byRst = 0;
        if (mb.gift_map.ContainsKey(byGiftId))
        {
            mb_gift info = mb.gift_map[byGiftId];
            string[] szTable = info.szGift.Split(',');
            if (szTable.Length > 0)
            {
                string[] szComponent = szTable[0].Split('*');
                if (szComponent.Length > 2)
                {
                    byRst = int.Parse(cast_0(szComponent[2]));
                }
            }
        }
        return byRst;
    }

    #endregion
}
