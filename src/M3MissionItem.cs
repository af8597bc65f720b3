/*
 * Drives one row of the mission list: given an AutoTaskID, it fills the name and progress labels
 * and icon from the matching mb.task_map entry and sets the right-hand button to either claim or
 * go-to. The owning tab must call BindAtlas and Init before ToBuild, because ToBuild reads mAtlas
 * and the labels that Init looks up. Each click handler re-reads the task by AutoTaskID, so
 * assigning a new ID and calling ToBuild again is all it takes to retarget a row. The info button
 * opens M3TaskIntro for the same ID.
 */
using UnityEngine;
using DG.Tweening;

public class M3MissionItem : MonoBehaviour 
{
    /// <summary>
    /// Value of doneConditions[0] that makes the go-to handler run building checks before jumping;
    /// any other value jumps straight away.
    /// </summary>
    const int kTaskGotoConditEq3 = 3;

    //--------------------------------
    public int AutoTaskID = 0;

    public GameObject infoButton;
    public GameObject getButton;
    //--------------------------------
    public GameObject StickLeft;

    UILabel namedLabel;
    UILabel finiLabel;
    //--------------------------------
    public UISprite icon;
    public UILabel gotButtonLabel;

    /// <summary>
    /// Set by BindAtlas; ToBuild calls SetSprite on it, so it must be bound before the first
    /// ToBuild.
    /// </summary>
    IconAtlasList mAtlas;

    //==========================================================
    public void Init()
    {
        // This get binding is only the starting one; ToBuild replaces it with the go-to handler
        // while the task is unfinished.
        UIEventListener.Get(this.infoButton).onClick = M3MF_onInfoButtonHandler;
        UIEventListener.Get(this.getButton).onClick = M3MF_onGetButtonHandler;

        this.InitTabBiaoTi();
    }

    void InitTabBiaoTi()
    {
        this.namedLabel = StickLeft.FindCall_labelX("namedLabel");
        this.namedLabel.SetTeLabelScale(M3CC_LABEL.FONT_MEMO_004);

        this.finiLabel = StickLeft.FindCall_labelX("Label");
        this.finiLabel.SetTeLabelScale(M3CC_LABEL.FONT_MEMO_005);

        this.gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
        this.gotButtonLabel.SetTeLabelScale(M3CC_LABEL.FONT_BUTTON);
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        this.mAtlas = atlas;
    }

    //======================================================
    public void ToBuild()
    {
        // Switches every part off first, so a row whose AutoTaskID is not in mb.task_map stays
        // hidden instead of keeping the previous task's content.
        this.ForceNoMatch();

        if (mb.task_map.ContainsKey(AutoTaskID))
        {
            mb_task t = mb.task_map[AutoTaskID];

            this.namedLabel.text = mb.GetLangByTag(t.szName);
            this.namedLabel.SetTeLabelInst(true);

            // Both checks read the same condition array: bDone picks the button's mode, and bGoto
            // lets an unfinished task still use the button.
            bool bGoto = MissionGoto.CheckCanGotoGuide(ref t.doneConditions);
            bool bDone = M3CC_MISSION.MISSION_Done(ref t.doneConditions);
            if (!bDone)
            {
                string szFini = mb.GetLangByTag(t.szFini);
                finiLabel.text = M3CC_MISSION.GetCondits(AutoTaskID, szFini, ref t.doneConditions);

                this.gotButtonLabel.text = mb.GetLangByTag("daily_goto");
                this.getButton.SetImageButtonSprite("BtnBlueSmall");

                UIEventListener.Get(this.getButton).onClick = M3MF_onGotoButtonHandler;
            }
            else
            {
                finiLabel.text = mb.GetLangByTag("hadCompleted");

                this.gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
                this.getButton.SetImageButtonSprite("BtnGreenSmall");

                UIEventListener.Get(this.getButton).onClick = M3MF_onGetButtonHandler;
            }
            finiLabel.SetTeLabelInst(true);

            // A condition type of 7 replaces the task's own icon address with a fixed sprite.
            if (t.doneConditions[0] == 7)
            {
                mAtlas.SetSprite(icon, "item_shuji_04");
            }
            else
            {
                mAtlas.SetSprite(icon, t.szIconAddr);
            }
            icon.SetTeIconInst(true);

            this.infoButton.SetButtonIcon(true);
            // Example: bDone false and bGoto false passes false to both calls, so an unfinished
            // task with no go-to target gets no usable button.
            this.getButton.SetButtonIcon(bDone || bGoto);
            this.getButton.SetImageButtonInst(bDone || bGoto);
        }
    }
    //======================================================
    void M3MF_onInfoButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        // A null frame returns before touch protection is switched on, so input is not left
        // blocked.
        M3TaskIntro f = M3UI2DParent.GetOrCreateFrame<M3TaskIntro>();
        if (f == null) { return; }

        // Touch protection stays on until the popup's finish callbacks run; they are registered
        // before Popup and also start M3TaskIntro's scale-in and fade-in.
        M3GameTe.TouchProtect(true);
        f.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        f.AddOnFinished(f.M3UI_DOUpdateScaler, true);
        f.AddOnFinished(f.M3UI_DOUpdateFader, true);
        f.Popup(M3UI2DParent.DEPTH_TOP2);

        f.Build(AutoTaskID);
    }

    //===================================================
    public void M3MF_onGetButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        if (mb.task_map.ContainsKey(AutoTaskID))
        {
            mb_task t = mb.task_map[AutoTaskID];

            bool bDone = M3CC_MISSION.MISSION_Done(ref t.doneConditions);
            if (bDone)
            {
                // The mission tab is greyed before the finish request goes out.
                M3UIMission.GrayTabMission_now(true);
                MissionData.ReqMissionFini(AutoTaskID);
            }
            else
            {
                // Reached when MISSION_Done is false at click time; the check is repeated here
                // rather than taken from ToBuild.
                string szLang = mb.GetLangByTag("task is not finish");
                M3UIAck.GO_ack(szLang);
            }
        }
    }

    void ForceNoMatch()
    {
        this.namedLabel.SetTeLabelInst(false);
        this.finiLabel.SetTeLabelInst(false);

        this.icon.SetTeIconInst(false);

        this.infoButton.SetButtonIcon(false);
        this.getButton.SetButtonIcon(false);
    }

    /// <summary>
    /// The flag is inverted: b true passes false to SetImageButtonInst.
    /// M3TabMission.GrayGetButton_now calls this on every row.
    /// </summary>
    public void GetButton_dis(bool b)
    {
        this.getButton.SetImageButtonInst(!b);
    }

    static void CheckGotoMissionCloseFrame()
    {
        M3UIMission f = M3UI2DParent.Find<M3UIMission>();
        if (f == null) { return; }

        f.M3UI_onCloseGUI_now();
    }

    //==============================================
    public void M3MF_onGotoButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        if (mb.task_map.ContainsKey(AutoTaskID))
        {
            mb_task t = mb.task_map[AutoTaskID];

            // For this condition type, [1] is a type ID and [2] a stage; IDs below 5 go to
            // BuildData.CheckExcessLandres and the rest to MissionGoto.CheckGotoBuildCreate, and
            // either failing returns without jumping. Example: {3, 6, 2} skips the land check, and
            // if CheckGotoBuildCreate(6, 1) fails the unlock popup for type 6 opens instead.
            if (t.doneConditions[0] == M3MissionItem.kTaskGotoConditEq3)
            {
                int nTypeID = t.doneConditions[1];
                int nTypeIDStage = t.doneConditions[2];

                if (nTypeID < 5)
                {
                    if (!BuildData.CheckExcessLandres(nTypeID, nTypeIDStage))
                    {
                        string head = mb.GetLangByTag("has_no_more_emptyland");
                        M3UIAck.GO_ack(head);
                        return;
                    }
                }
                else
                {
                    if (!MissionGoto.CheckGotoBuildCreate(nTypeID, 1))
                    {
                        BUILD_SET_ID build_set = new BUILD_SET_ID(string.Empty, nTypeID, 1);
                        FactoryFrame.MCL_onUnlockBuildPopo(build_set);
                        return;
                    }
                }
            }

            // Only reached when no check returned; the mission frame is closed first, then
            // MissionGoto acts on the same condition array.
            CheckGotoMissionCloseFrame();
            MissionGoto.MISSION_Goto(ref t.doneConditions);
        }
    }

    /// <summary>
    /// Same flow as M3MF_onGetButtonHandler, except that the mission tab is not greyed before the
    /// finish request.
    /// </summary>
    public void GUIDE_onGetButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        if (mb.task_map.ContainsKey(AutoTaskID))
        {
            mb_task t = mb.task_map[AutoTaskID];

            bool bDone = M3CC_MISSION.MISSION_Done(ref t.doneConditions);
            if (bDone)
            {
                MissionData.ReqMissionFini(AutoTaskID);
            }
            else
            {
                string szLang = mb.GetLangByTag("task is not finish");
                M3UIAck.GO_ack(szLang);
            }
        }
    }
} // class M3MissionItem

// EOF
