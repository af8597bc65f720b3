using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// Static and fixed at four slots, one per side; all start at zero.
/// </summary>
public static class GlobeWorldNeighour
{
    // 0 左 1上 2右 3下, 0xFF为不加载周边地图
    public static int[] edge = new int[4];
}

/// <summary>
/// Plain record with no logic; strings start null and numbers zero until a caller fills them.
/// </summary>
public class TiledName
{
    public UInt64 qwHordeID11;
    public UInt64 qwObjID;                                // 对象的ObjID
    public int gID;
    public int PosX;                                 // X坐标
    public int PosY;                                 // Y坐标
    /// <summary>
    /// Each listed value is a single bit, so test one with a bitwise AND rather than equality.
    /// </summary>
    public int byFlag;                                // 显示内容 0x0一般冒险 0x01野外模型 0x02城镇模型 0x04守城霸主 0x08攻城霸主 0x10定居点 0x20征服 0x80城市名(到处都有)
    public Byte byLevel3;
    public byte byType;                                // 0:小地图上显示的点类型 0x01自己城镇 0x02同盟主城 0x05NPC设施 0x07名人
    public Byte bySubtype4;                        // 0:显示的地点图片 1:显示的地点名 2:显示的交战图标 3:显示地点标题栏 4:显示的来路图标，以下专用于NPC设施，可与类型01-07互斥 5:显示点图标
    public byte byRank8;                        // 等级
    public int nPower7;                                // 城镇分数
    public int nProtectTe;                        // 保护时间
    public int byBeCapture;                        // 是否被占座
    public int bySitePos;
    public string name;                                // 001姓名
    public string szCharName;                        // 010城主
    public string szHordeName;                        // 011所属联盟
    public string szHordeNick;
    //码头建筑图标信息
    public byte byIcon;
    public byte byIconColor;
    public byte byIconShape;
    public byte byIconPat;

    //gvg新增
    public int HordeBuildVal;
    public int HordeBuildCurVal;
    public int HordeBuildStatus;
    public int HordeResType;
    public int HordeBuildSpeed;
    public int HordeBuildEndTimeSecs;

}
/// <summary>
/// Plain record with no logic; times are floats, so fractional seconds are kept.
/// </summary>
public class MarchSCard
{
    public string szCharName;
    public int wPosXA3;
    public int wPosYA4;
    public int wPosXD5;
    public int wPosYD6;
    public float nTotalTime7;
    public float nCurTime8;
    public int byStatus9;
}
