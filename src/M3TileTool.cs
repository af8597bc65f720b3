/*
 * Builds a four-button action menu for a clicked map tile and decides which action each button
 * shows. Init creates the buttons at fixed offsets under ToolGo. BuildTool or BuildGuest then fill
 * a pooled int list with action codes picked from the tile's type, subtype and horde.
 * SetToolFeatures passes those codes to the buttons in order and blanks the rest.
 * TiledSetTileToolState moves the menu under a tile slot, while M3UI_DOUpdateScaler and Cancel
 * switch the icon and the camera's generic event handler on and off. Init must run before either
 * Build method, because they index mButtons.
 */
using UnityEngine;

public class M3TileTool : MonoBehaviour
{
	/// <summary>
	/// Number of buttons; no branch of BuildTool may add more than this many codes, and the largest
	/// branches add exactly four.
	/// </summary>
	private const int MaxTileButton = 4;

	public GameObject ToolGo;

	public GameObject prefab;
	public GameObject IntroGo;

	private GameObject mGo;

	private Transform mTrans;
	
	private TabScaler SScaler = new TabScaler();
	private M3TileButton[] mButtons = new M3TileButton[0];

	public static M3TileTool MyTileTool = null;

	private static string[] Toolbox = new string[]{"Tool-1","Tool-2","Tool-3","Tool-4"};
	/// <summary>
	/// Indexed in step with Toolbox by InitTabTileButton; the offsets put the buttons 70 units
	/// above, below, right and left of the menu centre.
	/// </summary>
	private static Vector3[] TBpos = new Vector3[] 
	{
		new Vector3(0f,70f,0f),
		new Vector3(0f,-70f,0f),
		new Vector3(70f,0f,0f),
		new Vector3(-70f,0f,0f),
	};
	public void Init()
	{
		mGo = this.gameObject;
		mTrans = this.transform;
		SScaler.Init(IntroGo);
		InitTabTileButton();
	}
	
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.SetButtonIcon(mGo, true);
        // Makes this object the NGUI generic handler so it also gets clicks made elsewhere;
        // OnClick then calls Cancel.
        UICamera.genericEventHandler = mGo;
        
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    
    public void OnClick()
    {
        Cancel();
    }
    
	private void InitTabTileButton()
	{
		this.mButtons = new M3TileButton[MaxTileButton];

		// The loop is bounded by TBpos, which has four entries like MaxTileButton, so Toolbox and
		// mButtons must be at least that long.
		int lens = TBpos.Length;
		for(int i=0;i<lens;i++)
		{
			GameObject go = NGUITools.AddChild(ToolGo, prefab);
			go.name = Toolbox[i] ;

			Transform trans = GCBetter.X_GetComponent<Transform>(go);
			trans.localPosition = TBpos[i];

			M3TileButton entry = GCBetter.X_GetComponent<M3TileButton>(go);
			entry.Init();

			mButtons[i] = entry;
		}
	}
    
    public static void Cancel()
    {
        if (MyTileTool == null)
        {
            return;
        }
        M3CC_LABEL.SetButtonIcon(MyTileTool.mGo, false);
        UICamera.genericEventHandler = null;
    }
    
    public void BuildGuest(int X,int Y)
    {
        // The list is pooled and its buffer can be longer than the valid data, so usedCount, not
        // the buffer length, tells SetToolFeatures how many codes are real.
        SharedList<int> list = SharedList<int>.GetList();
        int usedCount = 0;
        list.Add( (int)TileActionFeatures.eOperatorF );			//点击默认行为
    	usedCount++;

    	SetToolFeatures(list.buffer, usedCount, X, Y);
    	
        SharedList<int>.PutList(list);
    }
    
	public void BuildTool(int X,int Y,TiledName entry)
	{
		SharedList<int> list = SharedList<int>.GetList();
		int usedCount = 0;
		// Slot 0 always holds the default click action; the CAPTAIN branch may overwrite it in
		// place.
		list.Add((int)TileActionFeatures.eOperatorF );			//点击默认行为
		usedCount++;

		if (entry.byType == (int)TiledType.NPC)
		{
			list.Add((int)TileActionFeatures.eTradeF );			//买卖
			++usedCount;
		}
		else if(entry.byType == (int)TiledType.NORMAL_COMBAT)
        {
            list.Add((int)TileActionFeatures.eCombatF); //仅仅点击战斗
            ++usedCount;
        }
		else if (entry.byType == (int)TiledType.HORDE_BUILD)
		{
            
            // Buildings of the player's own horde get actions that depend on the subtype; other
            // hordes only get the minV pair.
            bool bRet = HordeAnnounce.isSameHorde(entry.szHordeName);

            if (bRet)
            {   
				if (entry.bySubtype4 == (int)TiledSubType_4.eHordMinV)
                {
					list.Add((int)TileActionFeatures.eOpenV);			//可点开minV
					usedCount++;
					list.Add((int)TileActionFeatures.eInfoF);			//本门信息
					usedCount++;
				}
				else if(entry.bySubtype4 == (int)TiledSubType_4.eHordField)
				{
					list.Add((int)TileActionFeatures.eOpenSideMissionF);	//可点开Field 做工作
					usedCount++;
					list.Add((int)TileActionFeatures.eInfoF);			//本门信息
					usedCount++;
				}
				else if(entry.bySubtype4 == (int)TiledSubType_4.eHordHideZhanWei)
				{
					bool isBuildIng = entry.HordeBuildStatus == 1;	// 建筑状态
					// A HordeBuildStatus of 1 gives eHordeBuilds and any other value gives eEmpty,
					// so the info and delete codes keep the same button positions.
					int nExtraFlag = isBuildIng ? (int)TileActionFeatures.eHordeBuilds : (int)TileActionFeatures.eEmpty;
					list.Add(nExtraFlag);								//建筑进度
					usedCount++;
					list.Add((int)TileActionFeatures.eInfoF);			//本门信息
					usedCount++;
					list.Add((int)TileActionFeatures.eHordeDelete);		//删除
					usedCount++;
				}
				else if (entry.bySubtype4 == (int)TiledSubType_4.eHordOther)
				{
					bool isBuildIng = entry.HordeBuildStatus == 1;	// 建筑状态
					int nExtraFlag = isBuildIng ? (int)TileActionFeatures.eHordeBuilds : (int)TileActionFeatures.eEmpty;
					list.Add(nExtraFlag);								//建筑进度
					usedCount++;
					list.Add((int)TileActionFeatures.eInfoF);			//本门信息
					usedCount++;
				}
				else
				{
					list.Add((int)TileActionFeatures.eEmpty);			//空卡片 里面只有OK
					usedCount++;
				}
            }
            else
            {        
				if (entry.bySubtype4 == (int)TiledSubType_4.eHordMinV)
                {
					list.Add((int)TileActionFeatures.eOpenV);				//可点开minV
					usedCount++;
					list.Add((int)TileActionFeatures.eInfoF);
					usedCount++;
				}
            }
		}
		else if (entry.byType == (int)TiledType.CAPTAIN)
		{
			// A bySubtype4 of exactly 100 replaces the default with entering, a value above 100
			// replaces it with the box prompt, and a lower value keeps it.
			if (entry.bySubtype4 == 100)
            {
                //目标拥有者主城可以进入
                list.buffer[0] = (int)TileActionFeatures.eEnterF;
            }
            else if(entry.bySubtype4 > 100)
            {
                //目标资源具有宝箱，点击行为弹出宝箱提示
                list.buffer[0] = (int)TileActionFeatures.eEmunOpenBox;
            }
            int status = TiledConst.getCapitalStatus();
            bool isEnemy = status == (int)TiledConst.CaptialStatus.Enemy;
            bool isAlarm = status == (int)TiledConst.CaptialStatus.Alarm;//警报
            
            bool isSelfHorde = HordeAnnounce.isSameHorde(entry.szHordeName);
            // A matching object id or an Enemy status blanks the combat slot, so a CAPTAIN tile
            // always ends with three codes.
            if (M3CC_COMBAT.qwObjID == ChaID.qwCharID || isEnemy)
            {
                list.Add((int)TileActionFeatures.eEmpty);
                usedCount++;
            }
            else if(isSelfHorde)
            {
                list.Add((int)TileActionFeatures.eOpenTWithoutEnemys);
                usedCount++;
            }
            else
            {
                list.Add((int)TileActionFeatures.eCombatF);
                usedCount++;
            }
            
			//------------------------------报警状态-----------------
			if (isAlarm)
			{
				list.Add((int)TileActionFeatures.eInfoF);
				++usedCount;
			}
			else
			{
				list.Add((int)TileActionFeatures.eEmpty);						//空卡片 里面只有OK
				++usedCount;
			}
		}
		else if(entry.byType == (int)TiledType.RESOURCE)
		{
            // A matching id gives two codes (default and collect); otherwise three, or four when
            // the tile belongs to the player's own horde.
            if (M3CC_COMBAT.qwObjID == ChaID.qwCharID)
			{
				list.Add((int)TileActionFeatures.eCollcetF);					//探取
				++usedCount;
			}
			else
			{
				list.Add((int)TileActionFeatures.eCombatF);
				++usedCount;
				list.Add((int)TileActionFeatures.eOpenT);
				++usedCount;
				bool isSelfHorde = HordeAnnounce.isSameHorde(entry.szHordeName);
				if(isSelfHorde)
				{
					list.Add((int)TileActionFeatures.eOpenTWithoutEnemys);
					++usedCount;
				}
			}
		}
		SetToolFeatures(list.buffer , usedCount , X , Y);
		SharedList<int>.PutList(list);
	}

	//循环接
	private void SetToolFeatures(int[] features,int usedCount , int X , int Y)
	{
		int i = 0; 
		for(i=0 ; i < usedCount ; ++i)
		{
			// Every used button gets the same tile coordinates.
			mButtons[i].SetToolTile(features[i] , X , Y);
		}
		
		for(; i < MaxTileButton ; ++i )
		{
			// Leftover buttons are reset to eEmpty at 0,0, so codes from the previous tile are
			// cleared.
			mButtons[i].SetToolTile( (int)TileActionFeatures.eEmpty , 0 , 0 );
		}
	}

	public static void TiledSetTileToolState(TiledStorgeSlot entryTiled)
	{
		if (MyTileTool == null)
		{
			return;
		}

		Transform trans = MyTileTool.mTrans;
		//UI_3D
		trans.parent         = entryTiled.mTrans;

		//local trns
		Vector3 pos = Vector3.zero;
		pos.y = 8f;
		// Negative half of MANUAL_MAX_HEIGHT; for example, 100 would give z = -50.
		pos.z = M3UI2DParent.MANUAL_MAX_HEIGHT * -1 *0.5f;
		

		trans.localPosition  = pos;
		// Resets local scale and rotation so values left from the previous parent slot do not
		// carry over.
		trans.localScale     = Vector3.one;
		trans.localRotation  = Quaternion.identity;

		//关闭监听
		GameObject go = MyTileTool.gameObject;
		// Turns the icon off after the move; M3UI_DOUpdateScaler turns it back on.
		M3CC_LABEL.SetButtonIcon(go, false);
	}
}
