/*
 * Popup that shows a buff's name, description and icon for an item ID. Awake loads an icon atlas
 * prefab as a child and sets the label font scales. It also binds the scaler to GE and the fader
 * to MaskGE, and sends clicks on TeCol to the close handler. Build hides all three widgets, then
 * fills and shows them only if the ID is in item_app_map. The caller starts the open animation
 * through M3UI_DOUpdateScaler and M3UI_DOUpdateFader.
 */
using DG.Tweening;
using UnityEngine;

public class M3FightBuffIntro : M3UI2DFrame
{
    public UILabel biaoTi; //标题

    public UILabel descLabel; //desc

    public UISprite BuffIcon;

    public GameObject TeCol;//模态

    public GameObject GE;

    public GameObject MaskGE;

    private IconAtlasList STabBuffIcon;

    private TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// SetOnFinished is called before AddOnFinished, so TouchProtect_dis is registered first and
    /// DismissPanel follows it when the scale-out ends; the fade-out runs alongside.
    /// </summary>
    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref this.SFader_s);
    }

    private void Init()
    {
        InitTabAtlas();
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_002);
        SScaler.Init(GE);
        SFader_s.Init(MaskGE);
        UIEventListener.Get(TeCol).onClick = this.M3UI_onCloseGUI;
    }

    private void InitTabAtlas()
    {
        // If the prefab doesn't load, the method returns early and STabBuffIcon stays unset.
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (prefab == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        STabBuffIcon = go.GetComponent<IconAtlasList>();
    }

    private void ForceNoMatch()
    {
        M3CC_LABEL.SetTeLabelInst(biaoTi, false);
        M3CC_LABEL.SetTeLabelInst(descLabel, false);
        M3CC_LABEL.SetTeIconInst(BuffIcon, false);
    }

    public void Build(int sID)
    {
        // Hiding first means an ID that isn't in the map leaves an empty popup instead of the
        // previous buff's text.
        ForceNoMatch();
        if (mb.item_app_map.ContainsKey(sID))
        {
            mb_item_app szB = mb.item_app_map[sID];
            biaoTi.text = mb.GetLangByTag(szB.szName);
            descLabel.text = mb.GetLangByTag(szB.szDesc);
            STabBuffIcon.SetSprite(BuffIcon, szB.szIconAddr);
            M3CC_LABEL.SetTeLabelInst(biaoTi, true);
            M3CC_LABEL.SetTeLabelInst(descLabel, true);
            M3CC_LABEL.SetTeIconInst(BuffIcon, true);
        }
    }

    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref this.SFader_s);
    }
}
