/* M3LangId.cs
*  
*  游戏语言选择
*  
*/
using UnityEngine;
using System;

// 游戏语言选择
public class M3LangId : M3UI2DFrame
{
    #region 该界面所使用的布局和标签
public M3SV_cr TeSV;
private M3UIScrollObjects mTab;
public UILabel biaoTi;
public GameObject dragButton;
public GameObject closeButton;
public GameObject prefab;
public GameObject LangGroup;
public GameObject okButton;
private UILabel okayBtnLabel;
 
private TabScaler SScaler = new TabScaler();
    #endregion 该界面所使用的布局和标签

    #region 语言选项的布局及功能
    /// <summary>
    /// Tag component added to each language tile at runtime. Its id indexes sLang, sLangBiaoTi and
    /// sLangLocal, so those three tables must stay aligned entry for entry.
    /// </summary>
    [Serializable]
    private class LangID : MonoBehaviour
    {
        public int id;
    }
    private static string[] sLang = {
		"en-ww",	// English-World Wide
		"zh-cn",	// Chinese-Simplified 简体
		"zh-tw",	// Chinese-Traditional 繁體
		"de-de",	// Deutsch 德语
		"fr-fr",	// Français 法语
		"jp-jp",	// 日本語 日语
        "ko-kr",    // 조선말/한국말 韩语
		"ru-ru",	// Português 葡萄牙
    };
    private static string[] sLangBiaoTi = {
		"English",     	// English
		"简体中文",      // Chinese-Simple
		"繁体中文",      // Chinese-Traditional
		"Deutsch",     	// Deutsch 德语
		"Français",     // Français 法语
		"日本語",        // 日本語 日语
        "한국어",        // 조선말/한국말 韩语
		"Português",     // Português 葡萄牙
    };
    private static string[] sLangLocal = {
		"en",	// English
		"cn",	// Chinese
		"tw",	// Chinese-Traditional
		"de",	// Deutsch 德语
		"fr",	// Français 法语
		"jp",	// 日本語 日语
		"ko",	// 조선말/한국말 韩语
		"ru",	// Português 葡萄牙
    };
    /// <summary>
    /// Index of the language currently ticked in the panel. The OK button applies it, and the
    /// change handler uses it to restore the previous tile's label.
    /// </summary>
    public static int s_LangState = 0;
    static int mGovAppCheck = 0;

    // 全部语言选项
    private static LangID[] TabIDs = new LangID[0];

    // Build
    private void InitTabLang()
    {
        const int wLang = 4;
        float[] wDeltaArray = {-1.5f, -0.5f, 0.5f, 1.5f};
        float widthSPX = 70;	// 值越大x分散越大
        float heightSPY = -80;
        Transform trans = LangGroup.transform;

        // 只支持3种语言类型, 因为是写死的了
        int minTab = Mathf.Min(3, sLang.Length);
        if (mGovAppCheck == 1)
        {   // 政务应用只能支持中文
            minTab = 1;
        }
        TabIDs = new LangID[minTab];

        int wIDs = 0;
        int wSpring;
        // Tiles are laid out four per row: DivRem gives the number of full rows and the leftover
        // count. For 3 tiles, wRow is 0 and wSpring is 3, so only the leftover loop runs, placing
        // tiles at x -105, -35 and 35 with y 0.
        int wRow = Math.DivRem(minTab, wLang, out wSpring);
        int utype = 0;
        for (utype = 0; utype < wRow; ++utype)
        {
            for (int vLeft = 0; vLeft < wLang; ++vLeft)
            {
                GameObject vGO 		= NGUITools.AddChild(LangGroup, prefab);
                vGO.name 			= "Lang-" + wIDs.ToString("D3");
                Vector3 waDelta 	= new Vector3(wDeltaArray[vLeft] * widthSPX, utype * heightSPY, 0);
                Transform vTrans 	= vGO.transform;
                vTrans.localPosition = waDelta;
                LangID vLang 		= vGO.AddComponent<LangID>();
                vLang.id 			= wIDs;
                TabIDs[wIDs] 		= vLang;
                SetLangIcon(vGO, wIDs, trans);
                wIDs++;
            }  // end of vLeft
        }  // end of wRow

        // 剩余
        for (int vSpring = 0; vSpring < wSpring; ++vSpring)
        {
            GameObject vGO 		= NGUITools.AddChild(LangGroup, prefab);
            vGO.name 			= "Lang-" + wIDs.ToString("D3");
            // utype is declared outside the row loop, so here it equals wRow and the leftover
            // tiles go on the next row at y = wRow * -80.
            Vector3 waDelta 	= new Vector3(wDeltaArray[vSpring] * widthSPX, utype * heightSPY, 0);
            Transform vTrans 	= vGO.transform;
            vTrans.localPosition = waDelta;
            LangID vLang		= vGO.AddComponent<LangID>();
            vLang.id 			= wIDs;
            TabIDs[wIDs] 		= vLang;
            SetLangIcon(vGO, wIDs, trans);
            wIDs++;
        }

        if (mGovAppCheck == 1 && minTab == 1)
        {   // 调整指向到第2个语言选项
            // With a single tile, its id is repointed to language 1 and its icon and label are
            // redrawn. The only tile then shows the second language while TabIDs still has one
            // slot.
            TabIDs[0].id = 1;
            SetLangIcon(TabIDs[0].gameObject, TabIDs[0].id, trans);
        }
    }

    private static void SetLangIcon(GameObject go, int id, Transform radioRoot)
    {
        // Every sprite in the tile gets the sLang code as its sprite name, so the atlas needs one
        // sprite per code.
        UISprite[] array = go.GetComponentsInChildren<UISprite>();
        for (int ut = 0, itemNum = array.Length; ut < itemNum; ut++)
        {
            array[ut].spriteName = sLang[id];
        }
        UILabel label = go.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = sLangBiaoTi[id];
        }
        UICheckbox uic = go.GetComponent<UICheckbox>();
        // Sharing radioButtonRoot makes the tiles one NGUI radio group, so ticking one unticks the
        // others.
        uic.radioButtonRoot = radioRoot;
        EventDelegate.Add(uic.onChange, M3UI_Language_onChange);
    }

	static void M3UI_Language_onChange()
	{
		if (UICheckbox.current == null) return;
		// The radio group also fires onChange for the tile being unticked; only the newly ticked
		// tile is handled here.
		if (!UICheckbox.current.isChecked) return;
		
		LangID uic = UICheckbox.current.GetComponent<LangID>();
		if (uic == null) return;
		
		// s_LangState is a language id used here as a TabIDs index. The two match for ordinary
		// tiles. The forced 0 covers the single-tile case, where the id is 1 but TabIDs has only
		// one entry.
		int itab = s_LangState;
        if (mGovAppCheck == 1)
        {   // 强制为第一项
            itab = 0;
        }

		// revert back to the initial language before setting the current language
		LangID uio = TabIDs[itab];
		UILabel label = uio.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = sLangBiaoTi[uio.id];
		}
		// set the current language to green
		label = uic.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			// NGUI colour markup: the name is drawn green, and [-] ends the colour.
			label.text = "[00FF00]" + sLangBiaoTi[uic.id] + "[-]";
		}
		s_LangState = uic.id;
	}
    #endregion 语言选项的布局及功能

    #region Unity框架
    private void Awake()
    {
        Init();
    }
    public static void InitLanguage_s()
    {
        if (M3UIPrefs.IsLangChecked())
        {   // 注册过
            int utype = M3UIPrefs.GetLanguage();
            // The saved preference is an index into sLangLocal, turned into a short code, for
            // example "de" for index 3.
            mb.k_gamelocal = sLangLocal[utype];
        }
        else
        {   // 没注册过, 就获取设备语言决定
            mb.k_gamelocal = string.Empty;
        }
    }
	// 与设备语言相同的1st项
	public static void SearchFirstIndex()
	{
        if (string.IsNullOrEmpty(mb.k_gamelocal))
        {   // 未设定设备语言
            return;
        }

		int wTop = -1;
		int wSep = sLangLocal.Length;
		for (int ut = 0; ut < wSep; ut++)
		{
			// Example: a k_gamelocal of "fr" matches index 4, which is saved as the language
			// preference. An unmatched code saves nothing.
			int vEq = string.Compare(sLangLocal[ut], mb.k_gamelocal);
			if (vEq == 0)
			{   // 语言相同
				wTop = ut;
				break;
			}
		}

		if (wTop == -1)
		{   // 未找到设备语言, 就会选默认
			return;
		}
		
		M3UIPrefs.SaveLanguage(wTop);
	}

    private void Init()
    {
        // Reset before InitTabLang, which reads it to decide the tile count.
        mGovAppCheck = 0;
        InitTabLang();
		InitTabBiaoTi();

        SScaler.Init(gameObject);

        TeSV.Init(33);
        mTab = TeSV.root.GetComponent<M3UIScrollObjects>();
        mTab.Init();
        UIEventListener.Get(closeButton).onClick 	= M3UI_onCloseGUI;
        UIEventListener.Get(okButton).onClick		= M3UI_onOkButton;
		// The drag area closes the panel the same way the close button does.
		UIEventListener.Get(dragButton).onClick		= M3UI_onCloseGUI;
    }
	#endregion Unity框架
	#region 按钮回调
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
        // Unlike the other popups' close paths, there is no fade here. Dismissal is registered
        // first, and touch is re-enabled after it.
        SScaler.SetOnFinished(DismissPanel, true);
        SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
	}

    private void M3UI_onOkButton(GameObject go)
    {
		// 设置引擎全局的语言
        int itype = s_LangState;
        // The locale is set first, ahead of all the re-initialization calls below.
        mb.k_gamelocal = sLangLocal[itype];

		// 语言包应用
		mb.mb_text_app_init();

		// 通讯协议
		mb.mb_protocol_init();

		// 初始化FAQ事项
		mb.mb_faq_init();

		// IAP
		mb.mb_iap_init();
		
		// 人名资源初始化
		mb_autoname_sp.init();

		// 淡出登录界面
		M3UIAck.DOFadingOut();

		// 萌出物件清空
		M3AreaRoot.UpdateHomeland_clear();

        // 储存语言选项
		M3UIPrefs.SaveLanguage(itype);

		// 最后载入场景
		M3GlueRoot.Bind(2);
        // All DOTween tweens are cleared before LoginScene replaces the current scene.
        DG.Tweening.DOTween.Clear(true);
        PrefabManager.RetryPrefabPool();
		Application.LoadLevel("LoginScene");
    }
	#endregion 按钮回调
    public void Build()
    {
        // 设置勾选语言
        int utype = M3UIPrefs.GetLanguage();
        if (mGovAppCheck == 1)
        {   // 强制为第一项
            utype = 0;
        }
        // A saved index of 3 or more is past TabIDs, which holds at most three entries, so the first is ticked instead.
        if (utype >= TabIDs.Length)
        {
            utype = 0;
        }
        // Ticking this box goes through the radio group, so any other tile is unticked.
        UICheckbox uic = TabIDs[utype].GetComponent<UICheckbox>();
        if (uic == null)
        {
            return;
        }
        uic.isChecked = true;
    }
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    #region 中文化请求
    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTi.text = mb.GetLangByTag("choice_language_title");

        okayBtnLabel = M3CC_LABEL.FindCall_labelX(okButton, "Label");
        M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);
        okayBtnLabel.text = mb.GetLangByTag("choice_language_apply");
    }
    #endregion 中文化请求
    public static bool enLangState()
    {
        // Returns true only when the locale is "en". An empty or unknown locale gives -1 from
        // IndexOf and therefore false.
        int vSp = Array.IndexOf(sLangLocal, mb.k_gamelocal);
        return vSp == 0;
    }
}
