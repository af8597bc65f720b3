/*
 * Lays out a scroll view from an SV_disp looked up by ID. It positions the content root, mask and
 * top sticker, sizes the drag collider, and sets the panel clip range and scroll momentum. The
 * SV_disp constructors derive these values from a clip range, item size, top offset and mask size.
 * Full-screen variants add the height difference MANUAL_HEIGHT_n minus MANUAL_HEIGHT, while the
 * nested variant adds nothing and sets fullscreen to 0.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class M3SV_cr
{
    public TabSticker TopStikcer = null;
    public Transform hideWithIn = null;
    public Transform root = null;
    public BoxCollider boxDragInst = null;

    /// <summary>
    /// 根据ClipRange计算出相应参数
    /// 以关卡界面的SV为标准适配像素720*1280
    /// </summary>
    /// <param name="id"></param>
    public void Init(int id)
    {
        SV_disp __dsp = M3CC_SV.GetDisp(id);
        if (root != null)
        {
            Vector3 ren_off = new Vector3(0, __dsp.startPos, 0);
            root.localPosition = ren_off;
            root.localScale = Vector3.one;
            if (__dsp.fullscreen == 1)//全屏滚动
            {
                M3UIRollObjects ren = GCBetter.X_GetComponent<M3UIRollObjects>(root);
                if (ren != null)
                {
                    // clone-count = (clipRange'[y] - clipRange[y]) / itemHeight * 2
                    int __HH_n = M3UI2DParent.MANUAL_HEIGHT_n;
                    int x = __HH_n - M3UI2DParent.MANUAL_HEIGHT;
                    // Uses integer division, so the item size must floor to at least 1. For
                    // example, a height difference of 120 and item size 100 give y = 1, which adds
                    // two surfaces.
                    int y = x / Mathf.FloorToInt(__dsp.stickItemSize);
                    ren.SURFACE_NUM = ren.SURFACE_NUM + y * 2;
                }
            }
        }

        if (hideWithIn != null)
        {
            Vector3 ren_off = new Vector3(0, __dsp.hideWithInPos, __dsp.hideWithInDepth);
            Vector3 ren_scale = new Vector3(1, __dsp.hideWithInSize, 1);
            hideWithIn.localPosition = ren_off;
            hideWithIn.localScale = ren_scale;
        }
        if (TopStikcer != null)
        {
            Vector2 ren_off = new Vector2(0, __dsp.stickWithTop);
            TopStikcer.borderPadding = ren_off;
        }
        if (boxDragInst != null)
        {
            Vector2 ren_size = boxDragInst.size;
            boxDragInst.size = new Vector3(ren_size.x, __dsp.hideWithInSize, 1);
        }
        // root is dereferenced here without a check, so it must be assigned even though the block
        // above tolerates null.
        UIPanel panel = root.GetComponentInParent<UIPanel>();
        if (panel != null)
        {
            // The clip region is centred at (0, 0), with width and height taken from cr.
            Vector4 ren_vec = new Vector4(0, 0, __dsp.cr.x, __dsp.cr.y);
            panel.clipRange = ren_vec;
        }
        M3UIScrollView sview = root.GetComponentInParent<M3UIScrollView>();
        if (sview != null)
        {
            // Defaults to 45 unless the cmndef table has entry 802, whose fVal then replaces it.
            float momentum = 45f;
            if (mb.cmndef_map.ContainsKey(802))
            {
                mb_cmndef def = mb.cmndef_map[802];
                momentum = def.fVal;
            }
            sview.momentumAmount = momentum;
        }
    }
}

public class SV_disp
{
    public float startPos = 0;
    public float stickItemSize;
    public float stickWithTop;
    public float hideWithInSize;
    public float hideWithInPos;
    public Vector2 cr;
    /// <summary>
    /// Stays at 5 unless the depth overload sets it.
    /// </summary>
    public float hideWithInDepth = 5f; 
    public int fullscreen = 1;
    /// <summary>
    /// 全屏ClipRaget起来的
    /// 滚动项为1
    /// 嵌套项滚动层拖拽范围扩大
    /// </summary>
    /// <param name="clipRange"></param>
    /// <param name="itemSize"></param>
    /// <param name="stickTop"></param>
    /// <param name="s"></param>

    public SV_disp(Vector2 clipRange, float itemSize, float stickTop, float s)
    {
        // The height difference stretches the clip range and the mask. Only the y components
        // change.
        int __HH = M3UI2DParent.MANUAL_HEIGHT_n - M3UI2DParent.MANUAL_HEIGHT;
        cr = clipRange + new Vector2(0, __HH);
        stickItemSize = itemSize;
        // Half of the difference uses integer division, so for example 121 gives 60.
        stickWithTop = stickTop - __HH / 2;

        // For example, cr.y 1000 and item 100 give floor((998 - 100) / 2) = 449. With s 800 and no
        // extra height, the mask position is floor(398.5 - 449) = -51.
        startPos = Mathf.Floor(((cr.y - 2) - itemSize) / 2);
	    hideWithInSize = s + __HH;
	    hideWithInPos = Mathf.Floor((s + __HH - 3) / 2 - startPos);
        fullscreen = 1;
    }
    /// <summary>
    /// 全屏ClipRaget起来的
    /// 滚动项为1
    /// 嵌套项滚动层拖拽范围扩大
    /// hideWithInDepth = depth, 指定遮罩层的深度
    /// </summary>
    /// <param name="clipRange"></param>
    /// <param name="itemSize"></param>
    /// <param name="stickTop"></param>
    /// <param name="s"></param>

    public SV_disp(Vector2 clipRange, float itemSize, float stickTop, float s, float depth)
    {
        int __HH = M3UI2DParent.MANUAL_HEIGHT_n - M3UI2DParent.MANUAL_HEIGHT;
        cr = clipRange + new Vector2(0, __HH);
        stickItemSize = itemSize;
        stickWithTop = stickTop - __HH / 2;

        startPos = Mathf.Floor(((cr.y - 2) - itemSize) / 2);
        hideWithInSize = s + __HH;
        hideWithInPos = Mathf.Floor((s + __HH - 3) / 2 - startPos);
        fullscreen = 1;
        hideWithInDepth = depth;
    }
    /// <summary>
    /// 全屏ClipRaget对齐底端
    /// </summary>
    /// <param name="clipRange"></param>
    /// <param name="itemSize"></param>
    /// <param name="stickTop"></param>
    /// <param name="s"></param>
    /// <param name="s1"></param>
    public SV_disp(Vector2 clipRange, float itemSize, float stickTop, float s, int s1)
    {
        int __HH = M3UI2DParent.MANUAL_HEIGHT_n - M3UI2DParent.MANUAL_HEIGHT;
        cr = clipRange + new Vector2(0, __HH);
        stickItemSize = itemSize;
        stickWithTop = stickTop - __HH / 2;

        // This overload is picked by an int fifth argument and aligns to the bottom. For example,
        // cr.y 1000 gives floor(501 - 1000) = -499, and the mask position adds startPos instead of
        // subtracting it.
        startPos = Mathf.Floor(((cr.y + 2) - 0) / 2 - cr.y);
        hideWithInSize = s + __HH;
        hideWithInPos = Mathf.Floor((s + __HH - 3) / 2 + startPos);
        fullscreen = 1;
    }
    /// <summary>
    /// 作为广播消息的一部分（即嵌套）
    /// </summary>
    /// <param name="clipRange"></param>
    /// <param name="itemSize"></param>
    /// <param name="stickTop"></param>
    /// <param name="s"></param>
    /// <param name="s1"></param>
    public SV_disp(Vector2 clipRange, float itemSize, float stickTop, float s, bool s1)
    {
        // The nested variant keeps the clip range as given and adds no extra height.
        int __HH = 0;
        cr = clipRange;
        stickItemSize = itemSize;
        stickWithTop = stickTop - __HH / 2;

        startPos = Mathf.Floor(((cr.y - 2) - itemSize) / 2);
        hideWithInSize = s + __HH;
        hideWithInPos = Mathf.Floor((s + __HH - 3) / 2 - startPos);
        fullscreen = 0;
    }
}
