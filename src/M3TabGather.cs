/*
 * Shows one page of alliance contribution entries, at most ten rows, in a scroll roll with a
 * pager. Init must run first. It sets up the fader and header labels, binds each roll item and its
 * click, and registers the paging callback. Turning a page sends ReqGetHordeMan for that page. The
 * reply moves the page data into HordeData.s_GongXianMap and calls Build, which copies it into the
 * shared M3CC_HORDE.IDs_gongxian list and then resizes or refreshes the rows. Clicking a row opens
 * an M3HordeJob frame for that row's gid, and the shared list is cleared when the object is
 * destroyed.
 */
using UnityEngine;

public class M3TabGather : MonoBehaviour {

	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;


	private TabFader SFader = new TabFader();

	private TabPaging Pag;

	//有的語言需縮小
	public UILabel jobLabel;
	public UILabel nameLabel;
	public UILabel donateLabel;
	public UILabel dailydonateLabel;
	public UILabel todaydonateLabel;

	public M3TabGather()
	{
	}

	public void Init() 
	{
		SFader.InitTk2dSprite( gameObject );
		this.InitTabBiaoTi ();
		TeSV.Init(28);
		TeRoll.Init();

		Pag = GetComponent<TabPaging> ();
		Pag.SetOnPaging (M3UI_onGetPaging_callback);
		Pag.Init ();

		InitTabItem ();
	}

	private void InitTabItem()
	{
		ScrollSurface[] tab = TeRoll. GetTab(); 
		int tabMax = tab.Length;
		for(int i=0; i<tabMax; i++){
			M3MemberItem obj = (tab[i] as M3MemberItem);
			obj.Bind(2);
			obj.Init();

			//Operate
			UIEventListener.Get(obj.Button).onClick = M3UI_onOperateHandler;
		}
	}

	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale (jobLabel, M3CC_LABEL.FONT_HEAD_007);
		jobLabel.text = mb.GetLangByTag("alliance_scene_member_duty");
		
		M3CC_LABEL.SetTeLabelScale (nameLabel, M3CC_LABEL.FONT_HEAD_007);
		nameLabel.text = mb.GetLangByTag("alliance_scene_member_list");
		
		M3CC_LABEL.SetTeLabelScale (donateLabel, M3CC_LABEL.FONT_HEAD_007);
		donateLabel.text = mb.GetLangByTag("donateTTF");
		
		M3CC_LABEL.SetTeLabelScale (dailydonateLabel, M3CC_LABEL.FONT_HEAD_007);
		dailydonateLabel.text = mb.GetLangByTag("dailydonateTTF");
		
		M3CC_LABEL.SetTeLabelScale (todaydonateLabel, M3CC_LABEL.FONT_HEAD_007);
		todaydonateLabel.text = mb.GetLangByTag("todaydonateTTF");
	}

	public void UpdateFader(float d1)
	{
		this.SFader.alpha = d1;

		Pag.pagingLabel.text = string.Empty;
	}

	private void OnDestroy()
	{
		M3CC_HORDE.IDs_gongxian.Clear();
	}

	//public method
	public void Build()
	{
		Pag.Bind (HordeData.GongXianPageMaxNum);

		M3CC_HORDE.CopyGongXianToList ();
		int num = Mathf.Max (0, M3CC_HORDE.IDs_gongxian.Count);

		//maintains maximum of 10 in page
		num = Mathf.Min (10, num);

		// A changed count needs a reset and SetCapacity. When the count is unchanged, the existing
		// rows are refreshed directly, but only while the tab is active. Example: 7 entries with
		// Capa 10 take the first branch and set the capacity to 7.
		if (num != TeRoll.Capa) {
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(num);
		}
		//var active
		else if (NGUITools.GetActive(gameObject))
			this.ToBuild_gongxian ();
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo (ref SFader);
	}

	public void SetMaxNumPage()
	{
		int id_max = Mathf.Max (0, HordeData.HordeManPageMaxNum - 1);
		int id_set = Pag.ID_set ();
		
		if (id_set < id_max)
			return;
		
		int num_gongxian = HordeData.s_GongXianMap.Count;
		int num_perpage = 10;
		// Adds one page for every further ten entries after the first ten. 25 entries give 24 / 10
		// = 2, so GongXianPageMaxNum 3 binds 5 pages. 0 entries give -1 / 10 = 0 under integer
		// truncation.
		int extra = Mathf.Max(0, (num_gongxian - 1) / num_perpage);
		int pagemax = HordeData.GongXianPageMaxNum + extra;
		Pag.Bind (pagemax);
	}

	/*************************************************************
	 * private
	 *************************************************************/
	private void ToBuild_gongxian()
	{
		ScrollSurface[] tab = TeRoll. GetTab(); 
		int tabMax = tab.Length;
		for(int i=0; i<tabMax; i++){
			M3MemberItem obj = (tab[i] as M3MemberItem);
			obj.ToBuild_now();
		}
	}

	private void M3UI_onGetPaging_callback()
	{
		int id_set = Mathf.Max (0, Pag.ID_set ());

		HordeData.SetOnGetHordeRst (M3UI_onAckGetPagingRst);
		HordeData.ReqGetHordeMan (id_set, 10);
	}

	private void M3UI_onAckGetPagingRst(){

		HordeData.GongXianPageMaxNum = HordeData.GotmanMapPageMaxNum;

		int num = HordeData.GotmanMap_per_page.Count;
		// An empty reply keeps the previous s_GongXianMap, so Build redraws the old data. A
		// non-empty page is handed over and the per-page field is cleared.
		if (num > 0) {
			HordeData.s_GongXianMap = HordeData.GotmanMap_per_page;
			HordeData.GotmanMap_per_page = null;
		}
		
		this.Build ();
	}

	public void Set1stPage()
	{
		Pag.SET_1st ();
	}

	public void M3UI_DOGot1stPage()
	{
		Pag.M3UI_DOGetPaging ();
	}

	public void M3UI_DOGotPag_ID_set()
	{
		int id_max = Mathf.Max (0, HordeData.GongXianPageMaxNum - 1);
		int id_set = Pag.ID_set ();
		
		// With no entries the pager steps back a page. Before the last page index the current page
		// is requested again, and on the last page the local data is rebuilt without a request.
		// Example: a page max of 4 gives id_max 3.
		if (HordeData.s_GongXianMap.Count < 1)
			Pag.M3UI_DOPrevPaging ();
		else if (id_set < id_max)
			Pag.M3UI_DOGetPaging ();
		else
			this.Build ();
	}

	private static void M3UI_onOperateHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();

		M3MemberItem script = go.GetComponentInParent<M3MemberItem>();
		if(!script) return;
		
		M3HordeJob ch3 = M3UI2DParent.GetOrCreateFrame<M3HordeJob>();
		if(!ch3) return;
		
		// Touch is locked only once the frame exists. The first finish callback unlocks it before
		// the fader and scaler updates run.
		M3GameTe.TouchProtect (true);
		ch3.Set1stOnFinished (M3GameTe.TouchProtect_dis, true);
		ch3.AddOnFinished (ch3.M3UI_DOUpdateFader, true);
		ch3.AddOnFinished (ch3.M3UI_DOUpdateScaler, true);
		ch3.Build (2, script.gid);
		ch3.Popup (M3UI2DParent.DEPTH_TOP3);
	}
}
