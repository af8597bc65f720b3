/*
 * Builds the resource status tab. M3UI_MineStatus_Init instantiates one StatusMine row per entry
 * of IDs under TeRoot, stacked 77 units apart, and stores the rows in the static sTabStatus. Build
 * refreshes shared growth, storage and buff data and then rebuilds every row. Collect refreshes
 * the rows after a resource change and restores their positions before resetting the scroll
 * container. Init must run first, since every other method indexes sTabStatus.
 */
using UnityEngine;




public class M3TabMineList : MonoBehaviour                  // ManToRobot(资源状态)
{
    public GameObject TeRoot;
    public M3SV_cr TeSV;

    /// <summary>
    /// Display order: entry i becomes the kMineID of row i, so row 1 shows ID 5.
    /// </summary>
    static int[] IDs = new int[6] { 0, 5, 1, 2, 3, 4 };


    /// <summary>
    /// Static, so all instances share the rows built last; the array is empty until
    /// M3UI_MineStatus_Init runs, and Init reads element 0 right after that call.
    /// </summary>
    static M3StatusMine[] sTabStatus = new M3StatusMine[0];

    TabFader SFader = new TabFader();

    M3UIScrollObjects mTab;

    public void Init()
    {
        this.SFader.Init(this.gameObject);

        this.M3UI_MineStatus_Init();
        this.TeSV.Init((int)eMemorySave.Status_Mine);

        // Found by walking up from the first row's parents, so this must come after the rows are
        // created.
        this.mTab = M3TabMineList.GetTab(sTabStatus[0]);
        this.mTab.Init();
    }

    /// <summary>
    /// 储存页面生成
    /// </summary>
    public void M3UI_MineStatus_Init()          // 普通界面
    {
        GameObject prefab = M3CC_LABEL.LoadUI("preload/StatusMine");

        float disy = -77;
        int teMax = IDs.Length;

        sTabStatus = new M3StatusMine[teMax];
        for (int i = 0; i < teMax; ++i)
        {
            GameObject item = NGUITools.AddChild(this.TeRoot, prefab);
            item.name = string.Format("MineTe-{0:D3}", i);

            Transform tf = item.transform;
            // Row i sits at y = -77·i; for example, row 3 is at -231.
            tf.localPosition = new Vector3(0, i * disy, 0);

            M3StatusMine s = item.GetComponent<M3StatusMine>();
            s.kMineID = IDs[i];
            s.Init();

            sTabStatus[i] = s;
        }
    }

    /// <summary>
    /// 初始化容器规则和界面标题标题
    /// </summary>
    public void Build()                         // 进入获取界面
    {
        // All four refresh calls run before any row's ToBuild.
        RESOURCE_GrowTe.RefreshBuffGrow();
        M3CC_TECH.CopyToMineGrow();
        M3CC_TECH.CopyToStoragePoint();
        M3CC_BUFF_gamelvl.CopyToBUFF();


        // 按照规则生成界面
        int teMax = sTabStatus.Length;
        for (int i = 0; i < teMax; ++i)
        {
            M3StatusMine s = sTabStatus[i];
            s.ToBuild();
        }
    }

    // Tab界面切换时候需要用的
    /// <summary>
    /// 界面淡出
    /// </summary>
    public void LightFader()                    // tab里面的按钮表皮管理
    {
        M3CC_LABEL.FadeTo(ref this.SFader);
    }

    static M3UIScrollObjects GetTab(M3StatusMine s)
    {
        return NGUITools.FindInParents<M3UIScrollObjects>(s.gameObject);
    }

    // 当资源变化之后重新计算显示效果，比如console，小金库容量
    public void Collect()
    {
        int teMax = sTabStatus.Length;
        float disy = -77;

        M3UIScrollObjects tab = M3TabMineList.GetTab(sTabStatus[0]);
        for (int i = 0; i < teMax; ++i)
        {
            M3StatusMine s = sTabStatus[i];
            s.ToCollect();

            Transform tf = s.transform;
            // Positions are reapplied so every row is back at y = -77·i before the container's
            // ResetPosition runs.
            tf.localPosition = new Vector3(0, i * disy, 0);
        }

        if (tab != null)
        {
            tab.ResetPosition(false);
        }
    }


    /// <summary>
    /// 替换跳出来的页面
    /// </summary>
    public M3StatusMine GetStatusMine(int idx)
    {
        // No bounds check: idx must be 0 to 5, matching the six rows built from IDs; any other
        // value throws IndexOutOfRangeException.
        M3StatusMine sM = sTabStatus[idx];
        return sM;
    }
}
