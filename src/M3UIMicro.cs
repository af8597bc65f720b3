using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The side menu of the game screen: two columns of icons (M3MicroItem), each icon named by its
/// micro id. The down column holds the buffs and the work queues (s_IDsToDown: gold and fight
/// buffs, workshop, research, shipyard, building slots), the tip column what calls for the
/// player (gift, activity, marches out, attacks coming, help asked; Build_Tip). An icon shows its
/// count or countdown and opens its screen on a tap; StatsUpdateMicro_now redraws the icon of an
/// id when its data changed. M3GameTe makes this frame and calls Init once.
/// </summary>
public class M3UIMicro : M3UI2DFrame
{
	//! Ids of the tip icons the guide points at.
	public const int	k_micro_lotto		= 11;
	public const int	k_micro_activity	= 12;
	
	//! Buildings whose first level brings their queue into the down column: shipyard, research,
	//! workshop.
	static readonly int[]	k_QueueBuildIDs	= { 6, 8, 9 };
	
	/// <summary>
	/// Ids of the down column, in order; a 0 ends it. M3GameTe.ToStatsMicro_BUFF sets it before
	/// the menu fades in.
	/// </summary>
	public static int[]		s_IDsToDown		= new int[0];
	
	//! The icons shown, by micro id; cleared when the game scene is left.
	static Dictionary<int, M3MicroItem>	s_MicroMap	= new Dictionary<int, M3MicroItem>();
	
	public GameObject		DownRoot;
	public GameObject		TipRoot;
	public IconAtlasList	STabAtlas;
	
	//! Step from one icon to the next down a column.
	const float				kGapY			= -72f;
	
	GameObject				mItemPrefab		= null;
	List<M3MicroItem>		STabDown		= new List<M3MicroItem>();
	List<M3MicroItem>		STabTip			= new List<M3MicroItem>();
	int[]					mIDsToTip		= new int[0];
	
	public void	Init()
	{
		mItemPrefab = M3CC_LABEL.LoadUI("preload/M3MicroItem");
		
		SFader_s.Init(gameObject);
	}
	
	/// <summary>
	/// Back from the background: what changed meanwhile shows, and the countdowns run again.
	/// </summary>
	void	OnEnable()
	{
		// Before Init there is nothing to draw.
		if (mItemPrefab == null)
			return;
		
		Build_Down();
		BuildColumn(TipRoot, STabTip, mIDsToTip);
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	//! The down column from s_IDsToDown, then the menu fades in.
	public void	FadeTo()
	{
		Build_Down();
		
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	//! The tip column: the ids given, in order, the zeros left out (drawn on coming back when
	//! the menu is in the background).
	public void	Build_Tip(int[] ids)
	{
		mIDsToTip = ids;
		if (!NGUITools.GetActive(gameObject))
			return;
		
		BuildColumn(TipRoot, STabTip, mIDsToTip);
	}
	
	void	Build_Down()
	{
		BuildColumn(DownRoot, STabDown, s_IDsToDown);
	}
	
	/// <summary>
	/// One icon per id that is not 0, laid down the column; icons left over hide and stop
	/// counting. The map is made anew from both columns.
	/// </summary>
	void	BuildColumn(GameObject root, List<M3MicroItem> tab, int[] ids)
	{
		int n = 0;
		for (int i = 0; i < ids.Length; ++i)
		{
			int id = ids[i];
			if (id == 0)
				continue;
			
			if (n >= tab.Count)
			{
				tab.Add(NewItem(root, tab.Count));
			}
			
			M3MicroItem item = tab[n];
			NGUITools.SetActive(item.gameObject, true);
			item.transform.localPosition = new Vector3(0f, n * kGapY, 0f);
			item.AutoMicroID = id;
			item.ToBuild();
			++n;
		}
		
		for (; n < tab.Count; ++n)
		{
			M3MicroItem item = tab[n];
			item.UpdateTECancel();
			NGUITools.SetActive(item.gameObject, false);
		}
		
		RebuildMap();
	}
	
	M3MicroItem	NewItem(GameObject root, int idx)
	{
		GameObject go = NGUITools.AddChild(root, mItemPrefab);
		go.name = string.Format("Micro-{0:D2}", idx);
		
		M3MicroItem item = go.GetComponent<M3MicroItem>();
		item.BindAtlas(STabAtlas);
		item.Init();
		return item;
	}
	
	void	RebuildMap()
	{
		s_MicroMap.Clear();
		AddToMap(STabDown);
		AddToMap(STabTip);
	}
	
	static void	AddToMap(List<M3MicroItem> tab)
	{
		for (int i = 0; i < tab.Count; ++i)
		{
			M3MicroItem item = tab[i];
			if (NGUITools.GetActiveSelf(item.gameObject))
				s_MicroMap[item.AutoMicroID] = item;
		}
	}
	
	//! Every icon shown draws itself anew.
	void	ToBuildAll()
	{
		ToBuildTab(STabDown);
		ToBuildTab(STabTip);
	}
	
	static void	ToBuildTab(List<M3MicroItem> tab)
	{
		for (int i = 0; i < tab.Count; ++i)
		{
			M3MicroItem item = tab[i];
			if (NGUITools.GetActiveSelf(item.gameObject))
				item.ToBuild();
		}
	}
	
	//! Whether the menu is there to draw on; in the background it is drawn again on coming back.
	static M3UIMicro	GetShown()
	{
		M3UIMicro ui = M3GameTe.microUI;
		if (ui == null || !NGUITools.GetActive(ui.gameObject))
			return null;
		return ui;
	}
	
	//=======================================================================
	//					updates
	//=======================================================================
	//! The data of micro id changed: its icon shows it.
	public static void	StatsUpdateMicro_now(int id)
	{
		if (GetShown() == null)
			return;
		
		M3MicroItem item;
		if (s_MicroMap.TryGetValue(id, out item) && item != null)
		{
			item.ToBuild();
		}
	}
	
	//! The gift icon: a card to collect, the free draw, or an exploration to make.
	public static void	StatsProceedIcon_lotto()
	{
		StatsUpdateMicro_now(k_micro_lotto);
	}
	
	//! The VIP level changed, and with it the size of the queues: every icon shows it.
	public static void	StatsMicroTeConn()
	{
		M3UIMicro ui = GetShown();
		if (ui == null)
			return;
		
		ui.ToBuildAll();
	}
	
	/// <summary>
	/// A building went up a level: its first level (workshop, research, shipyard) brings its
	/// queue into the down column.
	/// </summary>
	public static void	StatsMicroOnBuildFirstOpen(int byBuildID)
	{
		if (System.Array.IndexOf(k_QueueBuildIDs, byBuildID) < 0)
			return;
		
		int[] old = s_IDsToDown;
		M3GameTe.ToStatsMicro_BUFF();
		if (SameIDs(old, s_IDsToDown))
			return;
		
		M3UIMicro ui = GetShown();
		if (ui == null)
			return;
		
		ui.Build_Down();
	}
	
	static bool	SameIDs(int[] a, int[] b)
	{
		if (a.Length != b.Length)
			return false;
		for (int i = 0; i < a.Length; ++i)
		{
			if (a[i] != b[i])
				return false;
		}
		return true;
	}
	
	//! Leaving the game scene: the icons go with it.
	public static void	M3UI_DOMicroMap_clear()
	{
		s_MicroMap.Clear();
	}
	
	//=======================================================================
	//					guide
	//=======================================================================
	public static int[]	GUIDE_GotoMicroIcon_lotto()
	{
		return GUIDE_GotoMicroIcon(k_micro_lotto);
	}
	
	public static int[]	GUIDE_GotoMicroIcon_act()
	{
		return GUIDE_GotoMicroIcon(k_micro_activity);
	}
	
	//! Where the icon of id is on the screen, {x, y} rounded up; zero while it is not shown.
	static int[]	GUIDE_GotoMicroIcon(int id)
	{
		M3MicroItem item;
		if (!s_MicroMap.TryGetValue(id, out item) || item == null)
			return GuideSeries.PixelGotoZero;
		
		Vector3 origin = GuideData.LocalInParents(item.gameObject);
		int[] pixel = { Mathf.CeilToInt(origin.x), Mathf.CeilToInt(origin.y) };
		return pixel;
	}
}
