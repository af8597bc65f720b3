/*
 * Builds the lookup tables that drive bullet effects in combat: drawing and flight directions,
 * Backlash and shake offsets, per-ship-type bullet settings, and prefab names. The static
 * constructor sets default timings and empty tables. Init clears and fills the direction maps,
 * calls the three helper initialisers and resolves prefab names; it must run before
 * BulletFire.ToBuild reads BtFirePicDir. Map keys pack small ids into one int with ToU16 or ToU32.
 * FromJSON replaces the timings and all of FleetSCardMap from the "fight_app" string asset, so
 * calling Init afterwards brings the built-in cards back.
 */
using System.Collections.Generic;
using UnityEngine;

public static class M3CC_zd
{
    /// <summary>
    /// The type ids 1, 2, 3, 4 and 8 match the ids used in the direction map keys. FleetSCardMap
    /// has no card for 3 but has one for 128.
    /// </summary>
    public static int ship_zl_zd;

    public static int ship_qt_zd;

    public static int ship_xy_zd;

    public static int ship_hm_zd;

    public static int ship_mech_zd;

    public static int FlightDist_zd;

    public static int FlightTime;

    public static int SleepPerTurn;

    public static int BloodTurn;

    public static int BuffPerTurn;

    public static int SplashPerTurn;

    public static Dictionary<int, FleetSCard_zd> FleetSCardMap;

    public static Dictionary<int, Vector3> BehitFlightMap;

    public static Dictionary<int, Vector3> zdPicDirMap;

    public static Dictionary<int, Vector3> zdFlightMap;

    public static Vector3[] Backlash_crater;

    public static Vector3[] Backlash_zd;

    public static Vector3[] BtFirePicDir;

    public static Vector3[] BtShakePos_zd;

    private static Vector3 ToZ;

    private static Vector3 ToRight;

    private static Vector3 ToUp;

    private static Vector3 ToLeft;

    private static Vector3 ToTopRight;

    public static string BulletPrefabPath;

    public static string TextPrefabPath;

    public static string CraterPrefabPath;

    public static string FirePrefabPath;

    public static string BacklashPrefabPath;

    public static string ShellsPrefabPath;

    public static string WrecksPrefabPath;

    /// <summary>
    /// The maps start empty with room for 10 entries, and every prefab path stays empty until Init
    /// runs.
    /// </summary>
    static M3CC_zd()
    {
        M3CC_zd.ship_zl_zd = 1;
        M3CC_zd.ship_qt_zd = 2;
        M3CC_zd.ship_xy_zd = 3;
        M3CC_zd.ship_hm_zd = 4;
        M3CC_zd.ship_mech_zd = 8;
        M3CC_zd.FlightDist_zd = 400000;
        M3CC_zd.FlightTime = 0;
        M3CC_zd.SleepPerTurn = 700;
        M3CC_zd.BloodTurn = 200;
        M3CC_zd.BuffPerTurn = 200;
        M3CC_zd.SplashPerTurn = 0x190;
        M3CC_zd.FleetSCardMap = null;
        M3CC_zd.BehitFlightMap = null;
        M3CC_zd.zdPicDirMap = null;
        M3CC_zd.zdFlightMap = null;
        M3CC_zd.Backlash_crater = new Vector3[3];
        M3CC_zd.Backlash_zd = new Vector3[3];
        M3CC_zd.BtFirePicDir = new Vector3[10];
        M3CC_zd.BtShakePos_zd = new Vector3[6];
        M3CC_zd.ToZ = new Vector3(0f, 0f, 1f);
        M3CC_zd.ToRight = new Vector3(1f, 0f, 0f);
        M3CC_zd.ToUp = new Vector3(0f, 1f, 0f);
        M3CC_zd.ToLeft = new Vector3(-1f, 0f, 0f);
        M3CC_zd.ToTopRight = new Vector3(1f, 1f, 0f);
        M3CC_zd.BulletPrefabPath = string.Empty;
        M3CC_zd.TextPrefabPath = string.Empty;
        M3CC_zd.CraterPrefabPath = string.Empty;
        M3CC_zd.FirePrefabPath = string.Empty;
        M3CC_zd.BacklashPrefabPath = string.Empty;
        M3CC_zd.ShellsPrefabPath = string.Empty;
        M3CC_zd.WrecksPrefabPath = string.Empty;
        M3CC_zd.zdFlightMap = new Dictionary<int, Vector3>(10);
        M3CC_zd.zdPicDirMap = new Dictionary<int, Vector3>(10);
        M3CC_zd.BehitFlightMap = new Dictionary<int, Vector3>(10);
        M3CC_zd.FleetSCardMap = new Dictionary<int, FleetSCard_zd>(10);
    }

    /// <summary>
    /// id goes in bits 8 and up and by2 in the low byte: (4, 2) gives 0x402, which is 1026. A by2
    /// above 255 spills into id's bits and can collide with another key.
    /// </summary>
    public static int ToU16(int id, int by2)
    {
        return (id << 8) | by2;
    }

    /// <summary>
    /// bt goes in bits 16 and up, id in bits 8 to 15 and by2 in the low byte: (2, 4, 1) gives
    /// 0x20401, which is 132097.
    /// </summary>
    public static int ToU32(int bt, int id, int by2)
    {
        return (((bt << 0x10) | (id << 8)) | by2);
    }

    /// <summary>
    /// Rotates the +x axis counterclockwise by angle degrees about z: 90 gives (0, 1, 0), and 180
    /// gives (-1, 0, 0).
    /// </summary>
    public static Vector3 ToBehitDir(float angle)
    {
        Vector3 dir = Quaternion.AngleAxis(angle, M3CC_zd.ToZ) * M3CC_zd.ToRight;
        return dir;
    }

    /// <summary>
    /// The Clear is needed because Dictionary.Add throws on a key already present, so a second Init
    /// would otherwise fail. For types 1 and 2, a low byte of 1 gets a 25 degree direction and 2
    /// gets its opposite. Types 3 and 8 point up for both values, and type 4 uses the unit diagonal
    /// for 1 and left for 2.
    /// </summary>
    public static void Init()
    {
        M3CC_zd.zdPicDirMap.Clear();
        Vector3 picDir = Quaternion.AngleAxis(25f, M3CC_zd.ToZ) * M3CC_zd.ToRight;
        int key11 = ToU16(1, 1);
        M3CC_zd.zdPicDirMap.Add(key11, picDir);
        int key12 = ToU16(1, 2);
        Vector3 picDirBack = picDir * -1f;
        M3CC_zd.zdPicDirMap.Add(key12, picDirBack);
        int key21 = ToU16(2, 1);
        M3CC_zd.zdPicDirMap.Add(key21, picDir);
        int key22 = ToU16(2, 2);
        M3CC_zd.zdPicDirMap.Add(key22, picDirBack);
        int key31 = ToU16(3, 1);
        M3CC_zd.zdPicDirMap.Add(key31, M3CC_zd.ToUp);
        int key32 = ToU16(3, 2);
        M3CC_zd.zdPicDirMap.Add(key32, M3CC_zd.ToUp);
        Vector3 normalized = M3CC_zd.ToTopRight.normalized;
        int key41 = ToU16(4, 1);
        M3CC_zd.zdPicDirMap.Add(key41, normalized);
        int key42 = ToU16(4, 2);
        M3CC_zd.zdPicDirMap.Add(key42, M3CC_zd.ToLeft);
        int key81 = ToU16(8, 1);
        M3CC_zd.zdPicDirMap.Add(key81, M3CC_zd.ToUp);
        int key82 = ToU16(8, 2);
        M3CC_zd.zdPicDirMap.Add(key82, M3CC_zd.ToUp);
        // The helpers run after the picture map is filled; zd_TankSCardInit replaces any cards
        // loaded by FromJSON.
        zd_BacklashInit();
        zd_FlightToInit();
        zd_TankSCardInit();
        M3CC_zd.TextPrefabPath = M3CC_LABEL.GetCacheUIname("effect/BehitAni");
        M3CC_zd.CraterPrefabPath = M3CC_LABEL.GetCacheUIname("effect/BulletCrater");
        M3CC_zd.FirePrefabPath = M3CC_LABEL.GetCacheUIname("effect/BulletFire");
        M3CC_zd.BacklashPrefabPath = M3CC_LABEL.GetCacheUIname("effect/BacklashAni");
        M3CC_zd.ShellsPrefabPath = M3CC_LABEL.GetCacheUIname("effect/ShellsAni");
        M3CC_zd.WrecksPrefabPath = M3CC_LABEL.GetCacheUIname("effect/FleetWrecks");
        M3CC_zd.BulletPrefabPath = M3CC_LABEL.GetCacheUIname("effect/BulletAni");
    }

    /// <summary>
    /// Index 0 of both Backlash arrays stays zero. At indexes 1 and 2, the crater array and the zd
    /// array hold the same 27 degree direction with opposite signs. The shake offsets lie on an
    /// axis 55 degrees from up, at steps -7, -3, 0, 3 and 7, and slot 5 stays zero.
    /// </summary>
    private static void zd_BacklashInit()
    {
        Vector3 dir = Quaternion.AngleAxis(27f, M3CC_zd.ToZ) * M3CC_zd.ToRight;
        Vector3 dirBack = dir * -1f;
        M3CC_zd.Backlash_crater[1] = dir;
        M3CC_zd.Backlash_crater[2] = dirBack;
        M3CC_zd.Backlash_zd[1] = dirBack;
        M3CC_zd.Backlash_zd[2] = dir;
        M3CC_zd.BtFirePicDir[0] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[1] = dirBack;
        M3CC_zd.BtFirePicDir[2] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[3] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[4] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[5] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[6] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[7] = M3CC_zd.ToUp;
        M3CC_zd.BtFirePicDir[8] = M3CC_zd.ToUp;
        Vector3 shakeDir = Quaternion.AngleAxis(55f, M3CC_zd.ToZ) * M3CC_zd.ToUp;
        shakeDir.z = 0f;
        M3CC_zd.BtShakePos_zd[0] = shakeDir * -7f;
        M3CC_zd.BtShakePos_zd[1] = shakeDir * -3f;
        M3CC_zd.BtShakePos_zd[2] = shakeDir * 0f;
        M3CC_zd.BtShakePos_zd[3] = shakeDir * 3f;
        M3CC_zd.BtShakePos_zd[4] = shakeDir * 7f;
    }

    /// <summary>
    /// Keys are ToU32(bt, ship type, by2). For types 1, 2 and 3, each entry is the 30 degree
    /// direction or its opposite, flipping with both bt and by2. Types 4 and 8 use a 37 degree
    /// direction, a left vector turned 12 degrees clockwise (which tilts it upward), and, for key
    /// (2, type, 2), the unit diagonal; for example, key (2, 4, 2) is 0x20402.
    /// </summary>
    private static void zd_FlightToInit()
    {
        M3CC_zd.zdFlightMap.Clear();
        Vector3 flightDir = Quaternion.AngleAxis(30f, M3CC_zd.ToZ) * M3CC_zd.ToRight;
        Vector3 flightDirBack = flightDir * -1f;
        int key = ToU32(1, 1, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        key = ToU32(1, 1, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 1, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 1, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        key = ToU32(1, 2, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        key = ToU32(1, 2, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 2, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 2, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        Vector3 normalized = M3CC_zd.ToTopRight.normalized;
        Vector3 curveDir = Quaternion.AngleAxis(37f, M3CC_zd.ToZ) * M3CC_zd.ToRight;
        Vector3 curveDirBack = Quaternion.AngleAxis(-12f, M3CC_zd.ToZ) * M3CC_zd.ToLeft;
        key = ToU32(1, 3, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        key = ToU32(1, 3, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 3, 1);
        M3CC_zd.zdFlightMap.Add(key, flightDirBack);
        key = ToU32(2, 3, 2);
        M3CC_zd.zdFlightMap.Add(key, flightDir);
        key = ToU32(1, 4, 1);
        M3CC_zd.zdFlightMap.Add(key, curveDir);
        key = ToU32(1, 4, 2);
        M3CC_zd.zdFlightMap.Add(key, curveDirBack);
        key = ToU32(2, 4, 1);
        M3CC_zd.zdFlightMap.Add(key, curveDirBack);
        key = ToU32(2, 4, 2);
        M3CC_zd.zdFlightMap.Add(key, normalized);
        key = ToU32(1, 8, 1);
        M3CC_zd.zdFlightMap.Add(key, curveDir);
        key = ToU32(1, 8, 2);
        M3CC_zd.zdFlightMap.Add(key, curveDirBack);
        key = ToU32(2, 8, 1);
        M3CC_zd.zdFlightMap.Add(key, curveDirBack);
        key = ToU32(2, 8, 2);
        M3CC_zd.zdFlightMap.Add(key, normalized);
    }

    /// <summary>
    /// With isA the angle turns +x, otherwise -x, so the same positive angle tilts one side
    /// up-right and the other down-left.
    /// </summary>
    private static Vector3 ToEmitDir(float angle, bool isA)
    {
        Quaternion rotation = Quaternion.AngleAxis(angle, M3CC_zd.ToZ);
        if (isA)
        {
            return (rotation * M3CC_zd.ToRight);
        }
        return (rotation * M3CC_zd.ToLeft);
    }

    /// <summary>
    /// Only types 1, 2, 4, 8 and 128 get cards; in decimal their speeds are 1200, 900, 1100, 1500
    /// and 900. Only types 4 and 128 are marked curved.
    /// </summary>
    private static void zd_TankSCardInit()
    {
        M3CC_zd.FleetSCardMap.Clear();
        FleetSCard_zd item = new FleetSCard_zd();
        item.byType = 1;
        item.zdEmitInterval = 300;
        item.zdSpeed = 0x4b0;
        item.zdFlightSleep = 30;
        item.isMissile = false;
        item.isShake = false;
        item.isShells = true;
        item.isBacklash = true;
        item.isCurved = false;
        M3CC_zd.FleetSCardMap.Add(item.byType, item);
        FleetSCard_zd cardType2 = new FleetSCard_zd();
        cardType2.byType = 2;
        cardType2.zdEmitInterval = 170;
        cardType2.zdSpeed = 0x384;
        cardType2.zdFlightSleep = 40;
        cardType2.isMissile = true;
        cardType2.isShake = false;
        cardType2.isShells = true;
        cardType2.isBacklash = true;
        cardType2.isCurved = false;
        M3CC_zd.FleetSCardMap.Add(cardType2.byType, cardType2);
        FleetSCard_zd cardType4 = new FleetSCard_zd();
        cardType4.byType = 4;
        cardType4.zdEmitInterval = 270;
        cardType4.zdSpeed = 0x44c;
        cardType4.zdFlightSleep = 25;
        cardType4.isMissile = true;
        cardType4.isShake = false;
        cardType4.isShells = false;
        cardType4.isBacklash = false;
        cardType4.isCurved = true;
        M3CC_zd.FleetSCardMap.Add(cardType4.byType, cardType4);
        FleetSCard_zd cardType8 = new FleetSCard_zd();
        cardType8.byType = 8;
        cardType8.zdEmitInterval = 150;
        cardType8.zdSpeed = 0x5dc;
        cardType8.zdFlightSleep = 20;
        cardType8.isShake = true;
        cardType8.isMissile = true;
        cardType8.isShells = false;
        cardType8.isBacklash = false;
        cardType8.isCurved = false;
        M3CC_zd.FleetSCardMap.Add(cardType8.byType, cardType8);
        FleetSCard_zd cardType128 = new FleetSCard_zd();
        cardType128.byType = 0x80;
        cardType128.zdEmitInterval = 60;
        cardType128.zdSpeed = 0x384;
        cardType128.zdFlightSleep = 25;
        cardType128.isMissile = true;
        cardType128.isShake = true;
        cardType128.isShells = false;
        cardType128.isBacklash = false;
        cardType128.isCurved = true;
        M3CC_zd.FleetSCardMap.Add(cardType128.byType, cardType128);
    }

    /// <summary>
    /// Returns null for a type without a card, such as 3 with the built-in cards, so callers must
    /// check.
    /// </summary>
    public static FleetSCard_zd GetFleet_zd(int nShipType)
    {
        Dictionary<int, FleetSCard_zd> fleetSCardMap = M3CC_zd.FleetSCardMap;
        if (fleetSCardMap.ContainsKey(nShipType))
        {
            return fleetSCardMap[nShipType];
        }
        return null;
    }

    /// <summary>
    /// BloodTurn, BuffPerTurn and SplashPerTurn are not written, and each card entry omits
    /// zdFlightSleep and isCurved.
    /// </summary>
    public static SimpleJSON.JSONNode ToJSON()
    {
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json["name"] = "fightapp-1";
        json["flightDist"].AsInt = M3CC_zd.FlightDist_zd;
        json["flightSleep"].AsInt = M3CC_zd.FlightTime;
        json["turnSleep"].AsInt = M3CC_zd.SleepPerTurn;
        SimpleJSON.JSONArray array = new SimpleJSON.JSONArray();
        Dictionary<int, FleetSCard_zd>.ValueCollection values = M3CC_zd.FleetSCardMap.Values;
        foreach (FleetSCard_zd card in values)
        {
            array.Add(FleetSCard_zd.JSONObject(card.byType, card));
        }
        json["bullet"] = array;
        return json;
    }

    /// <summary>
    /// Reads only the first string of the first row, and if that row is empty nothing changes.
    /// Otherwise the map is cleared before it is refilled, so a repeated shipType makes Add throw
    /// and leaves the map only partly filled.
    /// </summary>
    public static void FromJSON()
    {
        string[][] strAsset = mb.getstr("fight_app").strAsset;
        if (strAsset[0].Length >= 1)
        {
            SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(strAsset[0][0]);
            M3CC_zd.FlightDist_zd = node["flightDist"].AsInt;
            M3CC_zd.FlightTime = node["flightSleep"].AsInt;
            M3CC_zd.SleepPerTurn = node["turnSleep"].AsInt;
            M3CC_zd.FleetSCardMap.Clear();
            SimpleJSON.JSONArray arrayAttribute = node["bullet"].AsArray;
            for (int i = 0; i < arrayAttribute.Count; i++)
            {
                FleetSCard_zd card = FleetSCard_zd.JSONObjectFrom(arrayAttribute[i].AsObject);
                M3CC_zd.FleetSCardMap.Add(card.byType, card);
            }
        }
    }
}

/// <summary>
/// Bullet settings for one ship type, keyed in FleetSCardMap by byType.
/// </summary>
public class FleetSCard_zd
{
    public int byType;

    public int zdEmitInterval;

    public int zdFlightSleep;

    public int zdSpeed;

    public bool isShake;

    public bool isMissile;

    public bool isShells;

    public bool isBacklash;

    public bool isCurved;

    public FleetSCard_zd()
    {

    }

    /// <summary>
    /// Writes the key "isMissle", while JSONObjectFrom reads either "isMissile" or "isMissle".
    /// </summary>
    public static SimpleJSON.JSONClass JSONObject(int byType, FleetSCard_zd s)
    {
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json["shipType"].AsInt = byType;
        json["emitInterval"].AsInt = s.zdEmitInterval;
        json["speed"].AsInt = s.zdSpeed;
        json["isShake"].AsBool = s.isShake;
        json["isMissle"].AsBool = s.isMissile;
        json["isShells"].AsBool = s.isShells;
        json["isBacklash"].AsBool = s.isBacklash;
        return json;
    }

    /// <summary>
    /// zdFlightSleep and isCurved are not read, so they stay 0 and false. Accepting either missile
    /// key lets cards written by JSONObject load back with their missile flag intact.
    /// </summary>
    public static FleetSCard_zd JSONObjectFrom(SimpleJSON.JSONClass o)
    {
        FleetSCard_zd card = new FleetSCard_zd();
        card.byType = o["shipType"].AsInt;
        card.zdEmitInterval = o["emitInterval"].AsInt;
        card.zdSpeed = o["speed"].AsInt;
        card.isShake = o["isShake"].AsBool;
        card.isShells = o["isShells"].AsBool;
        card.isBacklash = o["isBacklash"].AsBool;
        card.isMissile = o["isMissile"].AsBool || o["isMissle"].AsBool;
        return card;
    }
}
