/*
 * Lists refit tasks in a tab. Build refreshes M3CC_SHIP_ACCEL, copies every entry of
 * RefitData.s_RefitTeMap, sorts the copies, fills one ShipTeList slot per entry with its ID, and
 * deactivates the slots left over. Init must run first to set up the fader, the scroll view and
 * the slot list.
 */
using UnityEngine;
using System.Collections;

public class M3TabRefitTe : MonoBehaviour
{
    public M3SV_cr TeSV;
    public ShipTeList TeRoot;
    TabFader SFader = new TabFader();

    public void Init()
    {
        SFader.Init(gameObject);
        TeSV.Init(11);
        TeRoot.Init();
    }

    public void SetShipTeCtrl(M3ShipTeItem s, bool b)
    {
        NGUITools.SetActive(s.gameObject, b);
    }

    public void Build()
    {
        M3CC_SHIP_ACCEL.Refresh();
        ArrayList TERefitTree = new ArrayList(RefitData.s_RefitTeMap.Values);
        TERefitTree.Sort(new UnlockLowToHighComparer());

        M3ShipTeItem[] STab = TeRoot.GetTab();
        int count = 0;
        int i = 0;
        // The map must hold no more entries than STab has slots, since each entry takes the next
        // slot.
        int ne = TERefitTree.Count;
        for (; count < ne; count++)
        {
            TERefit item = (TERefit)TERefitTree[count];
            M3ShipTeItem ci = STab[i++];
            SetShipTeCtrl(ci, true);
            ci.AutoShipTEID = item.qwID1;
            ci.ToBuild_Refit();
        }

        // Slots from the first unused one up to ShipTeList.IDs.Length are switched off.
        int nmax = ShipTeList.IDs.Length;
        for (; i < nmax; i++)
        {
            SetShipTeCtrl(STab[i], false);
        }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }

    class UnlockLowToHighComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            TERefit rx = (TERefit)x;
            TERefit ry = (TERefit)y;
            // Tasks sort by byTEType5 ascending, and ties sort by qwID1 ascending. For IDs 5 and 9
            // the result is negative, so 5 comes first.
            if (rx.byTEType5 == ry.byTEType5)
            {
                return (int)(rx.qwID1 - ry.qwID1);
            }

            return rx.byTEType5 - ry.byTEType5;
        }
    }
}
