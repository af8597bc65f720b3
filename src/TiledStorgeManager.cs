/// <summary>
/// Shared map state and rules for a tiled world map around a 900-wide area. TiledPoint is a plain
/// integer x/y pair. TiledConst holds map sizes, capital positions and per-capital arrays that
/// other code fills. It also offers checks for whether a point is in the central zones. GetNeighour
/// maps an out-of-range coordinate to the adjacent block offset, and GetEdgeEarthTile picks the
/// border tile id for the ring just outside the map. getCapitalStatus reads the kingdom war
/// activity state.
/// </summary>
public struct TiledPoint
{
    public int x;
    public int y;

    public TiledPoint(int x1, int y1)
    {
        this.x = x1;
        this.y = y1;
    }
}
public static class TiledConst
{
    /// <summary>
    /// Status codes compared with the kingdom war activity's byStatus2; getCapitalStatus falls back
    /// to 3, the same value as k_status_protecting.
    /// </summary>
    public const int k_status_close = 0;
    public const int k_status_req = 2;
    public const int k_status_protecting = 3;
    public const int k_status_fighting = 1;

    /// <summary>
    /// getCapitalStatus values as M3TileTool reads them: Alarm while the kingdom war is fought,
    /// Enemy while the capital is protected and cannot be attacked.
    /// </summary>
    public enum CaptialStatus { Alarm = k_status_fighting, Enemy = k_status_protecting }

    public static int map_crisis = 0x388;
    public static int map_maxnum = 900;
    public static int map_ccp = 450;
    public static int blackearth_1 = 0x1b7;
    public static int blackearth_2 = 0x1cd;
    public static int capital_maxnum = 5;
    public static int VisionRange = 8;
    public static int Borderlands = 0x2af8;
    /// <summary>
    /// Both arrays get capital_maxnum (5) slots because static initializers run in textual order
    /// and capital_maxnum is declared above them.
    /// </summary>
    public static HordeSignet[] MySignet = new HordeSignet[capital_maxnum];
    public static TiledStorgeSlot[] MyTile = new TiledStorgeSlot[capital_maxnum];

    /// <summary>
    /// Five capital positions, one per slot; the first is the map centre (450,450) taken from
    /// map_ccp.
    /// </summary>
    public static TiledPoint[] MySite = new TiledPoint[] { new TiledPoint(map_ccp, map_ccp), new TiledPoint(0x1bf, 0x1bf), new TiledPoint(0x1c0, 0x1c4), new TiledPoint(0x1c4, 0x1c0), new TiledPoint(0x1c5, 0x1c5) };
    public static UnityEngine.Vector3[] My_nameBG_site = new UnityEngine.Vector3[] { new UnityEngine.Vector3(0f, -15f, 0f), new UnityEngine.Vector3(0f, -52f, 0f), new UnityEngine.Vector3(0f, -32f, 0f), new UnityEngine.Vector3(0f, -42f, 0f), new UnityEngine.Vector3(42f, 60f, -2f) };
    public static UnityEngine.Vector3 MyLandDist = UnityEngine.Vector3.zero;
    public static ProtectState MyProtect = null;
    private static int capital_earth_1 = 0x1b6;
    private static int capital_earth_2 = 0x1ce;

    /// <summary>
    /// Returns the kingdom war activity's byStatus2 when that activity is in ArenaData.s_ActMap,
    /// otherwise 3 (protecting), so a missing activity reads as protected.
    /// </summary>
    public static int getCapitalStatus()
    {
        int i = M3CC_ACTId.k_goto_kingswar;
        if (ArenaData.s_ActMap.ContainsKey(i))
        {
            ActivitySCard d3 = ArenaData.s_ActMap[i];
            return (int)d3.byStatus2;
        }
        return 3;
    }
    /// <summary>
    /// Strict bounds 439 and 461 accept X and Y from 440 to 460; for example, (450,450) is true and
    /// (439,450) is false.
    /// </summary>
    public static bool Blackearth(int X, int Y)
    {
        return X > blackearth_1 && X < blackearth_2 && Y > blackearth_1 && Y < blackearth_2;
    }
    /// <summary>
    /// One tile wider than Blackearth on every side: X and Y from 439 to 461.
    /// </summary>
    public static bool CapitalEarth(int X, int Y)
    {
        return X > capital_earth_1 && X < capital_earth_2 && Y > capital_earth_1 && Y < capital_earth_2;
    }

    /// <summary>
    /// Returns the block offset (-1, 0 or 1 per axis) for a point outside the main map. Example:
    /// (1000,500) gives (1,0). Points with a coordinate of exactly -2 or 902, or inside the map,
    /// fall through to (0,0).
    /// </summary>
    public static TiledPoint GetNeighour(int X, int Y)
    {
        if (X < -2 && X > -902 && Y < -2 && Y > -902)
        {
            return new TiledPoint(-1, -1);
        }
        else if (X > -2 && X < 902 && Y < -2 && Y > -902)
        {
            return new TiledPoint(0, -1);
        }
        else if (X > 902 && X < 1804 && Y < -2 && Y > -902)
        {
            return new TiledPoint(1, -1);
        }
        else if (X < -2 && X > -902 && Y > -2 && Y < 902)
        {
            return new TiledPoint(-1, 0);
        }
        else if (X > 902 && X < 1804 && Y > -2 && Y < 902)
        {
            return new TiledPoint(1, 0);
        }

        else if (X < -2 && X > -904 && Y > 902 && Y < 1804)
        {
            return new TiledPoint(-1, 1);
        }
        else if (X > -2 && X < 902 && Y > 902 && Y < 1804)
        {
            return new TiledPoint(0, 1);
        }

        else if (X > 902 && X < 1804 && Y > 902 && Y < 1804)
        {
            return new TiledPoint(1, 1);
        }
        return new TiledPoint(0, 0);
    }

    /// <summary>
    /// The -2/902 ring is checked first, so it yields 70 even at its corners. On the -1/901 ring,
    /// the four corners come before the plain edges. Example: (-1,500) gives 78, and (-1,-1) gives
    /// 71. Any other point gives 43.
    /// </summary>
    public static int GetEdgeEarthTile(int X2, int Y2)
    {
        int gT = 43;
        if (X2 == -2 || Y2 == -2 || X2 == 902 || Y2 == 902)
        {
            gT = 70;
        }
        else if (X2 == -1 && Y2 == -1)
        {
            gT = 71;
        }
        else if (X2 == -1 && Y2 == 901)
        {
            gT = 77;
        }
        else if (X2 == 901 && Y2 == 901)
        {
            gT = 75;
        }
        else if (X2 == 901 && Y2 == -1)
        {
            gT = 73;
        }
        else if (Y2 == -1)
        {
            gT = 72;
        }
        else if (X2 == -1)
        {
            gT = 78;
        }
        else if (X2 == 901)
        {
            gT = 74;
        }
        else if (Y2 == 901)
        {
            gT = 76;
        }
        return gT;
    }
}
