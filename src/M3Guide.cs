/*
 * Two serializable records for the guide data: mb_guide_app holds one guide step, with its ID, the
 * next step's ID, text, delay, and int arrays for the click area, text and marker points.
 * HintNewbie pairs a newbie entry with a guide index and sign values. The arrays start empty, not
 * null.
 */
using UnityEngine;
using System;

[Serializable]
public class mb_guide_app
{
    public string szID;
    public int[] textPoint = new int[0];
    public string szNextID;
    public int guideIndex;
    public int guideType;
    public string szText;
    public int delayTime;
    public int[] clickSize = new int[0];
    public int[] clickPoint = new int[0];
    public int[] markPoint = new int[0];
    public int markRotate;
    public string szHeadStyle;
    public int headStyleDock;
}

[Serializable]
public class HintNewbie
{
    public int nID;
    public string szNewbie;
    public int guideIndex;
    public int sign;
    public int signLevel;
}
