/*
 * Drives the leader (commander) level row. Init looks up the labels under StickLeft and the "bg"
 * object, and wires the info and up buttons, so it must run before ToBuild or SetOnSticker.
 * ToBuild writes the level and leadership text. When mb.cmd_map has no entry for the next level,
 * ToBuild shows a red limit message and turns off the up button. The up handler asks for use of
 * ITEM_LEADERBOOK only when a next level exists and does not exceed the player level. The answer
 * comes back through a callback that rebuilds the row and reports mission and guide progress.
 */
using UnityEngine;

public class M3StatusLeader : MonoBehaviour
{
	private UILabel			biaoTi;
	private UILabel			AmountP;
	private UILabel			biaoTiMax;

	//-------------------------------
	public GameObject StickLeft;
	public GameObject infoButton;
	public GameObject UpButton;

	///--------------
	private GameObject rowBorder;

	public void Init()
	{
		rowBorder		= M3CC_LABEL.FindCall_objX( this.gameObject, "bg" );
		
		biaoTi			= M3CC_LABEL.FindCall_labelX(StickLeft, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_STATUS);
		
		AmountP			= M3CC_LABEL.FindCall_labelX(StickLeft, "Label");
		M3CC_LABEL.SetTeLabelScale(AmountP, M3CC_LABEL.FONT_COUNT_003);

		biaoTiMax		= M3CC_LABEL.FindCall_labelX(StickLeft, "biaoTiMax");
		M3CC_LABEL.SetTeLabelScale(biaoTiMax, M3CC_LABEL.FONT_MEMO_005);
		
		UIEventListener.Get(infoButton).onClick	= this.M3UI_onInfoHandler;
		UIEventListener.Get(UpButton).onClick	= this.M3UI_onUpButtonHandler;
	}
	
	public void ToBuild()
	{
		string szFmt 			= mb.GetLangByTag("leaderLevel");
		biaoTi.text				= string.Format(szFmt, (int)ChaID.sData.byCmd9);
		
		M3CC_SHIP_AP.RefreshCmd();
		AmountP.text			= M3CC_SHIP_AP.GetLeaderShip();
		
		int cmd_lvl				= (int)ChaID.sData.byCmd9;
		int next_cmd_lvl		= 1 + cmd_lvl;
		
		bool isMaxLevel			= true;
		// The maximum level is detected only by the absence of the next level in cmd_map. The true
		// set on the line before is always overwritten.
		isMaxLevel				= !mb.cmd_map.ContainsKey(next_cmd_lvl);
		if ( isMaxLevel )
		{
			M3CC_LABEL.SetTeLabelInst(biaoTiMax, true);
			
			string szFMT2		= mb.GetLangByTag("commanderLevel is limit");
			biaoTiMax.supportEncoding = true;
			biaoTiMax.text		= string.Format("[FF0000]{0}[-]", szFMT2);
			
			M3CC_LABEL.SetImageButtonInst(UpButton, false);
		}
		else
		{
			M3CC_LABEL.SetTeLabelInst(biaoTiMax, false);
			M3CC_LABEL.SetImageButtonInst(UpButton, true);
		}
	}

	//------------------------------
	private void M3UI_onInfoHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();

		//Create or Get
		M3LeaderIntro frame		= M3UI2DParent.GetOrCreateFrame<M3LeaderIntro>();
		if (frame == null) return;

		//Make sure ToTouch is on
		M3GameTe.TouchProtect(true);
		
		//Bind On-Finish
		frame.Set1stOnFinished( frame.M3UI_DOUpdateFader, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateScaler, true );
		frame.AddOnFinished( M3GameTe.TouchProtect_dis, true );

		//Build and Show
		frame.Build();
		// The popup depth is taken relative to the M3UIPlayer frame, starting from DEPTH_TOP3.
		float depth				= M3UI2DParent.GetNearDEPTH<M3UIPlayer>( M3UI2DParent.DEPTH_TOP3 );
		frame.Popup( depth );
	}
	
	public void M3UI_onUpButtonHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();

		bool isChgDo			= false;
		int pc					= (int)ChaID.sData.byLevel3;
		
		int cmd_lvl				= (int)ChaID.sData.byCmd9;
		int next_cmd_lvl		= 1 + cmd_lvl;
		
		//--good--
		if ( mb.cmd_map.ContainsKey(next_cmd_lvl) )
		{
			// For example, with commander level 4 the next level is 5. A player at level 5 may
			// upgrade, while a player at level 4 gets the over-player-level message.
			isChgDo				= (next_cmd_lvl <= pc);
			if ( next_cmd_lvl > pc )
			{
				string szMsg	= mb.GetLangByTag("commanderLevel is over playerLevel");
				M3UIAck.GO_ack(szMsg, null);
			}
		}
		else
		{
			string szMsg		= mb.GetLangByTag("commanderLevel is limit");
			M3UIAck.GO_ack(szMsg, null);
		}
		//
		if ( !isChgDo ) return;
		
		// The result callback is assigned before the request is sent, so the answer is routed back
		// to this row and ToBuild runs again.
		PropData.onAckUsePropRst	= this.M3UI_onAckUseItemRst;
		PropData.ReqUseProp(M3CC_UID.ITEM_LEADERBOOK);
	}
	
	private void M3UI_onAckUseItemRst()
	{
		ToBuild();
		MissionData.StatsMissionHadDone_now();
		M3UIGuide.AckOnGuideWaitingRstEvent();
	}

	public void SetOnSticker( float s1 )
	{
		//-1-X.SCALE-CONTROL
		Transform inst	= rowBorder.transform;
		var scale		= inst.localScale;
		// Scales the bg width from a base of 162. Masking off the lowest bit keeps the result
		// even: s1 = 1.5 gives floor(243) = 243, which becomes 242.
		int wVal		= Mathf.FloorToInt(162 * s1);
		scale.x			= wVal & 0xFFFFFFFE;
		inst.localScale	= scale;
		
		//-2-SPRITE-WIDTH
		TabSticker[] childs	= base.GetComponentsInChildren<TabSticker>();
		int childLen		= childs.Length;
		for ( int QQ=0; QQ<childLen; QQ++ )
		{
			TabSticker cur	= childs[QQ];
			cur.DoSticker();
		}
	}
	
}
