/*
 * Defeat panel that lists ways to gain power and has a confirm button that closes it. Awake
 * initialises the power list, sets the localized texts and font scales, and reads a check flag. It
 * also binds the scaler to FightGE and the fader to MaskGE. Build registers a callback that
 * removes the chapter frame and this panel when an upgrade route is taken, then fills the list. It
 * swaps the title sprite when the flag is 1 and finally positions the button and border from the
 * measured height of the list.
 */
using DG.Tweening;
using UnityEngine;

public class M3FightLose : M3UI2DFrame
{
    public GameObject okayButton; //确定

    private UILabel okayButtonLabel; //确定label

    public PowerGotList GotPower;

    public UISprite biaoTiLose; //失败的标题图标

    public UILabel fightFailLabel; //战斗失败 提示文字

    public GameObject borderTop;//信息边框
    public GameObject Intro;
    public GameObject FightGE;

    public GameObject MaskGE;

    private static string[] StrLoseBiaoTi = new string[]
    {
        "lose_01",
        "lose_01_zh"
    };

    private int mGovappCheck;

    private TabScaler SScaler = new TabScaler();

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Unlike M3UI_onCloseGUI, this path has no scale-out: the dismiss hook runs and the frame is
    /// destroyed at once.
    /// </summary>
    public void M3UI_onGotoUpgradePower_cb()
    {
        M3UI2DParent.DestroyFrame<M3UIChapter>();
        FrameOnDismissed();
        M3UI2DParent.DestroyFrame<M3FightLose>();
    }

    public void Build()
    {
        PowerGotList.SetOnGotoUpgrade(M3UI_onGotoUpgradePower_cb, true);
        GotPower.Build(2);
        // Only index 1 of StrLoseBiaoTi is read here; for any other flag value the title keeps its
        // current sprite.
        if (mGovappCheck == 1)
        {
            string kB = StrLoseBiaoTi[mGovappCheck];
            biaoTiLose.spriteName = kB;
            biaoTiLose.MakePixelPerfect();
        }
        // Runs after GotPower.Build so that the measured bounds include the newly built entries.
        ToSetBoundsBorder();
    }

    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref this.SFader_s);
    }

    //Initial the UI...
    //初始化...
    private void Init()
    {
        GotPower.Init();
        InitTabBiaoTi();
        mGovappCheck = xd_gameware.GetGovAppCheck();
        SScaler.Init(FightGE);
        SFader_s.Init(MaskGE);
        UIEventListener.Get(okayButton).onClick = this.M3UI_onCloseGUI;
    }

    private void InitTabBiaoTi()
    {
        fightFailLabel.text = mb.GetLangByTag("fight_fail_tip");
        M3CC_LABEL.SetTeLabelScale(fightFailLabel, M3CC_LABEL.FONT_DESC_LOC);
        okayButtonLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label"); //确定按钮的label
        okayButtonLabel.text = mb.GetLangByTag("confirm");
        M3CC_LABEL.SetTeLabelScale(okayButtonLabel, M3CC_LABEL.FONT_BUTTON);
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // FrameOnDismissed runs at once, while DismissPanel is queued ahead of TouchProtect_dis
        // and both wait for the scale-out to end.
        FrameOnDismissed();
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(DismissPanel, true);
        SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref this.SFader_s);
    }

    private void ToSetBoundsBorder()
    {
        //消息内容
        Transform cPower = GotPower.TbGots.transform;
        Vector3 eInformXY = cPower.localPosition;
        // The bounds are in the list's local space, so they are multiplied by its localScale to
        // get the scaled size.
        Bounds aRange = NGUIMath.CalculateRelativeWidgetBounds(cPower);
        Vector3 sScale = cPower.localScale;
        aRange.min = Vector3.Scale(aRange.min, sScale);
        aRange.max = Vector3.Scale(aRange.max, sScale);
        // Example: with the list at y = -50 and a scaled height of 300, eInformXY.y = -450, so the
        // button is placed at (0, -450).
        eInformXY += new Vector3(0f, -aRange.size.y - 100f, 0f);
        Transform okayTrans = okayButton.transform;
        Vector3 okayP = new Vector3(0f, eInformXY.y, 0f);
        okayTrans.localPosition = okayP;
        //边框
        float fBorderY = Mathf.Abs(eInformXY.y) + 40f;
        Transform borderTrans = borderTop.transform;
        Vector3 kBorderT = borderTrans.localScale;
        kBorderT.y = fBorderY;
        borderTrans.localScale = kBorderT;
        borderTrans = Intro.transform;
        Vector3 eIntroP = Vector3.zero;
        eIntroP.y = fBorderY * 0.5f + 10f;
        borderTrans.localPosition = eIntroP;
    }
}
