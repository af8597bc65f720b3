/*
 * Runs a scripted tutorial battle paced by an Animator. Each TutEvent_GoStage call performs the
 * step for TutStage, advances the stage, and pauses the animator unless the step is 3, 6 or 10.
 * TutEvent_Handler sets the speed back to 1, either from a guide callback or after a cooldown
 * coroutine. The steps fire the units held by the M3Blackearth scene, knock random units back and
 * send airships marching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutStoryStatus : MonoBehaviour
{
	public GameObject TutButton;
	public int TutStage;
	private Animator anim;
	private M3Blackearth TutCScene;
	private static TiledPoint[] DstMarchPoint = new TiledPoint[] {
		new TiledPoint(450, 450),
		new TiledPoint(440, 440),
		new TiledPoint(459, 459),
		new TiledPoint(444, 456),
		new TiledPoint(455, 445),
		new TiledPoint(454, 464),
		new TiledPoint(435, 446),
		new TiledPoint(446, 434),
		new TiledPoint(462, 452),
		new TiledPoint(438, 450)
	};
	
	public void Init(M3Blackearth earth)
	{
		anim = GetComponent<Animator>();
		TutCScene = earth;
		
		UIEventListener.Get(TutButton).onClick = M3UI_onTutClickGUI;
	}
	
	private void M3UI_onTutClickGUI(GameObject go)
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}

	private void TutEvent_Setcd(int secs)
	{
		// Stopping by name first leaves at most one pending cooldown. secs is in milliseconds, so
		// 1200 waits 1.2 s.
		StopCoroutine("TutBreakCooldown");
		StartCoroutine("TutBreakCooldown", secs);
	}

	private IEnumerator TutBreakCooldown(int secs)
	{
		float itime = secs * 0.001f;
		yield return new WaitForSeconds(itime);
		TutEvent_Handler();
	}
	
	public void TutEvent_GoStage()
	{
		bool buz = true;
		// Stages 0, 1 and 8 wait for the guide to call TutEvent_Handler; 2, 4, 5, 7 and 9 resume
		// after a timed cooldown; 3, 6 and 10 do not pause.
		switch (TutStage)
		{
		case 0:
			GuideBlackearth1st.Set1st();
			GuideBlackearth1st.SetOnGotoBlackearth(TutEvent_Handler, true);
			GuideBlackearth1st.DOGuideGotPoint();
			break;
		case 1:
			GuideBlackearth1st.SetGoto1st("blackearth_2");
			GuideBlackearth1st.SetOnGotoBlackearth(TutEvent_Handler, true);
			GuideBlackearth1st.DOGuideGotPoint();
			break;
		case 2:
			TutEvent_Fire();
			TutEvent_Setcd(1200);
			break;
		case 3:
			buz = false;
			break;
		case 4:
			TutEvent_Behit();
			TutEvent_Setcd(500);
			break;
		case 5:
			TutEvent_Behit();
			TutEvent_Setcd(300);
			break;
		case 6:
			buz = false;
			break;
		case 7:
			TutEvent_Setcd(1200);
			break;
		case 8:
			GuideBlackearth1st.SetGoto1st("blackearth_3");
			GuideBlackearth1st.SetOnGotoBlackearth(TutEvent_Handler, true);
			GuideBlackearth1st.DOGuideGotPoint();
			break;
		case 9:
			TutEvent_Fadeback();
			TutEvent_March();
			TutEvent_Setcd(1600);
			break;
		case 10:
			buz = false;
			break;
		}
		
		TutStage += 1;
		if (buz)
		{
			anim.speed = 0f;
		}
	}
	
	private void TutEvent_Stage_0()
	{
		anim.speed = 0f;
		// After the last step TutStage is 11. This resets it to 0 and fades the guide back so the
		// sequence can run again.
		if (TutStage == 11)
		{
			TutStage = 0;
			TutEvent_Fadeback();
			TutCScene.M3UI_DOUpdateFader();
		}
	}
	
	private static void TutEvent_Fadeback()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();

		GuideBlackearth1st.DOGuide_DelTe();
		GuideBlackearth1st.SetOnGotoBlackearth(null, true);
		GuideBlackearth1st.DOGuide_fadeback();
	}
	
	private void TutEvent_Handler()
	{
		anim.speed = 1f;
	}
	
	private static int AtkFireCount(int atkType)
	{
		// Maps an attack type flag to a missile count; unknown types fire none.
		switch (atkType)
		{
		case 1:			return 3;
		case 2:			return 1;
		case 4:			return 2;
		case 8:			return 6;
		}
		return 0;
	}
	
	private void TutEvent_Fire()
	{
		StopCoroutine("TutEvent_Fire_Setcd");
		StartCoroutine("TutEvent_Fire_Setcd", 100);
	}
	
	private IEnumerator TutEvent_Fire_Setcd(int secs)
	{
		float itime = secs * 0.001f;
		
		// Fires six batches of 18 positions, from 1-18 up to 91-108. Each batch is followed by a
		// wait of 0.1 s plus 0.02 s per earlier batch, and positions with attack type 0 are
		// skipped.
		int sp = 18;
		for (int i=0; i<6; ++i)
		{
			TutEvent_Fire_18th(1+i*sp, 1+(i+1)*sp);
			yield return new WaitForSeconds(itime + i*0.02f);
		}
	}
	
	private void TutEvent_Fire_18th(int fire1st, int fire2nd)
	{
		for (int i = fire1st; i < fire2nd; ++i)
		{
			int atkType = TutCScene.GetAtkType(i);
			if (atkType == 0)
			{
				continue;
			}
			TutTankCmd cmd = Tut_bta1(i, atkType);
			TutCScene.FightDepress(cmd);
		}
	}
	
	private void TutEvent_Behit()
	{
		List<int> bz = new List<int>();
		
		// Makes up to 80 draws from 1..108 and drops duplicates, so fewer than 80 units may be
		// hit. Each hit gets death flag 1 when its roll of 1..99 is below 70, which is 69 chances
		// in 99.
		for (int i=0; i<80; ++i)
		{
			int rndTank = UnityEngine.Random.Range(1, 109);
			if (bz.Contains(rndTank))
			{
				continue;
			}
			bz.Add(rndTank);
		}
		
		int cnt = bz.Count;
		for (int j=1; j<cnt; ++j)
		{
			TutTankCmd cmd = Tut_btd1(bz[j]);
			int secsRnd = UnityEngine.Random.Range(1, 100);
			cmd.byDeathRate = (byte)((secsRnd < 70) ? 1 : 0);
			TutCScene.FightDepress(cmd);
		}
	}
	
	private static TutTankCmd Tut_bta1(int atkpos, int atktype)
	{
		TutTankCmd cmd = new TutTankCmd();
		cmd.byBt = 1;
		cmd.act = 1;
		cmd.emit_num = (byte)AtkFireCount(atktype);

		cmd.byPosA = (byte)atkpos;
		cmd.byType = (byte)atktype;
		return cmd;
	}
	
	private TutTankCmd Tut_btd1(int defpos)
	{
		TutTankCmd cmd = new TutTankCmd();
		cmd.byBt = 2;
		cmd.act = 1;
		cmd.byPosD = (byte)defpos;
		cmd.byType = 8;
		return cmd;
	}
	
	private void TutEvent_March()
	{
		int cnt = DstMarchPoint.Length;
		// Sends a march to each point from index 1 onward.
		for (int i=1; i<cnt; ++i)
		{
			TiledPoint points = DstMarchPoint[i];
			TutCScene.TutMarch_Create(points.x, points.y);
		}
	}
}
