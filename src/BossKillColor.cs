/*
 * Keeps a bar color and a cup count for each rank id in two static arrays that share the same
 * index. LoadColor overwrites entries from the color_app_map values, so any read before it runs
 * sees the built-in defaults.
 */
using UnityEngine;
public static class BossKillColor
{
    public const int colors_maxnum = 12;

    public static Color32[] colors = new Color32[]
    {
        new Color32(128, 128, 128, 255),
        new Color32(196, 30, 59, 255),
        new Color32(255, 125, 10, 255),
        new Color32(171, 212, 115, 255),
        new Color32(105, 204, 240, 255),
        new Color32(245, 140, 186, 255),
        new Color32(255, 255, 255, 255),
        new Color32(255, 245, 105, 255),
        new Color32(36, 89, 255, 255),
        new Color32(148,130,202,255),
        new Color32(199,156,110,255),
        new Color32(45,155,120,255),
    };

    /// <summary>
    /// These are the default cup counts for each rank id. M3BossKill reads this array with the same
    /// index it uses for colors.
    /// </summary>
    public static int[] cups = new int[]
    {
        100,100,80,50,40,35,30,25,20,15,10
    };

    public static void LoadColor()
    {
        System.Collections.ArrayList ali = new System.Collections.ArrayList(mb.color_app_map.Values);
        int Lenum = ali.Count;
        for (int Ai = 0; Ai < Lenum; Ai++)
        {
            mb_color_app Och = (mb_color_app)ali[Ai];
            // Alpha is always 255. Each rgb channel goes through a plain byte cast, so only its
            // low 8 bits are kept.
            colors[Och.nID] = new Color32((byte)Och.rgb[0],
                (byte)Och.rgb[1], (byte)Och.rgb[2], 255);
            // The cup count is written at the same nID as the color, which keeps both arrays in
            // step for that rank.
            cups[Och.nID] = Och.nCup;
        }
    }
}
