/*
 * Gives Unity layer numbers and layer bitmasks for collision platforms, buildable areas and bullet
 * obstacles, looking each layer name up again on every property read.
 */
using UnityEngine;

/// <summary>
/// 游戏一些特殊图层的配置
/// </summary>
public class LayerManager
{

    /// <summary>
    /// 碰撞平台
    /// </summary>
    static public int CC_PLATFORM
    {
        get { return LayerMask.NameToLayer("CC_PLATFORM"); }
    }

    /// <summary>
    /// 碰撞平台
    /// </summary>
    public static int maskPlatform
    {
        // Shifting 1 by the layer index sets that layer's bit, so layer 8 gives 256.
        get { return 1 << LayerMask.NameToLayer("CC_PLATFORM"); }
    }

    /// <summary>
    /// 可建筑区域
    /// </summary>
    public static int maskCanBuild
    {
        get
        {
            int mask = 1 << LayerMask.NameToLayer("CC_traps");
            // ORing the two bits lets one mask match both traps and builds.
            mask |= 1 << LayerMask.NameToLayer("CC_builds");
            return mask;
        }
    }

    /// <summary>
    /// 子弹障碍物
    /// </summary>
    public static int maskBulletObst
    {
        get { return 1 << LayerMask.NameToLayer("CC_obstacle"); }
    }

}
