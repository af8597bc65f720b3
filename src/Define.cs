/*
 * Shared game codes: scene modes, resources, ship kinds, buildings and buffs, plus the layouts of
 * the packet header, heartbeat and build record. Fields use the same position suffixes as the
 * request structs.
 */
using UnityEngine;

public enum gmod
{
    editor = 0,
    game = 1,
    replay = 2,
    strengthen = 3,
    mainscene = 4,
}

/// <summary>
/// Resources start at 1, and 0 is not a member.
/// </summary>
public enum gres
{
    metal = 1,
    oil = 2,
    silicon = 3,
    uranium = 4,
    gold = 5,
    honor = 6,
    medal = 7,
}

/// <summary>
/// Ship kinds other than ship_0 are single bits, so they combine in a mask: ship_zl | ship_xy is 5,
/// and ship_mech (128) uses the top bit of a byte.
/// </summary>
public enum gship
{
    ship_0 = 0,
    ship_zl = 1,
    ship_qt = 2,
    ship_xy = 4,
    ship_hm = 8,
    ship_mech = 128,
}

public enum gbuild
{
    build_0         = 0,
    build_metal        = 1,
    build_oil          = 2,
    build_silicon      = 3,
    build_uranium      = 4,
    build_gold         = 5,
    build_shipyard     = 6,
    build_command_center = 7,
    build_yanjiuyuan     = 8,
    build_zhizhaozhongxin =9,
    build_storage         =10,
    build_shengji         =11,
    build_qianghua        =12,
    build_starlab         =13,
    build_flight_deck     =14,
    build_mech            =15,
    build_missile         =16,
    build_activity        =17,
    build_alliance        =18,
}

public enum ghordebuild
{
    build_fortress = 1,
    build_tower = 2,
    build_storge = 3,
    build_mineal = 4,  
}

/// <summary>
/// Buffs are the single bits 1 to 32, so buff_hit | buff_crit gives 5.
/// </summary>
public enum gbuff
{
    buff_hit = 1,
    buff_dodge = 2,
    buff_crit = 4,
    buff_resist = 8,
    buff_dmg = 16,
    buff_antidmg = 32,
}


public struct head_t
{
    public byte head1;
    public ushort size2;
    public byte crc3;
};

public enum headcmd
{
    hb = 0,
    data = 1,
    data_compress = 2,
};
public struct hb_t
{
    public byte head1;
    public uint sendtime2;
    public uint peersendtime3;
    public byte count4;
};

//mech build
public struct mb_build_core 
{
    public int ccLevel;
    public int nBuildID;    //这个是构建的Id，不是构建对应的建筑physID
    public int nBuildLv;    //构建的等级
}
