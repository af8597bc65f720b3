/*
 * Shows a popup describing one officer post: its icon, its title, its current holder and up to
 * three non-zero stat bonuses. The opener calls SetOfficer, then Build, and adds
 * M3UI_DOUpdateFader and M3UI_DOUpdateScaler as finished callbacks so that the mask fades in and
 * the Intro panel scales in. The close button reverses this, with touch blocked until the panel is
 * dismissed. The holder comes from KingsData, and the title and percentages come from
 * mb_kingwar_sp.office_map.
 */
using UnityEngine;

public class M3OfficerIntro : M3UI2DFrame
{
    public GameObject Intro;
	public GameObject MaskGE;

    private UILabel biaoTi;
    public GameObject closeBtn;
    public GameObject TitleTop;
    private Transform mTrans;

	private IconAtlasList STabAtlas ;
	public GameObject kPostIcon;
    private UISprite postIcon;
    private UILabel postChaName;
    public GameObject kStatus1;
    public GameObject kStatus2;
    public GameObject kStatus3;
    private UILabel[] statsLabel = new UILabel[3];

    private TabScaler SScaler = new TabScaler();
    private int sSaveOfficer;

    public static int sSavePostIcon = 52;
    /// <summary>
    /// Phrase tags, indexed like the num array in Build. Index 0 never receives a value there, so
    /// its phrase is never shown.
    /// </summary>
    private static string[] SBufStr = new string[] { "officer_buf_dis"
, "officer_buf_res_grow"
, "officer_buf_res_protect"
, "officer_buf_build"
, "officer_buf_tech"
, "officer_buf_shipmade"
, "officer_buf_attack"
, "officer_buf_health"
, "officer_buf_march"
};

    void Awake()
    {
        mTrans = transform;
        Init();
    }

    private void Init()
    {
        InitTabAtlas();
        InitTabBiaoTi();
		SFader_s.Init(MaskGE);
        SScaler.Init(Intro);
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        // The scaler's finished callbacks re-enable touch and then dismiss the panel; the fade-out
        // runs alongside the scale-out.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    private void InitTabBiaoTi()
    {
        biaoTi = M3CC_LABEL.FindCall_labelX(TitleTop, "biaoTi");
        biaoTi.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		postIcon = M3CC_LABEL.FindCall_imgX (TitleTop, "PostIcon/Icon");
        postChaName = M3CC_LABEL.FindCall_labelX(TitleTop, "chaName");
        postChaName.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(postChaName, M3CC_LABEL.FONT_DESC_001);
        statsLabel[0] = M3CC_LABEL.FindCall_labelX(kStatus1, "Label");
        M3CC_LABEL.SetTeLabelScale(statsLabel[0], M3CC_LABEL.FONT_HEAD_005);
        statsLabel[1] = M3CC_LABEL.FindCall_labelX(kStatus2, "Label");
        M3CC_LABEL.SetTeLabelScale(statsLabel[1], M3CC_LABEL.FONT_HEAD_005);
        statsLabel[2] = M3CC_LABEL.FindCall_labelX(kStatus3, "Label");
        M3CC_LABEL.SetTeLabelScale(statsLabel[2], M3CC_LABEL.FONT_HEAD_005);
        UIEventListener.Get(closeBtn).onClick = M3UI_onCloseGUI;
    }
    private void InitTabAtlas()
    {
		GameObject prefab = M3CC_LABEL.LoadUI ("Icon/PostIconAtlas");
		if (prefab == null) {
			return;
		}
		GameObject clone = NGUITools.AddChild (gameObject, prefab);
		clone.name = "IconAtlas";
		STabAtlas = clone.GetComponent<IconAtlasList> ();
    }
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo (SScaler);
	}
    /// <summary>
    /// Only stores the ID. Build reads it, so this call must come first.
    /// </summary>
    public void SetOfficer(int byID)
    {
        sSaveOfficer = byID;
    }
    public void Build(string chaName)
    {
		int byStatusPostID = ChaID.sData.byOffice113; 
        int byPostID = sSaveOfficer;
        // The icon index is the post ID minus one; for example, post 3 uses icon 2.
        M3CC_PHOTO.SetKingsPostIcon(postIcon, STabAtlas, (byPostID - 1));
        // A held post shows the holder's name. A vacant post shows chaName, which the callers
        // shown here pass as an empty string.
        if (KingsData.s_KingsPostMap.ContainsKey(byPostID))
        {
            KingsPostSCard tcard = KingsData.GetKingsPost(byPostID);
            postChaName.text = tcard.szName;
        }
        else
        {
            postChaName.text = chaName;
        }
        // Slots 1 to 8 receive the post's percentages. A post missing from office_map keeps all
        // zeros, so every status slot is hidden and the title keeps its previous text.
        int[] num = new int[9];
        System.Array.Clear(num, 0, 9);
        if (mb_kingwar_sp.office_map.ContainsKey(byPostID))
        {
            mb_office titem = mb_kingwar_sp.office_map[byPostID];
            biaoTi.text = mb.GetLangByTag(titem.szName);
            num[1] = titem.nResGrowPct;
            num[2] = titem.nResProtectPct;
            num[3] = titem.nBuildPct;
            num[4] = titem.nTechPct;
            num[5] = titem.nShipMadePct;
            num[6] = titem.nAttackPct;
            num[7] = titem.nHealthPct;
            num[8] = titem.nMarchPct;
        }
		GameObject[] statusCase = new GameObject[]{ kStatus1, kStatus2, kStatus3 }; 
        int qSum = 0;
        // Each non-zero value takes the next of the three status slots, in SBufStr order. For
        // example, nBuildPct 5 and nAttackPct -3 fill slot 0 with the build phrase given "+5" and
        // slot 1 with the attack phrase given -3.
        for (int i = 0; i < 9; ++ i) {
            int v = num[i];
            if (v == 0) {
                continue;
            }
            M3CC_LABEL.SetButtonIcon(statusCase[qSum], true);
            string phraseParent = mb.GetLangByTag(SBufStr[i]);
            // Positive values get an explicit plus sign and one colour tag. Negative values
            // already print their minus sign and get a different tag.
            if (v > 0) {
                string ss = string.Format("+{0}", v);
                string ds = string.Format(phraseParent, ss);
                statsLabel[qSum].text = "[77D966]" + ds + "[-]";
            }
            else {
                string ds = string.Format(phraseParent, v);
                statsLabel[qSum].text = "[DD0000]" + ds + "[-]"; 
            }
            qSum ++;
        }
        // Status slots left unused are hidden.
        for (int i = qSum; i < 3; ++ i) {
            M3CC_LABEL.SetButtonIcon(statusCase[i], false);
        }
    }
}
