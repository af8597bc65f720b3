/*
 * Per-ship entry COMBAT_ToWithList fills from M3CC_SHIP_AP.CastToAP for ranking.
 */
using UnityEngine;

public class MaxAPSCard
{
    public int nShipID = 0;
    public int num = 0;
    public int nAP = 0 ;
    public int nReal = 0 ;
}
