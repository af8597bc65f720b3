/*
 * Popup frame that shows the server time and the daily reset time. Awake styles the labels, sets
 * up the scaler on GE and the fader on MaskGE, and wires the close collider. Build fills in both
 * texts. The static StatsTickOnTimer refreshes the server time on an open frame that is not in the
 * background. Closing turns touch protection on, then plays a scale-out and fade-out. When the
 * scale-out finishes, the panel is dismissed and the protection is released.
 */
using UnityEngine;

public class M3TimeIntro : M3UI2DFrame
{
	public UILabel biaoTiLabel;
	public UILabel desc1;
	public UILabel desc2;

	public GameObject TeCol, GE, MaskGE;

	private TabScaler SScaler		= new TabScaler();

	#region System

	void Awake()
	{
		Init();
	}

	void Init()
	{
		//--1--
		M3CC_LABEL.SetTeLabelInst(biaoTiLabel, false);
		M3CC_LABEL.SetTeLabelScale(biaoTiLabel, M3CC_LABEL.FONT_DESC_002);

		//--2--
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(desc2, M3CC_LABEL.FONT_DESC_002);
		
		///--3-Scaling--
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
		
		UIEventListener.Get(TeCol).onClick	= this.M3UI_onCloseGUI;
	}

	private void M3UI_onCloseGUI( GameObject go )
	{
		//$Sound$// 關閉視窗、按鈕
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);

		// Dismissal is bound before the touch-protection release, so input stays blocked until the
		// panel is gone.
		SScaler.SetOnFinished( DismissPanel, true );
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		//Display
		M3CC_LABEL.ForceScaleOut( SScaler );
		M3CC_LABEL.ForceFadeOut( ref SFader_s );
	}

	public void M3UI_DOUpdateScaler()
	{
		//Most PopScaler.
		M3CC_LABEL.ForceScaleTo( SScaler );
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo( ref SFader_s );
	}
	#endregion
	
	public void Build()
	{
		int serverSecs		= ChaID.sData.nServerTick81;
		desc1.text			= xd_gameware.HMS_TimeIntToStr( serverSecs );
		
		string dailyFmt		= mb.GetLangByTag("dailyresettick");
		int dailyHour		= 0;
		int dailyMini		= 0;
		xd_gameware.GetDailyResetTick( ref dailyHour, ref dailyMini );
		desc2.text			= string.Format(dailyFmt, dailyHour, dailyMini);
	}
	
	public static void StatsTickOnTimer()
	{
		M3TimeIntro deep	= M3UI2DParent.Find<M3TimeIntro>();
		// Skips the update when no frame exists or the frame sits in the background.
		if ( (null == deep)||(deep.DepthInBackground) ) {
			return;
		}
		
		int serverSecs		= ChaID.sData.nServerTick81;
		deep.desc1.text		= xd_gameware.HMS_TimeIntToStr( serverSecs );
	}
	
}
