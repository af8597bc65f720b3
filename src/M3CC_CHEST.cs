/*
 * Builds the defending fleet for a horde challenge boss. BOSS_Horde_Scout looks up the challenge
 * by id and stores its localized name. It unpacks the challenge's flat int array into fleet
 * records through ToSetDefense, then overwrites each record's count from the boss card. Results
 * are kept in the shared static fields.
 */
using UnityEngine;
using System.Collections.Generic;

public static class M3CC_CHEST {
	public static string	s_HordeBossName;
	public static SetDefense_gamelvl[]	s_Fleets	= new SetDefense_gamelvl[0] ;
	public static void BOSS_Horde_Scout (int sID)
	{
		System.Array.Clear (s_Fleets, 0, s_Fleets.Length);
		if (mb_horde_sp.horde_challenge_map.ContainsKey (sID)){
			mb_horde_challenge hordeCha	= mb_horde_sp.horde_challenge_map[sID];
			s_HordeBossName 			= mb.GetLangByTag (hordeCha.szName);
			s_Fleets					= ToSetDefense (ref hordeCha.fleets);
			HordeBossSCard card			= HordeChallengeSCard.GetBoss (sID);
			if (null != card){
				for (int i=0, j=s_Fleets.Length;i<j;i++){
					int sPos			= s_Fleets[i].byPos;
					// byPos is 1-based, so a fleet at byPos 3 takes its count from byShipDesc[2].
					s_Fleets[i].n		= card.byShipDesc[sPos-1].wNum2;
				}
			}
		}
	}
	public static SetDefense_gamelvl[] ToSetDefense (ref int[] n)
	{
		int sInd					= 0;
		int len						= n.Length;
		List<SetDefense_gamelvl>	Lm	= new List<SetDefense_gamelvl> ();
		while (sInd < len)
		{
			// Reads groups of five ints (pos, ship, count, AP, health); a 12-int array gives two
			// records and drops the last two ints.
			if (len-sInd < 5){
				return Lm.ToArray ();
			}
			SetDefense_gamelvl tmp 	= new SetDefense_gamelvl ();
			tmp.byPos				= n[sInd++];
			tmp.nShipID				= n[sInd++];
			tmp.n					= n[sInd++];
			tmp.nAP					= n[sInd++];
			tmp.nHealth				= n[sInd++];
			Lm.Add (tmp);
		}
		return Lm.ToArray ();
	}
}
