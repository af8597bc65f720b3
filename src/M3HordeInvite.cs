/*
 * Shows the tab listing alliance invites. Init sets the header labels and the scroll view, and
 * sets every recycled row to invite type 1. Build copies the invites into M3CC_HORDE.IDs_invite.
 * If the count differs from the roll capacity, the position is reset and the capacity resized;
 * otherwise the rows are rebuilt in place while the tab is active. The tab then fades in.
 */
using UnityEngine;

public class M3HordeInvite : MonoBehaviour 
{
	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;
	public UILabel gradeLabel;
	public UILabel hordeLabel;
	public UILabel operateLabel;
	
	private TabFader SFader = new TabFader();
	
	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale (hordeLabel, M3CC_LABEL.FONT_HEAD_004);
		hordeLabel.text = mb.GetLangByTag ("alliance_scene_alliance_name_title");

		M3CC_LABEL.SetTeLabelScale (gradeLabel, M3CC_LABEL.FONT_HEAD_004);
		gradeLabel.text = mb.GetLangByTag ("alliance_scene_member_level");

		M3CC_LABEL.SetTeLabelScale (operateLabel, M3CC_LABEL.FONT_HEAD_004);
		operateLabel.text = mb.GetLangByTag ("alliance_scene_member_operate");
	}
	
	public void Init() 
	{
		SFader.Init (gameObject);

		InitTabBiaoTi ();

		TeSV.Init (29);
		TeRoll.Init ();
		
		ScrollSurface[] tab = TeRoll.GetTab ();
		int MAX = tab.Length;
		for (int i = 0; i < MAX; ++i) {
			// The cast with as expects every pooled row to be an M3InviteItem.
			M3InviteItem item = tab [i] as M3InviteItem;
			item.SetInviteType (1);
			item.Init ();
		}
	}
	
	///////////////////////////////
	public void UpdateToFader()
	{
		// Setting alpha to 0 lets the FadeTo in Build fade the tab in from transparent.
		SFader.alpha = 0;
	}

	public void Build()
	{
		M3CC_HORDE.CopyInviteToList();
		int count = M3CC_HORDE.IDs_invite.Count;
		if (count != TeRoll.Capa) {
			//reset position
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(count);
		} else {
			if (NGUITools.GetActive(gameObject)) {
				ToBuild_invite();
			}
		}
		M3CC_LABEL.FadeTo (ref SFader);
	}
	
	private void ToBuild_invite()
	{
		ScrollSurface[] tab = TeRoll.GetTab();
		int MAX = tab.Length;
		for (int i = 0; i < MAX; ++i) {
			M3InviteItem item = tab [i] as M3InviteItem;
			item.ToBuild_now();
		}
	}
}
