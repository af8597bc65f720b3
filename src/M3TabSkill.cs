using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Skill tab: a scrolling list of two-skill rows plus reset and shop buttons and the medal count.
/// </summary>
public class M3TabSkill : MonoBehaviour
{
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll; //used for tab

    // root son
    public GameObject resetButton;
    public GameObject payButton;
    private UILabel resetBtnLabel;
    private UILabel shoppingLabel;
    private UILabel medalTipLabel;

    private TabFader SFader = new TabFader();

    //bg sticker
    private StretchedSticker SSticker;

    // 技能索引题 ,按照技能id
    public static Hashtable S_TabSkills_Map = new Hashtable();



    public void Init()
    {
        InitTabBiaoTi();

        // light bg, exe F = 0.7->0; (3+0.6)sec
        SFader.Init(this.gameObject);

        TeSV.Init(12); // 8+4, col
        TeRoll.Init();

        SSticker = base.GetComponent<StretchedSticker>();
        SSticker.SetOnStretched(this.M3UI_onRowSticker, true); // 单一回调


        InitTabItem();

        UIEventListener.Get(resetButton).onClick = M3UI_onResetButtonHandler;
        UIEventListener.Get(payButton).onClick = M3UI_onPayButtonHandler;
    }


    private void InitTabItem()
    {
        ScrollSurface[] TAB = TeRoll.GetTab();
        foreach (var TA in TAB)
        {
            // adjust TAB
            M3SkillRow SR = TA as M3SkillRow;
            // Assumes every scroll surface is an M3SkillRow; any other type makes SR null and this
            // throws.
            SR.Init(); // 2 only
        }
    }


    // 通知行来修改
    private void M3UI_onRowSticker()
    {
        // 得到宽比reszie, 600
        float totalWidth = SSticker.StretchedWidth; // h=640(640x960Ppi)

        ScrollSurface[] TAB = TeRoll.GetTab();
        foreach (var TA in TAB)
        {
            // adjust TAB
            M3SkillRow SR = TA as M3SkillRow;
            SR.SetOnSticker( totalWidth);
        }
    }

    void OnDestroy()
    {
        S_TabSkills_Map.Clear(); // clear
    }


    // at begin
    private void InitTabBiaoTi()
    {
        resetBtnLabel = M3CC_LABEL.FindCall_labelX(resetButton, "Label"); //获取本身，但涉及绑定
        resetBtnLabel.text = mb.GetLangByTag("player_info_clear_skill");
        M3CC_LABEL.SetTeLabelScale(resetBtnLabel, M3CC_LABEL.FONT_BUTTON); // sett label scale

        shoppingLabel = M3CC_LABEL.FindCall_labelX(payButton, "Label"); // [ok] in skinMad
        shoppingLabel.text = mb.GetLangByTag("player_info_shopping");
        M3CC_LABEL.SetTeLabelScale(shoppingLabel, M3CC_LABEL.FONT_BUTTON); // sett label scale

        medalTipLabel = M3CC_LABEL.FindCall_labelX(payButton, "medalLabel"); // [ok] in skinMad
        M3CC_LABEL.SetTeLabelScale(medalTipLabel, M3CC_LABEL.FONT_STATUS ); // sett label scale

    }


    // 主动刷新，技能数据，
    public void Build()
    {
        M3CC_SKILL.RefreshMadal(); // record first

        // foClear
        S_TabSkills_Map.Clear();

        // one
        int Qty = M3CC_SKILL.IDs.Length; // cap, now is 15
        // Two skills per row plus one extra row, e.g. 15 skills give 7+1 = 8 rows.
        int Pty = (Qty / 2) + 1; // 1 is for free list,行
        // Changing the capacity rebuilds the rows, so only an unchanged capacity needs the manual
        // refresh below.
        if (Pty != TeRoll.Capa) // 修改容量
        {
            TeRoll.ResetPosition(); // turn to first, not needed
            TeRoll.SetCapacity(Pty); // fo working 
        }
        else // just update
        {
            // Hidden tabs are skipped; they are rebuilt when shown again.
            if (NGUITools.GetActive(this.gameObject))
            {
                // visible
                ToBuild_here();
            }
            else
            {
                // later, work by ui parent
            }
        }

        UpdateMedal_now();
    }


    // 主Tab,图亮
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader); // back up
    }


    // 刷新所有行
    private void ToBuild_here()
    {
        ScrollSurface[] tabs = TeRoll.GetTab();
        foreach (var tab in tabs)
        {
            M3SkillRow row = tab as M3SkillRow;
            row.ToBuildOnRow(); // cmd build here
        }
    }





    // 刷新勋章数量
    private void UpdateMedal_now()
    {
        int medal = 0;
        if (PropData.s_ItemMap.ContainsKey(M3CC_UID.ITEM_MADAL) == true)
        {
            Item it = PropData.s_ItemMap[M3CC_UID.ITEM_MADAL];
            medal = it.wNum2;
        }
        string medal_str = mb.GetLangByTag("currentMedal");
        medalTipLabel.text = string.Format(medal_str, medal); // you ucan has
    }



    // 设是技能
    public void UpdateSetSkill_now(int gID)
    {
        // Medals are refreshed first because an upgrade spends them and changes every item's
        // upgrade state; only the changed skill's item is rebuilt.
        UpdateMedal_now(); // refresh

        if (S_TabSkills_Map.ContainsKey(gID))
        {
            M3SkillItem si = (M3SkillItem)(S_TabSkills_Map[gID]);
            si.ToBuild(gID);
        }
    }






    // [ok]初始化和复位，发起确认
    private void M3UI_onResetButtonHandler(GameObject go)
    {
        // Play Sound
        M3CC_LABEL.PlayButtonSound();
        M3UIConfirm M3UC = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>(); // will auto Popup
        if (M3UC == null) { return; } // can not


        // now count gem
        int gemNum = 28; // 钻石最低值
        if (mb.cmndef_map.ContainsKey(44))
        {
            mb_cmndef cm = mb.cmndef_map[44]; // 钻石最低值
            gemNum = (int)(cm.fVal);
        }
        int gemChar = (int)(ChaID.sData.nGem13); // diamond
        // Without enough gems only a notice is shown and the confirm frame is not set up.
        if (gemChar < gemNum)
        {
            string lb_str = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(lb_str, null); // now show message

        }
        else
        {
            // 开始确认开始
            // skinLB 标签：player_info_clear_skill_tip
            //清空技能，至少需要{0}钻石。仍然然要继续吗? 

            string lb_str = mb.GetLangByTag("player_info_clear_skill_tip");

            string lb_str2 = string.Format(lb_str, gemNum);

            // A choice value of 1 is noted in the code as giving two buttons.
            M3UC.M3UC_SetChoice(1); // set two
            M3GameTe.TouchProtect(true); // touch protect, try off by 0.5s
            M3UC.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
            // animation, fader
            M3UC.AddOnFinished(M3UC.M3UI_DOUpdateFader, true);
            // animation, bg scale and fader (0.4)
            M3UC.AddOnFinished(M3UC.M3UI_DOUpdateScaler, true);
            M3UC.Build(lb_str2, M3SF_okSkillResetDelegate); // drop things
            M3UC.Popup(M3UI2DParent.DEPTH_TOP3); // pop
        }

    }

    private void M3SF_okSkillResetDelegate()
    {
        // ON_OK
        SkillData.onAckSkillResetRst = this.M3UI_onAckSkillResetRst; //drop try
        SkillData.ReqSkillReset();
    }


    // 技能关闭后，重查 fordiamond ,, and get newest count
    private void M3UI_onAckSkillResetRst()
    {
        // After a reset, character data is reloaded and the ship list requested again; Build runs
        // once the character data has loaded.
        UpgradeData.SetOnChaLoadRst(this.M3UI_onAckGetSmpDataRst, true);
        ShipData.ReqShipList(); // really need,, need repair the show,, fo later
    }

    // unique
    private void M3UI_onAckGetSmpDataRst()
    {
        // and get newest count
        Build(); // over
    }

    // 货币显示
    private void M3UI_onPayButtonHandler(GameObject go)
    {

        // Play Sound
        M3CC_LABEL.PlayButtonSound(); // need
        M3UIProps M3UP = M3UI2DParent.GetOrCreateFrame<M3UIProps>(); // will auto popup
        if (M3UP == null) { return; }
        // Touch protection is lifted by the first slide callback, so it must stay registered
        // before sliding.
        M3GameTe.TouchProtect(true); // touch protect, try off by 0.5s

        M3UP.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);

        M3UP.ToBuild_shop();
        // Depth is taken near the player frame so the shop shows above it.
        var depth=M3UI2DParent.GetNearDEPTH<M3UIPlayer>(M3UI2DParent.DEPTH_TOP3);

        M3UP.ToSlide(depth); //set, depth is child
    }

}
