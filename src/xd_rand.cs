/*
 * Produces seeded pseudo-random numbers from one static linear congruential state, g_next, shared
 * by all drawing methods; g_srand resets it, it starts at 1, and equal seeds give equal sequences.
 */
using UnityEngine;

public class xd_rand
{
    public xd_rand()
    {
    }

    static uint g_next = 1;
    public static void g_srand(uint seed)
    {
        g_next = seed;
    }

    public static int g_rand(int min, int max)
    {
        g_next = g_next * 1103515245 + 12345;
        int result = (int)(g_next / 65536) % 32768;
        // The draw is 0..32767, so for max up to 32768 this returns min to min+max-1, e.g.
        // g_rand(1, 10000) gives 1..10000; max 0 throws DivideByZeroException.
        result = min + result % max;
        return result;
    }

    public static float g_rand(float min, float max)
    {
        // Example: min 0.5, max 1 gives imin 16384. The integer draw is then 16384..32768, scaled
        // to 0.5..1.
        int imin = Mathf.CeilToInt((float)((min * 32768) / max));
        return (float)g_rand(imin, 32769 - imin) * max / 32768;
    }

    //获取万分之n概率的随机值，并保存到rst0
    public static float g_rand_10kf(ref int rst0)
    {
        int nRandom = g_rand(1, 10000);
        rst0 = nRandom;
        return nRandom / 10000f;
    }

    //取浮点随机数
    public static float g_float_range(float range)
    {
        int val = g_rand(0, 32768);
        return ((val - 16384f) * range / 16384f);
    }

    public static float g_float0(float range)
    {
        int val = g_rand(0, 32768);
        return ((val) * range / 32768f);
    }
}
