/// <summary>
/// The player's character state as the server sends it, held in ChaID.sData and updated in place
/// by the replies that change it. The numeric suffix of each field is its position in the message.
/// Positions 64, 111 and 115 are not read by the client and have no field here. Each boost amount
/// (wGoldGrow19, wDmg29, wHit65...) is followed by its seconds left, which the load turns into the
/// end times the client keeps (RESOURCE_GrowTe and M3CC_BUFF *EndTimeSecs).
/// Resources, experience and the tick counters are unsigned; the client casts them to int to
/// compute and back to uint to store.
/// </summary>
public struct CharData
{
	/// <summary>
	/// The fields keep message order, the order their suffixes count, so a field moved or added in
	/// the middle puts every later suffix out of step with its position.
	/// </summary>
	public ushort		wPosX1;						//!< base position x on the world map
	public ushort		wPosY2;						//!< base position y on the world map
	public byte		byLevel3;					//!< commander level
	public uint		nExp4;						//!< experience within the level
	/// <summary>
	/// This field is the energy cap. byEnergyRT63 holds the current amount and nEnergyLastTick6 the
	/// wait for the next point. Decoration uses the same trio in wDeck119, wDeckRT120 and
	/// nDeckLastTick121.
	/// </summary>
	public byte		byEnergy5;					//!< energy cap
	public uint		nEnergyLastTick6;			//!< seconds until the next energy point
	public uint		nPVP7;						//!< arena coins
	public byte		byRank8;					//!< rank
	public byte		byCmd9;						//!< leadership level
	public byte		byHonorLevel10;				//!< honor level
	public ushort		wHonor11;					//!< honor within the level
	public byte		byVIP12;					//!< VIP level
	/// <summary>
	/// Gems, the five resources after them and arena coins in nPVP7 are uint. A negative int result
	/// cast back to store wraps rather than stopping at 0: -1 becomes 4294967295.
	/// </summary>
	public uint		nGem13;						//!< gems
	public uint		nGold14;					//!< gold
	public uint		nMetal15;					//!< metal
	public uint		nOil16;						//!< oil
	public uint		nSilicon17;					//!< silicon
	public uint		nUranium18;					//!< uranium
	/// <summary>
	/// Each boost amount is a ushort (0 to 65535) followed by an int count of seconds. The pairs
	/// run from 19 to 32 for the five resources, damage and damage reduction, and again from 65 to
	/// 74 for hit, dodge, crit, resist and march.
	/// </summary>
	public ushort		wGoldGrow19;				//!< gold output boost
	public int		nGoldGrowTe20;				//!< seconds left of the gold boost
	public ushort		wMetalGrow21;				//!< metal output boost
	public int		nMetalGrowTe22;				//!< seconds left of the metal boost
	public ushort		wOilGrow23;					//!< oil output boost
	public int		nOilGrowTe24;				//!< seconds left of the oil boost
	public ushort		wSiliconGrow25;				//!< silicon output boost
	public int		nSiliconGrowTe26;			//!< seconds left of the silicon boost
	public ushort		wUraniumGrow27;				//!< uranium output boost
	public int		nUraniumGrowTe28;			//!< seconds left of the uranium boost
	public ushort		wDmg29;						//!< damage boost
	public int		nDmgTe30;					//!< seconds left of the damage boost
	public ushort		wAntiDmg31;					//!< damage reduction boost
	public int		nAntiDmgTe32;				//!< seconds left of the damage reduction boost
	/// <summary>
	/// Skill levels are one byte each, so at most 255. Skill ids 13 and 14 sit apart near the end,
	/// as bySkillJJAttack124 and bySkillJJLife125.
	/// </summary>
	public byte		bySkillHit33;				//!< skill levels, SkillSCard ids 1 to 12
	public byte		bySkillDodge34;
	public byte		bySkillCrit35;
	public byte		bySkillResist36;
	public byte		bySkillZLAttack37;
	public byte		bySkillZLLife38;
	public byte		bySkillQTAttack39;
	public byte		bySkillQTLife40;
	public byte		bySkillXYAttack41;
	public byte		bySkillXYLife42;
	public byte		bySkillHMAttack43;
	public byte		bySkillHMLife44;
	public byte		byTechZLAttack45;			//!< tech levels, TechSCard ids 1 to 8
	public byte		byTechZLLife46;
	public byte		byTechQTAttack47;
	public byte		byTechQTLife48;
	public byte		byTechXYAttack49;
	public byte		byTechXYLife50;
	public byte		byTechHMAttack51;
	public byte		byTechHMLife52;
	/// <summary>
	/// TechSCard ids 9 to 14, 21 and 24 have no field in this struct. Ids 26 to 28 come later, at
	/// byTechMadeSpeed98, byTechJJAttack126 and byTechJJLife127.
	/// </summary>
	public byte		byTechMetalGrow53;			//!< tech levels, TechSCard ids 15 to 19
	public byte		byTechOilGrow54;
	public byte		byTechSiliconGrow55;
	public byte		byTechUraniumGrow56;
	public byte		byTechGoldGrow57;
	public byte		byTechCombatExp58;			//!< TechSCard id 20
	public byte		byTechMoveSpeed59;			//!< TechSCard id 22
	public byte		byTechBuildSpeed60;			//!< TechSCard id 23
	public byte		byTechResGrow61;			//!< TechSCard id 25
	public int		nGameLvl62;					//!< last campaign stage cleared
	public byte		byEnergyRT63;				//!< current energy
	public ushort		wHit65;						//!< hit boost
	public int		nHitTe66;					//!< seconds left of the hit boost
	public ushort		wDodge67;					//!< dodge boost
	public int		nDodgeTe68;					//!< seconds left of the dodge boost
	public ushort		wCrit69;					//!< crit boost
	public int		nCritTe70;					//!< seconds left of the crit boost
	public ushort		wResist71;					//!< resist boost
	public int		nResistTe72;					//!< seconds left of the resist boost
	public ushort		wMarch73;					//!< march speed boost
	public int		nMarchTe74;					//!< seconds left of the march speed boost
	/// <summary>
	/// Unlike the boost pairs, this count has no amount field before it.
	/// </summary>
	public int		nProtectTe75;				//!< protection time left, above 0 while protected
	public byte		byEnergyBuyTimes76;			//!< energy purchases today
	public byte		byPVELvl77;
	public int		nPVPTimes78;
	public int		nTotalGem79;				//!< gems ever bought, above 0 once the first charge is made
	public byte		byIcon80;					//!< avatar
	/// <summary>
	/// This is an absolute clock, unlike the *Te fields, which count seconds down.
	/// </summary>
	public int		nServerTick81;				//!< server clock in seconds, shown as hours, minutes and seconds
	public byte		byGameLvlBuffMetal82;		//!< campaign rewards boosts
	public byte		byGameLvlBuffOil83;
	public byte		byGameLvlBuffSilicon84;
	public byte		byGameLvlBuffUranium85;
	public byte		byGameLvlBuffGold86;
	public byte		byGameLvlBuffLife87;
	public byte		byGameLvlBuffDmg88;
	public int		nMonthCard89;				//!< month card days left
	public byte		byMonthCardGot90;			//!< 1 once today's month card reward is taken
	/// <summary>
	/// 0 is the no-alliance value, just as qwBuildTEID122, qwCombatID123 and qwItemTEID128 use 0
	/// for none.
	/// </summary>
	public ulong		qwHordeID91;				//!< alliance, 0 when in none
	public byte		byHordeLevel92;				//!< alliance level
	/// <summary>
	/// These follow the same order as the player's own bySkillHit33 to bySkillResist36: hit, dodge,
	/// crit, resist.
	/// </summary>
	public byte		byHordeHit93;				//!< alliance skill levels, SkillSCard ids 501 to 504
	public byte		byHordeDodge94;
	public byte		byHordeCrit95;
	public byte		byHordeResist96;
	public int		nGameLvlStone97;			//!< last stone stage cleared
	public byte		byTechMadeSpeed98;			//!< TechSCard id 26
	public byte		byDailyHonorBuy99;			//!< 1 once honor was bought today
	public int		nHeroID100;					//!< hero of the defence fleet
	public ushort		wFortune101;				//!< fortune
	public byte		byApnsMade102;				//!< push notice on build done, 0 off
	public byte		byApnsCombat103;			//!< push notice on attack, 0 off
	public ulong		qwAssistID104;				//!< object the player assists
	public int		nHordeHonor105;				//!< alliance honor
	public ulong		qwHordeHelpID106;			//!< TE the alliance was last asked to help with
	public byte		byHordeCupToday107;			//!< alliance cups gained today
	public int		nDailyRecharge108;			//!< recharged today
	public uint		nGotToday109;				//!< id of the next online gift, 0 when none is left today
	public uint		nGotLastTick110;			//!< time of the last online gift
	public byte		byAutoDefense112;			//!< 1 when the defence fleet is refilled by itself
	public byte		byOffice113;				//!< office given by the king, 0 none
	public byte		byIconCreate114;			//!< avatar unlocked by creating the character, 0 none
	public byte		byGift116;					//!< push notice on gifts, 0 off
	public int		nVIPPoint117;				//!< VIP points
	public byte		byAutoTrans118;				//!< 1 when chat is translated by itself
	/// <summary>
	/// Cap and current value are ushorts here, where energy uses bytes, so decoration can go past
	/// 255.
	/// </summary>
	public ushort		wDeck119;					//!< decoration cap
	public ushort		wDeckRT120;					//!< current decoration
	public uint		nDeckLastTick121;			//!< seconds until the next decoration point
	public ulong		qwBuildTEID122;				//!< TE of the building being upgraded, 0 none
	public ulong		qwCombatID123;				//!< combat under way, 0 none
	public byte		bySkillJJAttack124;			//!< skill levels, SkillSCard ids 13 and 14
	public byte		bySkillJJLife125;
	public byte		byTechJJAttack126;			//!< tech levels, TechSCard ids 27 and 28
	public byte		byTechJJLife127;
	/// <summary>
	/// Like qwBuildTEID122, this field holds a single timer id, with 0 when none runs.
	/// </summary>
	public ulong		qwItemTEID128;				//!< TE of the item being made, 0 none
}
