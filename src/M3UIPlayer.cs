/*
 * Hosts the player panel: a loaded tab board with a profile tab and a skill tab, each a child
 * prefab tied to one of the board's toggles. Awake loads the board first, then the tabs, the
 * titles and the slide animation; the later steps return early when the board failed to load.
 * Toggle handlers rebuild a tab only while its target is active. The static methods find the open
 * panel through M3UI2DParent and either forward refresh requests to the tabs or return control
 * positions and sizes for the guide, using an empty array when the panel is absent.
 */
using UnityEngine;

public class M3UIPlayer : M3UI2DFrame
{
	private M3TabSkill mTabSkill;	
    private M3TabProfile mTabProfile;

    private M3UIBoard boardUI;

    /// <summary>
    /// Shared zero-length result that the guide getters return when no panel is found, so callers
    /// see a length of 0.
    /// </summary>
    static int[] sPixelPos0 = new int[]{};	
    void Awake()
    {
        Init();
    }
    
    void Init()
    {        
        // InitTabBoard must run first, because the other setup steps read boardUI and skip
        // themselves when it is null.
        InitTabBoard();
        InitTabSkill();
		InitTabProfile();        
        InitTabBiaoTi();
        SSlide_s.Init( gameObject );
    }
    
    void InitTabBoard()
    {
        GameObject childUI = M3CC_LABEL.LoadUI( "board/M3BoardTab2" );

		if ( childUI == null ) {
			return;
		}

		GameObject toBe = NGUITools.AddChild( gameObject, childUI );
		toBe.name = "M3BoardTab2";
		
        boardUI = toBe.GetComponent<M3UIBoard>();                
        // Each toggle gets two listeners: the tab handler and the toggle sound.
        EventDelegate.Add( boardUI.tabCheck1.onToggle, M3PF_onTabCheck1Handler );
        EventDelegate.Add( boardUI.tabCheck2.onToggle, M3PF_onTabCheck2Handler );        

        EventDelegate.Add( boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound );
        EventDelegate.Add( boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound );
        
        UIEventListener.Get( boardUI.closeButton ).onClick = M3PF_onCloseHandler;            
    }

    void InitTabSkill()
    {
        if ( boardUI == null ) {
            return;
        }
        
        GameObject childUI = M3CC_LABEL.LoadUI( "M3TabSkill" );

        GameObject toBe = NGUITools.AddChild( gameObject, childUI );
        toBe.name = "M3TabSkill";

		// The skill prefab becomes the object whose active state the second toggle's checks in
		// ToBuild_skill and the handler read. It starts hidden.
		boardUI.tabCheck2.target = toBe;
    	mTabSkill = toBe.GetComponent<M3TabSkill>();
        mTabSkill.Init();
		NGUITools.SetActive( toBe,false );
    }

    void InitTabBiaoTi()
    {
        if ( boardUI == null ) {
            return;
        }
        
        boardUI.biaoTi.text = mb.GetLangByTag("playerRole");
        M3CC_LABEL.SetTeLabelScale( boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002 );
        
        boardUI.biaoTiTab1.text = mb.GetLangByTag("playerInfo");
        M3CC_LABEL.SetTeLabelScale( boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL );
        
        boardUI.biaoTiTab2.text = mb.GetLangByTag("skillTab");
        M3CC_LABEL.SetTeLabelScale( boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL );
    }
    
	void InitTabProfile()
	{
        if ( boardUI == null ) {
            return;
        }
        
		GameObject childUI = M3CC_LABEL.LoadUI( "M3TabProfile" );

		GameObject toBe = NGUITools.AddChild( gameObject, childUI );
		toBe.name = "M3TabProfile";

		boardUI.tabCheck1.target = toBe;
    	mTabProfile = toBe.GetComponent<M3TabProfile>();
        mTabProfile.Init();
		NGUITools.SetActive( toBe, false );
	}

	public void Build()
    {
        if ( boardUI == null ) {
            return;
        }

        // Rebuilds the profile at once if its tab is already shown. Otherwise it calls Activate on
        // the first toggle, and M3PF_onTabCheck1Handler builds the profile only once that target
        // is active.
        if ( NGUITools.GetActive(boardUI.tabCheck1.target) ) {
            mTabProfile.Build();
        }
        else {
			boardUI.tabCheck1.Activate();
		}
	}
    
    /// <summary>
    /// Follows the same pattern as Build, for the skill tab; the guide reaches it through
    /// GUIDE_ToBuild_skill.
    /// </summary>
    public void ToBuild_skill()
    {
        if ( boardUI == null ) {
            return;
        }

        if ( NGUITools.GetActive(boardUI.tabCheck2.target) ) {
            mTabSkill.Build();
        }
        else {
			boardUI.tabCheck2.Activate();
		}
    }

	void M3PF_onTabCheck1Handler()
    {        
        // The check skips rebuilding whenever the toggle event leaves this tab's target hidden.
        if ( NGUITools.GetActive(boardUI.tabCheck1.target) ) {
            mTabProfile.Build();
            mTabProfile.LightFader();
        }
	}

    void M3PF_onTabCheck2Handler()
    {                
        if ( NGUITools.GetActive(boardUI.tabCheck2.target) ) {
            mTabSkill.Build();

            mTabSkill.LightFader();
        }
    }
		
	/// <summary>
	/// Blocks touch and schedules touch release and DismissPanel for when the slide-out finishes.
	/// It then runs the frame's dismissal hook and starts the slide.
	/// </summary>
	void M3PF_onCloseHandler( GameObject go )
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect( true );
        
        SSlide_s.SetOnFinished( M3GameTe.TouchProtect_dis, true );		
        SSlide_s.AddOnFinished( this.DismissPanel, true );
        
        FrameOnDismissed();        
        FrameSlideOut( SSlide_s );
    }
    
	/// <summary>
	/// Each static refresh below returns when no panel is open or DepthInBackground is set, so
	/// updates reach only a foreground panel.
	/// </summary>
	public static void UpdateSkill_now( int n )
    {		
		M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
		if ( comp == null || comp.DepthInBackground ) {
			return;
		}

		comp.mTabSkill.Build();		
	}
    public static void StatsMedalUpdateSkill()
    {	
		M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
		if ( comp == null || comp.DepthInBackground ) {
			return;
		}

		comp.mTabSkill.Build();
	}
    public static void ForceUpdateExp_now()
    {	
		M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
		if ( comp == null || comp.DepthInBackground ) {
			return;
		}

		comp.mTabProfile.ToBuild_exp();
	}
	public static void StatsUpdateEnergyOnTimer()
    {	
		M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
		if ( comp == null || comp.DepthInBackground ) {
			return;
		}

		comp.mTabProfile.ToBuild_energy();
	}
    public static void StatsUpdateDeckOnTimer()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }
		
		comp.mTabProfile.ToBuild_deck();
    }
    public static void StatsUpdateMaxAP()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }

        comp.mTabProfile.ToBuild_maxAP();
    }
    public static void StatsUpdateSetIcon()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }

        comp.mTabProfile.ToBuild_photo();
    }

    public static void GUIDE_DOUpgradeLeader()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }
        
        // This guide step also tolerates a missing profile tab, which is the state left when the
        // board failed to load.
        if ( comp.mTabProfile == null ) {
            return;
        }
        
        comp.mTabProfile.GUIDE_DOUpgradeLeader_1st();
    }
    public static void GUIDE_ToBuild_skill()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }

        comp.ToBuild_skill();
    }

    public static void GUIDE_DOChaGUI_Close()
    {		
		M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
		if ( comp == null || comp.DepthInBackground ) {
			return;
		}

        if ( comp.boardUI == null ) {
            return;
        }
        
        // Reuses the close button handler, so the guide closes the panel with the same sound,
        // touch lock and slide-out.
        comp.M3PF_onCloseHandler( comp.boardUI.closeButton );
	}

    public static void GUIDE_DOUpgradeSkill_1st()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null || comp.DepthInBackground ) {
            return;
        }
        
        if ( comp.mTabSkill == null ) {
            return;
        }
        
        ScrollSurface[] rows = comp.mTabSkill.TeRoll.GetTab();
        // The guide targets the first row of the skill list.
        M3SkillRow row1 = rows[0] as M3SkillRow;
        row1.GUIDE_UpgradeRow1st();
    }

    public static int[] GUIDE_GotoLeader_1st()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        // Unlike the refresh methods, the guide getters do not check DepthInBackground, so they
        // answer even for a background panel.
        if ( comp == null ) {
            return sPixelPos0;
        }
        
        return comp.mTabProfile.GUIDE_GotoLeaderBtn();
    }
    public static int[] GUIDE_GotoTab2_skill()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null ) {
            return sPixelPos0;
        }
        
        if ( comp.boardUI == null ) {
            return sPixelPos0;
        }
        
        GameObject go = comp.boardUI.tabCheck2.gameObject;
        
        // Takes the tab control's position relative to its parents and rounds it up: (12.2, -30.7)
        // gives (13, -30).
        Vector3 vPos = GuideData.LocalInParents( go );
        int[] pixelLeftBottom = new int[2];
        pixelLeftBottom[0] = Mathf.CeilToInt( vPos.x );
        pixelLeftBottom[1] = Mathf.CeilToInt( vPos.y );
        
        return pixelLeftBottom;
    }
    public static int[] GUIDE_ScalarTab2_skill()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null ) {
            return sPixelPos0;
        }
        
        var go = comp.boardUI.tabCheck2.gameObject;
        BoxCollider box = (BoxCollider)go.collider;
        
        if ( box == null ) {
            return sPixelPos0;
        }
        
        var vScale = box.size;
        int[] pixelScala = new int[2];
        // Pads the collider size by 15 horizontally and 14 vertically, so a 100 by 40 box gives
        // 115 by 54.
        pixelScala[0] = 15 + Mathf.CeilToInt( vScale.x );
        pixelScala[1] = 14 + Mathf.CeilToInt( vScale.y );
        
        return pixelScala;
    }
    public static int[] GUIDE_GotoSkillBtn_1st()
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null ) {
            return sPixelPos0;
        }
        
        // Rounds the first skill row's upgrade button position up in the same way as the tab
        // position.
        ScrollSurface[] rows = comp.mTabSkill.TeRoll.GetTab();
        M3SkillRow row1 = rows[0] as M3SkillRow;
        Vector3 vPos = row1.GUIDE_UpgradeButtonPosRow1st();
        
        int[] pixelsPos = new int[2];
        pixelsPos[0] = Mathf.CeilToInt( vPos.x );
        pixelsPos[1] = Mathf.CeilToInt( vPos.y );
        
        return pixelsPos;
    }
    public static int[] GUIDE_GotoCloseBtn( int xRel, int yRel )
    {
        M3UIPlayer comp = M3UI2DParent.Find<M3UIPlayer>();
        if ( comp == null ) {
            return sPixelPos0;
        }
        
        Vector3 vPos = GuideData.LocalInParents( comp.boardUI.closeButton );
        int[] pixelsPos = new int[2];
        
        // Caller-supplied offsets shift the rounded close-button position; offsets (10, -5) on
        // (200.4, 80) give (211, 75).
        pixelsPos[0] = xRel + Mathf.CeilToInt( vPos.x );
        pixelsPos[1] = yRel + Mathf.CeilToInt( vPos.y );
        
        return pixelsPos;
    }
}
