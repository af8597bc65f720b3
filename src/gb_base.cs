/*
 * Declares plain data records, one class per set of values, each holding only public mutable
 * fields and, in most cases, an empty public constructor, so every field starts at its C# default
 * (0, 0f or null) until other code assigns it. No class has methods, validation or checks, and
 * nothing ties one record to another; many merely carry an nID field alongside others. Array
 * fields are where the starting values differ: some begin as fixed-size or empty arrays, one
 * begins as null, as noted at each.
 */
using UnityEngine;


public class mb_server
{
    public int nID;
    public string szAreaName;
    public int nTag;
    public int TileID;
    public int byPos;
    public mb_server() { }
}

public class mb_iap
{
    public int nID;
    public int nGemCount;
    /// <summary>
    /// Price, discount and priceOld are float while the gem and point counts are int, so arithmetic
    /// mixing them yields float.
    /// </summary>
    public float Price;
    public float discount;
    public int flags;
    public string szName;
    public int hordePoint;
    public int vipPoint;
    public float priceOld;
    public string szGift;

    /// <summary>
    /// Like the other empty constructors here, this sets nothing, leaving strings such as szName
    /// and szGift null and numbers at zero.
    /// </summary>
    public mb_iap() { }
}

public class mb_faq
{
    public int nID;
    public string faq;
    public string szIconAddr;
    public mb_faq() { }
}

public class mb_gift
{
    public int nID;
    public string szGift;
    public string szDesc;
    public mb_gift() { }
}

public class mb_cmndef
{
    public int nID;
    public float fVal;

    public mb_cmndef() { }
}

public class mb_sound
{
    public int nID;
    public string szPath;
    public string szName;

    public mb_sound() { }
}

/// <summary>
/// mb_font_app, mb_color_app and mb_json_app declare no constructor, so C# supplies a public
/// parameterless one that behaves like the empty constructors elsewhere.
/// </summary>
public class mb_font_app
{
    public string szID;
    public float fVal;
    public string szDesc;
}

public class mb_color_app
{
    public string szName;
    public int nID;
    public int nCup;
    /// <summary>
    /// rgb starts as three zeros, so indexes 0 to 2 are valid on a new instance; being public, the
    /// field can still be replaced by an array of another length or by null.
    /// </summary>
    public int[] rgb = new int[3];
}

public class mb_json_app
{
    public int nID;
    public string szDesc;
}

public class mb_power
{
    public int nLevel;
    public int nShipID;
    public int nPower;
    public mb_power() { }
}

public class mb_vip
{
    public int nID;
    public int payGem;
    public int nBuildTE;
    public int nWaitForTE;
    public int nMarchTE;
    public int nPayEnergyTimes;
    public int nEveryDayArenaTimes;
    public int nSpeedUpFree;
    public int nResGrowUp;
    public int nMarchSpeedUp;
    public int nBuildSpeedUp;
    public int nShipMadeUp;
    public int nTechDevUp;
    public int nPropMadeUp;
    public int nAP;
    public int nHP;
    public int nMarchNPCSpeedUp;
    public mb_vip() {}
}

/// <summary>
/// Carries both nID and nLevel, so several instances may share one nID and differ by nLevel; the
/// class itself keeps no rule about uniqueness of either field.
/// </summary>
public class mb_build
{
    public int nID;
    public int nLevel;
    public int priceMetal;
    public int priceOil;
    public int priceSilicon;
    public int priceUranium;
    public int priceGold;
    public int nTime;
    public int nCapacity;
    public mb_build() { }
}

public class mb_build_limit
{
    public int nID;
    public int nPosID;
    public int nUnlockLevel;
    public mb_build_limit() { }
}

public class mb_build_app
{
    public int nID;
    public string szName;
    public string szDesc;
    public string szIconAddr;
    public string szBaseAddr;
    public mb_build_app() { }
}

public class mb_ship {
	public int nID;
	public int nSubtype;
	public int nAP;
	public int nAC;
	public int nHP;
	public int nHit;
	public int nDodge;
	public int nCrit;
	public int nStamina;
    public int nCapacity;
    public mb_ship() { }
}

public class mb_ship_app {
	public int nID;
	public string szName;
	public string szDesc;
	public string szIconAddr;
	public string szBaseAddr;
	public string szFleetAddr;

    public mb_ship_app() { }
}

public class mb_ship_limit
{
    public int nID;
    public int nUnlockGrade;

    public mb_ship_limit() { }
}

public class mb_ship_lvlup {
	public int nID;
	public int priceMetal;
	public int priceOil;
	public int priceSilicon;
	public int priceUranium;
	public int priceGold;
	public int nTimeCount;
	// ID of sublimate item
	public int[] priceItem = new int[2];
    public mb_ship_lvlup() { }
}

public class mb_ship_made {
	public int nID;	
	public int priceMetal;
	public int priceOil;
	public int priceSilicon;
	public int priceUnrauim;
	public int priceGold;
	public int nTime;
    public mb_ship_made() { }
}

public class mb_ship_aura {
	public int nID;
	public int dmg;
	public int crit;
	public int anti_dmg;
	public int anti_dmgHM;

    public mb_ship_aura() { }
}

public class mb_ship_repair {
	public int nID;
	public int priceGold;
	/// <summary>
	/// priceGem is a float while priceGold is an int, so only the gem price can hold a fraction.
	/// </summary>
	public float priceGem;
    public mb_ship_repair() { }
}

public class mb_ship_boost {
	public int nID;
	public int nUnlockGrade;
    public mb_ship_boost() {}
}

public class mb_ship_buff {
	public int nID;
	public int byRound;
	public int byObjType;
	public int byKeepTurn;
	public int byDelAttack;
	public int byDelBehit;
	public int byLifePct;
	public int nLifeVal;
	public int byLifePctOut;
	public int byDmgPct;
	public int byAntiDmgPct;
	public int byDotPct;
	public int byOP;
	public int nStatus;
	public string szFX;
	public string szIconAddr;
    public mb_ship_buff() { }
}

/// <summary>
/// Has no nID; nShipID and nSKILL are its identifying fields, and nothing stops several instances
/// from sharing an nShipID.
/// </summary>
public class mb_ship_skill {
	public int nShipID;
	public int nSKILL;
	public int byProb;
	public int nDEBUFF;
    public mb_ship_skill() { }
}

/// <summary>
/// mb_cmd, mb_honor and mb_lvl carry nLevel rather than nID as their first field, each pairing a
/// level with one or two int values.
/// </summary>
public class mb_cmd {
	public int nLevel;
	public int nSucc;
	public int nArmy;
    public mb_cmd() { }
}

public class mb_honor {
	public int nLevel;
	public int nHonor;
    public mb_honor() { }
}

public class mb_lvl {
	public int nLevel;
	public int nExp;
	public int nArmy;
    public mb_lvl() { }
}

public class mb_rank {
	public int nRank;
	public int nLvl;
	public int nGold;
	public int nHonor;
    public mb_rank() { }
}

public class mb_res {
	public int nID;
	public int nLevel;
	public int nVal;
    public mb_res() { }
}

public class mb_task {
	public int nID;
	public int nType;
	public string szName;
	/// <summary>
	/// doneConditions, giveItem and giveShip start as empty arrays rather than null, so a new
	/// mb_task can be looped over or have its Length read without a null check.
	/// </summary>
	public int[] doneConditions = new int[0];
	public int nSortVal;
	public int giveExp;
	public int giveGem;
	public int giveHonor;
	public int giveGold;
	public int giveMetal;
	public int giveOil;
	public int giveSilicon;
	public int giveUnranium;
    public int[] giveItem = new int[0];
    public int[] giveShip = new int[0];
	public string szFini;
	public string szDesc;
	public string szIconAddr;

    public mb_task() { }
}

public class mb_item {
	public int nID;
	public int nMadeTime;
	public int priceMetal;
	public int priceOil;
	public int priceSilicon;
	public int priceUnranium;
	public int priceGold;
	/// <summary>
	/// priceProps has no initializer and stays null on a new mb_item, unlike giveProps below, which
	/// starts empty; reading priceProps.Length on a fresh instance throws NullReferenceException.
	/// </summary>
	public int[] priceProps;
	public int priceDiamond;
	public int giveMetal;
	public int giveOil;
	public int giveSilicon;
	public int giveUnranium;
	public int giveGold;
	public int giveDiamond;
	public int[] giveProps = new int[0];
	public int giveData1;
	public int nTimeout;
	public int canBeBuy;
	public int priceCup;
    public mb_item() { }
}

public class mb_item_app {
	public int nID;
	public string szName;
	public string szDesc;
	public int nType;
	public string szIconAddr;
	public int nSortVal;
	public int canBeUse;
	public string szSrcDesc;
	public int propGrade;

    public mb_item_app() { }
}

public class mb_item_limit {
    public int nID;
	public int nUnlockGrade;
	public int nSortVal;
    public int nType;
    public mb_item_limit() { }
}

public class mb_tech
{
    public int nID;
    public int nLevel;
    public int nUpVal;
    public int priceMetal;
    public int priceOil;
    public int priceSilicon;
    public int priceUnranium;
    public int priceGold;
    public int nTimeCount;
    public mb_tech() { }
}

public class mb_tech_app
{
    public int nID;
    public string szName;
    public string szDesc;
    public string szIconAddr;
    public mb_tech_app() { }
}

public class mb_tech_limit
{
    public int nID;
    public int nUnlockGrade;
    public mb_tech_limit() { }
}

public class mb_skill
{
    public int nID;
	public int nLevel;
	public int nUpVal;
	public int priceMadal;
    public mb_skill() { }
}

public class mb_skill_app
{
    public int nID;
    public string szName;
    public string szDesc;
    public string szDesc1;
    public string szIconAddr;
    public mb_skill_app() { }
}

public class mb_stone {
	public int nID;
	public int level;
	/// <summary>
	/// UpAP and UpHP are floats while level and priceStone are ints.
	/// </summary>
	public float UpAP;
	public float UpHP;
	public int priceStone;
    public mb_stone() { }
}
public class mb_stone_app {
	public int nID;
	public string szName;
    public mb_stone_app() { }
}

public class mb_build_slot {
	public int slots;
	public int priceGem;
    public mb_build_slot() { }
}

public class mb_energy {
	public int nTimes;
	public int n;
	public int priceGem;
    public mb_energy() { }
}

public class mb_local {
	public string lang;

    public mb_local() { }
}

public class mb_protocol
{
    public string proto;
    public mb_protocol() { }
}

public class mb_daily
{
    public int nID;
    public int nVipPoint;
    public int nDiamond;
    /// <summary>
    /// propList starts empty, not null, the same way the array fields of mb_task do.
    /// </summary>
    public int[] propList = new int[0];
    public mb_daily() { }
}

public class mb_activity
{
    public int nID;
    public string szName;
    public int op;
    public int byLevel;
    public int byVIP;
    public int byVIP2;
    public int byDayTimes;
    public string szDesc;
    public int byData;
    public string szIconAddr;
    public mb_activity() { }
}

public class mb_lotto
{
    public int nID;
    public int priceGem;
    public int nTimes;
    public string szName;
    public string szDesc;
    public string szIconAddr;
    public string szExp;
    public mb_lotto() { }
}

public class mb_horde_gather
{
    public int nResType;
    public int dijici;
    public int nPoints;
    public int nResCount;
    public int nGemCount;
    public int nMedalCount;
    public int nCupCount;
    public mb_horde_gather() { }
}

public class mb_daily_honor
{
    public int nID;
    public int honorNum;
    public int priceGold;
    public int priceGems;
    public string szName;
    public string szDesc;
    public string szIconAddr;
    public mb_daily_honor() { }
}

public class mb_npc
{
    public int nLvl;
    public int nScoutGold;
    public mb_npc() { }
}


/// <summary>
/// mb_local, mb_protocol and mb_text_app hold only string fields, so a new instance of each carries
/// nulls until assigned.
/// </summary>
public class mb_text_app  {
	public string szTag;
	public string lang;
    public mb_text_app() { }
}
