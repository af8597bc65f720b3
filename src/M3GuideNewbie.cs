/*
 * Scripts three tutorial series as chains of static callbacks: building pieces 1 to 3 on the mine
 * map, upgrading factory 6 in the city, and making a first ship. A setup method places a click
 * border and marker, arms a click handler and starts the step with GuideData.DOGuide. Its click
 * handler then cancels the border and hands on through SetOnGotoGuide with DOGuideOnTime,
 * SetOnGuideWaiting, SetOnGuideSlideTo or the onGuideBuildres list. When game state shows a step
 * is already done, handlers call DOGotnext once per bypassed step. The shared BuildresId counts
 * mine pieces from 1, and every series ends with DOGotoPointOnTime.
 */
using UnityEngine;
using System.Collections.Generic;

//============================ 指引Buildres类 ============================
public static class GuideBuildres
{
    /// <summary>
    /// Handlers waiting for an acknowledgement raised through AckOnGuideBuildresEvent. Within this
    /// class the list is filled just before GUIDE_DOCreate_1st and before GUIDE_DOBackToCityland,
    /// so the next step is already waiting when that work reports back.
    /// </summary>
    static private List<EventDelegate> onGuideBuildres = new List<EventDelegate>();
    public static void SetOnGuideBuildres(EventDelegate.Callback del)
    {
        EventDelegate.Set(onGuideBuildres, del, true); // 传递事件
    }
    /// <summary>
    /// Runs the registered handlers only when the list holds a valid delegate, so an
    /// acknowledgement with nothing armed does nothing.
    /// </summary>
    public static void AckOnGuideBuildresEvent()
    {
        if (EventDelegate.IsValid(onGuideBuildres))
            EventDelegate.Execute(onGuideBuildres);
    }
    //============ 开始指引Buildres系列 ============
    static int BuildresId = 1;
    /// <summary>
    /// Clears any border, then defers the first step to Buildres_Start_onGotoGuide through the
    /// timed goto; BuildresId is reset to 1 there, not here.
    /// </summary>
    public static void StartGuide()
    {
        // Start onGotoGuide
        GuideSeries.GotoBorderCancel();
        GuideData.SetOnGotoGuide(Buildres_Start_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============ ============ ============

    //============ 起始位 ============
    static void Buildres_Start_onGotoGuide()
    {
        { int[] border = M3UIGame.GUIDE_GotoSwitchBtn_1st(0, 2); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 60); // 指示器 位置
        // Clicking the switch button leads to Buildres_1st_onOpenScene, which decides which piece
        // the guide resumes at.
        M3UIGuide.SetOnClickBorder(Buildres_1st_onOpenScene, true); // setin onClick
        // Each run of the series starts counting at piece 1; pieces already built are skipped in
        // Buildres_1st_onOpenScene.
        BuildresId = 1;
        GuideData.DOGuide(); // 指引开始
    }
    //============ ============

    //============ 1st位 ============
    static void Buildres_1st_onOpenScene()
    {
        M3UIGame.GUIDE_DOSwitchToMine();

        // nextEmpty ends true when some piece from BuildresId to 3 returns 0 from the check. Each
        // piece that returns 1 costs three DOGotnext calls, the same three the normal per-piece
        // path makes in Buildres_1st_onGotoGuide, Buildres_2nd_onBuildableEvent and
        // Buildres_3rd_onGotoGuide. Example: pieces 1 and 2 return 1 and piece 3 returns 0, so six
        // calls are made and BuildresId ends at 3.
        bool nextEmpty = false;
        int check_1st = 0;
        int p = BuildresId;
        // p moves in step with BuildresId, which the check reads. Once piece 3 has returned 1,
        // BuildresId is 4 and the loop exits with nextEmpty false.
        while (p <= 3)
        {
            check_1st = M3Mineland.GUIDE_DOCheck_1st(BuildresId);
            if (check_1st == 1)
            {
                GuideData.DOGotnext(); // 判断有否已建造，有跳过
                GuideData.DOGotnext();
                GuideData.DOGotnext();
                p = BuildresId + 1;
                BuildresId = p;
            }
            else if (check_1st == 0) 
            {
                nextEmpty = true;
                break;
            }
        }

        // The start border is cleared before either branch queues its next step.
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        
        // An unbuilt piece resumes the per-piece chain at that piece; with all three built, the
        // chain heads for the reward or the fourth step.
        if (nextEmpty)
        {
            M3AreaRoot.PivotMineMapKeep(175, 10);
            GuideData.SetOnGotoGuide(Buildres_1st_onGotoGuide, true);
            GuideData.DOGuideOnTime();
        }
        else
        {
            bool ready_GOT = false;
            // A tag above 90000 holds a task ID as its excess; for example, 90015 gives task 15.
            // The reward step is offered only if that task is not already marked as got.
            int got_nextTagId = GuideData.DOGotnextTagId();
            if (got_nextTagId > 90000)
            {
                int taskId = got_nextTagId - 90000;
                ready_GOT = !MissionData.CheckMissionHadGot(taskId);
            }
            
            if (ready_GOT)
            {
                M3AreaRoot.PivotMineMapKeep(175, 10);
                GuideData.SetOnGotoGuide(Buildres_GotReward_onGotoGuide, true);
                GuideData.DOGuideOnTime();
            }
            else
            {
                // Runs whenever ready_GOT is false, including for a tag of 90000 or below, and
                // calls DOGotnext once before going straight to the fourth step.
                // Buildres_GotReward_onGotoGuide makes no such call for a low tag.
                GuideData.DOGotnext(); // skip (已领奖)
                Buildres_4th_onGotoGuide();
            }
        }
    }
    static void Buildres_1st_onGotoGuide()
    {
        // Uses the 1-based BuildresId directly, while the buildable panel steps use BuildresId -
        // 1.
        int needBuildresId = BuildresId;
        { int[] border = M3Mineland.GUIDE_GotoEmptyPiece(needBuildresId, 0, 0); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 60); // 指示器 位置
        // Clicking the empty piece goes to Buildres_1st_onClickBorder, which re-checks the piece
        // before building.
        M3UIGuide.SetOnClickBorder(Buildres_1st_onClickBorder, true); // 自动
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    //===================================
    // 刷新frame
    static void RST_Buildres_1st_onGotoGuide()
    {
        // Registered in Buildres_3rd_onClickBorder as the waiting callback for pieces below 3. If
        // the check now returns 1, the piece counts as built, BuildresId moves on and the chain
        // points at the next empty piece; otherwise the build button is pointed at again.
        int check_1st = M3Mineland.GUIDE_DOCheck_1st(BuildresId);
        if (check_1st == 1)
        {
            // Example: finishing piece 1 sets BuildresId to 2, so the border moves to empty piece
            // 2.
            BuildresId += 1;
            M3UIBuildable.GUIDE_FrameOnCloseGUI(); // GUI回复
            int needBuildresId = BuildresId;
            { int[] border = M3Mineland.GUIDE_GotoEmptyPiece(needBuildresId, 0, 0); GuideSeries.GotoClickBorder(ref border); }
            GuideSeries.GotoMarkBorder(0, 60); // 指示器 位置
            M3UIGuide.SetOnClickBorder(Buildres_1st_onClickBorder, true); // 自动
            GuideData.DOGotnext(); // 放在点击前
            GuideData.DOGuide(); // 指引开始
        }
        else
        {
            // Re-arms the manual build-button click for the same piece without calling DOGotnext,
            // so a retry does not advance the guide a second time.
            int lastBuildresId = Mathf.Max(0, BuildresId - 1);
            { int[] border = M3UIBuildable.GUIDE_GotoBuildBtn(lastBuildresId); GuideSeries.GotoClickBorder(ref border); }
            GuideSeries.GotoMarkBorder(-90, 0); // 指示器 位置
            M3UIGuide.SetOnClickBorder(Buildres_3rd_onClickBorder, false); // 手动 third
            GuideData.DOGuide(); // 指引开始
        }
    }
    //===================================
    static void Buildres_1st_onClickBorder()
    {
        // Armed before GUIDE_DOCreate_1st, so the acknowledged buildable event finds
        // Buildres_2nd_onBuildableEvent waiting.
        SetOnGuideBuildres(Buildres_2nd_onBuildableEvent); // setin event
        {
            int check_1st = M3Mineland.GUIDE_DOCheck_1st(BuildresId);
            if (check_1st == 0)
            {
                GuideSeries.GotoBorderCancel();
                GuideSeries.GotoGuideClickBorderFalse();
                // Starts building piece BuildresId; the chain continues only when the buildable
                // event is acknowledged.
                M3Mineland.GUIDE_DOCreate_1st(BuildresId);
                // end --- 等待onEvent uiBuildable ---
            }
            else
            {
                // The piece was already built at click time. Two DOGotnext calls cover the rest of
                // its three steps, because Buildres_1st_onGotoGuide made the first.
                GuideData.DOGotnext();
                GuideData.DOGotnext();

                int nowBuildresId = BuildresId;
                // Pieces 1 and 2 move on to the next piece; at piece 3 the chain goes to the
                // reward step.
                if (nowBuildresId < 3)
                {
                    BuildresId = nowBuildresId + 1;
                    GuideSeries.GotoBorderCancel();
                    GuideSeries.GotoGuideClickBorderFalse();
                    GuideData.SetOnGotoGuide(Buildres_1st_onGotoGuide, true);
                    GuideData.DOGuideOnTime();
                }
                else
                {
                    GuideSeries.GotoBorderCancel();
                    GuideSeries.GotoGuideClickBorderFalse();
                    GuideData.SetOnGotoGuide(Buildres_GotReward_onGotoGuide, true);
                    GuideData.DOGuideOnTime();
                }
            }
        }
    }
    //============ ============
    static void Buildres_2nd_onBuildableEvent()
    {
        // Buildable panel items are indexed from zero, so piece n uses item n - 1, and Mathf.Max
        // keeps the index at 0 if BuildresId were 0. Example: BuildresId 2 selects item 1.
        int lastBuildresId = Mathf.Max(0, BuildresId - 1);
        { int[] border = M3UIBuildable.GUIDE_GotoMineItem_1st(lastBuildresId); GuideSeries.GotoClickBorder(ref border); }
        { int[] borderSize = M3UIBuildable.GUIDE_ScalarMineItem_1st(lastBuildresId); GuideSeries.GotoClickBorderSize(ref borderSize); }
        GuideSeries.GotoMarkBorder(0, 90); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildres_2nd_onClickBorder, true); // 自动 second
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildres_2nd_onClickBorder()
    {
        // Passes the 1-based BuildresId, unlike the zero-based index in the previous step.
        M3UIBuildable.GUIDE_GotoBuild_Updown(BuildresId);
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Buildres_3rd_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============
    static void Buildres_3rd_onGotoGuide()
    {
        int lastBuildresId = Mathf.Max(0, BuildresId - 1);
        { int[] border = M3UIBuildable.GUIDE_GotoBuildBtn(lastBuildresId); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(-90, -2); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildres_3rd_onClickBorder, false); // 手动 third
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildres_3rd_onClickBorder()
    {
        // 刷新指引 等待uiFrame加载
        int nowBuildresId = BuildresId;
        // Registered before GUIDE_GotoBuildCreate runs. Pieces 1 and 2 come back through
        // RST_Buildres_1st_onGotoGuide, which re-checks the piece, while piece 3 goes straight to
        // the reward step.
        if (nowBuildresId < 3)
        {
            M3UIGuide.SetOnGuideWaiting(RST_Buildres_1st_onGotoGuide);
        }
        else
        {
            M3UIGuide.SetOnGuideWaiting(Buildres_GotReward_onGotoGuide);
        }
        M3UIBuildable.GUIDE_GotoBuildCreate(nowBuildresId);
    }
    //============ ============
    static void Buildres_GotReward_onGotoGuide()
    {
        // Only a tag above 90000 starts the reward sub-guide. In that case DOGotnext is called
        // once, GuideGotList gets the excess as GotTaskID, and Buildres_4th_onGotoGuide becomes
        // its ending callback. Any other tag goes directly to the fourth step.
        int got_nextTagId = GuideData.DOGotnextTagId();
        if (got_nextTagId > 90000)
        {
            GuideSeries.GotoBorderCancel();
            GuideData.DOGotnext();

            GuideGotList.GotTaskID = got_nextTagId - 90000;
            GuideGotList.SetOnGotListEnding(Buildres_4th_onGotoGuide);
            GuideGotList.StartGuide();
        }
        else
        {
            Buildres_4th_onGotoGuide();
        }
    }
    //============ ============
    static void Buildres_4th_onGotoGuide()
    {
        // No GotoClickBorder call in this step: the border is cancelled and only the click handler
        // is armed.
        M3AreaRoot.PivotMineMapKeep(250, 158);
        GuideSeries.GotoBorderCancel();
        // Clicking completes the step through Buildres_4th_onClickBorder, which queues the
        // back-to-city step.
        M3UIGuide.SetOnClickBorder(Buildres_4th_onClickBorder, true); // 自动 Done
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildres_4th_onClickBorder()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Buildres_5th_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============
    static void Buildres_5th_onGotoGuide()
    {
        { int[] border = M3Mineland.GUIDE_GotoBackToCityBtn(-20, 0); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 80); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildres_5th_onClickBorder, true); // 自动 Done
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildres_5th_onClickBorder()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        // Armed before GUIDE_DOBackToCityland, so returning to the city, once acknowledged through
        // AckOnGuideBuildresEvent, triggers the last step.
        SetOnGuideBuildres(Buildres_6th_onGotoGuide);
        M3Mineland.GUIDE_DOBackToCityland(); // end --- 等待onEvent mineland事件 ---
    }
    //============ ============
    static void Buildres_6th_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.DOGotnext(); // 放在点击前
        // Final step: clears the border state, calls DOGotnext once and hands off with
        // DOGotoPointOnTime.
        GuideData.DOGotoPointOnTime();
    }
    //============ ============ ============ ============
}

//============================ 指引Buildship类 ============================
public static class GuideBuildship
{
    //============ 开始指引Buildship系列 ============
    public static void StartGuide()
    {
        M3AreaRoot.PivotCityMapKeep(210, -152); // 移城镇至【造船厂池】

        // Start onGotoGuide
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Buildship_1st_onGotoGuideBorder, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============ ============

    //============ GotoBuild位置坐标 ============
    static void Buildship_1st_onGotoGuideBorder()
    {
        GuideSeries.GotoBorderCancel(); // 造船厂工作，禁用点击框
        { int[] border = M3Cityland.GUIDE_GotoFactory(6, -10, 0); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, -60); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildship_1st_onClickBorder, true); // onClick 2th
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildship_1st_onClickBorder()
    {
        int fctId = 6;
        // An incomplete build opens the factory panel and waits for the slide-to callback. A
        // complete one calls DOGotnext three times and jumps to the level check in
        // Buildship_3rd_onGotoGuide, using the same id 6 and argument 1.
        if (!BuildData.GUIDE_BuildWasComplete(fctId, 1))
        {
            GuideSeries.GotoBorderCancel(); // 造船厂弹出界面，禁用点击框
            GuideSeries.GotoGuideClickBorderFalse();
            M3UIGuide.SetOnGuideSlideTo(Buildship_2nd_onGotoGuide);
            M3Cityland.GUIDE_DOShipFactory_Open(); // 打开 【造船厂工程界面】
        }
        else
        {
            // 跳出指引
            GuideData.DOGotnext();
            GuideData.DOGotnext();
            GuideData.DOGotnext();
            GuideSeries.GotoBorderCancel();
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.SetOnGotoGuide(Buildship_3rd_onGotoGuide, true);
            GuideData.DOGuideOnTime();
        }
    }
    //============ ============
    // 造船厂升级
    static void Buildship_2nd_onGotoGuide()
    {
        // Cleared first because this step is also re-entered from Buildship_3rd_onGotoGuide.
        GuideSeries.GotoBorderCancel();
        { int[] border = M3BaseTool.GUIDE_GotoBaseCreateTool(1); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 50); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildship_2nd_onClickBorder, false); // onClick 5th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildship_2nd_onClickBorder()
    {
        GuideSeries.GotoBorderCancel(); // 造船厂升级界面，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        // Registered before GUIDE_GotoBaseFuncTool, so the slide-to callback reaches
        // Buildship_5th_onGotoGuide.
        M3UIGuide.SetOnGuideSlideTo(Buildship_5th_onGotoGuide);
        M3BaseTool.GUIDE_GotoBaseFuncTool(1);
    }
    static void Buildship_5th_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel(); // 隐藏点击框
        { int[] border = M3BaseUpgrade.GUIDE_GotoFactoryCreate(); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 50); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Buildship_5th_onClickBorder, false); // onClick 3th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Buildship_5th_onClickBorder()
    {
        // Buildship_3rd_onGotoGuide runs once the waiting callback fires after GUIDE_DOBaseCreate,
        // and it picks the next step from the building state.
        M3UIGuide.SetOnGuideWaiting(Buildship_3rd_onGotoGuide);
        M3BaseUpgrade.GUIDE_DOBaseCreate(); // 造船厂升级
    }
    //============ ============
    // 造船厂工作指向
    static void Buildship_3rd_onGotoGuide()
    {
        int fctId = 6;
        // Three outcomes. A level above 0 goes on to the final step. Level 0 with an upgrade
        // running calls DOGotnext, starts a step and leaves the SetOnGuideDealteRst callback to
        // reach the final step. Neither case sends the user back to the upgrade prompt.
        int fctLv = BuildData.GetBuildLevel(fctId, 1);
        if (fctLv > 0)
        {
            GuideSeries.GotoBorderCancel();
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.SetOnGotoGuide(Buildship_4th_onGotoGuide, true);
            GuideData.DOGuideOnTime();
        }
        else if (BuildData.GetBuildOnUpgrade(fctId, 1))
        {
            GuideSeries.GotoBorderCancel();
            GuideSeries.GotoGuideClickBorderFalse();
            M3UIGuide.SetOnGuideDealteRst(Buildship_4th_onGotoGuide);
            GuideData.DOGotnext();
            GuideData.DOGuide(); // 指引开始
        }
        else
        {
            // Falls back to the upgrade prompt, whose chain returns here through
            // Buildship_5th_onClickBorder's waiting callback. The check therefore repeats until
            // the building has a level or an upgrade running.
            Buildship_2nd_onGotoGuide();
        }
    }
    static void Buildship_4th_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGotoPointOnTime();
    }
    //============ ============ ============ ============
}

//============================ 指引Makeship类 ============================
public static class GuideMakeship
{
    //============ 开始指引Makeship系列 ============
    public static void StartGuide()
    {
        M3AreaRoot.PivotCityMapKeep(210, -152); // 移城镇至【造船厂池】

        // Start onGotoGuide
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Makeship_Pos1st_onGotoGuideBorder, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============ ============

    //============ GotoPos 位置坐标 ============
    public static void Makeship_Pos1st_onGotoGuideBorder()
    {
        // Unlike the later Makeship steps, this one makes no DOGotnext call before DOGuide.
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        { int[] border = M3Cityland.GUIDE_GotoFactory(6, -10, 0); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, -60); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_Pos1st_onClickBorder, true); // onClick 1th
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_Pos1st_onClickBorder()
    {
        GuideSeries.GotoBorderCancel(); // 造船厂工作，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        // Registered before GUIDE_DOShipFactory_Open, so the slide-to callback reaches
        // Makeship_1st_onGotoGuide.
        M3UIGuide.SetOnGuideSlideTo(Makeship_1st_onGotoGuide);
        M3Cityland.GUIDE_DOShipFactory_Open(); // 打开 【造船厂工程界面】
    }
    //============ ============
    // 造船厂界面
    static void Makeship_1st_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel(); // 工作界面，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        { int[] border = M3BaseTool.GUIDE_GotoBaseCreateTool(2); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, -60); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_1st_onClickBorder, false); // onClick 2th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_1st_onClickBorder()
    {
        GuideSeries.GotoBorderCancel(); // 弹窗工作，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        M3UIGuide.SetOnGuideSlideTo(Makeship_2nd_onGotoGuide);
        M3BaseTool.GUIDE_GotoBaseFuncTool(2); // 打开 【弹窗工作界面】
    }
    //============ ============
    // Ship按钮
    static void Makeship_2nd_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel(); // 弹窗工作，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        { int[] border = M3UIShipFactory.GUIDE_GotoTab2_ship(0, 0); GuideSeries.GotoClickBorder(ref border); }
        { int[] borderSize = M3UIShipFactory.Guide_ScaleTab2_ship(); GuideSeries.GotoClickBorderSize(ref borderSize); }
        GuideSeries.GotoMarkBorder(0, -60); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_2nd_onClickBorder, true); // onClick 3th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_2nd_onClickBorder()
    {
        M3UIShipFactory.GUIDE_ToBuild_ship(1); // 造船厂飞船游标

        GuideSeries.GotoBorderCancel(); // 工作界面，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Makeship_3rd_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============
    // Plane
    static void Makeship_3rd_onGotoGuide()
    {
        { int[] border = M3UIShipFactory.GUIDE_GotoMakeship_1st(); GuideSeries.GotoClickBorder(ref border); }
        { int[] borderSize = M3UIShipFactory.GUIDE_ScaleMakeship_1st(); GuideSeries.GotoClickBorderSize(ref borderSize); }
        GuideSeries.GotoMarkBorder(0, -70); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_3rd_onClickBorder, true); // onClick 4th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_3rd_onClickBorder()
    {
        // The guided build path runs only when no ship exists yet and at least one ITEM_ACCEL_X30
        // is owned. Example: 0 ships and 2 items take that path, while 1 ship or 0 items call
        // DOGotnext twice and go to Makeship_4th_GotoWaiting_Done via DOGotnextOnTime(200).
        int accelCount = PropData.GetPropCount(M3CC_UID.ITEM_ACCEL_X30);
        int shipCount = ShipData.s_ShipTeMap.Count;

        if (shipCount < 1 && accelCount > 0)
        { 
            // Select and x100 run before Makeship_4th_onGotoGuide checks
            // GUIDE_DOMakeship_Check_1st.
            M3UIShipFactory.GUIDE_DOMakeship_Select_1st();
            M3UIShipFactory.GUIDE_DOMakeship_x100_1st();

            GuideSeries.GotoBorderCancel();
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.SetOnGotoGuide(Makeship_4th_onGotoGuide, true);
            GuideData.DOGuideOnTime();
        }
        else
        {
            GuideSeries.GotoBorderCancel();
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.DOGotnext(); // 跳出当前指引
            GuideData.DOGotnext();
            // Joins the guided path at Makeship_4th_GotoWaiting_Done, the same point reached after
            // building.
            GuideData.SetOnGotoGuide(Makeship_4th_GotoWaiting_Done, true);
            GuideData.DOGotnextOnTime(200);
        }
    }
    //============ ============
    // done按钮
    static void Makeship_4th_onGotoGuide()
    {
        // The Done button is pointed at only when GUIDE_DOMakeship_Check_1st returns true;
        // otherwise no border, handler or DOGuide call is made.
        if (M3UIShipFactory.GUIDE_DOMakeship_Check_1st())
        {
            { int[] border = M3UIShipFactory.GUIDE_GotoMakeship_Check(); GuideSeries.GotoClickBorder(ref border); }
            GuideSeries.GotoMarkBorder(0, 50); // 指示器 位置
            M3UIGuide.SetOnClickBorder(Makeship_4th_onClickBorder, false); // onClick 5th
            GuideData.DOGotnext(); // 放在点击前
            GuideData.DOGuide(); // 指引开始
        }
    }
    static void Makeship_4th_onClickBorder()
    {
        // Registered before GUIDE_DOMakeship_Done, so the waiting callback after building reaches
        // Makeship_4th_GotoWaiting.
        M3UIGuide.SetOnGuideWaiting(Makeship_4th_GotoWaiting);
        M3UIShipFactory.GUIDE_DOMakeship_Done(); // 造船厂造船
    }
    //============ ============ ============
    static void Makeship_4th_GotoWaiting()
    {
        // Still no ship after Done: one DOGotnext, then a jump to the done check. A ship present:
        // the ship list is shown, Makeship_4th_GotoWaiting_Done becomes the SetOnGuideDealteRst
        // callback, and the guide points at the accel control.
        int shipCount = ShipData.s_ShipTeMap.Count;
        if (shipCount < 1)
        {
            GuideSeries.GotoBorderCancel(); // 等待造船进度，禁用点击框
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.SetOnGotoGuide(Makeship_4th_GotoWaiting_Done, true);
            GuideData.DOGotnext();
            GuideData.DOGuideOnTime();
        }
        else
        {
            M3UIShipFactory.ShipTeList_Activate(); // 飞船列表

            // The only onward handler on the accel path, because Makeship_5th_onClickBorder_accel
            // registers no next step.
            M3UIGuide.SetOnGuideDealteRst(Makeship_4th_GotoWaiting_Done);
            GuideData.DOGotnext(); // 放在点击前

            GuideSeries.GotoBorderCancel(); // 等待造船进度，禁用点击框
            GuideSeries.GotoGuideClickBorderFalse();
            GuideData.SetOnGotoGuide(Makeship_4th_onGotoGuide_accel, true);
            GuideData.DOGuideOnTime();
        }
    }
    /// <summary>
    /// Unlike most steps, this one calls no DOGotnext; the call in Makeship_4th_GotoWaiting runs
    /// just before it.
    /// </summary>
    static void Makeship_4th_onGotoGuide_accel()
    {
        { int[] border = M3UIShipFactory.GUIDE_GotoMakeship_accel(0, 0); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, -50); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_4th_onClickBorder_accel, false); // onClick 5th
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_4th_onClickBorder_accel()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        // Registered before GUIDE_DOMakeship_1st_accel, so the slide-to callback reaches
        // Makeship_5th_onGotoGuide_accel.
        M3UIGuide.SetOnGuideSlideTo(Makeship_5th_onGotoGuide_accel);
        M3UIShipFactory.GUIDE_DOMakeship_1st_accel();
    }
    //============ ============
    // 检查went_accel界面
    static void Makeship_5th_onGotoGuide_accel()
    {
        { int[] border = M3AccelProps.GUIDE_GotoCheck_1st(0, 2); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(0, 50); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_5th_onClickBorder_accel, false); // onClick 6th
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_5th_onClickBorder_accel()
    {
        GuideSeries.GotoBorderCancel(); // 弹窗工作，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        M3AccelProps.GUIDE_GotoCheckAccel_1st();
    }
    //============ ============
    // Plane指引完成
    static void Makeship_5th_check_skip()
    {
        // Adjusts for steps already passed. A current step of "guide_8" gets one DOGotnext and
        // "guide_7" gets two; any other ID, or a null current step, gets none.
        mb_guide_app guide_app_cur = GuideData.DOGotcur();
        if (guide_app_cur != null)
        {
            if (string.Compare(guide_app_cur.szID, "guide_8") == 0) // 提前蓝图指引完毕 - 跳过造船完成
            {
                GuideData.DOGotnext(); // 跳框:造船已完成
            }
            else if (string.Compare(guide_app_cur.szID, "guide_7") == 0)
            {
                GuideData.DOGotnext(); // 跳框:造船已完成
                GuideData.DOGotnext(); // 跳框:切换 左窗口
            }
        }
    }
    static void Makeship_4th_GotoWaiting_Done()
    {
        // Runs the skip check before queuing the close step, so the close step starts from the
        // adjusted position.
        Makeship_5th_check_skip();
        // done按钮
        GuideData.SetOnGotoGuide(Makeship_6th_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============
    // 弹窗关闭工作
    static void Makeship_6th_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel();
        { int[] border = M3UIShipFactory.GUIDE_GotoCloseButton(0, -1); GuideSeries.GotoClickBorder(ref border); }
        GuideSeries.GotoMarkBorder(-45, -45); // 指示器 位置
        M3UIGuide.SetOnClickBorder(Makeship_6th_onClickBorder, true); // onClick Done
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGuide(); // 指引开始
    }
    static void Makeship_6th_onClickBorder()
    {
        // The factory GUI is closed before the border is cleared and the final step is queued.
        M3UIShipFactory.GUIDE_FrameOnCloseGUI();
        GuideSeries.GotoBorderCancel(); // 弹窗工作，禁用点击框
        GuideSeries.GotoGuideClickBorderFalse();
        GuideData.SetOnGotoGuide(Makeship_10th_onGotoGuide, true);
        GuideData.DOGuideOnTime();
    }
    //============ ============ ============ ============

    //============ 造船厂完成指引 ============
    static void Makeship_10th_onGotoGuide()
    {
        GuideSeries.GotoBorderCancel();
        GuideSeries.GotoGuideClickBorderFalse();
        // Same ending as the other two series: one DOGotnext, then DOGotoPointOnTime.
        GuideData.DOGotnext(); // 放在点击前
        GuideData.DOGotoPointOnTime();
    }
    //============ 造船厂完成指引 over ============
}
