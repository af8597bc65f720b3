/*
 * Tracks timed combat buffs, each with an end time in seconds set from outside and a value read
 * from ChaID.sData. RefreshToBUFF compares xd_gameware.GetCurTime with each end time, keeping the
 * character value while the buff runs and zero otherwise. StatsBUFF_n counts how many end times,
 * protection included, are still ahead. Both read the clock on each call, so end times must be set
 * before either is called.
 */
using UnityEngine;

/// <summary>
/// buff and status time support C# function in live.
/// </summary>
public static class M3CC_BUFF{
	//effect
	private static int BUFF_wDmg29 = 0;
	public static int BUFF_DmgEndTimeSecs=0;
	private static int BUFF_wAntiDmg31 = 0;
	public static int BUFF_AntiDmgEndTimeSecs=0;
	
	private static int BUFF_wHit65 = 0;
	public static int BUFF_HitTeEndTimeSecs=0;
	private static int BUFF_wDodge67 = 0;
	public static int BUFF_DodgeTeEndTimeSecs=0;
	private static int BUFF_wCrit69 = 0;
	public static int BUFF_CritTeEndTimeSecs=0;
	private static int BUFF_wResist71 = 0;
	public static int BUFF_ResistTeEndTimeSecs=0;
	public static int BUFF_wMarch73=0;
	public static int BUFF_MarchTeEndTimeSecs=0; //time in seconds
	public static int BUFF_ProtectTeEndTimeSecs=0; //time in seconds
	
	/// <summary>
	/// Shared wait objects that coroutines can yield repeatedly without allocating a new wait each
	/// time.
	/// </summary>
	public static WaitForSeconds wait1sec = new WaitForSeconds(1);
	public static WaitForSeconds wait60secs = new WaitForSeconds(60);
	
	public static int BUFF_n = 0;
	public static void RefreshToBUFF(){
		int curTimeSecs = xd_gameware.GetCurTime();
		// The 1/0 flag times the value zeroes an expired effect without branching: with end 1000,
		// now 999 keeps the full value, while now 1000 gives 0, because the end second itself
		// counts as expired.
		int is_dmg_check = (curTimeSecs < BUFF_DmgEndTimeSecs) ? 1 : 0;
		BUFF_wDmg29 = is_dmg_check * ChaID.sData.wDmg29;
		
		int is_antiDmg_check = (curTimeSecs < BUFF_AntiDmgEndTimeSecs) ? 1 : 0;
		BUFF_wAntiDmg31 = is_antiDmg_check * ChaID.sData.wAntiDmg31;
		
		int is_hit_check = (curTimeSecs < BUFF_HitTeEndTimeSecs) ? 1 : 0;
		BUFF_wHit65 = is_hit_check * ChaID.sData.wHit65;
		
		int is_Dodge_check = (curTimeSecs < BUFF_DodgeTeEndTimeSecs) ? 1 : 0;
		BUFF_wDodge67 = is_Dodge_check * ChaID.sData.wDodge67;
		
		int is_Crit_check = (curTimeSecs < BUFF_CritTeEndTimeSecs) ? 1 : 0;
		BUFF_wCrit69 = is_Crit_check * ChaID.sData.wCrit69;
		
		int is_Resist_check = (curTimeSecs < BUFF_ResistTeEndTimeSecs) ? 1 : 0;
		BUFF_wResist71 = is_Resist_check * ChaID.sData.wResist71;
		
		int is_March_check = (curTimeSecs < BUFF_MarchTeEndTimeSecs) ? 1 : 0;
		BUFF_wMarch73 = is_March_check * ChaID.sData.wMarch73;
	}

	/// <summary>
	/// Recounted from zero on each call, so the result is 0 to 8. Protection has no value field
	/// here, so it only adds to this count.
	/// </summary>
	public static void StatsBUFF_n(){
		BUFF_n = 0;
		int curTimeSecs = xd_gameware.GetCurTime();
		
		if(curTimeSecs<BUFF_AntiDmgEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_DmgEndTimeSecs){
			BUFF_n++;
		}
		
		if(curTimeSecs<BUFF_HitTeEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_DodgeTeEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_CritTeEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_ResistTeEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_MarchTeEndTimeSecs){
			BUFF_n++;
		}
		if(curTimeSecs<BUFF_ProtectTeEndTimeSecs){
			BUFF_n++;
		}
	}
}
