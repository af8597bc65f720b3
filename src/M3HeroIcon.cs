/*
 * Shows one hero as an icon with an optional name label, up to five stars and a background, and
 * opens the hero intro popup for that hero. Init builds the star row, and BindAtlas must supply
 * the atlas before ToBuild runs; InitOnlySIcon drops the stars instead. A byHeroAnti value of 1
 * switches the icon to the shared "IconAnti" sprite and passes false for the stars and background.
 * The static SetStar also fills the five-sprite star rows of the training and intro panels.
 */
using UnityEngine;

public class M3HeroIcon : MonoBehaviour
{
	/// <summary>
	/// Index 0 is used for star counts above 10 and index 1 for counts from 1 to 10; see SetStar.
	/// </summary>
	private static string[] StarSprite = new string[2] {"ty_62", "ty_63"};

	public UISprite SIcon;
	public GameObject TeCol;
	public UILabel heroNameLabel;

    private int mHeroID;

	public GameObject TbStars;
	
	public float StarScale = 12f;

    /// <summary>
    /// Must be 0 or 1, since ToBuild uses it to index a two-entry sprite array.
    /// </summary>
    [HideInInspector]
    public int byHeroAnti;

	private IconAtlasList mAtlas;
    private UISprite[] sStar = new UISprite[5];
    /// <summary>
    /// Device ids passed to the intro popup by M3UI_X1_DOIntro; the popup reads slots 1 to 6.
    /// </summary>
    [HideInInspector]
    public int[] heroData = new int[5];

    public int HeroID
    {
        get
        {
            return mHeroID;
        }
        set
        {
            mHeroID = value;
        }
    }
	
	public void Init(){
		
		M3CC_LABEL.SetTeLabelScale(heroNameLabel, M3CC_LABEL.FONT_HEAD_002);
		
		InitTabSStar();
	}

    /// <summary>
    /// Empties the star array so that ToBuild skips SetStar, which needs exactly five sprites. Call
    /// it instead of Init, because InitTabSStar writes five entries into this array.
    /// </summary>
    public void InitOnlySIcon()
    {
        sStar = new UISprite[0];
    }
	
	public void BindAtlas(IconAtlasList s){
		
		mAtlas = s;
		
	}

	private void InitTabSStar(){
		
		GameObject tePrefab = M3CC_LABEL.LoadUI("preload/M3Star");
		
		if(tePrefab == null){
			return;
		}
		
		// With the default StarScale of 12, stars are 12 units wide and placed 8 units apart.
		float   sUnitSpace = StarScale - 4f;
		Vector3 s5 = new Vector3(StarScale, StarScale, 0f);
		
		for(int i = 0; i < 5; ++i){
			
			GameObject obj = NGUITools.AddChild(TbStars, tePrefab);
			obj.name = "Star-" + i.ToString("D1");
			
			Transform t = obj.transform;
			t.localPosition = new Vector3(i * sUnitSpace, 0f, 0f);
			
			sStar[i] = obj.GetComponent<UISprite>();
			
			M3CC_LABEL.SetTeIconScale(sStar[i], s5);
			
			M3CC_LABEL.SetTeIconInst(sStar[i], false);
		}
	}
	
	/// <summary>
	/// Fills stars from the left and hides the rest. Counts above 10 show nStars - 10 stars with
	/// StarSprite[0]; for example, 13 shows three. Counts from 1 to 10 show nStars stars with
	/// StarSprite[1], and zero or less hides them all. With a five-slot array, counts must be 0 to
	/// 5 or 11 to 15, or indexing runs past the end.
	/// </summary>
	public static void SetStar(ref UISprite[] sStar5, int nStars){
	
		int i = 0;
		
		if(nStars > 10){
		
			int n10 = nStars - 10;
			
			for(; i < n10; ++i){
			
				UISprite sprite = sStar5[i];
				
				sprite.spriteName = StarSprite[0];
				
				M3CC_LABEL.SetTeIconInst(sprite, true);
			}
	
		}else if(nStars > 0){
		
			for(; i < nStars; ++i){
				
				UISprite sprite = sStar5[i];
				
				sprite.spriteName = StarSprite[1];
				
				M3CC_LABEL.SetTeIconInst(sprite, true);
			}
		
		}
		
		for(; i < 5; ++i){
			M3CC_LABEL.SetTeIconInst(sStar5[i], false);
		}
	}

    public void ToBuild()
    {
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(mHeroID))
        {
			mb_explore_hero_app card = mb_explore_sp.explore_hero_app_map [mHeroID];
			
			//Icon sprite
			string szIconAddr = card.szIconAddr;
			
			string[] DoArrays = new string[2] {szIconAddr, "IconAnti"};
			
			mAtlas.SetSprite(SIcon, DoArrays[byHeroAnti]);
			M3CC_LABEL.SetTeIconInst(SIcon, true);

            M3CC_LABEL.SetButtonIcon(TbStars, byHeroAnti == 0);
			
			//Star
			if(sStar.Length == 5){
				SetStar(ref sStar, card.nStars);
			}
			
			// The name label is optional and is left alone when unassigned.
			if(heroNameLabel != null){
				
				string szName = mb.GetLangByTag(card.szName);
				heroNameLabel.text = string.Format("[77D966]{0}[-]", szName);
				
			}
			
			//Anti Bg
			M3CC_LABEL.SetTeColInst(TeCol, (byHeroAnti == 0));
			
		}else{
		
			//Hero sprite
			M3CC_LABEL.SetTeIconInst(SIcon, false);
			
			//Anti Bg
			M3CC_LABEL.SetTeColInst(TeCol, false);
		}
	}

    /// <summary>
    /// Shows the icon in white when the hero has an entry in HeroSData.s_HeroDevSMap, and in grey
    /// otherwise.
    /// </summary>
    public void ToCoverColor()
    {
        var d = HeroSData.s_HeroDevSMap;

        if (d.ContainsKey(mHeroID))
        {
            SIcon.color = Color.white;
        }
        else
        {
            SIcon.color = Color.gray;
        }
    }

	/// <summary>
	/// Opens the intro popup with this hero's device ids. Touch protection is switched on first;
	/// the first finish callback switches it off, and then the frame's scale and fade updates run.
	/// </summary>
	public void M3UI_X1_DOIntro(float DEPTH)
	{
		M3HeroIntro frame = M3UI2DParent.GetOrCreateFrame<M3HeroIntro>();

        if(frame == null)return;
		
		M3GameTe.TouchProtect(true);

        frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);

		frame.ToBuild_heroData_x2(HeroID, ref heroData);
		frame.Popup(DEPTH);

	}
    /// <summary>
    /// Opens the same popup built from the hero's base data only. canBeGetway decides whether the
    /// obtain link is offered.
    /// </summary>
    public void M3UI_X2_DOIntro(float DEPTH, bool canBeGetway)
    {
        M3HeroIntro frame = M3UI2DParent.GetOrCreateFrame<M3HeroIntro>();

        if (frame == null) return;

        M3GameTe.TouchProtect(true);

        frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        frame.AddOnFinished(frame. M3UI_DOUpdateScaler, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);

        frame.ToBuild_heroDevice_x1(HeroID, canBeGetway);
        frame.Popup(DEPTH);

    }
}
