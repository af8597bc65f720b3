/*
 * Tracks device use across the player's heroes and builds the item lists shown when choosing
 * devices. Mounted devices are counted into s_DeviceUsedMap, inventory items are filtered by their
 * type into s_WithDeviceList, and mounting is sent through HeroSData with a callback that
 * refreshes whichever slot UI is open.
 */
using System.Collections.Generic;

public class M3CC_HERO_DEVICE
{
	public static Dictionary<int, int> s_DeviceUsedMap = null;
	public static List<int> s_WithDeviceList = new List<int> ();
	public static List<int> s_HeroMountList = new List<int> ();

	static M3CC_HERO_DEVICE ()
	{
		s_DeviceUsedMap = new Dictionary<int, int> (6);
	}

	/// <summary>
	/// Recounts from scratch: each mounted item in slots 1 and up that exists in the item table
	/// adds 1 to its count; slot 0 is not counted.
	/// </summary>
	public static void DEVICE_CopyToShare()
	{
		s_DeviceUsedMap.Clear();
		foreach (HeroDevSCard item in HeroSData.s_HeroDevSMap.Values)
		{
			int deviceNum=item.pro.Length;
			for (int i1=1;i1<deviceNum;i1++)
			{
				int deviceID=item.pro[i1].nItemID3;
				if (mb.item_app_map.ContainsKey(deviceID))
				{
					COMBAT_SetUsedDevice(deviceID,1,true);
				}
			}
		}
	}

	/// <summary>
	/// Sends the request only for a known hero, and sets the refresh callback first so it is in
	/// place when the ack arrives.
	/// </summary>
	public static void DEVICE_AssignToHero(int heroID,int byPos,int propID)
	{
		if (HeroSData.s_HeroDevSMap.ContainsKey(heroID))
		{
			HeroSData.SetOnAckHeroDevSLOTRst(DEVICE_onAckHeroDevSLOTRst);
			HeroSData.ReqHeroDevSLOT(heroID,propID,byPos);
		}
	}

	/// <summary>
	/// Refreshes the hero-picking dialog when it is open, otherwise the captain panel.
	/// </summary>
	static void DEVICE_onAckHeroDevSLOTRst()
	{
		M3UIPickHero pickHero=M3UI2DParent.FindDialog<M3UIPickHero>();
		if (pickHero==null)
			M3UICaptain.ForceCheckUpdateSLOT();
		else
			pickHero.ForceCheckUpdateSLOT();
	}
	
	/// <summary>
	/// Lists items of type 5 with a positive count; CopyDeviceToList does the same for type 4, and
	/// both write the same list, so the later call replaces the earlier result.
	/// </summary>
	public static void CopySecondaryToList()
	{
		s_WithDeviceList.Clear ();
		
		foreach (Item item in PropData.s_ItemMap.Values) 
		{
			if (mb.item_app_map.ContainsKey(item.nItemID1))
			{
				mb_item_app item_app=mb.item_app_map[item.nItemID1];
				if (item_app.nType==5)
				{
					int nUsed=0;
					int nInHand=item.wNum2-nUsed;
					if (nInHand>0)
					s_WithDeviceList.Add(item.nItemID1);
				}
			}
			
		}
		s_WithDeviceList.Sort ();
	}
	
	public static void DEVICE_CopyToMountList(int nHeroID)
	{
		s_HeroMountList.Clear ();
		if (HeroSData.s_HeroDevSMap.ContainsKey (nHeroID))
		{
			HeroDevSCard heroSCard=HeroSData.s_HeroDevSMap[nHeroID];
			int deviceNum=heroSCard.pro.Length;
			for (int i=0;i<deviceNum;i++)
			{
				int nID=heroSCard.pro[i].nItemID3;
				if (nID==0) continue;
				s_HeroMountList.Add(nID);
			}
		}
	}

	public static void CopyDeviceToList()
	{
		s_WithDeviceList.Clear ();
		
		foreach (Item item in PropData.s_ItemMap.Values) 
		{
			if (mb.item_app_map.ContainsKey(item.nItemID1))
			{
				mb_item_app item_app=mb.item_app_map[item.nItemID1];
				if (item_app.nType==4)
				{
					int nUsed=0;
					int nInHand=item.wNum2-nUsed;
					if (nInHand>0)
						s_WithDeviceList.Add(item.nItemID1);
				}
			}
			
		}
		s_WithDeviceList.Sort ();
	}

	/// <summary>
	/// Adds num to a device's count when inst is true and subtracts it otherwise, removing the
	/// entry once the count drops below 1. From 2, subtracting 1 leaves 1 and subtracting again
	/// removes it; subtracting from an absent device does nothing.
	/// </summary>
	public static void COMBAT_SetUsedDevice(int deviceID,int num,bool inst)
	{
		if (s_DeviceUsedMap.ContainsKey(deviceID))
		{
			int nUse=s_DeviceUsedMap[deviceID];
			if (inst) {
				s_DeviceUsedMap[deviceID]=nUse+num;
			}
			else {
				nUse-=num;
				if (nUse<1)
					s_DeviceUsedMap.Remove(deviceID);
				else
					s_DeviceUsedMap[deviceID]=nUse;
			}
		}else
		if (inst && num > 0) {
			s_DeviceUsedMap.Add(deviceID,num);
		}
	}

	/// <summary>
	/// priceProps holds pairs of prop ID and cost; returns the first cost of at least 1 paid in
	/// nItemID1. With pairs [7,3,9,0], asking for prop 9 skips its zero cost and returns 0.
	/// </summary>
	public static int GetCostNum(int nItemID1,int nItemID2)
	{
		if (mb.item_map.ContainsKey(nItemID2))
		{
			mb_item mbItem=mb.item_map[nItemID2];
			int priceNum=mbItem.priceProps.Length/2;
			for (int i=0;i<priceNum;i++)
			{
				int nPropID=mbItem.priceProps[i*2];
				int nCost=mbItem.priceProps[i*2+1];
				if (nCost<1) continue;
				if (nPropID==nItemID1)
				{
					return nCost;
				}
			}
		}
		return 0;
	}

}
