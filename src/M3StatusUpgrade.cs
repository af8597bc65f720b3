/*
 * Shows the upgrade header for one building. A scroll container sets gid, and LateUpdate resolves
 * it through M3CC_UNLOCKED.GetUpgradeTe into a building ID and site. It hands both to teUpgrade
 * and rebuilds the name, level, icon, time and queue marker. Setting gid or calling ResetItem only
 * raises hasChanged, so several changes in one frame cause a single rebuild, while ToBuild_pub
 * rebuilds at once. Init and BindAtlas must run before the first rebuild, because UpdateDesc uses
 * the label and icon found in Init and the bound atlas.
 */
using UnityEngine;

/// <summary>
/// 升级界面类，用于显示升级界面
/// </summary>
public class M3StatusUpgrade : ScrollSurface
{
    public GameObject StickLeft;
    UILabel namedLabel;
    public UILabel teCountLabel;
    public M3UpgradeTe teUpgrade;

    UISprite kBuildIcon;
    public GameObject infoButton;

    IconAtlasList mAtlas;

    /// <summary>
    /// 行分割线
    /// </summary>
    public GameObject rowBorder;
    /// <summary>
    /// Cleared before the rebuild, so a lookup that returns 0 is not retried every frame; only a
    /// new gid or ResetItem raises it again.
    /// </summary>
    private bool hasChanged;

    private int mAutoItemID;

    public void Init()
    {
        this.teUpgrade.Bind(1);
        this.teUpgrade.Init();

        InitTabBiaoTi();

        UIEventListener.Get(infoButton).onClick = M3SU_onInfoHandler;
    }

    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetButtonIcon(this.rowBorder, false);
        // namedLabel and kBuildIcon are found here rather than assigned in the inspector, so
        // UpdateDesc depends on Init having run.
        this.kBuildIcon = M3CC_LABEL.FindCall_imgX(StickLeft, "Icon");
        this.namedLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "Label");
        M3CC_LABEL.SetTeLabelScale(this.namedLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(teCountLabel, M3CC_LABEL.FONT_COUNT_001);
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        this.mAtlas = atlas;
    }

    public void ToBuild()
    {
        teUpgrade.UpdateTECancel(0);
        teUpgrade.BuildTe();

        this.UpdateDesc();
    }

    // 升级界面标题赋值
    void UpdateDesc()
    {
        int idx = teUpgrade.gID;

        if (mb.build_app_map.ContainsKey(idx))
        {
            mb_build_app itm = mb.build_app_map[idx];

            string langTag = mb.GetLangByTag(itm.szName);
            string langCol = mb.GetLangByTag("nameLevelColorDesc1");
            // nameLevelColorDesc1 is a format string that takes the building name as {0} and the
            // current level as {1}.
            this.namedLabel.text = string.Format(langCol, langTag, teUpgrade.BuildNowLevel);

            mAtlas.SetSprite(this.kBuildIcon, itm.szIconAddr);
        }
        this.teCountLabel.text = StringTime.getStringFromSecs(teUpgrade.BuildTimeout);




        // rowBorder is passed false in both branches first, and passed true only when the queue
        // entry for this building and site carries the player's qwBuildTEID122; a value of 0 skips
        // the lookup.
        if (ChaID.sData.qwBuildTEID122 == 0UL)
        {
            //当前建筑物没有研究队列
            M3CC_LABEL.SetButtonIcon(this.rowBorder, false);
        }
        else
        {
            //建筑物队列加载
            //获取当前升级建筑物的ID
            M3CC_LABEL.SetButtonIcon(this.rowBorder, false);
            // The same building-and-site key that M3SU_onInfoHandler uses to look up
            // s_BuildingMap.
            int hash = mb.PosAndIDToU16(idx, teUpgrade.SiteID);
            if (BuildData.s_BuildingTeMap.ContainsKey(hash))
            {
                if (BuildData.s_BuildingTeMap[hash].qwID1 == ChaID.sData.qwBuildTEID122)
                {
                    M3CC_LABEL.SetButtonIcon(this.rowBorder, true);
                }
            }
        }
    }

    // 打开升级说明界面
    void M3SU_onInfoHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        M3DemandIntro s = M3UI2DParent.GetOrCreateFrame<M3DemandIntro>();
        if (s == null)
        {
            return;
        }

        int idx = teUpgrade.gID;
        int hash = mb.PosAndIDToU16(idx, teUpgrade.SiteID);
        int NextLevel = 1;
        if (BuildData.s_BuildingMap.ContainsKey(hash))
        {
            // Next level is the current level plus one, so byLevel3 4 gives 5; a building not yet
            // in the map is shown as level 1.
            NextLevel = BuildData.s_BuildingMap[hash].byLevel3 + 1;
        }


        // Touch protection goes on only after the frame exists, and its release is registered with
        // Set1stOnFinished.
        M3GameTe.TouchProtect(true);
        s.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);

        s.AddOnFinished(s.M3UI_DOUpdateScaler, true);
        s.AddOnFinished(s.M3UI_DOUpdateFader, true);
        s.Build(idx, NextLevel);
        s.Popup(M3UI2DParent.DEPTH_TOP2);
    }


    /// <summary>
    /// 当前id
    /// </summary>
    public override int gid
    {
        get
        {
            return mAutoItemID;
        }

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

    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;

            int pos = 0;
            // pos receives the site through ref. An idx of 0 means there is nothing to show, and
            // the row keeps its previous content.
            int idx = M3CC_UNLOCKED.GetUpgradeTe(mAutoItemID, ref pos);
            if (idx == 0)
            {
                return;
            }

            this.teUpgrade.gID = idx;
            this.teUpgrade.SiteID = pos;
            this.ToBuild();
        }
    }

    /// <summary>
    /// 公开接口用于升级界面刷新
    /// </summary>
    public void ToBuild_pub()
    {
        // 重置id，重新加载一下升级界面
        if(hasChanged)
        {
            // Clearing the pending flag stops LateUpdate from running a second rebuild for the
            // same change.
            hasChanged = false;
        }


        int pos = 0;
        int idx = M3CC_UNLOCKED.GetUpgradeTe(mAutoItemID, ref pos);
        if (idx == 0)
        {
            return;
        }

        this.teUpgrade.gID = idx;
        this.teUpgrade.SiteID = pos;
        this.ToBuild();
    }
}
