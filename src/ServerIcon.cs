/*
 * Drives one clickable server entry in the world server list. Init finds the child widgets and
 * hooks the button, and ToBuild fills them for a server id. A click plays a gray or bright flash;
 * when it finishes, M3UI_onGotoCcpToCapital either recentres the map directly or asks
 * TiledStorgeCacheData to switch server, with M3UI_onAckGotoGuestWorldRst as the reply. The target
 * id waits in TiledStorge.sGotoGuestServerId and becomes ChaID.sGuestServerId only in that reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerIcon : MonoBehaviour
{
	public GameObject Button;
	private int mServerID;
	private tk2dSprite SIcon;
	private BoxCollider TeCol;
	private UISprite flagSprite;
	private UILabel kingsName;
	private UILabel serverName;
	private GameObject PosMarker;
	[HideInInspector]
	public int AutoSIconID;
	private FlashOkFader SOkFader = new FlashOkFader();
	
	public void Init()
	{
		// Init must run before ToBuild, which writes to the labels and sprite found here.
		PosMarker = M3CC_LABEL.FindCall_objX(gameObject, "SMarker");
		GameObject go = M3CC_LABEL.FindCall_objX(gameObject, "SIcon");
		SIcon = go.GetComponent<tk2dSprite>();
		
		serverName = M3CC_LABEL.FindCall_labelX(gameObject, "BDserver/serverLabel");
		serverName.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(serverName, M3CC_LABEL.FONT_MEMO_006);
		
		kingsName = M3CC_LABEL.FindCall_labelX(gameObject, "BDserver/kingsLabel");
		kingsName.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(kingsName, M3CC_LABEL.FONT_MEMO_006);
		
		GameObject fg = M3CC_LABEL.FindCall_objX(gameObject, "BDserver/flag");
		flagSprite = fg.GetComponent<UISprite>();
		
		UIEventListener.Get(Button).onClick = M3UI_onGotoCcpHandler;
	}
	
	private void M3UI_onGotoCcpHandler(GameObject go)
	{
		SOkFader.SetOnFinished(M3UI_onGotoCcpToCapital, true);
		// Without a bright material the icon flashes gray. Either way, the same finish callback
		// runs the navigation.
		if (M3WorldServer.BrightMaterial == null)
		{
			SOkFader.img = SIcon;
			M3CC_LABEL.FlashGrayDelegate(SOkFader);
		}
		else
		{
			SOkFader.BindBright(SIcon, M3WorldServer.BrightMaterial);
			M3CC_LABEL.FlashBrightDelegate(SOkFader, 1.37f);
		}
	}
	
	private void M3UI_onGotoCcpToCapital()
	{
		// Own server: if it is already being viewed, the map recentres on the player's position;
		// if another server is being visited, the return trip is requested.
		if (ChaID.sServerId == mServerID)
		{
			bool be_boss = (ChaID.sGuestServerId == ChaID.sServerId);
			TiledStorge.sGotoGuestServerId = ChaID.sServerId;
			if (be_boss)
			{
				M3WorldServer.M3UI_CheckFrameOnDis();
				int Xpos_ccp = ChaID.sData.wPosX1;
				int Ypos_ccp = ChaID.sData.wPosY2;
				
				M3UISearch.StatsToLocation(Xpos_ccp, Ypos_ccp);
				M3UISearch.SetMidFocus1(Xpos_ccp, Ypos_ccp);
			}
			else
			{
				M3GotoWorld.CheckFrameOnOpen(ChaID.sServerId);
				
				TiledStorgeCacheData.SetOnGotoGuestRst(M3UI_onAckGotoGuestWorldRst);
				TiledStorgeCacheData.ReqGotoKingdomServer(ChaID.sServerId, 0);
			}
		}
		else if (ChaID.sGuestServerId == mServerID)
		{
			// This icon's server is the one being viewed, so the map recentres on its centre
			// without a request.
			M3WorldServer.M3UI_CheckFrameOnDis();
			int Xpos_ccp = TiledConst.map_ccp;
			int Ypos_ccp = TiledConst.map_ccp;
			
			M3UISearch.StatsToLocation(Xpos_ccp, Ypos_ccp);
			M3UISearch.SetMidFocus1(Xpos_ccp, Ypos_ccp);
		}
		else
		{
			// Any other server needs a guest request; its id waits in sGotoGuestServerId until the
			// reply arrives.
			M3GotoWorld.CheckFrameOnOpen(mServerID);
			TiledStorge.sGotoGuestServerId = mServerID;
			
			TiledStorgeCacheData.SetOnGotoGuestRst(M3UI_onAckGotoGuestWorldRst);
			TiledStorgeCacheData.ReqGotoGuestServer(mServerID, 0);
		}
	}
	
	private void M3UI_onAckGotoGuestWorldRst()
	{
		M3WorldServer.M3UI_CheckFrameOnDis();
		M3GotoWorld.CheckFrameOnDis();
		M3SIDFort.CheckFrameOnDis();
		M3Isle.CheckFrameOnDis();
	
		M3UIPalace.CheckFrameOnDis();
		
		// Commits the pending id, then hides or restores panels for guest or home. Guest character
		// data is cleared only when away from home.
		ChaID.sGuestServerId = TiledStorge.sGotoGuestServerId;
		bool be_boss = (ChaID.sGuestServerId == ChaID.sServerId);
		
		M3GameTe.DOIdleGuestState(!be_boss);
		M3UISearch.CheckResCenterEnable(!be_boss);
		
		if (!be_boss)
		{
			OnlineData.GotoGuestServerChaDataClear();
		}
		
		if (ChaID.sGuestServerId == ChaID.sServerId)
		{
			FortressData.CleanUpAlliesWarChannel();
			KingsData.CleanUpKingwarChannel();
			
			TiledStorgeCacheData.Clear();
			TiledThroneData.Clear();
			
			int Xpos_ccp = ChaID.sData.wPosX1;
			int Ypos_ccp = ChaID.sData.wPosY2;
			
			M3UISearch.StatsToLocation(Xpos_ccp, Ypos_ccp);
			M3UISearch.SetMidFocus1(Xpos_ccp, Ypos_ccp);
		}
		else if (ChaID.sGuestServerId == mServerID)
		{
			// Arriving on this icon's server as a guest also reloads the activity list and office
			// holders. If the committed id matches neither case, only the panel changes above
			// happen.
			FortressData.CleanUpAlliesWarChannel();
			KingsData.CleanUpKingwarChannel();
			
			TiledStorgeCacheData.Clear();
			TiledThroneData.Clear();
			
			int Xpos_ccp = TiledConst.map_ccp;
			int Ypos_ccp = TiledConst.map_ccp;
			
			M3UISearch.StatsToLocation(Xpos_ccp, Ypos_ccp);
			M3UISearch.SetMidFocus1(Xpos_ccp, Ypos_ccp);
			
			ArenaData.ReqGetActList();
			
			KingsData.s_KingsPostMap.Clear();
			KingsData.ReqGetOffice();
		}
	}
	
	public void ToBuild(int serverID)
	{
		mServerID = serverID;
		// Pads the id to three digits, so 7 shows as "# 007". The flag falls back to "UN" when the
		// server or its flag is unknown.
		string sm = serverID.ToString("D3");
		serverName.text = string.Format("# {0}", sm);

		flagSprite.spriteName = "UN";
		
		Dictionary<int, WorldKingSCard> map = WorldData.s_WorldAreaMap;
		if (map.ContainsKey(serverID))
		{
			WorldKingSCard data = map[serverID];
			
			string memo = mb.GetLangByTag("kingdom_content_style");
			string show = string.Empty;
			if (string.IsNullOrEmpty(data.szKingName))
			{
				show = mb.GetLangByTag("kingdom_content_null");
			}
			else
			{
				string ck = data.szHordeNick;
				show = string.Format("[{0}] {1}", ck, data.szKingName);
			}
			
			// kingdom_content_style is used as the format string, with either the empty-kingdom
			// text or "[alliance] king" filling {0}.
			string tag = string.Format("{0}", memo);
			kingsName.text = string.Format(tag, show);
			
			if (mb_kingwar_sp.flag_map.ContainsKey(data.byFlag))
			{
				mb_flag flag = mb_kingwar_sp.flag_map[data.byFlag];
				flagSprite.spriteName = flag.szName;
			}
		}
		
		bool be_force = (ChaID.sServerId == serverID);
		M3CC_LABEL.SetButtonIcon(PosMarker, be_force);
	}
}
