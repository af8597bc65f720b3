/*
 * Runs delayed callbacks counted in fixed-update frames. xd_timer keeps each te_t sorted by due
 * frame and then by rotate, so tick can stop at the first entry that is not yet due. init must run
 * before add or tick. tick or tick_none should run once per fixed step, since both advance the
 * frame counter that add measures from. Callers keep the te_t handed back through ref and set del
 * to cancel it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=========================================
// 时间管理器

public class te_t : System.IComparable<te_t>
{
    public int expireFrame;     // 此刻之前调用
    public int rotate;          // 一帧中多个定时器旋转了次数，确定唯一性
    public te_pt func;          // 调用函数
    public bool del;            // 删除标记
    public int data;            // 附加数据

    /// <summary>
    /// Orders by due frame, then by rotate, so timers due on the same frame keep their add order
    /// and never compare equal; SortedList.Add throws on an equal key.
    /// </summary>
    public int CompareTo(te_t t)
    {
        int cr1 = this.expireFrame.CompareTo(t.expireFrame);
        int cr2 = this.rotate.CompareTo(t.rotate);

        if (cr1 > 0)
            return 1;
        else if (cr1 < 0)
            return -1;
        else if (cr1 == 0 && cr2 > 0)
            return 1;
        else if (cr1 == 0 && cr2 < 0)
            return -1;
        else
            return 0;
    }
};

public class xd_timer
{
    private float m_lastTick;       // 之前经过的时间
    private int m_rotate;        // 一帧中多个定时器旋转了次数，确定唯一性
    private SortedList<te_t, int> m_telist;
    private List<te_t> m_del;
    private int m_lastFrame;

    public float getcurtick()
    {
        return m_lastTick;
    }

    public int getcurframe()
    {
        return m_lastFrame;
    }


    public void init()
    {
        m_telist = new SortedList<te_t, int>(8);
        m_del = new List<te_t>();
        m_lastTick = (float)0;
        m_rotate = 0;
        m_lastFrame = 0;
    }

    public void add(te_pt f, float expireTick, ref te_t t, int d = 0)
    {
        t = new te_t();
        // Seconds become whole frames, rounded up: 0.05 s at a 0.02 s step gives ceil(2.5) = 3
        // frames.
        int expireFrame = (int)System.Math.Ceiling(expireTick / Time.fixedDeltaTime);
        t.expireFrame = m_lastFrame + expireFrame;
        t.rotate = ++m_rotate;
        t.func = f;
        t.del = false;
        t.data = d;
        m_telist.Add(t, 1);
    }

    public void add(te_pt f, int expireFrame, ref te_t t, int d = 0)
    {
        t = new te_t();
        t.expireFrame = m_lastFrame + expireFrame;
        t.rotate = ++m_rotate;
        t.func = f;
        t.del = false;
        t.data = d;
        m_telist.Add(t, 1);
    }

    public void tick()
    {
        m_lastTick += Time.fixedDeltaTime;
        ++m_lastFrame;

        // Iterates a copy because callbacks may add timers; new ones join the live list but are
        // not run in this pass.
        foreach (var kv in new List<KeyValuePair<te_t, int>>(m_telist))
        {
            te_t t = kv.Key;
            if (t.del)
            {
                m_del.Add(t);
                continue;
            }
            if (t.expireFrame > m_lastFrame)    // 有序表的首项未到期，后面肯定也没到期
                break;
            else
            {
                t.func(t.data);
                // Fired and cancelled entries are collected first and only removed after the scan.
                m_del.Add(t);
            }
        }

        for (int i = 0, maxi = m_del.Count; i < maxi; ++i)
        {
            te_t t = m_del[i];
            t.func = null;
            m_telist.Remove(t);
        }
        m_del.Clear();
    }

    public void tick_none()
    {
        m_lastTick += Time.fixedDeltaTime;
        ++m_lastFrame;
    }
}
