/*
 * PickHeroList builds a vertical list of hero rows, one per ID in M3CC_HERO.s_WithHeroList after
 * COMBAT_ToWithList refreshes it. GetSel returns the row whose checkbox is ticked. Each
 * M3PickHeroItem shows a hero's icon from the shared atlas, its stars, its name and skill items.
 * Its click passes the hero ID to the open M3UIPickHero dialog. InitTabAtlas should run before
 * Init, because each row is bound to the atlas it creates.
 */
using UnityEngine;
using System.Collections;

#region . CC entry
[System.Serializable]
public class PickHeroList {
	public Transform root;
	public GameObject prefab;

	M3UIPickHero mPickHero;
	IconAtlasList STabAtlas;
	
	private M3PickHeroItem[] mTabHeroes = new M3PickHeroItem[0];
	
    public void InitTabAtlas(){

		//Assets, Resources, UI
		GameObject kind = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		// STabAtlas stays unset when the atlas prefab fails to load.
		if (kind == null){
			return;
		}
		GameObject to = NGUITools.AddChild(root.gameObject, kind);
		to.name = "IconAtlas";
		STabAtlas = to.GetComponent<IconAtlasList>();
	}

	#region . 151007 - to UIWarship
	public void Init(M3UIPickHero pThis)
	{
		float ySpace = -82f;
		
		M3CC_HERO.COMBAT_ToWithList();
		ArrayList ID = M3CC_HERO.s_WithHeroList;

		mTabHeroes = new M3PickHeroItem[ID.Count];
		mPickHero = pThis;
		
		// Rows step down 82 units, so row 2 sits at y -164.
		for (int i = ID.Count, j = 0; j < i; j++ ) {
			GameObject alloc = NGUITools.AddChild(root.gameObject, prefab);
			alloc.name = "M3Pick-" + j.ToString("D3");
			
			Transform NpcAttr = alloc.transform;
			NpcAttr.localPosition = new Vector3(0f, j * ySpace, 0f);
			
			M3PickHeroItem each = alloc.GetComponent<M3PickHeroItem>();
			each.AutoHeroID = (int)ID[j];
			// PickItemID is the row index, and InitChecked starts only row 0 checked, so the first
			// hero is selected by default.
			each.PickItemID = j;
			each.BindAtlas(this.STabAtlas);
			each.Init();
			each.InitChecked(root.gameObject, j);
			each.ToBuild();
			
			mTabHeroes[j] = each;
		}
	}
	
	public M3PickHeroItem GetSel()
	{
		// Returns the first checked row in list order. Returns null when none is checked or the
		// list is empty.
		for (int i = this.mTabHeroes.Length, j = 0; j < i; j++) {
			M3PickHeroItem each = this.mTabHeroes[j];
			
			if (each.mChecked.isChecked) {
				return each;
			}
		}
		
		return null;
	}

	public M3PickHeroItem[] GetTab()
	{
		return this.mTabHeroes;
	}
	#endregion
}

#endregion

public class M3PickHeroItem : MonoBehaviour {
	public GameObject Intro;
	
	public GameObject highSelect;
	
	UILabel heroNameDesc;
	public UISprite heroIcon;
	public GameObject PickSDev;
	
	[HideInInspector] public int AutoHeroID;
	[HideInInspector] public int PickItemID;
	
	public M3DeviceAni[] proSkill = new M3DeviceAni[5]; //index zero won't draw
	
	IconAtlasList mAtlas;
	[HideInInspector] public UICheckbox mChecked;

	public GameObject TbStars;
	
	/// <summary>
	/// InitTabSStar fills these. They stay null if the star prefab fails to load.
	/// </summary>
	UISprite[] sStar = new UISprite[5];
	
	public void Init(){
		InitTabBiaoTi();
		InitTabSStar();
		ForceNoMatch();
	}
	
	void InitTabBiaoTi(){
		heroNameDesc = M3CC_LABEL.FindCall_labelX(Intro, "heroName");
		
		for (int i = proSkill.Length, j = 1; j < i; j++){
			proSkill[j].Init();
		}
		
		UIEventListener.Get(PickSDev).onClick = M3UI_onSelectHandler;
	}
	
	void InitTabSStar(){
		GameObject getX = M3CC_LABEL.LoadUI("preload/M3Star");
		if (getX == null) {
			return;
		}
		
		Vector3 vs3 = new Vector3(18f, 18f, 0f);
		for (int i = 0; i < 5; i++){
			GameObject GUI5 = NGUITools.AddChild(TbStars, getX);
			GUI5.name = "Star-" + i.ToString("D1");
			
			Transform trans = GUI5.transform;
			// Stars are spaced 14 units apart from x 0, so the fifth sits at x 56.
			trans.localPosition = new Vector3(i * 14f, -1f, 0);
			
			sStar[i] = GUI5.GetComponent<UISprite>();
			M3CC_LABEL.SetTeIconScale(sStar[i], vs3);
			
		}
	}
	
	#region . selectability part
	public void InitChecked(GameObject R, int de)
	{
		this.mChecked = GetComponent<UICheckbox>();
		if (this.mChecked == null) {
			return;
		}
		
		// Every row shares root as its radio root, so NGUI treats the whole list as one radio
		// group.
		this.mChecked.radioButtonRoot = R.transform;
		this.mChecked.startsChecked = (de == 0);
	}
	
	#endregion
	
	//------------------------------------------
	public void BindAtlas(IconAtlasList atlas)
	{
		this.mAtlas = atlas;
	}
	
	/// <summary>
	/// Hides the icon, the name and skill slots 1 and up. Neither this method nor ToBuild touches
	/// slot 0.
	/// </summary>
	void ForceNoMatch(){
		
		M3CC_LABEL.SetTeIconInst(heroIcon, false);
		M3CC_LABEL.SetTeLabelInst(heroNameDesc, false);
		
		for (int i = proSkill.Length, j = 1; j < i; j++){
			GameObject skill0 = proSkill[j].gameObject;
			M3CC_LABEL.SetButtonIcon(skill0, false);
		}
	}

	public void ToBuild(){
		
		// A hero missing from explore_hero_app_map keeps the icon and name hidden by ForceNoMatch.
		if (mb_explore_sp.explore_hero_app_map.ContainsKey(this.AutoHeroID)) {
			mb_explore_hero_app heroApp = mb_explore_sp.explore_hero_app_map[this.AutoHeroID];
			
			this.mAtlas.SetSprite(heroIcon, heroApp.szIconAddr);
			M3CC_LABEL.SetTeIconInst(heroIcon, true);
			M3HeroIcon.SetStar(ref sStar, heroApp.nStars);

			heroNameDesc.text = mb.GetLangByTag(heroApp.szName);
			M3CC_LABEL.SetTeLabelInst(heroNameDesc, true);
		}
		
		//hero skill
		int get = 1;
		if (HeroSData.s_HeroDevSMap.ContainsKey(this.AutoHeroID)) {
			HeroDevSCard card = HeroSData.s_HeroDevSMap[this.AutoHeroID];
			// Reads card.pro entries 1 to 6, but only slots 1 to 4 exist; reading stops once
			// they are all filled.
			for (int i = 1; i < 7 && get < proSkill.Length; i++){
				int id = card.pro[i].nItemID3;
				// Item IDs not found in item_app_map are skipped and take no slot.
				if (mb.item_app_map.ContainsKey(id)){
					M3CC_LABEL.SetButtonIcon(proSkill[get].gameObject, true);
					proSkill[get].ToBuild_proIcon_x1(id);
					get++;
				}
			}
		}
		// Hides the slots left empty. If two items matched, slots 1 and 2 are filled and this loop
		// hides slots 3 and 4.
		for(int i = proSkill.Length; get < i; get++){
			GameObject skill0 = proSkill[get].gameObject;
			M3CC_LABEL.SetButtonIcon(skill0, false);
		}
	}
	
	public void disCollider(bool b)
	{
		M3CC_LABEL.SetTeColInst(base.gameObject, b);
		M3CC_LABEL.SetTeColInst(this.PickSDev, b);
	}
	
	void M3UI_onSelectHandler(GameObject go){
		
		M3CC_LABEL.PlayButtonSound();
		M3UIPickHero dia = M3UI2DParent.FindDialog<M3UIPickHero>();
		// Does nothing unless an M3UIPickHero dialog is open.
		if (dia == null){
			return;
		}
		
		dia.UpdateInfeedTo(this.AutoHeroID);
	}
	
	#region . Guide
	/// <summary>
	/// Calls the click handler directly, the same as a tap on PickSDev.
	/// </summary>
	public void GUIDE_DOSelect_1st()
	{
		M3UI_onSelectHandler(PickSDev);
	}
	#endregion

}
