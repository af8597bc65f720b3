/*
 * Builds a three-column grid of device items from M3CC_HERO_DEVICE.s_WithDeviceList and keeps one
 * selection among them. Select and unselect calls go to the owning M3UIDevice. Init must run
 * first, because it stores that owner and fills mTabDevices. Item clicks go through the handler,
 * which unselects the previous item before selecting the new one; SetSel does the same by index.
 */
using System;
using UnityEngine;

[Serializable]
public class DeviceSList
{
    public Transform root;
    public GameObject prefab;
    
    private M3UIDevice mDevice;
    /// <summary>
    /// Starts as an empty array so the length checks in GetSel and SetSel hold before Init runs.
    /// </summary>
    private M3DeviceItem[] mTabDevices = new M3DeviceItem[0];
    /// <summary>
    /// -1 means nothing is selected; otherwise it is an index into mTabDevices and equals that
    /// item's AutoItemID.
    /// </summary>
    private int mPrevSelectID = -1;

    public void Init(M3UIDevice pThis)
    {
        // Each grid row sits 155 units below the previous one.
        float bias = -1.55f * 100;
        // Column x offsets for the three columns: -112, 0 and 112.
        float[] vgapX = {-1.12f * 100, 0, 1.12f * 100};

        int Ln = M3CC_HERO_DEVICE.s_WithDeviceList.Count;
        mTabDevices = new M3DeviceItem[Ln];

        mDevice = pThis;

        int hHor = 0;
        int hVer = 0;

        int iM = Ln;
        for (int i = 0 ; i < iM; i++) {
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            go.name = "Device-" + i.ToString ("D3");
            // For example, i = 4 gives column 1 and row 1, so the item lands at (0, -155, 0).
            hHor = i % 3;
            hVer = i / 3;

            UIEventListener.Get(go).onClick = M3UI_onSelectHandler;
            
            Transform o = go.transform;
            o.localPosition = new Vector3(vgapX[hHor], hVer * bias, 0);

            M3DeviceItem scr = go.GetComponent<M3DeviceItem>();
            scr.DevicePropID = M3CC_HERO_DEVICE.s_WithDeviceList[i];
            // Stores the array index so the click handler can find the item again in mTabDevices.
            scr.AutoItemID = i;
            scr.Init();
            scr.ToBuild();
            
            mTabDevices[i] = scr;
        }
    }

    private void M3UI_onSelectHandler(GameObject o)
    {
        M3DeviceItem scr = o.GetComponent<M3DeviceItem>();
        if (scr == null) {
            return;
        }
        // Clicking the item that is already selected does nothing.
        if (scr.AutoItemID != mPrevSelectID) {
            if (mPrevSelectID >= 0) {
                M3DeviceItem old = mTabDevices[mPrevSelectID];
                mDevice.ToUnselect(old);
            }
            mPrevSelectID = scr.AutoItemID;
            mDevice.ToSelect(scr);
        }
    }

    public M3DeviceItem GetSel()
    {
        if (mPrevSelectID < 0) {
            return null;
        }
        if (mTabDevices.Length < 1) {
            return null;
        }
        return mTabDevices[mPrevSelectID];
    }

    public void SetSel(int idx)
    {
        if (mTabDevices.Length < 1) {
            return;
        }
        // Unlike the click handler, this unselects and reselects even when idx equals the current
        // selection.
        if (mPrevSelectID >= 0) {
            M3DeviceItem old = mTabDevices[mPrevSelectID];
            mDevice.ToUnselect(old);
        }
        mPrevSelectID = idx;
        mDevice.ToSelect(mTabDevices[mPrevSelectID]);
    }
   
    public M3DeviceItem[] GetTab()
    {
        return mTabDevices;
    }
}
