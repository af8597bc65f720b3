/*
 * Tab that shows the cached boost entries in a fixed set of item slots. Init must run before
 * Build. Build sorts the entries by type and then by ID, binds each entry's ID into the next slot
 * and calls ToBuild_Boost on it, then switches off the leftover slots up to ShipTeList.IDs.Length.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3TabBoostTe : MonoBehaviour
{
    public M3SV_cr   TeSV;
    public ShipTeList  TeRoot;
    private TabFader SFader = new TabFader();

    public void Init()
    {
        TeSV.Init((int)M3CC_SV.Disp.disp_made_te);
        TeRoot.Init();
        SFader.Init(this.gameObject);
    }

    public void SetShipTeCtrl(M3ShipTeItem s, bool b)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, b);
    }

    /// <summary>
    /// Non-generic comparer for ArrayList: ascending type, and ascending ID within a type, so
    /// type-0 entries come before type-1 entries.
    /// </summary>
    private class UnlockLowToHighComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            TEBoost s1 = (TEBoost)x;
            TEBoost s2 = (TEBoost)y;
            if (s1.byTEType5 == s2.byTEType5)
            {
                return s1.qwID1.CompareTo(s2.qwID1);
            }
            return s1.byTEType5 - s2.byTEType5;
        }
    }

    public void Build()
    {
        M3CC_SHIP_ACCEL.Refresh();
        // Copies the map's values into a list, so the sort does not touch the dictionary.
        ArrayList rList = new ArrayList(BoostData.s_TEBoostMap.Values);
        rList.Sort(new UnlockLowToHighComparer());

        M3ShipTeItem[] items = TeRoot.GetTab();
        int i = 0;
        int fillNum = 0;

        int datacount = rList.Count;
        for (i = 0; i < datacount; ++i)
        {
            TEBoost s = (TEBoost)rList[i];
            // fillNum counts the slots used so far, so the second loop starts right after the last
            // filled slot.
            M3ShipTeItem ui = items[fillNum++];
            SetShipTeCtrl(ui, true);
            ui.AutoShipTEID = s.qwID1;
            ui.ToBuild_Boost();
        }

        // Every slot from fillNum up to this count is switched to the unused state.
        int itemCount = ShipTeList.IDs.Length; // 最大个数
        for (; fillNum < itemCount; ++fillNum)
        {
            SetShipTeCtrl(items[fillNum], false);
        }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }
}
