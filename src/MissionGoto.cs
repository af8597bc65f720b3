/*
 * Turns a mission condition into navigation: it switches the game scene and opens the screen where
 * the condition can be worked on. MISSION_Goto reads the same condits layout as M3CC_MISSION,
 * picks a target building site or the ship factory, and hands off to the build-upgrade,
 * build-create or factory helpers. The building helpers first check unlock state through
 * CheckGotoBuildCreate and move to the city or mine scene. They then either flash a building that
 * is still upgrading or open its tool. CheckCanGotoGuide decides beforehand which conditions offer
 * a jump.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MissionGoto
{
    /// <summary>
    /// Screen offset pair returned by GotoCityBuildSite.
    /// </summary>
    public class GotoPoint
    {
        public int x;
        public int y;

        public GotoPoint(int x1, int y1)
        {
            x = x1; y = y1;
        }
    }

    /// <summary>
    /// Building ids for which a building-level condition offers a guide jump. CheckCanGotoGuide
    /// only tests membership, so the order has no effect.
    /// </summary>
    static int[] GotoGoUpGuide = new int[] { 7,12,6,11,14,9,15,10,8,5,1,2,3,4 };
    /// <summary>
    /// Only building level, warship count and building count lead anywhere; game stage, PVE level,
    /// skill point and all other codes do nothing. Building count always targets site 1, while
    /// building level targets the site of the highest-level existing building of that id.
    /// </summary>
    public static void MISSION_Goto(ref int[] condits)
    {
        switch (condits[0])
        {
            case (int)M3CC_MISSION.Condition.condit_build_lvl://建筑等级
                int bdSite = GetMaxBuildSite(condits[1]);
                GotoBuildUpgradeOpen(condits[1], bdSite);
                break;
            case (int)M3CC_MISSION.Condition.condit_gamelvl://通关
                break;
            case (int)M3CC_MISSION.Condition.condit_warship_count://战舰数量
                GotoMadeShipFactoryOpen();
                break;
            case (int)M3CC_MISSION.Condition.condit_pve://PVE难度等级
                break;
            case (int)M3CC_MISSION.Condition.condit_build_count://建筑数量
                GotoBuildCreateOpen(condits[1], 1);
                break;
            case (int)M3CC_MISSION.Condition.condit_hero_skill_point://最大技能等级
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 获取特定ID建筑的最大编号的建筑位置
    /// </summary>
    /// <param name="byID"></param>
    /// <returns></returns>
    public static int GetMaxBuildSite(int byID)
    {
        // Keeps the site of the first building with the strictly highest level, so ties keep the
        // earlier one in enumeration order. With no match, or with only level-0 matches, site 1 is
        // returned.
        List<Build> list = new List<Build>(BuildData.s_BuildingMap.Values);
        int cc = list.Count;
        byte maxLevel = 0;
        byte maxSite = 1;
        for (int X = 0; X < cc; X++)
        {
            Build p = list[X];
            if (p.byBuildID1 == (byte)byID)
            {
                if (p.byLevel3 > maxLevel)
                {
                    maxLevel = p.byLevel3;
                    maxSite = p.byPos2;
                }
            }
        }
        return maxSite;
    }

    /// <summary>
    /// 打开一个指定unlocitem，指定编号的建筑界面
    /// </summary>
    /// <param name="BBID"></param>
    static void GotoBuildUpgradeOpen(int BBID, int bySite)
    {
        // Ids 5 to 12 and 14 to 16 go through the unlock check. Ids 1 to 4 call their registered
        // functor from FactoryFrame.s_Functors directly, which needs an entry for that id. Other
        // ids are ignored.
        switch (BBID)
        {
            case 5://   金矿厂
            case 6://   金矿仓
            case 7://   金库
            case 8://   基金币厂
            case 9://   钛矿厂
            case 10://  钛矿仓
            case 11://  晶体厂
            case 12://  晶体仓
            case 14://  兵营
            case 15://  仓库
            case 16://  战车工厂
                // A locked site shows the unlock popup and nothing else. An unlocked site switches
                // to the city scene before any building image is touched.
                if (!CheckGotoBuildCreate(BBID, bySite))
                {
                    BUILD_SET_ID arg = new BUILD_SET_ID(string.Empty, BBID, bySite, 0);
                    FactoryFrame.MCL_onUnlockBuildPopo(arg);
                }
                else
                {
                    GotoCheckCityLand();
                    // While the building is mid-upgrade, its city image is flashed with a callback
                    // to MCL_DOCityMapBaseTool. The image is keyed by the combined id and site,
                    // and if no image exists for that key nothing happens.
                    if (BuildData.GetBuildOnUpgrade(BBID, bySite))
                    {
                        //先升级完成后，再调用升级按钮方法
                        FactoryFrame.FactoryCallback cback = new FactoryFrame.FactoryCallback(FactoryFrame.MCL_DOCityMapBaseTool);
                        int id = mb.PosAndIDToU16(BBID, bySite);
                        if (M3Cityland.STabBuildImgs.ContainsKey(id))
                        {
                            BUILD_SET_ID param1 = new BUILD_SET_ID(string.Empty, BBID, bySite, 0);
                            M3BuildImg tutorialBuilding = M3Cityland.STabBuildImgs[id];
                            tutorialBuilding.FlashOkDelegate(cback, param1);//CityMapBuilding.
                        }
                    }
                    else
                    {
                        M3ToolButton.BaseTool_DOGotoUpgrade(BBID, bySite);
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 4:
                BUILD_SET_ID arg1 = new BUILD_SET_ID(string.Empty, BBID, bySite, 0);
                FactoryFrame.FactoryCallback cback1 = FactoryFrame.s_Functors[BBID];
                cback1(arg1);
                break;
            default:
                break;
        }
    }

    public static GotoPoint GotoCityBuildSite(int gID)
    {
        // Unlisted ids, including 9, 14 and 15, get the default point (137, -20).
        GotoPoint def = new GotoPoint(137, -20);
        switch (gID)
        {
            case 11:  //去晶体厂  //去晶体仓
            case 12:
                return new GotoPoint(25, -130);

            case 6://去金矿仓
                return new GotoPoint(180, -160);

            case 10://去钛矿仓
                return new GotoPoint(-215, -100);
            case 8://去基金厂
                return new GotoPoint(-60, 30);
            case 5://去金矿厂
                return new GotoPoint(-255, 0);
        }
        return def;
    }

    /// <summary>
    /// 检查建筑在该位置是否已解锁
    /// </summary>
    /// <param name="gID"></param>
    /// <returns></returns>
    public static bool CheckGotoBuildCreate(int gID, int bySite)
    {
        // A site listed in build_limit_map counts as unlocked once commandCenterLevel reaches
        // nUnlockLevel. An unlisted site counts as unlocked only for id 7.
        Dictionary<int, mb_build_limit> map = mb.build_limit_map;
        int id = mb.PosAndIDToU16(gID, bySite);
        if (map.ContainsKey(id))
        {
            mb_build_limit oBdLimit = map[id];
            if (oBdLimit.nUnlockLevel <= BuildData.commandCenterLevel)
                return true;
            return false;
        }
        else
        {
            if (7 == gID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 打开一个指定unlocitem，指定编号的建筑界面
    /// </summary>
    /// <param name="BBID"></param>
    static void GotoBuildCreateOpen(int BBID, int bySite)
    {
        // Same flow as GotoBuildUpgradeOpen, but it opens the create tool and covers fewer ids
        // (not 7 or 16). Ids 1 to 4 only switch to the mine scene.
        switch (BBID)
        {
            case 5://   金矿厂
            case 6://   金矿仓
            case 8://   基金币厂
            case 9://   钛矿厂
            case 10://  钛矿仓
            case 11://  晶体厂
            case 12://  晶体仓
            case 14://  兵营
            case 15://  仓库
                if (!CheckGotoBuildCreate(BBID, bySite))    //验证开启条件
                {
                    BUILD_SET_ID arg = new BUILD_SET_ID(string.Empty, BBID, bySite, 0);
                    FactoryFrame.MCL_onUnlockBuildPopo(arg);
                }
                else
                {
                    GotoCheckCityLand();
                    if (BuildData.GetBuildOnUpgrade(BBID, bySite))
                    {
                        //先升级完成后，再调用升级按钮方法
                        FactoryFrame.FactoryCallback cback = new FactoryFrame.FactoryCallback(FactoryFrame.MCL_DOCityMapBaseTool);
                        int id = mb.PosAndIDToU16(BBID, bySite);
                        if (M3Cityland.STabBuildImgs.ContainsKey(id))
                        {
                            BUILD_SET_ID param1 = new BUILD_SET_ID(string.Empty, BBID, bySite, 0);
                            M3BuildImg tutorialBuilding = M3Cityland.STabBuildImgs[id];
                            tutorialBuilding.FlashOkDelegate(cback, param1);//CityMapBuilding.
                        }
                    }
                    else
                    {
                        M3ToolButton.BaseTool_DOGotoCreate(BBID, bySite);
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 4:
                GotoCheckMineland();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 切换到城市场景
    /// </summary>
    public static void GotoCheckCityLand()
    {
        // Scene states 1 and 2 each have their own transition call. State 0, any other value, or a
        // missing game UI leaves the scene unchanged.
        M3UIGame game = M3GameTe.gameUI;
        if (game == null)
        {
            return;
        }
        if (M3UIGame.s_SceneState == 1)
        {
            game.Game_onMineToCityland();
        }
        else if (M3UIGame.s_SceneState == 2)
        {
            game.Game_onSwitchSceneState();
        }
    }

    /// <summary>
    /// 切换到矿区场景
    /// </summary>
    static void GotoCheckMineland()
    {
        // Counterpart of GotoCheckCityLand: state 0 calls Game_onSwitchSceneState, state 2 calls
        // Game_onWorldToMineland, and state 1 is left alone.
        M3UIGame game = M3GameTe.gameUI;
        if (game == null)
        {
            return;
        }
        if (M3UIGame.s_SceneState == 0)
        {
            game.Game_onSwitchSceneState();
        }
        else if (M3UIGame.s_SceneState == 2)
        {
            game.Game_onWorldToMineland();
        }
    }

    /// <summary>
    /// 切换到世界地图
    /// </summary>
    public static void GotoCheckWorldMap()
    {
        // State 0 calls Game_onCityToWorldmap, state 1 calls Game_onSwitchSceneState, and state 2
        // is left alone.
        M3UIGame game = M3GameTe.gameUI;
        if (game == null)
        {
            return;
        }
        if (M3UIGame.s_SceneState == 0)
        {
            game.Game_onCityToWorldmap();
        }
        else if (M3UIGame.s_SceneState == 1)
        {
            game.Game_onSwitchSceneState();
        }
    }

    /// <summary>
    /// 打开制造战舰界面
    /// </summary>
    static void GotoMadeShipFactoryOpen()
    {
        M3UIShipFactory frame = M3UI2DParent.GetOrCreateFrame<M3UIShipFactory>();
        if (frame == null)
        {
            return;
        }
        // Touch protection is switched on before the frame slides in. The callback registered for
        // the slide-to event switches it off again, along with the idle and infeed-recovery calls,
        // and dismissal triggers DOIdleDone.
        M3GameTe.TouchProtect(true);
        frame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        frame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
        frame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
        frame.AddOnSlideTo(new EventDelegate.Callback(frame.M3UI_DOInfeedRecovery), true);
        frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
        // Factory 2 is chosen only when its level is strictly higher than factory 1's; equal
        // levels pick factory 1.
        int level1 = ShipData.getLevel(1);
        int level2 = ShipData.getLevel(2);
        int factoryID = 1;
        if (level2 > level1)
        {
            factoryID = 2;
        }
        frame.ToBuild_ship(factoryID);
    }

    /// <summary>
    /// Returns true for warship count and building count conditions, and for building level only
    /// when condits[1] is listed in GotoGoUpGuide. Every other code returns false.
    /// </summary>
    public static bool CheckCanGotoGuide(ref int[] condits)
    {
        if (condits[0] == (int)M3CC_MISSION.Condition.condit_build_lvl)//建筑等级
        {
            for (int i = 0, cc = GotoGoUpGuide.Length; i < cc; i++)
            {
                if(condits[1] == GotoGoUpGuide[i])
                {
                    return true;
                }
            }
        }
        else if (condits[0] == (int)M3CC_MISSION.Condition.condit_warship_count)//战舰数量
        {
            return true;
        }
        else if (condits[0] == (int)M3CC_MISSION.Condition.condit_build_count)//建筑数量
        {
            return true;
        }
        return false;
    }
}
