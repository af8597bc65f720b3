/*
 * Creates the fixed pool of build-queue rows and fills them from the current queue. MechTeList
 * spawns one row per entry of IDs under root, and M3TabMechTe.Build sorts queue entries, binds
 * them to rows in order and passes false to SetButtonIcon for the remaining rows.
 */
using UnityEngine;

[System.Serializable]
public class MechTeList
{
    public Transform root;
    public GameObject prefab;

	/// <summary>
	/// Only the length of this array is used here; seven entries give seven rows.
	/// </summary>
	public static int[] IDs = {
		 1, 2, 3,
         4, 5, 6,
        7
	};


    private M3MechTeItem[] tabTeShips = {};
    public void Init()
    {
        float fPosX = -72;
        int SID_MAX = IDs.Length;

        tabTeShips = new M3MechTeItem[SID_MAX];

        for (int i = 0; i < SID_MAX; i++)
        {
            GameObject tabGo = NGUITools.AddChild(root.gameObject, prefab);
            tabGo.name = "M3MechTe-" + i.ToString("D3");

            Transform tabTT = tabGo.transform;
            // Rows stack downward 72 units apart: y = 0, -72, -144 and so on.
            tabTT.localPosition = new Vector3(0, i * fPosX, 0);

            M3MechTeItem shipTe = tabGo.GetComponent<M3MechTeItem>();
            shipTe.Init();

            tabTeShips[i] = shipTe;
        }
    }

    public M3MechTeItem[] GetTab() { return tabTeShips; }
}

public class M3TabMechTe : MonoBehaviour
{
    public M3SV_cr   TeSV;
    public MechTeList TeRoot;

	private TabFader SFader  = new TabFader();


    public void Init()
    {
        TeSV.Init(11);
        TeRoot.Init();

		SFader.Init(gameObject);
    }

    private class UnlockLowToHighComparer : System.Collections.IComparer
    {
        public int Compare(System.Object x, System.Object y)
        {
	        TEMech x1 = (TEMech)x;
	        TEMech y1 = (TEMech)y;

            // Sorts by entry type, then by ID; the UInt64 difference is cast to int.
            if (x1.byTEType5 == y1.byTEType5) return (int)(x1.qwID1 - y1.qwID1);
	        return x1.byTEType5 - y1.byTEType5;
        }
    }

    private static void SetMechTeItem(M3MechTeItem s, bool b)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, b);
    }

    public void Build()
    {
        // Refresh first so each row's ToBuild_mech divides by the current multiplier.
        M3CC_MECH_ACCEL.Refresh();

        System.Collections.ArrayList ls = new System.Collections.ArrayList(MechSData.s_TEMechSMap.Values);
        ls.Sort(new UnlockLowToHighComparer());

        //建造队列
        M3MechTeItem[] tab = TeRoot.GetTab();

        int i = 0, j = 0, n = ls.Count;

        for (i = 0; i < n; i++)
        {
            //已有数据
            TEMech te = (TEMech)ls[i];

            //打开按钮重设状态
            M3MechTeItem shipItem = tab[j++];
            M3TabMechTe.SetMechTeItem(shipItem, true);
            // The ID must be set before ToBuild_mech, which looks it up.
            shipItem.AutoMechTEID = te.qwID1;
            shipItem.ToBuild_mech();
        }

        int s = ShipTeList.IDs.Length;
	    for (; j < s; j++)
	    {
            M3TabMechTe.SetMechTeItem(tab[j], false);
	    }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }
}
