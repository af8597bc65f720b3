/*
 * Turns the character's office into percentage bonuses. StatsToBuff_post looks up
 * ChaID.sData.byOffice113 in the office table and copies its percentages into static fields, or
 * zeroes them all through Clear when the office has no entry. Other code reads these fields, for
 * example BUFF_wResProtect in storage capacity.
 */
using UnityEngine;

public static class M3CC_BUFF_post{
	public static int BUFF_wResGrow;
	
	public static int BUFF_wResProtect;
	public static int BUFF_wBuildPct;
	public static int BUFF_wTechPct;
	public static int BUFF_wShipMadePct;
	
	public static int BUFF_wHealthPct;
	public static int BUFF_wDmgPct;
	
	public static int BUFF_wMarchPct;
	
	public static void StatsToBuff_post(){
		int byOffice = ChaID.sData.byOffice113;
		if(mb_kingwar_sp.office_map.ContainsKey(byOffice)){
			mb_office mb = mb_kingwar_sp.office_map[byOffice];
			BUFF_wResGrow=mb.nResGrowPct;
			
			BUFF_wResProtect=mb.nResProtectPct;
			BUFF_wBuildPct=mb.nBuildPct;
			BUFF_wTechPct=mb.nTechPct;
			BUFF_wShipMadePct=mb.nShipMadePct;
			
			BUFF_wDmgPct = mb.nAttackPct;
			
			BUFF_wHealthPct = mb.nHealthPct;
			
			BUFF_wMarchPct=mb.nMarchPct;
		}else{
			Clear();
		}
	}
	
	public static void Clear(){
		BUFF_wResGrow=0;
		
		BUFF_wResProtect=0;
		BUFF_wBuildPct=0;
		BUFF_wTechPct=0;
		
		BUFF_wShipMadePct=0;
		
		BUFF_wDmgPct = 0;
		BUFF_wHealthPct = 0;

		BUFF_wMarchPct=0;
	}
}
