/*
 * Places the port's building images on the city map at fixed local positions and registers each
 * one with M3Cityland. IDs and sDefinitions are parallel arrays: entry i of IDs is drawn at
 * position i, and GetFactoryPos uses the same pairing for camera moves. Precache must load the
 * prefabs and gray materials before Init creates the images.
 */
using System;
using UnityEngine;

[Serializable]
public class FactoryList
{
    public Transform root;
    /// <summary>
    /// Local positions, one per IDs entry in the same order; both arrays hold 16 entries, so adding
    /// a building means adding to both at the same index.
    /// </summary>
    private static Vector3[] sDefinitions = new Vector3[16]
    {
        new Vector3(-240, 229, -0.15f),
		new Vector3(-190, 257, 0),
		new Vector3(-127, -55, 0),
		new Vector3(26, -12, 0),
		new Vector3(314.4f, 61.8f, -0.15f),
        new Vector3(228, 0, 0),
        new Vector3(238, 160, 0),
		new Vector3(280, 140, 0),
		new Vector3(25, 214, 0),
        new Vector3(35, -218, 0),
        new Vector3(-68, 230, 0),
        new Vector3(-100.5f, 137.6f, 0),
        new Vector3(27.8f, -120, 0),
        new Vector3(-129.2f, -224, 0),
        new Vector3(175, -197, 0),
        new Vector3 (91, 170, 0)        
    };

    /// <summary>
    /// Each entry gives name, building id, site and an UnBuild flag; entries flagged -1 get no
    /// image in Init but still have a position.
    /// </summary>
    private static BUILD_SET_ID[] IDs = 
    {
        new BUILD_SET_ID ("shipyard-1", (int)BUILD_ID.eShipyard, 1, 0),
        new BUILD_SET_ID ("shipyard-2", (int)BUILD_ID.eShipyard, 2, 0),
        new BUILD_SET_ID ("commandCenter", (int)BUILD_ID.eCommandCenter, 1, 0),
        new BUILD_SET_ID ("yanjiuyuan", (int)BUILD_ID.eRDCenter, 1, 0),
        new BUILD_SET_ID ("goldFactory", (int)BUILD_ID.ePortMint, 1, 0),
        
        new BUILD_SET_ID ("zhi_zao_zhong_xin", (int)BUILD_ID.eStrongHold, 1, 0),
        new BUILD_SET_ID ("storage-1", (int)BUILD_ID.ePortDepot, 1, 0),
        new BUILD_SET_ID ("storage-2", (int)BUILD_ID.ePortDepot, 2, 0),
        new BUILD_SET_ID ("upgradeFactory", (int)BUILD_ID.eUpgradeFactory, 1, 0),
        new BUILD_SET_ID ("starlab", (int)BUILD_ID.eStarlab, 1, 1),
        
        new BUILD_SET_ID ("qianghua", (int)BUILD_ID.eShipFactory, 1, 0),
        new BUILD_SET_ID ("flight_deck", (int)BUILD_ID.eFlightDeck, 1, 0),
        new BUILD_SET_ID ("mech", (int)BUILD_ID.eArmy, 1, 0),
        new BUILD_SET_ID ("missile", (int)BUILD_ID.eMissileTree, 1, -1),
        new BUILD_SET_ID ("activity", (int)BUILD_ID.eActivity, 1, -1),
        new BUILD_SET_ID ("alliance", (int)BUILD_ID.eFaction, 1, 1)
    };

    /// <summary>
    /// Linear search over the pairs; an unknown id and site give Vector3.zero.
    /// </summary>
    public static Vector3 GetFactoryPos( int gID, int sID )
    {        
        int num = IDs.Length;
        for( int i = 0; i < num; ++ i )
        {
            BUILD_SET_ID id = IDs[i];
            if (id.gID == gID && id.SiteID == sID)
            {
                return sDefinitions[i];
            }
        }
        return Vector3.zero;
    }
    public static GameObject prefab = null,starlab = null;
    public static Material grayMaterial = null;
    public static Material grayLabelMaterial = null;
    private IconAtlasList STabAtlas;    
    
    /// <summary>
    /// Must run before Init, which instantiates starlab and prefab.
    /// </summary>
    public static void Precache()
    {
        starlab = M3CC_LABEL.LoadUI("preload/ItemAirship");
        prefab = M3CC_LABEL.LoadUI("preload/ItemBuildImg");
        grayMaterial = (Material)Resources.Load("Mats&Textures/factoryGray material");
        grayLabelMaterial = (Material)Resources.Load("Mats&Textures/factoryLabelGray material");
    }

    /// <summary>
    /// Attaches the icon atlas under root. If the atlas fails to load, STabAtlas stays unset and
    /// the images are bound to null.
    /// </summary>
    private void InitTabAtlas()
    {
        GameObject m_atlasProto = M3CC_LABEL.LoadUI("Icon/DemandIconAtlas");
        if (m_atlasProto == null) { return; }
        GameObject go = NGUITools.AddChild(root.gameObject, m_atlasProto);
        go.name = "IconAtlasList";
        STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(go);
    }
    /// <summary>
    /// Clears the image registry and refreshes unlock grades before creating an image for each
    /// entry.
    /// </summary>
    public void Init()
    {
        M3Cityland.STabBuildImgs.Clear();
        M3CC_UNLOCKED.RefreshGrade();
        InitTabAtlas();

        int num = IDs.Length;
        for (int i = 0; i < num; ++i )
        {
            // The starlab uses its own prefab; every other building uses the shared one.
            GameObject factoryImgProto = IDs[i].gID == (int)BUILD_ID.eStarlab ? starlab : prefab;
            if( IDs[i].UnBuild == -1 ) { continue; }

            GameObject go = NGUITools.AddChild(root.gameObject, factoryImgProto);
            go.name = IDs[i].name;
            Transform tran = GCBetter.X_GetComponent<Transform>(go);
            tran.localPosition = sDefinitions[ i ];

            M3BuildImg factory = GCBetter.X_GetComponent<M3BuildImg>(go);
            M3BuildImg.SetBuildSite(factory, IDs[i]);
            factory.BindAtlas( STabAtlas );
            factory.Init();
            factory.ToBuild();

            // Only buildings that can be created start their timer display.
            if (factory.CheckBuildCanBeCreated())
            {
                factory.UpgradeTime_now();
            }
            int nID = mb.PosAndIDToU16(IDs[i].gID, IDs[i].SiteID);

            // Taps on the timer collider go to M3Cityland's city-building handler, and the image
            // is registered under the packed id and site.
            SetTeColHandler(factory.TeCol.gameObject);    
            M3Cityland.STabBuildImgs.Add( nID, factory );
            
            factory.ToBuild_produce();
        }
    }
    private static void SetTeColHandler(GameObject o)
    {
        UIEventListener.Get(o).onClick = M3Cityland.MCL_onCityBuildHandler;
    }
}
