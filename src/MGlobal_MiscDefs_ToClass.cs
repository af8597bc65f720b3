/*
 * Declares plain value-type records, enums and constant tables; nothing here has behaviour,
 * allocation or validation. The structs hold numbers plus name fields stored as byte arrays, and a
 * default instance leaves every such array null, so whatever fills a struct must create each
 * array. The trailing number on each field counts its position, and each nLen constant takes the
 * slot just before the array it pairs with, at 32 for names and 4 for nicks, matching
 * kf_charname_len and kf_hordenick_len in cmndef. Two static classes hold single shared copies of
 * values, while the enums and M3CC_MOSO name small integer codes.
 */
using UnityEngine;
/// <summary>
/// Constants take no space in the struct; by the numbering, nLen2 pairs with szKingName3 and nLen7
/// with szHordeNick8.
/// </summary>
public struct WorldInfo
{
	public const int	nLen2	=	32;
	public const int	nLen7	=	4;
 	public byte		byWOrldID1;					//!< 服务器编号
 	public byte[]		szKingName3;				//!< 王名
 	public byte		byCharNum4;					//!< 人数
 	public byte		byOnlineStatus5;			//!< 是否在线
 	public byte		byLoadStatus6;				//!< 忙闲
 	public byte[]		szHordeNick8;				//!< 联盟简称
 	public byte		byFlag9;					//!< 状态
}
/// <summary>
/// Three buffers: nLen4 pairs with szName5, nLen9 with szHordeName10, nLen12 with szHordeNick13.
/// Copying a PlayerDesc copies the array references, so two copies share the same name bytes and
/// editing one buffer shows in both.
/// </summary>
public struct PlayerDesc
{
	public const int	nLen4	=	32;
	public const int	nLen9	=	32;
	public const int	nLen12	=	4;
	public ushort		wPosX1;						//!< 位置坐标x
	public ushort		wPosY2;						//!< 位置坐标y
	public byte		byLevel3;					//!< 领主等级
	public byte[]		szName5;					//!< 领主名称
	public ulong		qwID6;						//!< 领主ID
	public int		nPower7;					//!< 战力
	public byte		byRank8;					//!< 官职
	public byte[]		szHordeName10;				//!< 联盟名称
	public int		nProtectTe11;				//!< 保护时间
	public byte[]		szHordeNick13;				//!< 联盟简称
	public byte		byIconColor14;				//!< 旗帜颜色
	public byte		byIconShape15;				//!< 旗帜形状
	public byte		byIconPat16;				//!< 旗帜图案
	public byte		byHead17;					//!< 头像
}
/// <summary>
/// Has no array fields, so a default NPCDesc is complete, with every field zero.
/// </summary>
public struct NPCDesc
{
	public ushort		wPosX1;						//!< 位置坐标x
	public ushort		wPosY2;						//!< 位置坐标y
	public byte		byLevel3;					//!< 等级
	public byte		byType4;					//!< 类型
	public ulong		qwID5;						//!< ID
}
public struct ResDesc
{
	public ulong		qwID1;						//!< 资源点id
	public byte		byAct2;						//!< 资源点开采情况
	public ushort		wPosX3;						//!< 位置坐标x
	public ushort		wPosY4;						//!< 位置坐标y
	public byte		byLevel5;					//!< 等级
	public byte		byType6;					//!< 类型
}
/// <summary>
/// Values are implicit from 0: TILE_0 is 0, TILE_RESOURCE 1, up to TILE_HORDEBUILD at 5. Inserting
/// a member in the middle renumbers every later one, which changes any stored or compared integer.
/// </summary>
public enum TILE_TYPE
{
	TILE_0,
	TILE_RESOURCE,
	TILE_ISLAND,
	TILE_THRONE,
	TILE_NPC,
	TILE_HORDEBUILD,
}

public struct HordeChallengeShip
{
	public ushort		wID1;
}

public struct HordeChallengeShipDesc
{
	public ushort		wShipID1;
	public ushort		wNum2;
}


public struct HordeWord
{
	public byte		byType1;
	public byte		bySize2;
}



public struct HordeGather
{
	public int		nCD1;
	public byte		by5Use2;
	public byte		by10Use3;
	public byte		byNum4;
}

public struct HordeGot
{
	public ushort		wID1;
}

public struct HordeGone
{
	public ushort		wID1;
}

/// <summary>
/// All four counts are bytes, so each is limited to 0 to 255.
/// </summary>
public struct HordeChallenge
{
	public byte		byChallenge1;
	public byte		byNumChallenge2;
	public byte		byNumGone3;
	public byte		byNumGot4;
}
/// <summary>
/// nLen6 pairs with szCharName7, the only buffer here.
/// </summary>
public struct HordeHelp
{
	public const int	nLen6	=	32;
	public ulong		qwID1;
	public byte		byType2;
	public int		nTime3;
	public int		nID4;
	public int		nData5;
	public byte[]		szCharName7;
}

/// <summary>
/// One process-wide copy of a horde's details. Static fields start at zero or null and keep the
/// last value written, so reading before any write gives null strings and zero numbers, and filling
/// in a second horde replaces the first. Unlike the structs, its names are already strings rather
/// than byte buffers.
/// </summary>
public static class OtherHorde
{
	public static ulong qwHordeID1;
	public static string szName;
	public static string szNick;
	public static string szAnnounce;
	public static string szIntro;
	public static string szLeaderName;
	/// <summary>
	/// byNum and byLevel are declared int despite their prefix, so they are not held to the byte
	/// range.
	/// </summary>
	public static int byNum;
	public static int nPower;
	public static int byLevel;
	public static byte byOpen;
	public static byte byIconColor;
	public static byte byIconPat;
	public static byte byIconShape;
}

/// <summary>
/// nLen2 pairs with szHordeName3, nLen4, at 4, with szHordeNick5, and nLen9 with szKingName10.
/// </summary>
public struct KingwarLog
{
	public const int	nLen2	=	32;
	public const int	nLen4	=	4;
	public const int	nLen9	=	32;
	public int		nID1;
	public byte[]		szHordeName3;
	public byte[]		szHordeNick5;
	public byte		byIconColor6;
	public byte		byIconShape7;
	public byte		byIconPat8;
	public byte[]		szKingName10;
	public byte		byKingIcon11;
	public int		nKingTime12;
}

/// <summary>
/// nLen5 pairs with szHordeNick6, nLen11 with szHordeName12 and nLen13 with szKingName14; qwID4 and
/// qwHordeID10 are two separate ulong IDs.
/// </summary>
public struct KingCityDesc
{
	public const int	nLen5	=	4;
	public const int	nLen11	=	32;
	public const int	nLen13	=	32;
	public ushort		wPosX1;
	public ushort		wPosY2;
	public byte		byType3;
	public ulong		qwID4;
	public byte[]		szHordeNick6;
	public byte		byIconColor7;
	public byte		byIconShape8;
	public byte		byIconPat9;
	public ulong		qwHordeID10;
	public byte[]		szHordeName12;
	public byte[]		szKingName14;
	public byte		byKingIcon15;
	public byte		byFlag16;
}


public struct Star
{
	public ushort		wID1;
	public byte		byStar2;
}

/// <summary>
/// Members run 0 to 4 by default, then Starlab_mech jumps to 8, leaving 5 to 7 unnamed. Casting any
/// of those integers still succeeds and yields an unnamed value, so a switch over this type needs a
/// default branch.
/// </summary>
public enum StarlabTeType
{
	Starlab_0,
	Starlab_zl,
	Starlab_qt,
	Starlab_xy,
	Starlab_hm,
	Starlab_mech = 8,
}
public struct ShopOff
{
	public int		nItemID1;
}

public struct ShopLog
{
	public int		nItemID1;
	public ushort		wMaxNum2;
	public ushort		wBuyNum3;
}

public struct Hot
{
	public int		nItemID1;
	public ushort		wMax2;
	public ushort		wNum3;
}
/// <summary>
/// grab_metal is 1 through grab_gold at 5, in the same metal, oil, silicon, uranium, gold order as
/// the HordeStore fields.
/// </summary>
public enum GrabAniType
{
	grab_0,
	grab_metal,
	grab_oil,
	grab_silicon,
	grab_uranium,
	grab_gold,
}
public struct HordeSkill
{
	public ushort		wSkillID1;
	public byte		byLevel2;
	public int		nPoint3;
}
public struct HeroSkill
{
	public byte		bySkillID1;
	public ushort		wSkillVal2;
	/// <summary>
	/// sbyte, so this change value can be negative, from -128 to 127, unlike the unsigned skill
	/// value above it.
	/// </summary>
	public sbyte		byChgVal3;
}
public struct Stone
{
	public int		nStoneID1;
	public byte		byStoneLvl2;
}

public struct GamelvlStone
{
	public int  nID1;
}

public struct HordeJob
{
	public const int	nLen2	=	32;
	public ulong		qwCharID1;
	public byte[]		szName3;
	public byte		byJob4;
}

public struct HordeTroop
{
	public const int	nLen2	=	32;
	public ulong		qwCharID1;
	public byte[]		szCharName3;
	public ulong		qwCombatID4;
}

/// <summary>
/// Two limits, then a total and a today figure for each of five resources in metal, oil, silicon,
/// uranium, gold order; all are signed int.
/// </summary>
public struct HordeStore
{
	public int		nTotalMax1;
	public int		nTodayMax2;
	public int		nTotalMetal3;
	public int		nTotalOil4;
	public int		nTotalSilicon5;
	public int		nTotalUranium6;
	public int		nTotalGold7;
	public int		nTodayMetal8;
	public int		nTodayOil9;
	public int		nTodaySilicon10;
	public int		nTodayUranium11;
	public int		nTodayGold12;
}

/// <summary>
/// Carries one resource type with three figures, where HordeStore carries all five resources at
/// once.
/// </summary>
public struct HordeStoreChg
{
	public byte		byType1;
	public int		nCur2;
	public int		nTotal3;
	public int		nToday4;
}

/// <summary>
/// Holds the same by5Use/by10Use pair and CD countdown as HordeGather, but at different positions,
/// so the two cannot be mapped field by field by order.
/// </summary>
public struct HordeDonate
{
	public byte		byResType1;
	public int		nRes2;
	public int		nCup3;
	public byte		by5Use4;
	public byte		by10Use5;
	public int		nCD6;
}
public struct HeroJail
{
	public const int	nLen3	=	32;
	public ulong		qwCharID1;					//!< 玩家ID
	public int		nHeroID2;					//!< 英雄ID
	public byte[]		szCharName4;				//!< 玩家名字
	public int		nJailTimeout5;				//!< 超时
}

public struct Hero
{
	public const int	nLen3	=	32;
	public int		nHeroID1;
	public byte		byStatus2;
	public byte[]		szCharName4;				//!< 英雄名字
	public int		nJailTimeout5;
	public int		nRebornTimeout6;
}

/// <summary>
/// Three buffers: nLen3 pairs with szHordeName4, nLen5 with szLeaderName6, and nLen13, at 4, with
/// szHordeNick14.
/// </summary>
public struct Horde
{
	public const int	nLen3	=	32;
	public const int	nLen5	=	32;
	public const int	nLen13	=	4;
	public ulong		qwHordeID1;					//!< 联盟ID
	public byte		byLevel2;					//!< 等级
	public byte[]		szHordeName4;				//!< 联盟名字
	public byte[]		szLeaderName6;				//!< 首领名字
	public byte		byNum7;						//!< 成员数
	public int		nPower8;					//!< 联盟合战斗力
	public int		nPoint9;					//!< 联盟科技点数
	public byte		byInSize10;					//!< 内政人数
	public byte		byOutSize11;				//!< 对外人数
	public byte		byJob12;					//!< 职务
	public byte[]		szHordeNick14;				//!< 联盟简称
	public byte		byIconColor15;				//!< 旗帜颜色
	public byte		byIconShape16;				//!< 旗帜形状
	public byte		byIconPat17;				//!< 旗帜图案
	public byte		byImpeachNum18;				//!< 弹劾
	public byte		byImpeachMax19;				//!< 弹劾上限
	public byte		byImpeachSelf20;			//!< 弹劾自己
	public byte		byOpen21;					//!< 审批
	public int		nLeaderLastLoginTime22;		//!< 对长上次登陆时间
}

public struct HordeDoHelp
{
	public ulong		qwID1;
	public int		nGem2;
	public int		nTime3;
}
public struct HordeList
{
	public const int	nLen2	=	32;
	public const int	nLen6	=	4;
	public ulong		qwHordeID1;					//!< 联盟ID
	public byte[]		szHordeName3;				//!< 联盟名字
	public byte		byNum4;						//!< 联盟人数
	public int		nPower5;					//!< 联盟战斗力
	public byte[]		szHordeNick7;				//!< 联盟简称
	public byte		byIconColor8;				//!< 旗帜颜色
	public byte		byIconShape9;				//!< 旗帜形状
	public byte		byIconPat10;				//!< 旗帜图案
	public byte		byOpen11;					//!< 是否公开
}
public struct HordeBuild
{
	public byte		byBuildID1;					//!< 联盟建筑ID
	public byte		byPos2;						//!< 联盟建筑位置
	public byte		byLevel3;					//!< 联盟建筑等级
	public ushort		wPosX4;						//!< 联盟建筑坐标X
	public ushort		wPosY5;						//!< 联盟建筑坐标Y
	public int		nVal6;						//!< 联盟建筑维护
	public int		nCurVal7;					//!< 联盟建筑维护
	public byte		byStatus8;					//!< 联盟建筑状态
	public byte		byType9;					//!< 联盟建筑类型
	public int		nSpeed10;					//!< 联盟建筑移动速度
	public byte		byTerritory11;				//!< 联盟建筑领地收到影响
}
public struct HordeMan
{
	public const int	nLen2	=	32;
	public ulong		qwCharID1;					//!< 玩家ID
	public byte[]		szCharName3;				//!< 名字
	public byte		byLevel4;					//!< 领主等级
	public byte		byJob5;						//!< 职务
	public int		nPower6;					//!< 战斗力
	public int		nPoint7;					//!< 总筹码
	public int		nLastLoginTime8;			//!< 上次登陆时间
	public int		nPointToday9;				//!< 今日筹码
	public int		nPointDaily10;				//!< 今日日常活动筹码
}
public struct HordeReq
{
	public const int	nLen2	=	32;
	public const int	nLen6	=	4;
	public ulong		qwID1;						//!< 玩家ID
	public byte[]		szName3;					//!< 玩家名字
	public byte		byType4;					//!< 领主等级
	public int		nPower5;					//!< 战斗力
	public byte[]		szNick7;					//!< 联盟简称
	public byte		byIconColor8;				//!< 旗帜颜色
	public byte		byIconShape9;				//!< 旗帜形状
	public byte		byIconPat10;				//!< 旗帜图案
}

public struct HordePoint
{
	public ulong		qwCharID1;					//!< 玩家ID
	public int		nTotalPoint2;				//!< 总筹码
	public int		nDailyPoint3;				//!< 今日日常活动筹码
	public int		nTodayPoint4;				//!< 今日日常活动筹码
}

public struct TEMadeItem
{
	public ulong		qwID1;						//!< TEID
	public int		nItemID2;					//!< 建造道具ID
	public byte		byNum3;						//!< 道具个数
	public int		nTimeout4;					//!< 倒数秒数
	public byte		byTEType5;					//!< TE类型
	/// <summary>
	/// Nested enum giving type_te 0 and type_wait 1, the same integers as TeListType.TLT_te and
	/// TLT_wait. Each TE struct declares its own copy, so these are distinct types and converting
	/// between them needs a cast through int.
	/// </summary>
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}

public struct TEBoost
{
	public ulong		qwID1;						//!< TEID
	/// <summary>
	/// Ship ID and count are short here, so they range from -32768 to 32767, while Ship and STShip
	/// use ushort; moving values between them needs an explicit cast, and ushort values above 32767
	/// become negative.
	/// </summary>
	public short		wShipID2;					//!< 舰船模板ID
	public short		wNum3;						//!< 建造数量
	public int		nTimeout4;					//!< 倒数秒数
	public byte		byTEType5;					//!< TE类型
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}

public struct TEMadeShip
{
	public ulong		qwID1;						//!< TEID
	public byte		byPos2;						//!< 舰船造船厂位置
	public short		wShipID3;					//!< 舰船模板ID
	public short		wNum4;						//!< 建造数量
	public int		nTimeout5;					//!< 倒数秒数
	public byte		byTEType6;					//!< TE类型
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}

public struct TERefit
{
	public ulong		qwID1;						//!< TEID
	public short		wShipID2;					//!< 舰船模板ID
	public short		wNum3;						//!< 建造数量
	public int		nTimeout4;					//!< 倒数秒数
	public byte		byTEType5;					//!< TE类型
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}
public struct TEMech
{
	public ulong		qwID1;						//!< TEID
	public short		wShipID2;					//!< 舰船模板ID
	public short		wNum3;						//!< 建造数量
	public int		nTimeout4;					//!< 倒数秒数
	public byte		byTEType5;					//!< TE类型
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}

public struct TETech
{
	public ulong		qwID1;						//!< TEID
	public int		nTechID2;					//!< 科技模板ID
	public byte		byLevel3;					//!< 科技等级
	public int		nTimeout4;					//!< 倒数秒数
	public byte		byTEType5;					//!< TE类型
	public enum type :  int
	{
		type_te,
		type_wait,
	}

}

/// <summary>
/// Unlike the other TE records above, it has no byTEType field and no nested type enum.
/// </summary>
public struct TEBuild
{
	public ulong		qwID1;						//!< TEID
	public byte		byBuildID2;					//!< 建造模板ID
	public byte		byPos3;						//!< 建造位置
	public byte		byLevel4;					//!< 建造升级到的级别
	public int		nTimeout5;					//!< 倒数秒数
}

public struct TEHordeBuild
{
	public ulong		qwID1;						//!< TEID
	public ulong		qwCombatID2;				//!< 战斗ID
	public ushort		wPosX3;						//!< 联盟建筑坐标X
	public ushort		wPosY4;						//!< 联盟建筑坐标Y
	public byte		byStatus5;					//!< 联盟建筑状态
	public int		nTimeout6;					//!< 联盟建筑创建等待时间
	public int		nTotalTime7;				//!< 联盟建筑总等待时间
	public byte		byBuildID8;					//!< 联盟建筑ID
	public byte		byPos9;						//!< 联盟建筑位置
	public byte		byLevel10;					//!< 联盟建筑等级
	/// <summary>
	/// A byte, so the size it reports is at most 255.
	/// </summary>
	public byte		byHeroDataSize11;			//!< heroData大小
	public byte		byCombatType12;				//!< 战斗类型
}

/// <summary>
/// nLen3 pairs with szCharName4.
/// </summary>
public struct TEAssist
{
	public const int	nLen3	=	32;
	public ulong		qwID1;						//!< TEID
	public ulong		qwCharID2;					//!< 协助玩家ID
	public byte[]		szCharName4;					//!< 协助Name
	public ushort		wPosX5;						//!< 目标坐标X
	public ushort		wPosY6;						//!< 目标坐标Y
	public byte		byStatus7;					//!< 返回状态
	public int		nTimeout8;					//!< 倒数秒数
	public int		nTotalTime9;					//!< 总倒数时间
	public byte		byLevel10;					//!< 等级
	public byte		byHeroDataSize11;			//!< heroData大小
	public ulong		qwCombatID12;				//!< 战斗ID
}

public struct TECombatAShip
{
	public ushort		wShipID1;					//!< 攻击舰队信息
	public ushort		wNum2;						//!< 攻击舰队信息
}

public struct TECombatA
{
	public const int	nLen2	=	32;
	public ulong		qwID1;						//!< TEID
	public byte[]		szCharName3;				//!< 申请target名字
	public ushort		wPosX4;						//!< 目标坐标X
	public ushort		wPosY5;						//!< 目标坐标Y
	public byte		byStatus6;					//!< 返回状态
	public int		nTimeout7;					//!< 倒数秒数
	public int		nTotalTime8;				//!< 总倒数时间
	public byte		byLevel9;					//!< 等级
	public ulong		qwCombatID10;				//!< 战斗请求ID
	public byte		byHeroDataSize11;			//!< heroData大小
}

/// <summary>
/// Holds much of what TECombatA holds, but in a different order and without a hero-data size, so
/// one cannot be filled from the other by position.
/// </summary>
public struct TECombatD
{
	public const int	nLen2	=	32;
	public ulong		qwID1;						//!< TEID
	public byte[]		szCharName3;				//!< 申请source名字
	public byte		byStatus4;					//!< 状态
	public int		nTimeout5;					//!< 倒数秒数
	public int		nTotalTime6;				//!< 总倒数时间
	public byte		byLevel7;					//!< 等级
	public ushort		wPosX8;						//!< 目标坐标X
	public ushort		wPosY9;						//!< 目标坐标Y
	public ulong		qwCombatID10;				//!< 战斗请求ID
}

public struct TEKingWar
{
	public ulong		qwID1;						//!< TEID
	public ulong		qwResID2;					//!< 资源点ID
	public ulong		qwCombatID3;				//!< 战斗请求ID
	public ushort		wPosX4;						//!< 目标坐标X
	public ushort		wPosY5;						//!< 目标坐标Y
	public byte		byStatus6;					//!< 返回状态
	public int		nTimeout7;					//!< 倒数秒数
	public int		nTotalTime8;				//!< 总倒数时间
	public byte		byType9;					//!< 王战类型
	public byte		byHeroDataSize10;			//!< heroData大小
}

public struct Ship
{
	public ushort		wShipID1;					//!< 舰队ID
	public ushort		wNum2;						//!< 舰队数量
	public ushort		wNumBroken3;				//!< 舰队拆解数量
	public ushort		wPower4;					//!< 舰队战斗力
}

public struct STShip
{
	public ushort		wShipID1;					//!< 舰队ID
	public ushort		wNum2;						//!< 舰队数量
}

public struct SetDefense
{
	public ushort		wShipID1;					//!< 舰队ID
	public ushort		wNum2;						//!< 舰队数量
}

/// <summary>
/// nLen4 pairs with szCharName5.
/// </summary>
public struct ScoutRes
{
	public const int	nLen4	=	32;
	public byte		byType1;					//!< 资源类型
	public int		nRes2;						//!< 资源数量
	public byte		byAct3;						//!< 采集状态
	public byte[]		szCharName5;				//!< 采集者名字
	public int		nActRes6;					//!< 采集数量
	public ulong		qwResID7;					//!< 资源点ID
	public byte		byHeroDataSize8;			//!< heroData大小
}

public struct ScoutPlayer
{
	public const int	nLen7	=	32;
	/// <summary>
	/// nLen7 pairs with szCharName8 and nAssistLen9 with szAssistName10.
	/// </summary>
	public const int	nAssistLen9	=	32;
	/// <summary>
	/// Resource amounts are uint, so they cannot be negative and reach about 4.29 billion, unlike
	/// the signed int totals in HordeStore; casting to int turns values above int.MaxValue
	/// negative.
	/// </summary>
	public uint		nMetal1;					//!< Res
	public uint		nOil2;						//!< Res
	public uint		nSilicon3;					//!< Res
	public uint		nUranium4;					//!< Res
	public uint		nGold5;						//!< Res
	public ulong		qwCharID6;					//!< 玩家ID
	public byte[]		szCharName8;				//!< 玩家名称
	public byte[]		szAssistName10;				//!< 协助玩家名称
	public byte		byHeroDataSize11;			//!< heroData大小
	public ushort		wDeckRT12;					//!< 装饰品
}
public struct ScoutNPC
{
	public byte		byType1;					//!< NPC类型
	public ulong		qwResID2;					//!< NPC或资源ID
}

public struct ScoutDefense
{
	public ushort		wShipID1;					//!< 舰队ID
	public ushort		wNum2;						//!< 舰队数量
	public byte		byAnti3;					//!< 反侦察是否成功
}

public struct MarchDesc
{
	public const int	nLen1	=	32;
	public byte[]		szName2;					//!< 名称
	public ushort		wPosXA3;					//!< 进攻Pos
	public ushort		wPosYA4;					//!< 进攻Pos
	public ushort		wPosXD5;					//!< 防守Pos
	public ushort		wPosYD6;					//!< 防守Pos
	public int		nTotalTime7;				//!< 总倒数时间
	public int		nCurTime8;					//!< 剩余倒数时间
	public byte		byStatus9;					//!< 返回状态
}

public struct HordeGift
{
	public int		nGiftID1;
	public int		nNum2;
}

public struct HordeGetHelp
{
	public byte		byType1;
	public byte		byNum2;
	public byte		byMaxNum3;
}

public struct HordeGetGift
{
	public int		nNum1;
}

public struct HordeImpeach
{
	public byte		byImpeachMax1;
	public byte		byImpeachNum2;
}
/// <summary>
/// Three buffers: nLen5 pairs with szName6, nObjLen17 with szObjName18 and nAssistLen26 with
/// szAssistName27, which is why the field numbering skips 5, 17 and 26.
/// </summary>
public struct Mail
{
	public const int	nLen5	=	32;
	public const int	nObjLen17	=	32;
	public const int	nAssistLen26	=	32;
	public ulong		qwMailID1;					//!< 邮件ID
	public int		nTime2;						//!< 创建时间
	public byte		byType3;					//!< 邮件类型
	public byte		byReaded4;					//!< 是否已经读取
	public byte[]		szName6;					//!< 发送者名称
	public int		nSeed7;						//!< 战斗种子
	public byte		byRst8;						//!< 战斗结果
	/// <summary>
	/// Title and data sizes are ushort, limited to 0 to 65535, while the byte-sized rob, loot and
	/// hero sizes below stop at 255.
	/// </summary>
	public ushort		wTitleSize9;				//!< 标题长度
	public ushort		wDataSize10;				//!< 数据长度
	public byte		byGM11;						//!< 是否GM邮件
	public byte		byGet12;					//!< 是否提取
	public byte		byRobSize13;				//!< 掠取资源大小
	public byte		byLootSize14;				//!< 战利品大小
	public ushort		wPosX15;					//!< 进攻Pos
	public ushort		wPosY16;					//!< 进攻Pos
	public byte[]		szObjName18;				//!< 战报目标名称
	public byte		byObjLvl19;					//!< 防守者等级
	public uint		nCheckSum20;				//!< 校验码
	public byte		byLvl21;					//!< 攻防等级
	public ushort		wPosXA22;					//!< 进攻Pos
	public ushort		wPosYA23;					//!< 进攻Pos
	public byte		byHeroDataASize24;			//!< 攻击英雄大小
	public byte		byHeroDataDSize25;			//!< 防守英雄大小
	public byte[]		szAssistName27;				//!< 副官名称
	public byte		byCannon28;
}

/// <summary>
/// Shorter form of Mail with the same leading fields, but its numbering drifts after szName6, so
/// byRst7 here holds what byRst8 holds in Mail.
/// </summary>
public struct MailList
{
	public const int	nLen5	=	32;
	public ulong		qwMailID1;					//!< 邮件ID
	public int		nTime2;						//!< 创建时间
	public byte		byType3;					//!< 邮件类型
	public byte		byReaded4;					//!< 是否已经读取
	public byte[]		szName6;					//!< 发送者名称
	public byte		byRst7;						//!< 战斗结果
	public ushort		wTitleSize8;				//!< 标题长度
	public byte		byGM9;						//!< 是否GM邮件
	public byte		byGet10;					//!< 是否提取
	public byte		byLootSize11;				//!< 战利品大小
}

public struct MailLoot
{
	public byte		byMailType1;				//!< 邮件类型
	public byte		byCombatRst2;				//!< 战斗结果
	public byte		byLootSize3;				//!< 战利品大小
	public byte		byRobSize4;					//!< 掠取资源大小
}

/// <summary>
/// Shared static counters that start at 0 and keep the last value written.
/// </summary>
public static class SExplorSCard
{
	public static int LootID;
	public static int nResTimes;
	public static int nPoint5;
}

public struct Mirror
{
	public ushort		wShipID1;
	public ushort		wNum2;
}

public struct Item
{
	public int		nItemID1;					//!< 物品ID
	public ushort		wNum2;					//!< 物品数量
}

public struct Office
{
	public const int	nLen2	=	32;
	public byte		byOffice1;					//!< 官职
	public byte[]		szName3;
	public byte		byIcon4;
}

public struct Lad
{
	public const int	nLen2	=	32;
	public byte		byLad1;
	public byte[]		szName3;					//!< 名字
	public byte		byLevel4;					//!< 等级
	public uint		nVal5;						//!< 参数
}

public struct HeroDev
{
	public int		nHeroID1;					//!< 英雄ID
	public byte		byIdx2;						//!< 部位ID
	public int		nItemID3;					//!< 已装备的物品ID
}

/// <summary>
/// Explicit and implicit values interleave: MSU_0 is 0, MSU_te 3, MSU_create 1, MSU_upgrade 2
/// because an implicit value follows the member written just before it, MSU_breakout 4 and
/// MSU_dealte 5. Every member is distinct, but declaration order is not numeric order.
/// </summary>
public enum UpgradeTeStatus
{
	MSU_0,
	MSU_te	=	3,
	MSU_create	=	1,
	MSU_upgrade,
	MSU_breakout	=	4,
	/// <summary>
	/// Takes 5 only because it follows MSU_breakout; moving it elsewhere in the list would change
	/// its value.
	/// </summary>
	MSU_dealte,
}
/// <summary>
/// Shares member names with UpgradeTeStatus but not values: MSU_te is 1 here and 3 there, and
/// MSU_dealte 2 here against 5; convert by name, not by casting the integer.
/// </summary>
public enum TeDealStatus
{
	MSU_0,
	MSU_te,
	MSU_dealte,
	MSU_wait,
}
/// <summary>
/// TLT_0 at -1 leaves 0 and 1 for TLT_te and TLT_wait, so a default TeListType is TLT_te, not
/// TLT_0.
/// </summary>
public enum TeListType
{
	TLT_0 = -1,
	TLT_te,
	TLT_wait,
}

/// <summary>
/// No member is 0, so a default-initialised StatusPropType is an unnamed value. Each _2 member is
/// its base plus 10, for example crit is 3 and crit_2 is 13, and 9 and 10 are unused.
/// </summary>
public enum StatusPropType
{
	hit				= 1,
	dodge			= 2,
	crit			= 3,
	resist			= 4,
	dmg				= 5,
	antidmg			= 6,
	march			= 7,
	protect			= 8,
	hit_2			= 11,
	dodge_2			= 12,
	crit_2			= 13,
	resist_2		= 14,
	dmg_2			= 15,
	antidmg_2		= 16,
}

/// <summary>
/// Internal, so only this assembly sees it. Members are enum values, so each use as a length needs
/// a cast, for example (int)cmndef.kf_charname_len gives 32, the same 32 as the nLen constants
/// paired with name buffers.
/// </summary>
internal enum cmndef
{
	kf_compress_size		=	256,
	kf_worldname_len		=	32,
 	kf_acctname_len		=	64,
 	kf_password_len		=	32,
 	kf_charname_len		=	32,
 	kf_servername_len	=	128,
 	kf_mapname_len		=	64,
 	kf_hordenick_len	=	4,
 	kf_firstauthrand_len	=	16,
 	kf_gotoclsrand_len	=	8,
 	kf_md5_len		=	16,
 	/// <summary>
 	/// Twice kf_md5_len because hex text spends two characters per byte: 16 bytes give 32
 	/// characters.
 	/// </summary>
 	kf_md5hex_len		=	32,
 	kf_cr_len		=	16,
 	/// <summary>
 	/// This member and the next are method codes, not lengths, although they sit among the length
 	/// members.
 	/// </summary>
 	kf_cr_method_hmac	=	1,
 	kf_cr_method_plain	=	2,
 	kf_hellokey_len		=	32,
 	kf_hellodata_len	=	32,
 	kf_worldidx_gps		=	0,
	kf_svridx_gms		=	30,    
 	kf_gamerandseed_len	=	8
}



/// <summary>
/// Consecutive int constants 0 to 17 in a static class rather than an enum, so they compare and
/// switch against plain integers without a cast; const values are copied into each use at compile
/// time.
/// </summary>
public static class M3CC_MOSO
{
	public const int micro_0 = 0;
	public const int micro_gold = 1;
	public const int micro_buff = 2;
	public const int micro_prop = 3;
	public const int micro_tech = 4;
	public const int micro_ship = 5;
	public const int micro_build = 6;
	public const int micro_pay_build = 7;
	public const int micro_daily = 8;
	public const int micro_fight_te = 9;
	public const int micro_defend_te = 10;
	public const int micro_gift = 11;
	public const int micro_activity = 12;
	public const int micro_assist_te = 13;
	public const int micro_assist_obj = 14;
	public const int micro_kingwar = 15;
	public const int micro_allieswar = 16;
	public const int micro_newbie = 17;
}
