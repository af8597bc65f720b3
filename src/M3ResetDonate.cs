/*
 * Shows a popup frame offering to clear the donation cooldown for a gem price. Awake calls Init,
 * which binds the fader to MaskGE and the scaler to Intro, fills the texts, and wires the clean
 * button and the close collider. Openers add M3UI_DOUpdateFader and M3UI_DOUpdateScaler as finish
 * callbacks to play the open animation. Closing raises touch protection, plays scale-out and
 * fade-out, and then dismisses the panel.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 重置捐赠冷却.
public class M3ResetDonate : M3UI2DFrame
{
	public GameObject MaskGE;
	public GameObject Intro;

	UILabel resetDonateDes;
	GameObject mBtnClean;
	UILabel cleanBtnLabel;
	UILabel costgemLabel;

	public GameObject TeCol;
	
	/// <summary>
	/// Scale tween for Intro. SFader_s comes from the base M3UI2DFrame.
	/// </summary>
	TabScaler SScaler = new TabScaler();
	
	void Awake()
	{
		Init();
	}

	//----------------------------------------------------------
	void M3UI_onCloseGUI( GameObject go )
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3GameTe.TouchProtect( true );
		// After scale-out finishes, touch protection is released and then DismissPanel runs.
		SScaler.SetOnFinished( M3GameTe.TouchProtect_dis, true );
		SScaler.AddOnFinished( DismissPanel, true );
		
		M3CC_LABEL.ForceScaleOut( SScaler );
		M3CC_LABEL.ForceFadeOut( ref SFader_s );
	}
	
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo( ref SFader_s );
	}
	
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo( SScaler );
	}
	
	//---------------------------------------------------
	void Init()
	{
		SFader_s.Init( MaskGE );
		// The tweens are bound before InitTabBiaoTi, and InitTabBiaoTi must find mBtnClean before
		// its click handler is wired below.
		SScaler.Init( Intro );
		
		InitTabBiaoTi(); // 说明.
		
		UIEventListener.Get(mBtnClean).onClick = M3UI_onResetCleanHandler;
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}
	
	//-----------------------------------------------------------------
	public void ToBuild()
	{

	}

	void InitTabBiaoTi()
	{
		resetDonateDes = M3CC_LABEL.FindCall_labelX( Intro, "resetDes" );
		resetDonateDes.text = mb.GetLangByTag( "donateResetDesc" );
		M3CC_LABEL.SetTeLabelScale( resetDonateDes, M3CC_LABEL.FONT_DESC_LOC ); // 说明

		mBtnClean = M3CC_LABEL.FindCall_objX( Intro, "cleanButton" );
		cleanBtnLabel = M3CC_LABEL.FindCall_labelX( mBtnClean, "Label" );
		cleanBtnLabel.text = mb.GetLangByTag( "donate_clean_cd" );
		M3CC_LABEL.SetTeLabelScale( cleanBtnLabel, M3CC_LABEL.FONT_BUTTON );
		costgemLabel = M3CC_LABEL.FindCall_labelX( mBtnClean, "CostGem" );
		// The value from GetCmndef(131, 30f) is cut to an int and shown as the button's cost.
		int VelocityTime = (int)xd_gameware.GetCmndef( 131, 30f );
		costgemLabel.text = string.Format( "{0}", VelocityTime );
		M3CC_LABEL.SetTeLabelScale( costgemLabel, M3CC_LABEL.FONT_COUNT_002 );
	}

	void M3UI_onResetCleanHandler( GameObject go )
	{
		// Sends the reset request without registering a result callback.
		HordeData.ReqOpResetDonate();
	}
}
