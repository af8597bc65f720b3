/*
 * Gives millisecond ticks from Unity's real-time clock, a wrap-safe tick difference and a blocking
 * sleep.
 */
using System;
using System.Threading;
using UnityEngine;

public class xd_time
{
    public static Int32 xd_getmsfromsystem()
    {
        float rtf = UnityEngine.Time.realtimeSinceStartup;
        Int32 tick = (Int32)(rtf * 1000);
        return tick;
    }

    /// <summary>
    /// Returns t1 minus t2 modulo 2^32, so 5 minus -3 gives 8, also across wraparound.
    /// </summary>
    public static Int32 xd_tickdiff(Int32 t1, Int32 t2)
    {
        UInt32 t1u = (UInt32)(t1 + (1 << 31));
        UInt32 t2u = (UInt32)(t2 + (1 << 31));
        Int32 diff = (Int32)(t1u - t2u);
        return diff;
    }

    public static void xd_sleep(Int32 millisec)
    {
        System.Threading.Thread.Sleep(millisec);
    }
}
