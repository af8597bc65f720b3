/*
 * Hosts the scrolling list of buildable mechs and slides it aside for the builtin panel and back.
 * Init fills M3CC_MECH_ACCEL.IDs before setting up the scroll view, and Build refreshes the speed
 * multiplier, then either resizes the list to the ID count or rebuilds each row in place. The
 * infeed methods toggle row colliders and the drag box so the list takes no input while slid out.
 */
using UnityEngine;

public class M3TabMechList : MonoBehaviour
{
    public M3SV_cr TeSV;

    private M3UIRollObjects mTab;
    private int STabMade = 0;


	private TabFader SFader  = new TabFader();
	private TabSlider SSlider = new TabSlider();


    public void Init()
    {
        M3CC_MECH_ACCEL.CopyMechToList();

        SFader.Init(gameObject);
        SSlider.Init(gameObject);

        TeSV.Init(0);
        mTab = TeSV.root.GetComponent<M3UIRollObjects>();
        mTab.Init();
        
        InitTabItem();
    }

    private void InitTabItem()
    {
        ScrollSurface[] tabs = mTab.GetTab();

        int i = 0;
        int n = tabs.Length;
        for (; i < n; i++)
        {
            // Each pooled tab must be an M3MechItem; any other type casts to null and throws on
            // Init.
            M3MechItem item = tabs[i] as M3MechItem;
            item.Init();
        }
    }

    public void Build()
    {
        //建造界面
        M3CC_MECH_ACCEL.Refresh();

        int nSIP = M3CC_MECH_ACCEL.IDs.Count;

        // A changed count only resets and resizes; rows are rebuilt in place only when the count
        // matches and the tab is active.
        if (nSIP != this.mTab.Capa)
        {
            mTab.ResetPosition();
            mTab.SetCapacity(nSIP);
        }
        else
        {
            if (NGUITools.GetActive(this.gameObject))
            {
                ToBuild_MadeMech_pub();
            }
        }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }

    private void ToBuild_MadeMech_pub()
    {
        ScrollSurface[] tabs = mTab.GetTab();

        int i = 0;
        int n = tabs.Length;
        for (; i < n; i++)
        {
            M3MechItem item = tabs[i] as M3MechItem;
            item.ToBuild_MadeMech_now();
        }
    }


    public void ToBuild_dis()
    {
        ScrollSurface[] tabs = mTab.GetTab();

        int i = 0;
        int n = tabs.Length;
        for (; i < n; i++)
        {
            M3MechItem item = tabs[i] as M3MechItem;
            item.disCollider(false);
        }

        // The drag box may be unset, so it is checked first.
        if (TeSV.boxDragInst != null)
        {
            TeSV.boxDragInst.enabled = false;
        }

    }

    public void ToBuild_no_dis()
    {
        ScrollSurface[] tabs = mTab.GetTab();

        int i = 0;
        int n = tabs.Length;
        for ( ; i < n; i++)
        {
            M3MechItem item = tabs[i] as M3MechItem;
            item.disCollider(true);
        }

        if (TeSV.boxDragInst != null)
        {
            TeSV.boxDragInst.enabled = true;
        }
    }

	public void M3UI_DOInfeedOut()
    {
        float target_x = M3UI2DParent.MANUAL_WIDTH_n * -1f;

		M3GameTe.TouchProtect(true);

		// After sliding to minus the manual width, rows and drag are disabled, then touch
		// protection is lifted.
		SSlider.SetOnFinished(new EventDelegate.Callback(this.ToBuild_dis), true);
		SSlider.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        M3CC_LABEL.SlideInfeedOut(SSlider, target_x);
    }

	public void M3UI_DOInfeedTo()
    {
        float target_x = M3UI2DParent.MANUAL_WIDTH_n * -1f;

		M3GameTe.TouchProtect(true);

		SSlider.SetOnFinished(new EventDelegate.Callback(this.ToBuild_no_dis), true);
		SSlider.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        M3CC_LABEL.SlideInfeedTo(SSlider, target_x);
    }

	/// <summary>
	/// Snaps back without animation by zeroing slide2, then re-enables input.
	/// </summary>
	public void M3UI_DOInfeedTo_now()
    {
        float target_x = M3UI2DParent.MANUAL_WIDTH_n * -1f;

        SSlider.slide2 = Vector3.zero;
        ToBuild_no_dis();
    }
}
