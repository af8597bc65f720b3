/*
 * Lists alliance help entries of the type in HordeHelpGotType in a scroll roll whose items share
 * an icon atlas loaded at Init. ToBuild copies the entries into the shared
 * M3CC_HORDE_HELP.IDs_helpgot list and then either resizes the roll or rebuilds its rows. The list
 * is cleared on destroy.
 */
using UnityEngine;

public class M3TabHordeHelp : MonoBehaviour {
	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;
	
	public int HordeHelpGotType = ghordehelp.k_hordehelp_0;

	private TabFader SFader = new TabFader ();
	private IconAtlasList STabAtlas;

	public void Init() 
	{
		this.SFader.Init (gameObject);
		
		// The atlas loads before the items are bound, so each item receives it in InitTabItem. A
		// failed load leaves the items with null.
		this.InitTabAtlas ();
		this.TeSV.Init(47);
		this.TeRoll.Init();
		this.InitTabItem ();
	}

	private void OnDestroy()
	{
		M3CC_HORDE_HELP.IDs_helpgot.Clear ();
	}

	private void InitTabItem()
	{
		ScrollSurface[] tab = TeRoll. GetTab(); 
		int tabMax = tab.Length;
		for(int i=0; i<tabMax; i++){
			M3HordeHelpItem obj = (tab[i] as M3HordeHelpItem);
			obj.BindAtlas ( this.STabAtlas );
			obj.Init();
		}
	}
	
	private void InitTabAtlas()
	{
		GameObject piao = M3CC_LABEL.LoadUI ("Icon/HelpGotIconAtlas");
		
		if (piao == null)
			return;
		
		GameObject go = NGUITools.AddChild (gameObject, piao);
		this.STabAtlas = go.GetComponent<IconAtlasList> ();
	}
	
	/*****
	 * data
	 ******/
	public void ToBuild()
	{
		M3CC_HORDE_HELP.CopyHelpGotToList (this.HordeHelpGotType);
		
		int num_helpgot = Mathf.Max (0, M3CC_HORDE_HELP.GetMAX ());

		int k_maxhelpcapa = (int)xd_gameware.GetCmndef(61, 100);

		int num = Mathf.Min(k_maxhelpcapa, num_helpgot);

		// The count is capped at the value GetCmndef returns. The scroll resets only for ten rows
		// or fewer: 8 entries after 20 reset it, while 40 after 30 keep the position. An unchanged
		// count refreshes rows in place only while the tab is active.
		if (num != TeRoll.Capa) {

			if( num <= 10 ) TeRoll.ResetPosition();

			TeRoll.SetCapacity(num);
		}
		//var active
		else if (NGUITools.GetActive(gameObject))
			this.ToBuild_help ();
	}
	
	/*
	 * fade in
	 */
	public void LightFader ()
	{
		M3CC_LABEL.FadeTo (ref this.SFader);
	}
	
	private void ToBuild_help()
	{
		ScrollSurface[] tab = TeRoll. GetTab(); 
		int tabMax = tab.Length;
		for(int i=0; i<tabMax; i++){
			M3HordeHelpItem obj = (tab[i] as M3HordeHelpItem);
			obj.ToBuild_now ();
		}
	}
	
	public void SetUpdateFader(float s)
	{
		this.SFader.alpha = s;
	}
}
