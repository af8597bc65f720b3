/*
 * Builds the options panel: it loads a board frame with a title and close button, then creates one
 * option button for each nonzero ID in a slot table assembled from config flags and FAQ data.
 * Whenever the sticker reports a new stretched width, the buttons are laid out in two columns.
 * Clicks go through one handler keyed on each item's OptID, which either opens the matching child
 * frame above this one, with touches blocked until its transition ends, or tears the session down
 * back to the login scene. Static helpers let other code refresh the items or locate the account
 * button, but only while M3UI2DParent can find this panel.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class M3UIOption : M3UI2DFrame
{
	/// <summary>
	/// This is an index into the compacted STab, not an option ID. In the default slot table
	/// {1,3,9,4,5,6,0,0,0}, index 4 holds the item built for ID 5.
	/// </summary>
	const int opt_acctbind = 4;
	public GameObject TbRoot;

    StretchedSticker SSticker;
	M3UIBoard boardUI;

	public GameObject contactUs;
	public UILabel contactUsLabel;
	
	/// <summary>
	/// Starts empty, so the static helpers and the layout loop see zero items until InitTabOption
	/// fills it. After that it holds only the built items, in slot order, with no gaps.
	/// </summary>
	M3OptionItem[] STab = new M3OptionItem[]{};

	/// <summary>
	/// InitTabOption assigns a new nine-slot array here before any item is built; a zero in a slot
	/// means no button is made for it.
	/// </summary>
	static int[] IDs = new int[]{1,2,3,4,5,6,7,8};

	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// Order matters: InitTabBiaoTi needs the boardUI set by InitTabBoard, and the sticker callback
	/// registered last lays out the STab items that InitTabOption has just created.
	/// </summary>
	void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		InitTabOption();

        SSlide_s.Init(gameObject);
        SSticker = GCBetter.X_GetComponent<StretchedSticker>(TbRoot);
        SSticker.SetOnStretched(new EventDelegate.Callback(M3UI_onSticker));
	}
	
	void InitTabBoard()
	{
		// If the prefab does not load, boardUI stays null and InitTabBiaoTi returns early, so the
		// title and contact button are never set up.
		GameObject obj = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if(null == obj){return;}
		GameObject child = NGUITools.AddChild(gameObject, obj);
		child.name = "M3UIBoard";
		boardUI = child.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	
	void InitTabBiaoTi()
	{
        if (null==boardUI){ return; }
		
		boardUI.biaoTi.text = mb.GetLangByTag("options");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		contactUsLabel.text = mb.GetLangByTag("optContactUs");
		M3CC_LABEL.SetTeLabelScale(contactUsLabel, M3CC_LABEL.FONT_BUTTON);
		UIEventListener.Get(contactUs).onClick = M3UI_onContactUsGUI;
	}
	
	/// <summary>
	/// SetOnFinished replaces earlier slide callbacks. When the slide-out finishes, touches are
	/// re-enabled first and then the panel is dismissed, so touches stay blocked for the whole
	/// slide.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		M3GameTe.TouchProtect();
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis);
		SSlide_s.AddOnFinished(DismissPanel);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	void M3UI_onSticker()
	{
        // Places items in a two-column grid: the column is i mod 2, the row is i div 2, x is plus
        // or minus half of maskX, and each row sits 57 units lower. With StretchedWidth 401, maskX
        // is 200, so item 3 (row 1, column 1) lands at (100, -57).
        float positionY = -57f;
        float maxValueX = SSticker.StretchedWidth;
        
        int maskX = Mathf.FloorToInt(maxValueX*0.5f);
        float[] pX = {-0.5f, 0.5f};
        int col = 0;
        for(int i=0, MaxI=STab.Length; i<MaxI; ++i)
        {
            M3OptionItem item = STab[i];
            int row = Math.DivRem(i,2, out col);
            Transform trans = item.transform;
            trans.localPosition = new Vector3( pX[col]*maskX, row*positionY, 0f);

            // Subtraction binds tighter than &, so this is (maskX - 15) with its lowest bit and
            // top four bits cleared, which gives an even width. For example, 200 becomes 185 and
            // then 184.
            int lx = maskX - 15 & 0x0FFFFFFE;
            item.M3UI_X_adpter(lx);
        }
	}

	/// <summary>
	/// Returns true only when FAQ entry 101 exists and has a non-empty szIconAddr, which is the
	/// address the ID 7 button later opens.
	/// </summary>
	bool GetFAQCommitUs()
	{
		const int type_commit = 101;
		if (mb.faq_map.ContainsKey(type_commit)) 
		{
            mb_faq pFAQCommonProblem = mb.faq_map[type_commit];
            return !string.IsNullOrEmpty(pFAQCommonProblem.szIconAddr);
		}
		return false;
	}

	/// <summary>
	/// When config value 82 is 1, slot 0 keeps ID 1, slot 4 switches to ID 11, and slots 3 and 7
	/// are cleared so those buttons are not built.
	/// </summary>
	void InitMASKAnySDK()
	{
		int adv = (int)xd_gameware.GetCmndef(82);
		if(1 == adv)
		{
			IDs[0] = 1;
			IDs[4] = 11;

			IDs[3] = 0;
			IDs[7] = 0;
		}
	}
	
	void InitTabOption()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3OptionItem");
		if(null == obj){return;}

		// Slot positions decide button order. Slots 6 and 7 are filled below only when their
		// conditions hold.
		IDs = new int[]{1,3,9,4,5,6,0,0,0};
		bool hasCommitUsVerId = mb.text_app_map.ContainsKey("commitUs");
		bool hasCommitUsFAQ = GetFAQCommitUs();
		if(hasCommitUsVerId && hasCommitUsFAQ)
		{	
			IDs[6] = 7;
		}

		int customSever = (int)xd_gameware.GetCmndef(84);
		if(1==customSever)
		{
			IDs[7]=10;
		}

		// Runs after the optional slots are set, so clearing slot 7 here overrides any ID 10
		// placed there.
		InitMASKAnySDK();

		int MaxI = IDs.Length;
		STab = new M3OptionItem[MaxI];

		// Counts the items built. Zero slots are skipped so STab stays dense, and Array.Resize
		// then trims the unused tail; with the default table this leaves six items.
		int nFromId = 0;
		for(int i=0; i<MaxI; ++i)
		{
			if(0==IDs[i])
			{ continue; }

			GameObject gameObject = NGUITools.AddChild(TbRoot, obj);
			gameObject.name = string.Format("Opt-{0:D2}", IDs[i]);
			M3OptionItem script = GCBetter.X_GetComponent<M3OptionItem>(gameObject);
			script.Init();
			script.Build(IDs[i]);
            UIEventListener.Get(gameObject).onClick = M3UI_onOptButtonHandler;

			STab[nFromId] = script;
			++nFromId;
		}

		Array.Resize(ref STab, nFromId);
	}

	/// <summary>
	/// Leaves the game session for the login scene. It clears the area and form state, disconnects
	/// the network, clears all DOTween tweens and resets the prefab pool before the scene loads.
	/// </summary>
	public static void M3UI_DOChgAcctOrServer()
	{
        M3UIAck.DOFadingOut();
		
		M3AreaRoot.UpdateHomeland_clear();
		FormXDefault.Clear();
		M3GlueRoot.Bind(3);

		net.Disconnect();
		DOTween.Clear(true);
		PrefabManager.RetryPrefabPool();

		Application.LoadLevel("LoginScene");
	}

	/// <summary>
	/// Dispatches on OptID. Frames opened from here follow one pattern: TouchProtect blocks input,
	/// TouchProtect_dis is queued for the end of the slide or popup, and the frame is built before
	/// it is shown, so input returns only after the transition.
	/// </summary>
	void M3UI_onOptButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3OptionItem script = go.GetComponent<M3OptionItem>();
		if(null == script){return;}

		int ID = script.OptID;
		if(1 == ID)
		{
			// With config value 82 set to 1, account switching goes through the SDK. Listed
			// platforms switch accounts and then reset to login, the xy platform only opens its
			// platform screen, and any other platform does nothing.
			int adv = (int)xd_gameware.GetCmndef(82);
			if(1 == adv)
			{
				switch(login.platform)
				{
				case "kuaiyong":
				case "aisi":
				case "tongbutui":
				case "haima":
				case "iapple":
				case "baidu91":
				case "pp":
				case "itools":
					M3AnySDK.accountSwitch();
					M3UI_DOChgAcctOrServer();
					break;
				case "xy":
					M3AnySDK.enterPlatform();
					break;
				}
			}
			else
			{
				M3UI_DOChgAcctOrServer();
			}
		}
		else if(11 == ID)
		{
		    M3AnySDK.enterPlatform();
		}
		else if(2 == ID)
		{
			M3UIBigArea script_boss = M3UI2DParent.GetOrCreateFrame<M3UIBigArea>();
			if(null == script_boss){return;}
            // Choosing an area later resets to the login scene through the same path used for
            // switching account.
            M3UIBigArea.SetOnSelected(M3UI_DOChgAcctOrServer);
			M3GameTe.TouchProtect();
			script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			script_boss.Build();
			script_boss.ToSlide(M3UI2DParent.DEPTH_TOP2);
		}
		else if(4 == ID)
		{
		    M3LangId script_boss = M3UI2DParent.GetOrCreateFrame<M3LangId>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnFinished(M3GameTe.TouchProtect_dis);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateScaler);
			script_boss.Build();
			script_boss.Popup(M3UI2DParent.DEPTH_TOP2);
		}
		else if(5 == ID)
		{
			// Guests get the account binding frame; everyone else gets the password frame.
			if(ChaID.isGuest)
			{
				ACCOUNT_Bind script_boss = M3UI2DParent.GetOrCreateFrame<ACCOUNT_Bind>();
				if(null == script_boss){return;}
				M3GameTe.TouchProtect();
				script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
				script_boss.ToSlide(M3UI2DParent.DEPTH_TOP3);
			}
			else
			{
				ACCOUNT_Password script_boss = M3UI2DParent.GetOrCreateFrame<ACCOUNT_Password>();
				if(null == script_boss){return;}
				M3GameTe.TouchProtect();
				script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
				script_boss.ToSlide(M3UI2DParent.DEPTH_TOP3);
			}
			
		}
		else if(8 == ID)
		{
			M3GMMail script_boss = M3UI2DParent.GetOrCreateFrame<M3GMMail>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			script_boss.Build();
			script_boss.ToSlide(M3UI2DParent.DEPTH_TOP2);
		}
		else if(7 == ID)
		{
			// Opens the address stored in FAQ entry 101 through a "url" string command. If the
			// entry is missing, nothing happens.
			const int faq_type = 101;
			if(mb.faq_map.ContainsKey(faq_type))
			{
				mb_faq problem_faq = mb.faq_map[faq_type];

				string strCmd = string.Format("url {0}", problem_faq.szIconAddr);
				xd_gameware.doStrCmd(strCmd);
			}
		}
        else if (3 == ID)
		{
			M3UISettings script_boss = M3UI2DParent.GetOrCreateFrame<M3UISettings>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnFinished(M3GameTe.TouchProtect_dis);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateFader);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateScaler);
			script_boss.Build();
			script_boss.Popup(M3UI2DParent.DEPTH_TOP2);
		}
		else if(6 == ID)
		{
			M3UIManual script_boss = M3UI2DParent.GetOrCreateFrame<M3UIManual>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			script_boss.Build();
			script_boss.ToSlide(M3UI2DParent.DEPTH_TOP3);
		}
		else if(9 == ID) //用户设置推送
		{
			M3UIApns script_boss = M3UI2DParent.GetOrCreateFrame<M3UIApns>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnFinished(M3GameTe.TouchProtect_dis);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateFader);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateScaler);
			script_boss.Build();
			script_boss.Popup(M3UI2DParent.DEPTH_TOP2);
		}
		else if(10 == ID) //团队兑换码
		{
			M3GiftCoupon script_boss = M3UI2DParent.GetOrCreateFrame<M3GiftCoupon>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.AddOnFinished(M3GameTe.TouchProtect_dis);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateFader);
			script_boss.AddOnFinished(script_boss.M3UI_DOUpdateScaler);
			script_boss.Build();
			script_boss.Popup(M3UI2DParent.DEPTH_TOP2);
		}
	}

	/// <summary>
	/// Asks each built item to rebuild its display. Does nothing when the options panel cannot be
	/// found.
	/// </summary>
	public static void StatsUpdateOptState_now()
	{
		M3UIOption script = M3UI2DParent.Find<M3UIOption>();
		if (null==script) {
			return;
		}
		M3OptionItem[] optItems = script.STab; //游戏设置里的item
		for (int i = 0, max_i = optItems.Length; i<max_i; ++i)
		{
			M3OptionItem item = optItems[i];
			item.ToBuild_pub();
		}
	}

	void M3UI_onContactUsGUI(GameObject go)
	{
		M3GMMail script_boss = M3UI2DParent.GetOrCreateFrame<M3GMMail>();
		if(null == script_boss){return;}
		M3GameTe.TouchProtect();
		script_boss.AddOnSlideTo(M3GameTe.TouchProtect_dis);
		script_boss.Build();
		script_boss.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}

	/// <summary>
	/// Makes the same frame choice as ID 5, but for the guide. The touch release is registered
	/// through Set1stOnSlideTo, and the guide's acknowledgement callback is added after it.
	/// </summary>
	public static void GUIDE_OptPwdOrBindAcctGUI_Open()
	{
		if(ChaID.isGuest)
		{
			ACCOUNT_Bind script_boss = M3UI2DParent.GetOrCreateFrame<ACCOUNT_Bind>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
			script_boss.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent);
			script_boss.ToSlide(M3UI2DParent.DEPTH_TOP3);
		}
		else
		{
			ACCOUNT_Password script_boss = M3UI2DParent.GetOrCreateFrame<ACCOUNT_Password>();
			if(null == script_boss){return;}
			M3GameTe.TouchProtect();
			script_boss.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
			script_boss.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent);
			script_boss.ToSlide(M3UI2DParent.DEPTH_TOP3);
		}
	}

	/// <summary>
	/// Returns the account button's position from GuideData.LocalInParents as {x, y}, each rounded
	/// up to an integer. Returns an empty array when the panel is absent, so callers must check the
	/// length.
	/// </summary>
	public static int[] GUIDE_GotoPwdOrBindAcctBtn()
	{
		M3UIOption script = M3UI2DParent.Find<M3UIOption>();
		if (null == script) { return new int[]{}; }
			
		M3OptionItem btnItem = script.STab[opt_acctbind];

		Vector3 v1 = GuideData.LocalInParents(btnItem.gameObject);	
		int[] ret_v = new int[2];

		ret_v[0] = Mathf.CeilToInt(v1.x);
		ret_v[1] = Mathf.CeilToInt(v1.y);
		
		return ret_v;
	}

}
