/*
 * Form for creating a horde. It has a name input, a three-character tag input, an open checkbox,
 * and three roll pickers whose selections feed a HordeSignet preview. Each picker's selection is
 * kept as a 1-based index (roll index + 1), and every picker starts at 5. The create button
 * validates the inputs and sends ReqCreateHordeWithSign. The static ack shows a success message,
 * asks for character data, and closes the join frame if it is in the foreground. The
 * character-data ack then updates a city building, clears horde state and requests the player's
 * own horde.
 */
using UnityEngine;


public class M3HordeSCreate : MonoBehaviour
{
    /// <summary>
    /// Building id passed to M3Cityland.UpdateBuild_now once the post-creation character load
    /// completes.
    /// </summary>
    private const int kID_build_alliance = 18;

    private UILabel sNameBiaoTi, err1Prompt;
    public UIInput nameInputor;
    private UILabel sTagBiaoTi, err2Prompt;
    public UIInput sTagInputor;
    public UICheckbox openOrNot;
    private UILabel openIsValid;

    private HordeSignet mSignet;
    public M3UIRollObjects GrayRoll, ShapeRoll, ColorRoll;
    public GameObject createButton;
    private UILabel createLabel;
    private IconAtlasList STabAtlas;

    /// <summary>
    /// GrayRoll writes mSelectOnShapeIdx and ShapeRoll writes mSelectOnSignIdx. An initial value of
    /// 5 centres each roll on index 4.
    /// </summary>
    private int mSelectOnShapeIdx = 5;
    private int mSelectOnSignIdx = 5;
    private int mSelectOnColorIdx = 5;
    /// <summary>
    /// Static, so the static create ack can put the submitted name into its success message.
    /// </summary>
    static private string prepareHordeName = string.Empty;

    public void Init()
    {

        InitTabBiaoTi();
        InitTabSignet();

        GrayRoll.centerOnChild = true;
        GrayRoll.SetDragSvGap(M3CC_LABEL.GetSvGap());
        GrayRoll.Init();
        InitTabGrayItem();

        ShapeRoll.centerOnChild = true;
        ShapeRoll.SetDragSvGap(M3CC_LABEL.GetSvGap());
        ShapeRoll.Init();
        InitTabShapeItem();

        ColorRoll.centerOnChild = true;
        ColorRoll.SetDragSvGap(M3CC_LABEL.GetSvGap());
        ColorRoll.Init();
        InitTabColorItem();

    }

    void InitTabBiaoTi()
    {
        GameObject rgo = nameInputor.gameObject;
        // The title and error labels are found as named children of each input object. Both error
        // texts start empty.
        sNameBiaoTi = M3CC_LABEL.FindCall_labelX(rgo, "Label");
        err1Prompt = M3CC_LABEL.FindCall_labelX(rgo, "errLabel");
        err1Prompt.text = string.Empty;

        rgo = sTagInputor.gameObject;
        sTagBiaoTi = M3CC_LABEL.FindCall_labelX(rgo, "Label");
        err2Prompt = M3CC_LABEL.FindCall_labelX(rgo, "errLabel");
        err2Prompt.text = string.Empty;

        rgo = openOrNot.gameObject;
        openIsValid = M3CC_LABEL.FindCall_labelX(rgo, "Label");
        openIsValid.text = mb.GetLangByTag("alliance_new_open_or_not");
        M3CC_LABEL.SetTeLabelScale(openIsValid, M3CC_LABEL.FONT_BOOST_LOC);

        createLabel = M3CC_LABEL.FindCall_labelX(createButton, "Label");
        createLabel.text = mb.GetLangByTag("alliance_list_scene_create");
        M3CC_LABEL.SetTeLabelScale(createLabel, M3CC_LABEL.FONT_BUTTON);

        sNameBiaoTi.text = mb.GetLangByTag("alliance_new_input_name");
        M3CC_LABEL.SetTeLabelScale(sNameBiaoTi, M3CC_LABEL.FONT_DESC_LOC);
        M3CC_LABEL.SetTeLabelScale(err1Prompt, M3CC_LABEL.FONT_FAQ_LOC);
        M3CC_LABEL.SetTeLabelScale(nameInputor.label, M3CC_LABEL.FONT_HEAD_003);

        sTagBiaoTi.text = mb.GetLangByTag("alliance_new_input_tag");
        M3CC_LABEL.SetTeLabelScale(sTagBiaoTi, M3CC_LABEL.FONT_DESC_LOC);
        M3CC_LABEL.SetTeLabelScale(err2Prompt, M3CC_LABEL.FONT_FAQ_LOC);
        M3CC_LABEL.SetTeLabelScale(sTagInputor.label, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeColDepth(createButton, -3.75f);

        UIEventListener.Get(createButton).onClick = M3UI_onCreateHandler;

        // On mobile, the signet preview refreshes when the tag is submitted. On other platforms,
        // it refreshes on every input event.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                {
                    UIEventListener.Get(sTagInputor.gameObject).onSubmit = M3UI_onTagCommitHandler;
                    break;
                }

            default:
                {
                    UIEventListener.Get(sTagInputor.gameObject).onInput = M3UI_onTagInputHandler;
                    break;
                }
        }
    }


    void InitTabSignet()
    {
        GameObject obj = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
        if (obj == null)
        {
            // If the atlas prefab fails to load, STabAtlas stays null and is still handed to the
            // roll items below.
            return;
        }
        GameObject atlasObj = NGUITools.AddChild(gameObject, obj);
        atlasObj.name = "IconAtlas";
        STabAtlas = atlasObj.GetComponent<IconAtlasList>();

        // The atlas and Init are applied only when a HordeSignet component sits on this same
        // object.
        mSignet = this.GetComponent<HordeSignet>();
        if (mSignet != null)
        {
            mSignet.SetSAtlas(STabAtlas);
            mSignet.Init();
        }
    }

    void InitTabGrayItem()
    {
        ScrollSurface[] tabs = GrayRoll.GetTab();
        int ie = tabs.Length;
        for (int i = 0; i < ie; ++i)
        {
            GrayShapeItem ti = tabs[i] as GrayShapeItem;
            ti.SetShapeType(1);
            ti.SetSAtlas(STabAtlas);
        }

        GrayRoll.SetCenterOnIndex(mSelectOnShapeIdx - 1);
    }

    void InitTabColorItem()
    {
        ScrollSurface[] tabs = ColorRoll.GetTab();
        int ie = tabs.Length;
        for (int i = 0; i < ie; ++i)
        {
            GrayShapeItem ti = tabs[i] as GrayShapeItem;
            ti.SetShapeType(3);
        }

        ColorRoll.SetCenterOnIndex(mSelectOnColorIdx - 1);
    }

    void InitTabShapeItem()
    {
        ScrollSurface[] tabs = ShapeRoll.GetTab();
        int ie = tabs.Length;
        for (int i = 0; i < ie; ++i)
        {
            GrayShapeItem ti = tabs[i] as GrayShapeItem;
            ti.SetShapeType(2);
            ti.SetSAtlas(STabAtlas);
        }

        ShapeRoll.SetCenterOnIndex(mSelectOnSignIdx - 1);
        // The preview is first drawn here through the shape handler, which also stores idx + 1
        // back into mSelectOnSignIdx.
        OnShapeRollDragingPage(mSelectOnSignIdx - 1);
    }

    //////////////////////////////////////////////////////////////

    public void Build()
    {
        // 灰符号 标准16格
        if (GrayRoll.Capa != 16)
        {
            GrayRoll.ResetPosition();
            GrayRoll.SetCapacity(16);
        }
        // The callbacks are assigned with =, so calling Build again replaces them rather than
        // stacking duplicates.
        GrayRoll.onDragingPage = OnGrayRollDragingPage;


        // 彩符号 标准16格
        if (ShapeRoll.Capa != 16)
        {
            ShapeRoll.ResetPosition();
            ShapeRoll.SetCapacity(16);
        }
        ShapeRoll.onDragingPage = OnShapeRollDragingPage;

        // 颜色板 标准10格
        if (ColorRoll.Capa != 10)
        {
            ColorRoll.ResetPosition();
            ColorRoll.SetCapacity(10);
        }
        ColorRoll.onDragingPage = OnColorRollDragingPage;
    }


    void OnGrayRollDragingPage(int idx)
    {
        mSelectOnShapeIdx = idx + 1;

        string s0 = sTagInputor.text;
        // Gray and colour changes go through HordeSignetShortcut.SetSignetX, while shape and tag
        // changes call mSignet.SetSignet directly. Both take the current tag text, then colour,
        // shape and sign indices in that order.
        HordeSignetShortcut.SetSignetX(mSignet, s0, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx);
    }

    void OnShapeRollDragingPage(int idx)
    {
        mSelectOnSignIdx = idx + 1;

        string s0 = sTagInputor.text;
        mSignet.SetSignet(s0, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx);
    }

    void M3UI_onTagInputHandler(GameObject go, string s)
    {
        string sl = sTagInputor.text;
        mSignet.SetSignet(sl, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx);
    }

    void M3UI_onTagCommitHandler(GameObject go)
    {
        string sl = sTagInputor.text;
        mSignet.SetSignet(sl, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx);
    }


    void OnColorRollDragingPage(int idx)
    {
        mSelectOnColorIdx = idx + 1;
        string s0 = sTagInputor.text;
        HordeSignetShortcut.SetSignetX(mSignet, s0, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx);
    }

    void M3UI_onCreateHandler(GameObject go)
    {
        // Checks run in order and stop at the first failure: name present, name accepted by the
        // input's validation, common-name check, tag present, tag exactly three characters.
        string rName = nameInputor.text;
        if (string.IsNullOrEmpty(rName))
        {
            string rTag = mb.GetLangByTag("alliance_list_scene_name_require");
            M3UIAck.GO_ack(rTag);
            return;
        }

        //检查输入的联盟名称是否是规范的名称
        if (!nameInputor.isValidateText())
        {
            string tip = mb.GetLangByTag("alliance name is not valid");
            M3CC_LABEL.SimpConfirmOkOnly(tip);
            return;
        }

        if (!M3UIPrefs.CheckCommonName(rName, M3UIPrefs.k_checkname_alliance))
        {
            // A name rejected by CheckCommonName returns here without this method showing any
            // message.
            return;
        }

        string rTag2 = sTagInputor.text;
        if (string.IsNullOrEmpty(rTag2))
        {
            string rTag = mb.GetLangByTag("alliance_nick_require");
            M3UIAck.GO_ack(rTag);
            return;
        }

        // Length counts UTF-16 code units, so "ABC" passes and "AB" gets the wrong-length message.
        int tLen = rTag2.Length;
        if (tLen != 3)
        {
            string rTag = mb.GetLangByTag("alliance_nick_length_wrong");
            M3UIAck.GO_ack(rTag);
            return;
        }

        // A checked box sends 1 and an unchecked box sends 0. The three selection indices are sent
        // as their 1-based values.
        int accessPriv = (openOrNot.value) ? 1 : 0;
        // The name is stored before the request so that the ack can format it into the success
        // text.
        prepareHordeName = rName;
        HordeData.SetOnCreateHordeRst(M3UI_onAckCreateHordeRst);
        HordeData.ReqCreateHordeWithSign(rName, rTag2, mSelectOnColorIdx, mSelectOnShapeIdx, mSelectOnSignIdx, accessPriv, 0);
    }

    static void M3UI_onAckCreateHordeRst()
    {
        string rTag = mb.GetLangByTag("alliance_list_create_success");
        // The localized success text is used as a format string, with the horde name as its only
        // argument.
        string rTag2 = string.Format(rTag, prepareHordeName);
        M3UIAck.GO_ack(rTag2);

        UpgradeData.SetOnChaLoadRst(M3UI_onAckChaLoadRst, true);
        UpgradeData.ReqGetSmpData_now();

        // The join frame is dismissed and destroyed only if it exists and is not behind another
        // frame.
        M3UIJoin joinUi = M3UI2DParent.Find<M3UIJoin>();
        if (joinUi == null || joinUi.DepthInBackground)
        {
            return;
        }

        joinUi.FrameOnDismissed();
        M3UI2DParent.DestroyFrame<M3UIJoin>();
    }

    static void M3UI_ConnUpdateState_horde()
    {
        HordeAnnounce.CleanUp();
        KingsData.StatsKingsLogCleanUp();
    }


    static void M3UI_onAckChaLoadRst()
    {
        // Runs once character data has reloaded: the building is updated first, then horde
        // announcement and kings log state are cleared, then the player's horde is requested.
        M3Cityland.UpdateBuild_now(kID_build_alliance, 1);
        M3UI_ConnUpdateState_horde();

        M3CC_RC.RC_ReqGetMyHorde();
    }
}
