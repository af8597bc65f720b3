/*
 * Battle-result panel that shows a win or lose title, up to five reward slots and an optional
 * points line. Awake loads an icon atlas and the RewardAni prefab, creates TbBoonNum slots stacked
 * 32 units apart under TabLoots, and hooks the confirm button. Build reads the static result and
 * loot string from CombatSCard and fills the slots through RewardAni.PropIconGiftInit. It then
 * clears the loot fields, so a second Build shows no loot. The two static GUIDE_ methods let guide
 * code press the confirm button or read its position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//战斗结算面板
public class M3FightOver : M3UI2DFrame
{
    public const int TbBoonNum = 5;

    public GameObject TabLoots;

    private IconAtlasList STabAtlas;

    public UISprite biaoTi; //标题

    public UILabel biaoTiTrophy; //增援标题文字

    private UILabel okayButtonLabel; //确定label

    public GameObject okayButton; //确定

    public GameObject fightLootGE;

    public UILabel hordePointLabel;

    public GameObject FightGE;

    private int mGovappCheck;

    /// <summary>
    /// Indexed by each slot's kItemID, which InitBoonIcon sets to the loop index, so slot i is
    /// STab[i].
    /// </summary>
    private RewardAni[] STab = new RewardAni[TbBoonNum];

    private TabScaler SScaler = new TabScaler();

    //Win label...resource art...
    private static string[] FightWinOrLose = new string[]
    {
        "lose_01",
        "win_01"
    };

    private static string[] GovappWinOrLose = new string[]
    {
        "lose_01_zh",
        "win_01_zh"
    };

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // The atlas has to exist before InitBoonIcon runs, because each slot binds it.
        InitSTabAtlas();
        InitBoonIcon();
        SScaler.InitTk2dSprite(FightGE);
        InitTabBiaoTi();
        mGovappCheck = xd_gameware.GetGovAppCheck();
        UIEventListener.Get(okayButton).onClick = this.M3UI_onCloseGUI;
    }

    private void InitTabBiaoTi()
    {
        okayButtonLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label"); //确定按钮的label
        okayButtonLabel.text = mb.GetLangByTag("confirm");
        biaoTiTrophy.text = mb.GetLangByTag("fight_award");
        M3CC_LABEL.SetTeLabelScale(hordePointLabel, M3CC_LABEL.FONT_DESC_001);
    }

    private void InitSTabAtlas()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/GrabIconAtlas");
        if (prefab == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(TabLoots, prefab);
        STabAtlas = go.GetComponent<IconAtlasList>();
    }

    private void InitBoonIcon()
    {
        GameObject cTB = M3CC_LABEL.LoadUI("preload/RewardAni");
        if (cTB == null)
        {
            return;
        }
        // Slot i sits at y = -32·i, so slot 0 is at 0 and slot 4 is at -128.
        float sGapAddon = -32f;
        for (int i = 0; i < TbBoonNum; i++)
        {
            GameObject boonBadge = NGUITools.AddChild(TabLoots, cTB);
            boonBadge.name = "Got-" + GCBetter.X_IntToString(i);
            var trans = boonBadge.transform;
            trans.localPosition = new Vector3(0f, i * sGapAddon, 0f);
            RewardAni szB = GCBetter.X_GetComponent<RewardAni>(boonBadge);
            szB.kItemID = i;
            szB.BindAtlas(STabAtlas);
            szB.Init();
            STab[szB.kItemID] = szB;
        }
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        // FrameOnDismissed runs right away, while DismissPanel waits for the scale-out to finish.
        FrameOnDismissed();
    }

    /// <summary>
    /// 新手指引——直接点击 kAPI_END按钮,作为指引的放行密匙
    /// </summary>
    public static void GUIDE_GotoOkayButton()
    {
        // Returns silently when the panel isn't open. Otherwise it passes the real button, so the
        // handler runs just as it would for a tap.
        M3FightOver fo = M3UI2DParent.Find<M3FightOver>();
        if (fo == null) return;
        fo.M3UI_onCloseGUI(fo.okayButton);
    }

    public void Build()
    {
        if (mGovappCheck == 1)
        {
            string kB = GovappWinOrLose[(int) CombatSCard.byCombatRst];
            biaoTi.spriteName = kB;
            biaoTi.MakePixelPerfect();
        }
        else
        {
            biaoTi.spriteName = FightWinOrLose[(int) CombatSCard.byCombatRst];
            biaoTi.MakePixelPerfect();
        }
        if (CombatSCard.byLootSize > 0)
        {
            M3CC_LABEL.SetButtonIcon(fightLootGE, true);
            ToSetLootDesc(CombatSCard.szLootsStr);
            // The loot is reset after it is displayed, so a later Build starts with nothing.
            CombatSCard.byLootSize = 0;
            CombatSCard.szLootsStr = String.Empty;
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(fightLootGE, false);
            M3CC_LABEL.SetTeLabelInst(hordePointLabel, false);
        }
    }

    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    //解析战斗奖励
    private void ToSetLootDesc(string szLoot)
    {
        // Each entry is parsed into ints, and entries with fewer than three values are skipped.
        // Type 1 adds the third value and then the second to kEquipLoot. Other types below 15
        // store the second value in iForceGive at that type, with later entries overwriting
        // earlier ones. Example: [1,3,1001] adds 1001 and 3, and [11,250,0] sets iForceGive[11] =
        // 250.
        string[] aSpiltLoot = xd_gameware.load_string_dot(szLoot);
        List<int> kEquipLoot = new List<int>();
        int[] iForceGive = new int[15];
        for (int i = 0, s = aSpiltLoot.Length; i < s; i++)
        {
            int[] sSplit = xd_gameware.load_int(aSpiltLoot[i]);
            if (sSplit.Length < 3)
            {
                continue;
            }
            int cSplit = sSplit[0];
            if (cSplit == 1) //道具
            {
                kEquipLoot.Add(sSplit[2]);
                kEquipLoot.Add(sSplit[1]);
            }
            else if (cSplit < 15)
            {
                iForceGive[cSplit] = sSplit[1];
            }
        }
        int[] fkEquipLoot = kEquipLoot.ToArray();
        RewardAni.PropIconGiftInit(TbBoonNum, ref STab, ref fkEquipLoot, ref iForceGive, 2);
        // Type 11 holds the points. When it is zero or absent, the label stays hidden.
        int hPoint = iForceGive[11];
        //联盟副本世界的积分
        if (hPoint > 0)
        {
            string money_tip = mb.GetLangByTag("alliance_challenge_exp");
            hordePointLabel.text = string.Format(money_tip, hPoint);
        }
        M3CC_LABEL.SetTeLabelInst(hordePointLabel, hPoint > 0);
    }

    //新手指引——获取"退出按钮"的偏移单位
    public static int[] GUIDE_GotoFightOverBtn(int xRel, int yRel)
    {
        M3FightOver fo = M3UI2DParent.Find<M3FightOver>();
        // Returns an empty array when the panel isn't open, so callers must check Length before
        // reading the two values.
        if (fo == null) return new int[]{};
        Vector3 v = GuideData.LocalInParents(fo.okayButton);
        int[] vf = new int[2];
        // Example: a button at (10.2, -40.7) with offsets (5, 5) gives ceilings of 11 and -40, so
        // the result is [16, -35].
        vf[0] = xRel + Mathf.CeilToInt(v.x);
        vf[1] = Mathf.CeilToInt(v.y) + yRel;
        return vf;
    }
}
