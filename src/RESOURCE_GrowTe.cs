/*
 * Computes resource production and storage. RESOURCE_StatsGrow rebuilds per-resource grow points
 * and capacities: it clears the arrays, then reads the command center, the uranium mines and the
 * other mines from BuildData, summing table values for each building's level. BUFF_Capacity adds
 * command-center and storage capacity to a resource's own total, then applies the tech, office and
 * fortress percentages. RefreshBuffGrow keeps each timed growth value only before its end time and
 * sets the ad flag.
 */
using UnityEngine;

public static class RESOURCE_GrowTe{
	//command center
	public static int ccResAddition=0;
	public static int ccResCapacity=0;
	public static int ccStorageCapacity=0;

	//buff time
	private static int BUFF_nGoldGrow = 0;
	public static int BUFF_GoldEndTimeSecs=0;
	private static int BUFF_nMetalGrow = 0;
	public static int BUFF_MetalEndTimeSecs=0;
	private static int BUFF_nOilGrow = 0;
	public static int BUFF_OilEndTimeSecs=0;
	private static int BUFF_nSiliconGrow = 0;
	public static int BUFF_SiliconEndTimeSecs=0;
	private static int BUFF_nUraniumGrow = 0;
	public static int BUFF_UraniumEndTimeSecs = 0;

	public static int BUFF_GoogleAdTimeSecs=0;
	private static int BUFF_GoogleAdOpen = 0; //0:open; 1:close
	public static int BUFF_n=0;

	public static void RefreshBuffGrow(){
		int curTimeSecs = xd_gameware.GetCurTime();
		int is_BUFF_GoldGrow_check = (curTimeSecs < BUFF_GoldEndTimeSecs) ? 1 : 0;
		BUFF_nGoldGrow = is_BUFF_GoldGrow_check * ChaID.sData.wGoldGrow19;
		
		int is_BUFF_MetalGrow_check = (curTimeSecs < BUFF_MetalEndTimeSecs) ? 1 : 0;
		BUFF_nMetalGrow = is_BUFF_MetalGrow_check * ChaID.sData.wMetalGrow21;
		
		int is_BUFF_OilGrow_check = (curTimeSecs < BUFF_OilEndTimeSecs) ? 1 : 0;
		BUFF_nOilGrow = is_BUFF_OilGrow_check * ChaID.sData.wOilGrow23;
		
		int is_BUFF_SiliconGrow_check = (curTimeSecs < BUFF_SiliconEndTimeSecs) ? 1 : 0;
		BUFF_nSiliconGrow = is_BUFF_SiliconGrow_check * ChaID.sData.wSiliconGrow25;
		
		int is_BUFF_UraniumGrow_check = (curTimeSecs < BUFF_UraniumEndTimeSecs) ? 1 : 0;
		BUFF_nUraniumGrow = is_BUFF_UraniumGrow_check * ChaID.sData.wUraniumGrow27;
		
		// Opposite sense to the growth flags: 0 while the current time is before
		// BUFF_GoogleAdTimeSecs, 1 from that second on.
		BUFF_GoogleAdOpen = (curTimeSecs < BUFF_GoogleAdTimeSecs) ? 0 : 1;
	}

	/// <summary>
	/// Updates only the ad flag; growth values stay as the last RefreshBuffGrow left them.
	/// </summary>
	public static void StatsGoogleADIsOpen(){
		int curTimeSecs = xd_gameware.GetCurTime();
		BUFF_GoogleAdOpen = (curTimeSecs < BUFF_GoogleAdTimeSecs) ? 0 : 1;
	}

	/// <summary>
	/// Counts running growth buffs, 0 to 5; the ad timer is not counted.
	/// </summary>
	public static void StatsBUFF_n(){
		BUFF_n= 0;
		int curTimeSecs = xd_gameware.GetCurTime();

		if(curTimeSecs<BUFF_GoldEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_MetalEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_OilEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_SiliconEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_UraniumEndTimeSecs){
			BUFF_n++;
		}
	}

	/// <summary>
	/// These getters return what the last RefreshBuffGrow computed and do not check the clock, so
	/// they go stale until it runs again.
	/// </summary>
	public static int BUFF_GoldGrow {
		get{
			return BUFF_nGoldGrow;
		}
	}
	
	public static int BUFF_MetalGrow {
		get{
			return BUFF_nMetalGrow;
		}
	}
	
	public static int BUFF_OilGrow {
		get{
			return BUFF_nOilGrow;
		}
	}
	
	public static int BUFF_SiliconGrow {
		get{
			return BUFF_nSiliconGrow;
		}
	}
	
	public static int BUFF_UraniumGrow {
		get{
			return BUFF_nUraniumGrow;
		}
	}

	public static int GoogleADOpen{
		get{
			return BUFF_GoogleAdOpen;
		}
	}

	//============================================
	// data in command center for resource
	public static void SetZeroCommandCenter(){
		// Resets both values, then reloads them from the res and build tables using the key made
		// from 7 and the command center level. Either value stays 0 if its key is missing.
		ccResAddition = 0;
		ccResCapacity = 0;
		
		int ccLvl = BuildData.commandCenterLevel;
		int idx = mb.PosAndIDToU16(7, ccLvl);
		
		if(mb.res_map.ContainsKey(idx)){
			mb_res mbres = mb.res_map[idx];
			ccResAddition = mbres.nVal;
		}
		if(mb.build_map.ContainsKey(idx)){
			mb_build mb_b = mb.build_map[idx];
			ccResCapacity = mb_b.nCapacity;
		}
	}

	//============================================
	// capacity for all resource
	public static int[] RESOURCE_Capacity = new int[6];

	public static void SetZeroCapacity(){
		// Clears per-resource capacities and reloads the shared storage capacity that
		// BUFF_Capacity adds to every resource.
		System.Array.Clear(RESOURCE_Capacity, 0, 6);
		ccStorageCapacity = BuildData.getStorageCapacity();
	}
	
	/// <summary>
	/// id must be 0 to 5, or indexing throws.
	/// </summary>
	public static int BUFF_Capacity(int id){
		int rst = RESOURCE_Capacity[id] + ccResCapacity + ccStorageCapacity;
		
		//percenatage
		int totalTechPrecentage = M3CC_TECH.TECH_StoragePoint_UpVal + 
			M3CC_BUFF_post.BUFF_wResProtect + M3CC_FORTRESS.BUFF_StoragePoint_UpVal;
		float pct = totalTechPrecentage * 0.01f;
		// Adds the floor of the base times the total percent. For example, a base of
		// 1000+200+300=1500 with bonuses 10+5+0=15 gives 1500*0.15=225, so the result is 1725.
		// Negative bonuses shrink it, and because pct is a float the floor can come out one lower
		// than exact arithmetic for some values.
		int offset = Mathf.FloorToInt(rst * pct);
		rst = rst + offset;
		
		return rst;
	}
	
	//============================================
	// grow point
	public static int[] RESOURCE_GrowPoint = new int[6];
	
	public static void SetZeroGrowPoint(){
		System.Array.Clear(RESOURCE_GrowPoint, 0, 6);
	}

	/// <summary>
	/// Finds the building at slot (gID, sID), then the res entry for that building's id and level,
	/// and adds its nVal to gID's total. A missing building or entry adds 0. gID indexes the array,
	/// so it must be 0 to 5.
	/// </summary>
	public static void M3IB_StatsGrowPoint(int gID, int sID){
		int growPt = 0;
		int kId = mb.PosAndIDToU16(gID, sID);
		if(BuildData.s_BuildingMap.ContainsKey(kId)){
			Build build = BuildData.s_BuildingMap[kId];
			kId = mb.PosAndIDToU16(build.byBuildID1, build.byLevel3);
			if(mb.res_map.ContainsKey(kId)){
				mb_res res = mb.res_map[kId];
				growPt = res.nVal;
			}
		}
		RESOURCE_GrowPoint[gID] += growPt;
	}
	/// <summary>
	/// Same lookup as M3IB_StatsGrowPoint, but it adds the build table's capacity instead.
	/// </summary>
	public static void M3IB_StatsCapacity(int gID, int sID){
		int capacity = 0;
		int kId = mb.PosAndIDToU16(gID, sID);
		if(BuildData.s_BuildingMap.ContainsKey(kId)){
			Build build = BuildData.s_BuildingMap[kId];
			kId = mb.PosAndIDToU16(build.byBuildID1, build.byLevel3);
			if(mb.build_map.ContainsKey(kId)){
				mb_build build2 = mb.build_map[kId];
				capacity = build2.nCapacity;
			}
		}
		RESOURCE_Capacity[gID] += capacity;
	}

	/// <summary>
	/// Each index is a slot number and each entry a resource id; entries of 0 are empty slots.
	/// </summary>
	private static void M3IB_StatsUraniumPoint(){
		int[] uranium_list = BuildData.s_BuildUranium;
		for(int i=0, im=uranium_list.Length; i<im; ++i){
			int resID = uranium_list[i];
			if(resID == 0){
				continue;
			}
			M3IB_StatsGrowPoint(resID, i);
			M3IB_StatsCapacity(resID, i);
		}
	}
	
	//command center
	public static void RESOURCE_StatsGrow() {
		//initial
		SetZeroGrowPoint();
		// Clearing must come first because the Stats helpers add with +=. Running the sums again
		// without clearing would double every total.
		SetZeroCapacity();
		SetZeroCommandCenter();
		
		//command center
		M3IB_StatsGrowPoint(5, 1);
		// Adds the building at slot (5, 1) into resource slot 5, on top of the values
		// SetZeroCommandCenter loaded separately.
		M3IB_StatsCapacity(5, 1);
		
		// uranium mine
		M3IB_StatsUraniumPoint();
		
		//mines
		int[] makeup_list = BuildData.s_BuildRes;
		// Same layout as the uranium list: index is the slot, entry the resource id, and 0 skips
		// the slot.
		for(int i=0, im=makeup_list.Length; i<im; ++i){
			int resID = makeup_list[i];
			if(resID == 0){
				continue;
			}
			M3IB_StatsGrowPoint(resID, i);
			M3IB_StatsCapacity(resID, i);
		}
	}
}
