/*
 * Drives one row of the settings menu. Build binds an option ID, sets the caption from the
 * Captions tag table and the button sprite, and for the account option adds a guest marker and its
 * tween. ToBuild_pub redraws the same row from the stored ID, and M3UI_X_adpter stretches the
 * background. The k_ constants are the option IDs and also serve as indexes into Captions.
 */
using UnityEngine;

// 主设置界面Item
public class M3OptionItem : MonoBehaviour
{
	public const int k_change_acct	= 1;
	public const int k_server 		= 2;	// 机房
	public const int k_gamesetting	= 3;
	public const int k_choicelanguage = 4;	// 选择语言
	public const int k_change_pwd	= 5;
	public const int k_FAQ			= 6;
	public const int k_commit_us	= 7;
	public const int k_contact_us 	= 8;
	public const int k_apns			= 9;	// 通知开关
	public const int k_xchg			= 10;	// 换卡
	public const int k_logout		= 11;

    public GameObject Bgs;
    public GameObject Markbox;
    public UILabel namedLabel;

	private int mBindID;
    private GameObject MarkGuest;
    private TabSlider AcctBindUpdown = new TabSlider();

	/// <summary>
	/// Indexed by option ID, so entry 0 is an unused placeholder and valid IDs run from 1 to 11. An
	/// ID outside that range throws an index exception.
	/// </summary>
	static string[] Captions = {
		string.Empty,
		"changeAccount",
        "serverListOpt",
        "gameSetting",
		"choiceLanguage",
		"bindAccount",						// 修改密码或绑定账号
        "FAQ",
        "commitUs",
        "optContactUs",
        "optApns",
        "optXchg",
		"enterPlatform",
	};

    #region Init & Build
    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_BUTTON);
    }
    
    private void InitMarkGuest()
    {
        GameObject goMark = M3CC_LABEL.LoadUI("board/SpriteMarker");
        if (goMark == null)
        {
            return;
        }
        MarkGuest = NGUITools.AddChild(Markbox, goMark);
        MarkGuest.name = "Marker";
		Transform trans = MarkGuest.transform;
		trans.localPosition = new Vector3(5, 10, -3);
		AcctBindUpdown.Init(MarkGuest);
    }
    
    public void Build(int sID)
    {
		mBindID = sID;
        if (sID == k_change_pwd
        &&  ChaID.isGuest) 
        {
            // The marker is created only for guests; InitMarkGuest also binds AcctBindUpdown to
            // it.
            InitMarkGuest();
        }

        if (sID == k_change_pwd)
        {   // 刷新账号/密码标志
            M3UIPrefs.UpdownTweener(MarkGuest, ref AcctBindUpdown, ChaID.isGuest);
        }

        // For k_change_pwd, a guest sees the "bindAccount" caption and a non-guest sees
        // "changePassword".
        if (sID == k_change_pwd 
        &&  !ChaID.isGuest)
        {
			namedLabel.text = mb.GetLangByTag("changePassword");
		}
		else
		{		
			namedLabel.text = mb.GetLangByTag(Captions[sID]);
		}
		// 厂家承接电话专用
		if (sID == k_contact_us)
		{
            M3CC_LABEL.SetImageButtonSprite(gameObject, "BtnBlueSmall");
		}
		else
		{
            M3CC_LABEL.SetImageButtonSprite(gameObject, "BtnGreenSmall");
		}
    }
    
    /// <summary>
    /// Does not create the marker, so it only refreshes what Build already set up; call Build
    /// first.
    /// </summary>
    public void ToBuild_pub()
    {
        if (mBindID == k_change_pwd 
        &&  !ChaID.isGuest)
        {
			namedLabel.text = mb.GetLangByTag("changePassword");
		}
		else
		{		
			namedLabel.text = mb.GetLangByTag(Captions[mBindID]);
		}
        
        if (mBindID == k_change_pwd)
        {   // 刷新账号/密码标志
            M3UIPrefs.UpdownTweener(MarkGuest, ref AcctBindUpdown, ChaID.isGuest);
		}
		
		// 厂家承接电话专用
		if (mBindID == k_contact_us)
		{
            M3CC_LABEL.SetImageButtonSprite(gameObject, "BtnBlueSmall");
		}
		else
		{
            M3CC_LABEL.SetImageButtonSprite(gameObject, "BtnGreenSmall");
		}
    }
    #endregion Init & Build
	
	public int OptID { get { return mBindID; } }

    #region for bleed()
    public void M3UI_X_adpter(float X)
    {
        Transform trans = Bgs.transform;
        Vector3 vScale = trans.localScale;
        // Only the x scale changes; y and z keep their prefab values.
        vScale.x = X;
        trans.localScale = vScale;
    }
    #endregion for bleed()
}
