/*
 * Shows the reward and progress popup for one task. Build takes a task ID, fills the description
 * and progress labels, packs the task's rewards into the arrays RewardGotList takes, then
 * stretches the border to fit the built list. The opener calls Popup and registers the two
 * DOUpdate methods as finish callbacks to start the border scale-in and mask fade-in. Clicking
 * TeCol runs both out and dismisses the panel when the scale-out ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class M3TaskIntro : M3UI2DFrame
{
    public RewardGotList GotList;

    UILabel DescLabel;
    UILabel FiniLabel;

    UILabel biaoTi;

    public GameObject TeCol;
    public GameObject TaskBorder;
    public GameObject MaskGE;
    //------------------
    public GameObject Intro;

    public GameObject borderTop;
    //------------------
    TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }

    void Init()
    {
        this.InitTabBiaoTi();
        this.GotList.InitTabAtlas();
        this.GotList.Init();

        this.SScaler.Init(TaskBorder);
        // SFader_s, from the M3UI2DFrame base, fades MaskGE while SScaler scales TaskBorder.
        this.SFader_s.Init(MaskGE);

        UIEventListener.Get(TeCol).onClick = M3UI_onCloseHandler;
    }

    void M3UI_onCloseHandler(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();

        M3GameTe.TouchProtect(true);
        // Touch protection is cleared and the panel dismissed when the scale-out finishes; the
        // fade-out runs at the same time.
        this.SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        this.SScaler.AddOnFinished(DismissPanel, true);

        M3CC_LABEL.ForceScaleOut(this.SScaler);
        M3CC_LABEL.ForceFadeOut(ref this.SFader_s);
    }

    void InitTabBiaoTi()
    {
        this.biaoTi = Intro.FindCall_labelX("biaoTi");
        this.biaoTi.text = mb.GetLangByTag("award");
        this.biaoTi.SetTeLabelScale(M3CC_LABEL.FONT_DESC_001);

        this.DescLabel = Intro.FindCall_labelX("descLabel");
        this.DescLabel.SetTeLabelScale(M3CC_LABEL.FONT_DESC_001);

        this.FiniLabel = Intro.FindCall_labelX("finiLabel");
        this.FiniLabel.SetTeLabelScale(M3CC_LABEL.FONT_DESC_002);
    }

    public void Build(int nTaskID)
    {
        // bShow starts true only for ID -1; any other ID missing from mb.task_map hides
        // TaskBorder, and a found task always shows it.
        bool bShow = -1 == nTaskID;

        if (mb.task_map.ContainsKey(nTaskID))
        {
            mb_task t = mb.task_map[nTaskID];

            this.DescLabel.text = mb.GetLangByTag(t.szDesc);

            int[] conditiongo = t.doneConditions;
            bool bDone = M3CC_MISSION.MISSION_Done(ref conditiongo);
            if (!bDone)
            {
                string szFini = mb.GetLangByTag(t.szFini);
                this.FiniLabel.text = M3CC_MISSION.GetCondits(nTaskID, szFini, ref conditiongo);
            }
            else
            {
                this.FiniLabel.text = mb.GetLangByTag("hadCompleted");
            }

            // Slots 2 to 9 take the gem through honor fields in the order below; every other slot
            // stays 0.
            int[] s_rs10 = new int[15];
            System.Array.Clear(s_rs10, 0, 15);
            {
                s_rs10[2] = t.giveGem;
                s_rs10[3] = t.giveMetal;
                s_rs10[4] = t.giveOil;
                s_rs10[5] = t.giveSilicon;
                s_rs10[6] = t.giveUnranium;
                s_rs10[7] = t.giveGold;

                s_rs10[8] = t.giveExp;
                s_rs10[9] = t.giveHonor;
            }

            List<int> ListLog = new List<int>();
            // giveShip and giveItem are flat (type, count) pairs; pairs with a count of 0 or less
            // are dropped, and a trailing odd value is ignored. Example: giveShip {3, 2, 5, 0}
            // adds only 3, 2, and ship pairs come before item pairs in the shared list.
            if (t.giveShip.Length > 1)
            {
                int sLen = t.giveShip.Length / 2;

                for (int i = 0; i < sLen; ++i)
                {
                    int nType = t.giveShip[i * 2];
                    int nGot = t.giveShip[i * 2 + 1];

                    if (nGot > 0)
                    {
                        ListLog.Add(nType);
                        ListLog.Add(nGot);
                    }
                }
            }

            if (t.giveItem.Length > 1)
            {
                int sLen = t.giveItem.Length / 2;

                for (int i = 0; i < sLen; ++i)
                {
                    int nType = t.giveItem[i * 2];
                    int nGot = t.giveItem[i * 2 + 1];

                    if (nGot > 0)
                    {
                        ListLog.Add(nType);
                        ListLog.Add(nGot);
                    }
                }
            }

            int[] s_ret = ListLog.ToArray();
            // The border is sized after the list is built, because its height is measured from the
            // built widgets.
            this.GotList.ToBuild_loot_x2(0, ref s_ret, ref s_rs10);
            ToSetBoundsBorder();

            bShow = true;
        }

        NGUITools.SetActive(TaskBorder, bShow);
    }

    void ToSetBoundsBorder()
    {
        Transform rootTrans = this.GotList.TbGots.transform;

        Vector3 vPos = rootTrans.localPosition;
        // Bounds are multiplied by the list root's localScale so the height matches the drawn
        // size.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(rootTrans);

        Vector3 vScale = rootTrans.localScale;
        bounds.min = Vector3.Scale(bounds.min, vScale);
        bounds.max = Vector3.Scale(bounds.max, vScale);
        // Example: list root at y -40 with a scaled height of 100 gives vPos.y -170, so
        // borderTop's y scale becomes 170 and Intro moves to y 85, half of that span.
        vPos += new Vector3(0, -bounds.size.y - 30, 0);
        float fDeltaY = Mathf.Abs(vPos.y);

        Transform borderTrans = this.borderTop.transform;
        Vector3 vScaleBorder = borderTrans.localScale;
        vScaleBorder.y = fDeltaY;
        borderTrans.localScale = vScaleBorder;

        borderTrans = this.Intro.transform;
        Vector3 center = Vector3.zero;
        center.y = fDeltaY * 0.5f;
        borderTrans.localPosition = center;
    }

    /// <summary>
    /// Used as a popup finish callback by the opener; starts the border scale-in.
    /// </summary>
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(this.SScaler);
    }

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref this.SFader_s);
    }
} // class M3TaskIntro

// EOF
