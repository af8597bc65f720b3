/*
 * Builds the prop tab. BuffTeList loads an icon atlas under root, then instantiates BUFF_ITEM_NUM
 * M3StatusProp rows bound to that atlas and stores them in the static M3TabBuff.TeStatus.
 * M3TabBuff.Build gives each row a prop ID and function code from IDs and calls its ToBuild.
 * IDs_overlap pairs each stat function code with the prop ID of its partner code. M3TabBuff.Init
 * must run before Build or GetStatusBuffProp.
 */
using System;
using UnityEngine;




[Serializable]
public class BuffTeList
{
    // 构造item的父物体
    public Transform root;
    // 构造item需要的形状
    public GameObject prefab;
    /// <summary>
    /// Must be at least IDs.Length (14), because Build indexes TeStatus once for every entry of
    /// IDs.
    /// </summary>
    static int BUFF_ITEM_NUM = 14;

    IconAtlasList STabAtlas;

    /// <summary>
    /// 按照grid的方式排列
    /// </summary>
    public void Init()
    {
        // Rows stack 117 units apart, with row i at y = -117·i; row 13 ends at -1521.
        float disy = -117;

        M3TabBuff.TeStatus = new M3StatusProp[BUFF_ITEM_NUM];

        for (int i = 0; i < BUFF_ITEM_NUM; ++i)
        {
            GameObject item = NGUITools.AddChild(root.gameObject, prefab);
            item.name = string.Format("TeBuff-{0:D3}", i);

            Transform tf = item.transform;
            tf.localPosition = new Vector3(0, i * disy, 0);

            M3StatusProp obj = item.GetComponent<M3StatusProp>();
            // Binds whatever STabAtlas holds at this point, so InitTabAtlas must run first; if the
            // atlas prefab failed to load, every row gets null.
            obj.BindAtlas(STabAtlas);
            obj.Init();

            M3TabBuff.TeStatus[i] = obj;
        }
    }

    public void InitTabAtlas()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (prefab == null)
        {
            return;
        }
        // The atlas object is parented under root alongside the rows.
        GameObject item = NGUITools.AddChild(root.gameObject, prefab);
        item.name = "IconAtlas";
        this.STabAtlas = item.GetComponent<IconAtlasList>();
    }
}



public class M3TabBuff : MonoBehaviour                          // 道具界面
{
    public M3SV_cr TeSV;
    public BuffTeList TeList;
    TabFader SFader = new TabFader();

    M3UIScrollObjects mTab;
    /// <summary>
    /// Holds two ints. In IDs, id is the prop ID and s its AutoTeFunc code; IDs_overlap stores them
    /// the other way round, code first and prop ID second.
    /// </summary>
    public class BUFF_SID
    {
        public int id;
        public int s;

        public BUFF_SID(int d1, int d2)
        {
            this.id = d1;
            this.s = d2;
        }
    };

    public static M3StatusProp[] TeStatus = new M3StatusProp[0];


    public static BUFF_SID[] IDs = new BUFF_SID[14] {
        new BUFF_SID(506, 6),
        new BUFF_SID(531, 16),
        new BUFF_SID(507, 5),
        new BUFF_SID(532, 15),
        new BUFF_SID(510, 1),
        new BUFF_SID(533, 11),
        new BUFF_SID(511, 2),
        new BUFF_SID(534, 12),
        new BUFF_SID(512, 3),
        new BUFF_SID(535, 13),
        new BUFF_SID(513, 4),
        new BUFF_SID(536, 14),
        new BUFF_SID(521, 7),//add-加速道具
        new BUFF_SID(522, 8) //add-盾的10分钟的道具
    };
    /// <summary>
    /// Each function code maps to its partner's prop ID. Code 6 gives 531, whose own code in IDs is
    /// 16, and 16 gives 506, whose code is 6; codes 7 and 8 have no entry.
    /// </summary>
    public static BUFF_SID[] IDs_overlap = new BUFF_SID[12] {        // 敌友道具选着
        new BUFF_SID(6, 531),
        new BUFF_SID(16, 506),
        new BUFF_SID(5, 532),
        new BUFF_SID(15, 507),
        new BUFF_SID(1, 533),
        new BUFF_SID(11, 510),
        new BUFF_SID(2, 534),
        new BUFF_SID(12, 511),
        new BUFF_SID(3, 535),
        new BUFF_SID(13, 512),
        new BUFF_SID(4, 536),
        new BUFF_SID(14, 513),
    };



    public void Init()
    {
        this.SFader.Init(this.gameObject);

        // Atlas before rows, since each row binds the atlas when it is created; TeStatus[0] exists
        // only after TeList.Init.
        this.TeList.InitTabAtlas();
        this.TeList.Init();
        this.TeSV.Init((int)eMemorySave.Status_Buff);

        this.mTab = M3TabBuff.GetTab(TeStatus[0]);
        this.mTab.Init();
    }

    static M3UIScrollObjects GetTab(M3StatusProp s)
    {
        return NGUITools.FindInParents<M3UIScrollObjects>(s.gameObject);
    }

    /// <summary>
    /// 装备变动
    /// </summary>
    public void Build()
    {
        // Row i gets IDs[i]; for example, row 12 gets prop 521 with code 7.
        int teMax = IDs.Length;
        M3StatusProp s;
        for (int i = 0; i < teMax; ++i)
        {
            s = TeStatus[i];

            s.AutoPropID = IDs[i].id;                   // 道具ID；
            s.AutoTeFunc = IDs[i].s;                    // 道具提示标签:1.精确 2.躲闪 3.暴击 4.抵抗 5.伤害 6.防御 


            s.ToBuild();
        }
    }


    /// <summary>
    /// 界面淡出
    /// </summary>
    public void LightFader()                    // tab里面的按钮表皮管理
    {
        M3CC_LABEL.FadeTo(ref this.SFader);
    }

    public M3StatusProp GetStatusBuffProp(int idx)
    {
        // idx must be below 14, the number of rows created by BuffTeList.Init.
        M3StatusProp s = TeStatus[idx];
        return s;
    }
}
