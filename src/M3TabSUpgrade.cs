/*
 * Builds and refreshes a scrolling list of building-upgrade rows. Init must run first: it loads
 * the icon atlas, sizes the scroll view, creates the roll's tabs and gives each M3StatusUpgrade
 * row the shared atlas before calling that row's own Init. Build later resizes the roll to the
 * count of unlocked IDs. When that count is unchanged, Build also tells every row to refresh.
 * CheckSUpgradeTeCancel resets the timer widget of each visible row to state 0.
 */
using UnityEngine;

public class M3TabSUpgrade : MonoBehaviour
{
    public M3SV_cr TeSV;
    public M3UIRollObjects TeTabRoll;

    private IconAtlasList STabAtlas;
    private TabFader SFader = new TabFader();

    public void Init()
    {
        // The atlas is loaded before the rows are set up because InitTabItem passes STabAtlas to
        // each row; if the prefab does not load, the rows receive null.
        InitTabAtlas();
        TeSV.Init(8);
        TeTabRoll.Init();
        InitTabItem();
        SFader.Init(gameObject);
    }

    void InitTabItem()
    {
        ScrollSurface[] tabs = TeTabRoll.GetTab();
        int num = tabs.Length;
        for (int i = 0; i < num; i++)
        {
            M3StatusUpgrade o = tabs[i] as M3StatusUpgrade;
            o.BindAtlas(STabAtlas);
            o.Init();
        }
    }

    void InitTabAtlas()
    {
        GameObject objP = M3CC_LABEL.LoadUI("Icon/BldgIconAtlas");
        if (objP == null)
            return;
        GameObject obj = NGUITools.AddChild(gameObject, objP);
        STabAtlas = obj.GetComponent<IconAtlasList>();
    }

    static void SetUpgradeTeCtrl(M3StatusUpgrade s, bool b) { NGUITools.SetActive(s.gameObject, b); }

    public void Build()
    {
        System.Collections.Generic.Dictionary<int, Build> bmap = BuildData.s_BuildingMap;
        // While no buildings are loaded, the roll is left as it is.
        if (bmap.Count < 1)
            return;

        M3CC_UNLOCKED.RefreshBuild();
        int cct = M3CC_UNLOCKED.IDs.Count;

        // Both branches reset and resize the roll, but only an unchanged count also pushes
        // ToBuild_pub to the existing rows.
        if (cct != TeTabRoll.Capa)
        {
            TeTabRoll.ResetPosition();
            TeTabRoll.SetCapacity(cct);
        }        
        else
        {
            TeTabRoll.ResetPosition();
            TeTabRoll.SetCapacity(cct);
            ToBuild_SUpdate();
        }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }

    void ToBuild_SUpdate()
    {
        ScrollSurface[] tabs = TeTabRoll.GetTab();
        int num = tabs.Length;
        for (int i = 0; i < num; i++)
        {
            M3StatusUpgrade o = tabs[i] as M3StatusUpgrade;
            o.ToBuild_pub();
        }
    }

    public void CheckSUpgradeTeCancel()
    {
        ScrollSurface[] tabs = TeTabRoll.GetTab();
        int num = tabs.Length;
        for (int i = 0; i < num; i++)
        {
            M3StatusUpgrade o = tabs[i] as M3StatusUpgrade;
            // Only rows that are currently shown are reset; hidden rows keep their timer state.
            if(NGUITools.GetActiveSelf(o.gameObject))
                o.teUpgrade.UpdateTECancel(0);
        }
    }
}
