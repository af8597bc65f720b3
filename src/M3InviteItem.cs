/*
 * Draws one pending alliance invitation or request row in a scrolling list. The scroll view
 * assigns a row index through gid or calls ResetItem; both only set a dirty flag, and LateUpdate
 * redraws at most once per frame. The row's data comes from the lookup chosen by SetInviteType:
 * type 1 reads GetMyInvite, type 2 reads GetHordeReq, and any other type reads GetNull.
 * ToBuild_now redraws immediately without waiting for the flag.
 */
using UnityEngine;

public class M3InviteItem : ScrollSurface
{
	public delegate HordeReqSCard F_onGetFunc(int item);
	public UILabel hordeName;
	public UILabel power;
	public UILabel okButtonLabel;
	public UILabel dissButtonLabel;
    	public GameObject okButton;
	public GameObject dissButton;
	/// <summary>
	/// Set by the gid setter and ResetItem, cleared by LateUpdate; it defers the redraw to the end
	/// of the frame.
	/// </summary>
	private bool hasChanged;
     private int mAutoItemID;
	public override int gid
	{
		get { return mAutoItemID; }
		set 
		{
			mAutoItemID = value;
			hasChanged = true;
		}
	}
	public override void ResetItem()
	{
		hasChanged = true;
	}
	private int mInviteType;
	/// <summary>
	/// Until SetInviteType chooses a source, the row draws nothing because the lookup returns null.
	/// </summary>
	private F_onGetFunc pt = GetNull;
	public void SetInviteType(int byType)
	{
		mInviteType = byType;
		if(byType==1)
		{
			pt = M3CC_HORDE.GetMyInvite;
		}
		else if(byType==2)
		{
			pt = M3CC_HORDE.GetHordeReq;
		}
		else
		{
			pt = GetNull;
		}
	}
	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(power, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(hordeName, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(dissButtonLabel, M3CC_LABEL.FONT_BUTTON);
		dissButtonLabel.text = mb.GetLangByTag("alliance_request_refuse");
		M3CC_LABEL.SetTeLabelScale(okButtonLabel, M3CC_LABEL.FONT_BUTTON);
		okButtonLabel.text = mb.GetLangByTag("alliance_request_accept");
	}
	private void ToBuild(HordeReqSCard newReq)
	{
		hordeName.text = newReq.name;
		power.text = Currency.get_dot_1(newReq.nPower5);
	}
	private static HordeReqSCard GetNull(int item)
	{
		return null;
	}
	void LateUpdate () 
	{
		if(hasChanged)
		{
			hasChanged = false;
			HordeReqSCard _man = pt(mAutoItemID);
			// A null lookup result leaves the labels unchanged, and the dirty flag has already
			// been cleared.
			if(null==_man) return;
			ToBuild(_man);
		}
	}
	public void ToBuild_now()
	{
		HordeReqSCard _man = pt(mAutoItemID);
		if(null==_man) return;
		ToBuild(_man);
	}
}
