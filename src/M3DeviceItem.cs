/*
 * Shows one device item in a list. ToBuild resets the row, fills the name and icon from the item
 * display table, and shows how many units are free: the owned count from PropData minus the count
 * already used according to M3CC_HERO_DEVICE. ForceSetUpdate then records how many units the
 * player has set and subtracts those too. Clicking the info object opens a description popup.
 */
using System.Collections.Generic;
using UnityEngine;


public class M3DeviceItem : MonoBehaviour
{
	UILabel SNamedLabel;
	
	[HideInInspector] public int AutoItemID;
	[HideInInspector] public int DevicePropID = 1;
	
	public UILabel deviceSetLabel;
	public UILabel propCountLabel;
	public UISprite deviceIcon;
	
	public GameObject highNum;
	public GameObject Infor;
	
	int deviceRealCount = 0;

	int deviceSetCount = 0;				// Set
	
	int deviceUsedCount = 0;			// Holding
	
	public int RealCount { get { return this.deviceRealCount; }}
	
	public int value { get { return this.deviceSetCount; }}
	
	/// <summary>
	/// Owned units not already used, ignoring deviceSetCount.
	/// </summary>
	public int WithCount { get { return this.deviceRealCount - deviceUsedCount; }}
	
	public void SetHighCountCtrl(bool b)
	{
		M3CC_LABEL.SetButtonIcon(highNum, b);
	}
	
	/// <summary>
	/// Shared by all instances; ToBuild only copies DevicePropID into it before the lookup.
	/// </summary>
	static int sSaurusVal = 0;
		
	public void Init()
	{
		UIEventListener.Get(Infor).onClick = M3UI_onDevInforHandler;
	}

    /// <summary>
    /// For item types 4 and 5, the description is formatted with the item's giveData1, which is 0
    /// when the item is not in item_map. Nothing opens when the item has no display entry.
    /// </summary>
    void M3UI_onDevInforHandler(GameObject go)
	{
		int in_val = 0;
		if (mb.item_map.ContainsKey(DevicePropID))
		{
			mb_item	dbase = mb.item_map[DevicePropID];
			in_val = dbase.giveData1;
		}
		
		if (mb.item_app_map.ContainsKey(DevicePropID))
		{
			mb_item_app itemApp = mb.item_app_map[DevicePropID];
			float depth = M3UI2DParent.GetNearDEPTH<M3UIWorkshop>(M3UI2DParent.DEPTH_TOP3);
            string szInfo = mb.GetLangByTag(itemApp.szDesc);
			if (itemApp.nType == 4 || itemApp.nType == 5)
			{
                szInfo = string.Format(szInfo, in_val);

            }
            M3TearIntro.M3UI_GotoIntro_px(szInfo, depth);
		}
	}
	
	/// <summary>
	/// Runs at the start of every ToBuild, so a row with no matching data shows nothing and counts
	/// zero. The name label is looked up here, before ToBuild writes to it.
	/// </summary>
	void ForceNoMatch()
	{
		SetDeviceZero(this);
		SNamedLabel = M3CC_LABEL.FindCall_labelX(gameObject, "namedLabel");
		M3CC_LABEL.SetTeLabelInst(SNamedLabel, false);
		M3CC_LABEL.SetTeLabelScale(SNamedLabel, M3CC_LABEL.FONT_FLEET_LOC);
		
		M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
		M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_MEMO_005);
		
		M3CC_LABEL.SetTeIconInst(deviceIcon, false);
	}
	
	static void SetDeviceZero(M3DeviceItem s)
	{
		s.deviceRealCount = 0;

		s.deviceSetCount = 0;
		
		s.deviceUsedCount = 0;
		
		s.SetHighCountCtrl(false);
	}
	
	public void ToBuild()
	{
		ForceNoMatch();
		
		sSaurusVal = DevicePropID;
		if (mb.item_app_map.ContainsKey(sSaurusVal))
		{
			mb_item_app itemApp = mb.item_app_map[sSaurusVal];
			
			
			SNamedLabel.text = mb.GetLangByTag(itemApp.szName);
			M3CC_LABEL.SetTeLabelInst(SNamedLabel, true);
			
			deviceIcon.spriteName = itemApp.szIconAddr;
			M3CC_LABEL.SetTeIconInst(deviceIcon, true);
		}

		Dictionary<int, Item> tt = PropData.s_ItemMap;
		if (tt.ContainsKey(DevicePropID))
		{
            Item prop = tt[DevicePropID];

            deviceRealCount = prop.wNum2;

			// The used count stays at its reset value of 0 when the device has no entry in the
			// used map.
			if (M3CC_HERO_DEVICE.s_DeviceUsedMap.ContainsKey(DevicePropID))
			{
				deviceUsedCount = M3CC_HERO_DEVICE.s_DeviceUsedMap[DevicePropID];
			}
			
			int inwith = deviceRealCount - deviceUsedCount;
			propCountLabel.text = inwith.ToString();;
			
			M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
		}
	}
	
	/// <summary>
	/// For example, 10 owned, 3 used elsewhere and 2 set here leave 5 shown.
	/// </summary>
	public void ForceSetUpdate(int used)
	{
		deviceSetCount = used;

		deviceSetLabel.text = used.ToString();
		propCountLabel.text = (deviceRealCount - deviceUsedCount - used).ToString();
	}	
}
