/*
 * Shows the panel for voting to remove the alliance leader. Awake sets up the fade mask and the
 * scaler, finds the labels by child name under TextStatus and the buttons, and wires up the
 * buttons. Build fills in the vote count, the days since the leader last logged in and the
 * required absence in days. It enables the vote button only when the leader has been away longer
 * than the configured interval and the player's own impeach value is 0. StatsHordeImpeachUpdate
 * rebuilds the open foreground frame.
 */
using UnityEngine;

public class M3HordeImpeach : M3UI2DFrame 
{
	public GameObject GE;
	public GameObject MaskGE;
	
	public GameObject TextStatus;
	public GameObject closeBtn;
	
	private UILabel stats;
	private UILabel tipDesc;
	private UILabel tipBiaoTi;
	
	private UILabel biaoTi;
	public GameObject Button;
	private UILabel btnLabel;
	
	public GameObject howBtn;
	private UILabel howBtnLabel;
	
	private TabScaler SScaler = new TabScaler();
	
	//******************
	private void Awake()
	{
		Init();
	}
	
	//******************
	private void Init()
	{
		SFader_s.Init (MaskGE);
		SScaler.Init (GE);

		InitTabBiaoTi ();
		//Initer
		UIEventListener.Get(Button).onClick = M3UI_onImpeachBtnHandler;
		UIEventListener.Get(howBtn).onClick = M3UI_onHelpBtnHandler;
		UIEventListener.Get(closeBtn).onClick = M3UI_onCloseGUI;
	}
	
	private void InitTabBiaoTi()
	{
		biaoTi = M3CC_LABEL.FindCall_labelX (TextStatus, "biaoTi");
		biaoTi.text = mb.GetLangByTag ("alliance_impeach_leader");
		M3CC_LABEL.SetTeLabelScale (biaoTi, M3CC_LABEL.FONT_HEAD_002);

		tipBiaoTi = M3CC_LABEL.FindCall_labelX (TextStatus, "tipBiaoTi");
		tipBiaoTi.text = mb.GetLangByTag ("alliance_impeach_tip_0");
		M3CC_LABEL.SetTeLabelScale (tipBiaoTi, M3CC_LABEL.FONT_DESC_LOC);

		stats = M3CC_LABEL.FindCall_labelX (TextStatus, "stats");
		stats.text = mb.GetLangByTag ("alliance_impeach_stats");
		M3CC_LABEL.SetTeLabelScale (stats, M3CC_LABEL.FONT_DESC_001);

		tipDesc = M3CC_LABEL.FindCall_labelX (TextStatus, "tipDesc");
		tipDesc.text = mb.GetLangByTag ("alliance_impeach_tip_1");
		M3CC_LABEL.SetTeLabelScale (tipDesc, M3CC_LABEL.FONT_DESC_LOC);

		btnLabel = M3CC_LABEL.FindCall_labelX (Button, "Label");
		btnLabel.text = mb.GetLangByTag ("alliance_impeach_leader");
		M3CC_LABEL.SetTeLabelScale (btnLabel, M3CC_LABEL.FONT_BUTTON);

		howBtnLabel = M3CC_LABEL.FindCall_labelX (howBtn, "Label");
		howBtnLabel.text = mb.GetLangByTag ("alliance_impeach_info");
		M3CC_LABEL.SetTeLabelScale (howBtnLabel, M3CC_LABEL.FONT_BUTTON);
	}
	
	public void	M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo (ref SFader_s);
	}
	
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo (SScaler);
	}

	private void M3UI_onCloseGUI(GameObject go)
	{
		M3GameTe.TouchProtect (true);
		// Scaling and fading run together, but the panel is dismissed and input unblocked only
		// when the scale-out finishes.
		SScaler.SetOnFinished (DismissPanel, true);
		SScaler.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut (SScaler);
		
		M3CC_LABEL.ForceFadeOut (ref SFader_s);
	}
//////////////////////////
	public void Build()
	{
		//stats check
		string statsForMat = mb.GetLangByTag ("alliance_impeach_stats");
		int impeachNum = HordeAnnounce.byImpeachNum;
		int max_push_impeach_agree = HordeAnnounce.byImpeachMax;
		stats.text = string.Format (statsForMat, impeachNum, max_push_impeach_agree);
		
		//tip last login
		string statsForMat1 = mb.GetLangByTag ("alliance_impeach_tip_1");
		int n_now_d = xd_gameware.GetCurTime ();
		int n_last_d = n_now_d - HordeAnnounce.nLeaderLastLoginTime22;
		// Seconds are turned into whole days by integer division, so 190000 seconds show as 2
		// days.
		int daysLogin =  n_last_d / (3600 * 24);
		tipDesc.text = string.Format (statsForMat1, daysLogin);
		
		//tip days
		string statsForMat2 = mb.GetLangByTag ("alliance_impeach_tip_0");
		// Config entry 87 gives the interval in seconds. The fallback of 604800 shows as 7 days.
		int loginIntervalMax = (int)xd_gameware.GetCmndef (87,604800f);
		int days = loginIntervalMax / (3600 * 24);
		tipBiaoTi.text = string.Format (statsForMat2, days);
		
		// The check is strictly greater, so an absence exactly equal to the interval does not
		// enable voting.
		bool canVote = ((n_last_d - loginIntervalMax) > 0);
		canVote = canVote && (0 == HordeAnnounce.byImpeachSelf);
		M3CC_LABEL.SetImageButtonInst (Button, canVote);
	}
	
	private void M3UI_onImpeachBtnHandler(GameObject go)
	{
		HordeOperate.ReqHordeImpeach ();
	}
	
	private void M3UI_onHelpBtnHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// The explanation opens at a depth taken near the top layer, relative to this frame.
		float nearDepth = M3UI2DParent.GetNearDEPTH <M3HordeImpeach>(M3UI2DParent.DEPTH_TOP4);
		string sInfo = mb.GetLangByTag ("alliance_impeach_detail");
		M3TearIntro.M3UI_GotoIntro_px(sInfo, nearDepth);
	}

////////////////////////
	public static void StatsHordeImpeachUpdate ()
	{
		M3HordeImpeach pFrame = M3UI2DParent.Find<M3HordeImpeach> ();
		if (pFrame == null || pFrame.DepthInBackground) {
			return;
		}
		pFrame.Build ();
	}
}
