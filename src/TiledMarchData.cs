/*
 * Keeps one static list of march display objects built from the cached march cards. Incoming march
 * data is first copied into TiledStorgeCacheData.s_MarchList; UpdateStatsTroops_now then deletes
 * all current instances and creates one child of AbTroops per cached card. UpdateSetMarch shifts
 * all instances by a drag delta and rebuilds them, and OnDestroy empties the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiledMarchData : MonoBehaviour {
	
	#region 队伍信息显示的相关属性
	/// <summary>
	/// Parent for new march objects; it has to be assigned before TroopsMarch_Create runs.
	/// </summary>
	public static GameObject AbTroops;

	//私有静态的TiedMarch链表 
	static private List<TIledMarch> TroopsList = new List<TIledMarch>();

	#region MonoBehaviour
	void OnDestroy()
	{
		// Only forgets the instances; Del is not called on them here.
		TroopsList.Clear();
	}
		

	#endregion MonoBehaviour



	#region 更新队伍状态信息


	public static void UpdateStatsTroops_now() {
		TroopsMarch_Clear();
		int count = TiledStorgeCacheData.s_MarchList.Count;
		for (int i = 0; i < count; i++) {
			MarchSCard card = TiledStorgeCacheData.GetMarch(i);
			// The first null card stops the whole rebuild, so later cards are not shown.
			if(card == null)
				return;
			TIledMarch instance = TroopsMarch_Create(card);
			// The card's index in the cache becomes the instance's id.
			instance.AutoID = i;
			instance.ToBuild();
			instance.StatsMarchTe();
		}
	}
	public static TIledMarch TroopsMarch_Create(MarchSCard newCard)
	{
		GameObject prefab = M3CC_LABEL.LoadUI("preload/TiledMarch");
		// When no object is created, nothing is added to the list and null is returned.
		GameObject go = NGUITools.AddChild(AbTroops, prefab);			
		if(go == null)
			return null;
		TIledMarch tr = go.GetComponent<TIledMarch>();
		tr.Init(ref newCard);
		TroopsList.Add(tr);
		return tr;
	}
	public static void TroopsMarch_Del(TIledMarch inst)
	{
		if(inst == null)
			return;
		// Taken out of the list before Del, so later clears and shifts skip it.
		TroopsList.Remove(inst);
		inst.Del();
	}

	public static void TroopsMarch_TEID_Del(string  n, int PosX,int PosY)
	{
	}
	public static void TroopsMarch_Clear()
	{
		int count = TroopsList.Count;
		for (int i = 0; i < count; i++) {
			TIledMarch inst = TroopsList[i];
			inst.Del();
		}
		TroopsList.Clear();
	}
	public static void UpdateSetMarch(Vector3 delta)
	{
		int count = TroopsList.Count;
		for (int i = 0; i < count; i++) {
			TIledMarch inst = TroopsList[i];
			// Moves each march by the same offset, so the marches stay placed on the map while it
			// is dragged.
			inst.BasePos += delta;
			inst.ToBuild();
		}
	}

	/// <summary>
	/// 重新请求队伍信息.
	/// </summary>
	/// <param name="card_array">Card_array.</param>
	/// <param name="num">Num.</param>
	public static void  AckTiledMarchDataRst_get(ref MarchDesc[] card_array, int num)
	{
		// Replaces the whole cache; only the first num entries of the array are read.
		TiledStorgeCacheData.s_MarchList.Clear();
		
		for(int i = 0;i < num;++i)
		{
			MarchSCard card = new MarchSCard();
			card.szCharName = xd_gameware.BytesToStr(card_array[i].szName2);
			card.wPosXA3	= card_array[i].wPosXA3;
			card.wPosYA4	= card_array[i].wPosYA4;
			card.wPosXD5	= card_array[i].wPosXD5;
			card.wPosYD6	= card_array[i].wPosYD6;
			card.nTotalTime7  = card_array[i].nTotalTime7;
			card.nCurTime8	= card_array[i].nCurTime8;
			card.byStatus9	= card_array[i].byStatus9;
			TiledStorgeCacheData.s_MarchList.Add(card);
		}
	}
	

	#endregion 更新队伍状态信息



	#endregion 队伍信息显示的相关属性

}
