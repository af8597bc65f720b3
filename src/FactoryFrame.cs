/*
 * Turns a tap on a port building into the matching action: opening a panel, moving the camera,
 * sending a request or showing a tip. s_Functors holds one handler per slot, several of them
 * empty. The panel handlers share one sequence: turn on touch protection, queue callbacks that
 * lift it and enter the idle state once the panel has slid in, queue the idle-done callback for
 * dismissal, and slide the panel to the top depth. MCL_onUnlockBuildPopo shows a localized tip for
 * a locked building, and FactoryPlaySound plays a building's sound when effects are enabled.
 */
using UnityEngine;

public static class FactoryFrame
{
    public delegate void FactoryCallback(BUILD_SET_ID args);

    /// <summary>
    /// Callers index this array, so inserting an entry shifts every later slot. Empty handlers such
    /// as MCL_s make their slot do nothing.
    /// </summary>
    public static FactoryCallback[] s_Functors = new FactoryCallback[]
    {
        MCL_onEmptyland, MCL_onMetal, MCL_onOil, MCL_onSilicon,
        MCL_onUranium, MCL_onZhuBiChang, MCL_onShipyard,
        MCL_onCommandCenter, MCL_onYanJiuYuan, MCL_onZhiZhaoZhongXin,
        MCL_onStorage, MCL_onShipUpgrade, MCL_onShipQiangHua,
        MCL_onShipStarlab, MCL_onFlightDeck, MCL_onMechshop,
        MCL_s, MCL_onOpenActivity, MCL_onOpenHorde, MCL_s
    };

    /// <summary>
    /// Sound names by index, loaded from the Sound folder; index 0 is never played because
    /// FactoryPlaySound accepts only 1 to 16.
    /// </summary>
    private static string[] bldg_Snd = {
        "Button", "bldg_metal_factory", "bldg_oil_factory", 
        "bldg_lead_factory", "bldg_crystal_factory", 
        "bldg_crystal_factory", "bldg_tank_factory", 
        "bldg_command", "bldg_Tech", 
        "bldg_prop_factory", "bldg_depot", 
        "bldg_refit_factory", "bldg_refit_factory",
        "bldg_Titanium_factory", "bldg_deck", 
        "bldg_refit_factory", "bldg_Titanium_factory",
        "bldg_Titanium_factory", "bldg_union"
    };

    /// <summary>
    /// Returns without sound when the effects setting reads 0 or the index is outside 1 to 16, so
    /// out-of-range values never reach the array.
    /// </summary>
    public static void FactoryPlaySound(int i)
    {
        int snstate = SettingsData.GetSettingsOpen("settings:effect");
        if (snstate == 0)
            return;
        if (i > 16 || i < 1)
            return;
        string sndPath = "Sound/" + bldg_Snd[i];
        SoundSpawner.PlaySound(sndPath, false);
    }

    public static void ReConnUpdateState()
    {
        //when reconn--Uptab need update--build
        M3TabUpgrade.ForceUpgradeTe_now();
        M3UIShipFactory.UnlockShip_now();
    }
    /// <summary>
    /// Opens the build panel for an empty site. The guide callback is set first, ahead of lifting
    /// touch protection and entering idle, and the site is passed in before the slide starts.
    /// </summary>
    private static void MCL_onEmptyland(BUILD_SET_ID args)
    {
        M3UIBuildable uf = M3UI2DParent.GetOrCreateFrame<M3UIBuildable>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);        
        uf.Set1stOnSlideTo(GuideBuildres.AckOnGuideBuildresEvent, true);
        uf.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.RefreshSite( args.SiteID );
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }
    /// <summary>
    /// Opens the mine factory panel. Unlike the empty-site panel, Refresh with building id and site
    /// runs after the slide has started.
    /// </summary>
    private static void MCL_onMetal(BUILD_SET_ID args)
    {
        M3UIMineFactory uf = M3UI2DParent.GetOrCreateFrame<M3UIMineFactory>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Refresh( args.gID, args.SiteID );
    }
    /// <summary>
    /// Same sequence as MCL_onMetal; the panel tells the buildings apart only through args.gID.
    /// </summary>
    private static void MCL_onOil(BUILD_SET_ID args)
    {
        M3UIMineFactory uf = M3UI2DParent.GetOrCreateFrame<M3UIMineFactory>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Refresh( args.gID, args.SiteID );
    }
    /// <summary>
    /// Same sequence as MCL_onMetal, keyed by args.gID.
    /// </summary>
    private static void MCL_onSilicon(BUILD_SET_ID args)
    {
        M3UIMineFactory uf = M3UI2DParent.GetOrCreateFrame<M3UIMineFactory>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Refresh( args.gID, args.SiteID );
    }
    /// <summary>
    /// Same sequence as MCL_onMetal, keyed by args.gID.
    /// </summary>
    private static void MCL_onUranium(BUILD_SET_ID args)
    {
        M3UIMineFactory uf = M3UI2DParent.GetOrCreateFrame<M3UIMineFactory>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Refresh( args.gID, args.SiteID );
    }
    private static void MCL_onZhuBiChang(BUILD_SET_ID args)
    {
    }
    private static void MCL_onShipyard(BUILD_SET_ID args)
    {
       
    }
    /// <summary>
    /// Ids 18 and 17 and the starlab open their panels directly. Any other building gets the base
    /// tool bound to it, then the city map pivot moves to the negated, scaled building position
    /// while touch is locked, with TouchProtect_dis passed as the move's callback.
    /// </summary>
    public static void MCL_DOCityMapBaseTool( BUILD_SET_ID args )
    {        
        if (args.gID == 18) { MCL_onOpenHorde(args); return; }
        if (args.gID == 17) { MCL_onOpenActivity(args); return; }
        if( args.gID == (int)BUILD_ID.eStarlab ) { MCL_onShipStarlab( args ); return; }
        M3BaseTool tool = M3AreaRoot.cityMap.GetBaseTool();
        // Without a base tool nothing happens, and touch protection is never turned on.
        if (tool == null) { return; }
        tool.SetTool(args.gID, args.SiteID);
        tool.SetOnFadeTo(M3UIGuide.AckOnGuideSlideToRstEvent);
        tool.M3UI_DOUpdateScaler();
        Vector3 pos = FactoryList.GetFactoryPos(args.gID, args.SiteID);
        Vector3 scl = new Vector3(Gestures.P0_75_SCALE, Gestures.P0_75_SCALE, 1);
        // Scales x and y by P0_75_SCALE and leaves z unchanged before the offset is negated.
        pos.Scale( scl );
        M3GameTe.TouchProtect(true);
        Vector3 dest = Vector3.zero - pos;
        Gestures.CityMapPivotMoveTo_p0_75( dest, M3GameTe.TouchProtect_dis );
    }
    private static void MCL_onCommandCenter(BUILD_SET_ID args)
    {        
    }
    private static void MCL_onYanJiuYuan(BUILD_SET_ID args)
    {
    }
    private static void MCL_onZhiZhaoZhongXin(BUILD_SET_ID args)
    {
    }
    /// <summary>
    /// Binds building id and site on the static M3UIStorage before the panel slides in and builds
    /// its content.
    /// </summary>
    private static void MCL_onStorage(BUILD_SET_ID args)
    {
        M3UIStorage uf = M3UI2DParent.GetOrCreateFrame<M3UIStorage>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        M3UIStorage.Bind(args.gID, args.SiteID);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Build();
    }
    private static void MCL_onShipUpgrade(BUILD_SET_ID args)
    {
    }
    private static void MCL_onShipQiangHua(BUILD_SET_ID args)
    {
    }
    /// <summary>
    /// Also reports the slide-in to the guide, after the usual idle callback.
    /// </summary>
    private static void MCL_onShipStarlab(BUILD_SET_ID args)
    {
        M3UIStarlab uf = M3UI2DParent.GetOrCreateFrame<M3UIStarlab>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Refresh();
    }
    private static void MCL_onFlightDeck(BUILD_SET_ID args)
    {
    }
    private static void MCL_onMechshop(BUILD_SET_ID args)
    {
    }
    /// <summary>
    /// Reply callback for the invite-list request: opens the join panel with the shared panel
    /// sequence.
    /// </summary>
    private static void M3UI_onAckGetMyInviteRst()
    {
        M3UIJoin uf = M3UI2DParent.GetOrCreateFrame<M3UIJoin>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Build();
    }
    /// <summary>
    /// With no horde id, requests the player's invite list with arguments 0 and 10 and opens the
    /// join panel from the reply instead. Otherwise opens the horde panel, which also runs its
    /// M3UI_GetHordeGift_Marker after sliding in.
    /// </summary>
    private static void MCL_onOpenHorde(BUILD_SET_ID args)
    {
        if (ChaID.sData.qwHordeID91 == 0){
            HordeData.SetOnGetHordeRst(M3UI_onAckGetMyInviteRst);
            HordeData.ReqGetHordeMyInvite(0, 10);
            return;
        }        
        M3UIHorde uf = M3UI2DParent.GetOrCreateFrame<M3UIHorde>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect( true );
        uf.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        uf.AddOnSlideTo(uf.M3UI_GetHordeGift_Marker, true);
        uf.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);
        uf.ToSlide(M3UI2DParent.DEPTH_TOP1);
        uf.Build();
    }
    private static void MCL_s(BUILD_SET_ID args)
    {
    }
    /// <summary>
    /// Uses Popup and finish callbacks instead of a slide. Touch protection lifts when the popup
    /// finishes, the panel then updates its fader, and the idle state is entered through the fade
    /// callback.
    /// </summary>
    private static void MCL_onOpenActivity(BUILD_SET_ID args)
    {        
        M3UIActivity uf = M3UI2DParent.GetOrCreateFrame<M3UIActivity>();
        if (uf == null) { return; }
        M3GameTe.TouchProtect(true);
        uf.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        uf.AddOnFinished(uf.M3UI_DOUpdateFader, true);   
        uf.SetOnFadeTo(M3GameTe.DOIdleOn);
        uf.AddOnDismissed(M3GameTe.DOIdleDone, true);        
        uf.Popup(M3UI2DParent.DEPTH_TOP1);
        uf.Build();       
    }
    /// <summary>
    /// Shows a locked-building tip per id. Depot sites 1 and 2 have separate tips, the shipyard
    /// shows one only for site 2, and ids not listed show nothing.
    /// </summary>
    public static void MCL_onUnlockBuildPopo( BUILD_SET_ID args )
    {        
        switch ( args.gID )
        {
            case (int)BUILD_ID.ePortMint:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_1");
                    M3UIAck.GO_ack(title, null);
                    break;
                }
            case (int)BUILD_ID.eRDCenter:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_2");
                    M3UIAck.GO_ack(title, null);
                    break;
                }
            case (int)BUILD_ID.ePortDepot:
                {
                    if (args.SiteID == 1)
                    {
                        string title = mb.GetLangByTag("port_scene_building_tip_3");
                        M3UIAck.GO_ack( title, null );
                    }
                    else if( args.SiteID == 2 )
                    {
                        string title = mb.GetLangByTag("port_scene_building_tip_4");
                        M3UIAck.GO_ack( title, null );
                    }
                    break;
                }
            case (int)BUILD_ID.eStrongHold:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_5");
                    M3UIAck.GO_ack( title, null );
                    break;
                }
            case (int)BUILD_ID.eShipyard:
                {
                    if (args.SiteID == 2)
                    {
                        string title = mb.GetLangByTag("port_scene_building_tip_11");
                        M3UIAck.GO_ack(title, null);
                    }
                    break;
                }
            case (int)BUILD_ID.eUpgradeFactory:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_12");
                    M3UIAck.GO_ack( title, null );
                    break;
                }
            case (int)BUILD_ID.eStarlab:
                {
                    string title = mb.GetLangByTag("lab_scene_level_require");
                    M3UIAck.GO_ack( title, null );
                    break;
                }
            case (int)BUILD_ID.eShipFactory:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_13");
                    M3UIAck.GO_ack( title, null );
                    break;
                }
            case (int)BUILD_ID.eArmy:
                {
                    string title = mb.GetLangByTag("port_scene_building_tip_15");
                    M3UIAck.GO_ack( title, null );
                    break;
                }            
            // The missile building shows the open-soon text instead of an unlock requirement.
            case (int)BUILD_ID.eMissileTree:
                {
                    string title = mb.GetLangByTag("open_soon");
                    M3UIAck.GO_ack(title, null);
                    break;
                }
        }
        return;
    }

}
