/*
 * A modal waiting panel for in-app purchase commands, with a timeout. StartWaiting pops the panel,
 * adds the command to a shared static list, and starts the countdown when the list was empty.
 * StopWaiting removes a command and closes the panel once the list is empty. If the countdown ends
 * first, the list is cleared, the panel is dismissed, and the callback from SetOnIAPTimeOut runs
 * once before being cleared.
 */
using UnityEngine;
using System.Collections;

public class IAPWaiting : M3UI2DFrame
{
    public GameObject aniBackgnd;
    public GameObject Boxcol;
    public UISprite aniIcon;

    /// <summary>
    /// Holds the command IDs boxed in an ArrayList. Remove drops only the first equal value, so a
    /// command added twice needs two StopWaiting calls.
    /// </summary>
    private static System.Collections.ArrayList ms_List = new System.Collections.ArrayList();
    private static EventDelegate onAckIAPTimeoutRst = new EventDelegate();
    static public void SetOnIAPTimeOut(EventDelegate.Callback del)
    {
        IAPWaiting.onAckIAPTimeoutRst = new EventDelegate(del);
    }

    void Awake()
    {
        Init();
    }

    // Use this for initialization
    void Init()
    {
        SetBackgroundInst(false);
    }

    private IEnumerator Countdown(int secs)
    {
        SetBackgroundInst(true);
        // Waits one CoroutineTool.waitForSeconds_1 per tick. A value of zero or less times out
        // immediately.
        while (secs > 0)
        {
            secs--;
            yield return CoroutineTool.waitForSeconds_1;
        }

        IAPWaiting.ms_List.Clear();
        SetBackgroundInst(false);
        this.DismissPanel();

        if (IAPWaiting.onAckIAPTimeoutRst.isValid)
        {
            IAPWaiting.onAckIAPTimeoutRst.Execute();
        }
        IAPWaiting.onAckIAPTimeoutRst.Clear();
    }

    private void Begin(int secs)
    {
        // Stops the earlier countdown by name first, so a restart resets the timer instead of
        // running two countdowns.
        this.StopCoroutine("Countdown");
        this.StartCoroutine("Countdown", secs);
    }

    private void SetBackgroundInst(bool inst)
    {
        M3UIRotateAxis kras;

        if (inst == false)
        {
            kras = aniIcon.GetComponent<M3UIRotateAxis>();
            if (kras != null)
            {
                kras.UpdateTECancel();
            }
            NGUITools.SetActive(aniBackgnd, inst);
        }
        else
        {
            NGUITools.SetActive(aniBackgnd, inst);

            kras = aniIcon.GetComponent<M3UIRotateAxis>();
            if (kras != null)
            {
                kras.Begin();
            }
        }
        
    }

    private void StopLoading()
    {
        this.StopAllCoroutines();
        SetBackgroundInst(false);
    }

    static public void StopWaiting(int cmd)
    {
        // An unknown command leaves the list unchanged. The panel closes only when the last
        // command is removed.
        if (IAPWaiting.ms_List.Count > 0)
        {
            IAPWaiting.ms_List.Remove(cmd);
            if (IAPWaiting.ms_List.Count == 0)
            {
                IAPWaiting win = M3UI2DParent.Find<IAPWaiting>();
                if (win != null)
                {
                    win.StopLoading();
                    win.DismissPanel();
                }
            }
        }
    }

    static public void IAPWaiting_clear()
    {
        IAPWaiting.ms_List.Clear();
    }

    static public void StartWaiting(int cmd, int nTimeout)
    {
        bool count_was_ZERO = (IAPWaiting.ms_List.Count == 0);

        bool is_waitWin_been_in_background = false;
        IAPWaiting win = M3UI2DParent.Find<IAPWaiting>();
        if (win == null)
        {
            win = M3UI2DParent.GetOrCreateFrame<IAPWaiting>();
        }
        if (win != null)
        {
            win.Popup(M3UI2DParent.DEPTH_TOP6);
            // The timer also restarts when DepthInBackground is false after Popup, even if other
            // commands are still pending.
            is_waitWin_been_in_background = !win.DepthInBackground;
        }
        IAPWaiting.ms_List.Add(cmd);
        if (count_was_ZERO || is_waitWin_been_in_background)
        {
            win.Begin(nTimeout);
        }
    }
}
