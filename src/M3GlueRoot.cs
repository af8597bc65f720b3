/*
 * Root component of the login scene that boots shared services and chooses the first screen. Awake
 * records the root transform, restores the start mode saved by Bind, then loads prefabs, timers, a
 * touch-blocking dummy frame and the guide frame before showing the launcher, the language build
 * or the account-change build. Static GLUE_ helpers create, show, dismiss and destroy frames under
 * this root. TouchProtect pops the dummy frame to block input, and a self-rescheduling timer
 * periodically unloads unused assets and forces garbage collection.
 */
using UnityEngine;

public class M3GlueRoot : MonoBehaviour
{
	public const int	k_0 		= 0;
	
	//! 先出 launch
	public const int	k_lanucher 	= 1;
	public const int	k_lang		= 2;
	//! 先出 切换
	public const int	k_change	= 3;
	
	//! 一次性UI
	static M3Dummy		dummyUI		= null;
	
	//! 引导UI
	public static M3UIGuide	guideUI		= null;
	
	static te_t			mGC			= null;
	
	static Transform	k_GLUE_ROOT	= null;
	
	/// <summary>
	/// k_conf is the live mode, reset to k_0 on destroy, while k_conf_s keeps the last Bind value
	/// so a reloaded root starts in the same mode.
	/// </summary>
	public static int	k_conf 		= k_lanucher;
	public static int	k_conf_s 	= k_lanucher;
	
	//! Called when the script instance is loaded.
	void	Awake()
	{
		k_GLUE_ROOT	= gameObject.transform;
		
		k_conf		= k_conf_s;
		
		Init();
	}
	
	//! Called when the object is destroyed.
	void	OnDestroy()
	{
		k_conf			= k_0;
		k_GLUE_ROOT		= null;
		
		dummyUI			= null;
		
		guideUI			= null;
	}
	
	void	Init()
	{
		InitPrefabManager();
		
		InitTimer1st();
		
		InitDummyUI();
		
		InitGuideUI();
		
		// With k_0 or any other unknown mode, no first screen is built.
		if (k_conf == k_lang)
		{
			GLUE_ToBuild_nas();
		}
		else if (k_conf == k_lanucher)
		{
			LanucherUI();
		}
		else if (k_conf == k_change)
		{
			GLUE_ToBuild_chg();
		}
	}
	
	/// <summary>
	/// Bind sets both fields, so the mode holds for the current root and for the next Awake.
	/// </summary>
	public static void	Bind(int id)
	{
		k_conf		= id;
		k_conf_s	= id;
	}
	
	public static bool	GLUE_IsLoginState()
	{
		return k_conf == k_lanucher || k_conf == k_change;
	}
	
	public static void	GLUE_GetGuidePoint()
	{
		if (k_conf == k_lanucher)
		{
			string path		= "user/guide.txt";
			bool    exist	= xd_gameware.CacheFileIsExists(path);
			if (!exist)
			{
				return;
			}
			
			string  str		= xd_gameware.ReadFile(path, false, false);
			int    	data	= 0;
			if (!string.IsNullOrEmpty(str))
			{
				// Empty or non-numeric text leaves data at 0; only positive values are saved as a
				// guide point.
				int.TryParse(str, out data);
			}
			
			if (data > 0)
			{
				GuideData.SaveGuidePoint(data);
			}
		}
	}
	
	void	InitDummyUI()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("M3Dummy");
		GameObject obj = NGUITools.AddChild(gameObject, prefab);
		obj.name = "M3Dummy";
		
		// 禁止点击
		dummyUI = obj.GetComponent<M3Dummy>();
		// The dummy frame must exist before TouchProtect can block input; until then TouchProtect
		// does nothing.
		dummyUI.FadeInBackground();
	}
	
	public static void	GLUE_GuideStory_Open1st()
	{
		GuideOpen1st.k_GUIDE_POINT = "story_1";
		
		StoryOpen ui = M3UI2DParent.GetOrCreateFrame<StoryOpen>();
		if (ui == null)
			return;
		
		ui.Set1stOnFinished(GLUE_DismissPanel, true);
		
		ui.Popup(M3UI2DParent.DEPTH_GUIDE_2);
	}
	
	public static void	GLUE_GuideBlackearth1st()
	{
		GuideBlackearth1st.Set1st();
		
		M3Blackearth ui = M3UI2DParent.GetOrCreateFrame<M3Blackearth>();
		if (ui == null)
			return;
		
		ui.Set1stOnFinished(GLUE_DismissPanel, true);
		
		ui.Popup(M3UI2DParent.DEPTH_GUIDE_1);
	}

	
	void	InitGuideUI()
	{
		// 先初始化 黑暗背景
		GuideBlackearth1st.mb_blackearth_app_init();
		
		GameObject prefab = M3CC_LABEL.LoadUI("M3UIGuide");
		GameObject obj = NGUITools.AddChild(gameObject, prefab);
		obj.name = "M3UIGuide";
		
		guideUI = GCBetter.X_GetComponent<M3UIGuide>(obj);
		guideUI.FadeInBackground();
	}
	
	private static void GLUE_ToBuild_nas()
	{
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;
		
		ui.ToBuild_nas();
	}
	
	public static void	GLUE_ToBuild_chg()
	{		
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;
		
		ui.AddOnFinished(GLUE_Lanucher_dis, true);
		ui.M3UI_BuildTapProtocol();
		ui.Build();
		ui.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	public static void	GLUE_ToBuild_1st()
	{		
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;

		ui.AddOnFinished(GLUE_Lanucher_dis, true);
		ui.M3UI_BuildTapProtocol();
		ui.Build();
		ui.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	public static void	GLUE_DismissPanel()
	{
		M3UI2DParent.DismissFrame<M3UIGlue>();
	}
	
	public static void	GLUE_DestroyBlackearth()
	{
		M3UI2DParent.DestroyFrame<M3Blackearth>();
	}
	
	public static void	GLUE_Lanucher_dis()
	{
		M3UI2DParent.DestroyFrame<M3Lanucher>();
	}
	
	public static M3UIGlue	GLUE_GetOrCreateUI()
	{
		// Glue frames are parented under the root transform recorded in Awake.
		M3UIGlue ui =  M3UI2DParent.GetOrCreateFrame<M3UIGlue>(k_GLUE_ROOT);
		return ui;
	}
	
	static void	LanucherUI()
	{
		M3Lanucher ui = M3UI2DParent.GetOrCreateFrame<M3Lanucher>(k_GLUE_ROOT);
		if (ui == null)
			return;
		
		ui.Popup(M3UI2DParent.DEPTH_TOP0);
	}
	
	static void	InitTimer1st()
	{
		M3GameTe.InitTimer();
		
		M3GameTe.InitEffect();
	}
	
	static void	InitPrefabManager()
	{
		PrefabManager.Init();
	}
	
	static void	ToStatsGC_push()
	{
		// Any pending timer is deleted first, so only one GC timer is ever scheduled at a time.
		if (mGC != null)
		{
			M3GameTe.DelTe(mGC);
			mGC = null;
		}
		
        te_pt et = new te_pt(GC_callback);
        // The timer is scheduled after 120f; GC_callback re-pushes itself each time, which keeps
        // the cycle running.
        M3GameTe.AddTe(et, 120f, ref mGC, 0);
	}
	
	static void	GC_callback(int d)
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		ToStatsGC_push();
	}
	
	// Startup
    void	Start()
    {
		// Start runs one collection immediately, which also starts the repeating timer.
		GC_callback(0);
    }
    
    // FixedUpdate is called every fixed framerate frame.
	void	FixedUpdate()
	{
		// M3GameTe timers are advanced on every fixed step.
		M3GameTe.GLUE_SafeTimer_tick();
	}
	
	// rep problem
	public static void	g_rept(string sTagID)
	{ 
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;
		
		ui.TapPrompt.text = mb.GetLangByTag(sTagID);
		M3CC_LABEL.SetTeLabelInst(ui.TapPrompt, true);
	}
	
	public static void	TouchProtect(bool inst)
	{
		if (dummyUI == null)
			return ;
		
		// When inst is true, the dummy frame pops at DEPTH_TOP5, above the other frames, to
		// swallow touches; when false it is dismissed.
		if (inst)
			dummyUI.Popup(M3UI2DParent.DEPTH_TOP5);
		else
			dummyUI.DismissPanel();
	}

	public static void	TouchProtect_dis()
	{
		TouchProtect(false);
	}
	
	public static void	GLUE_DOGetCreateChar()
	{
		M3UICreate ui = M3UI2DParent.GetOrCreateFrame<M3UICreate>();
		if (ui == null)
			return;
		
		// root
		M3GlueRoot.TouchProtect(true);
		
		ui.Set1stOnSlideTo(TouchProtect_dis, true);
		ui.AddOnSlideTo(GLUE_DestroyBlackearth, true);
		ui.AddOnSlideTo(GLUE_DismissPanel, true);
		
		ui.ToSlide(M3UI2DParent.DEPTH_TOP3);
	}
}
