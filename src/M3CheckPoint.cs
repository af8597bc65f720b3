/*
 * Drives one level node on a chapter map. Init gathers the three star sprites and hooks the tap on
 * TeCol. ToBuild picks the icon, lights stars from StoryData and locks levels past the player's
 * progress. A tap flashes the icon, then sets up the shared M3CC_COMBAT state and opens the
 * M3UIDefended frame. Ids above 14000 follow a separate progress counter and can show a defeated
 * mark that disables the tap. AnimateToBuild_star lights newly earned stars one at a time,
 * starting from the count ToBuild stored.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class M3CheckPoint : MonoBehaviour
{
	public int AutoSID;

	public int AutoItemID;

	public tk2dSprite img2;

	public tk2dSprite img;

	public tk2dSprite Locked;

	public tk2dSprite star1;

	public tk2dSprite star2;

	public tk2dSprite star3;

	public tk2dSprite defeatIcon;

	public GameObject TeCol;

	/// <summary>
	/// Star count read in ToBuild; Countdown starts lighting from it and never changes it.
	/// </summary>
	private int sStarNum;

	private Sequence SeqFlashBigger;

	private FlashOkFader SOkFader_s = new FlashOkFader();

	private tk2dSprite[] sStar = new tk2dSprite[0];

	/// <summary>
	/// Index 0 goes to earned stars, index 1 to the rest.
	/// </summary>
	private static string[] sStarImg = new string[2] { "ty_62", "ty_63" };

	public void Init()
	{
		// sStar stays empty until Init runs, so ToBuild and Countdown need Init first.
		sStar = new tk2dSprite[3] { star1, star2, star3 };
		M3CC_LABEL.SetTk2DSpriteInst(img, false);
		M3CC_LABEL.SetTk2DSpriteInst(img2, false);
		M3CC_LABEL.SetTk2DSpriteInst(defeatIcon, false);
		UIEventListener.Get(TeCol).onClick = M3UI_onStartCombatHandler;
	}

	private void OnDestroy()
	{
		if (SOkFader_s.Flash1 != null)
		{
			SOkFader_s.Flash1.Kill();
			SOkFader_s.Flash1 = null;
		}
		if (SOkFader_s.Flash2 != null)
		{
			SOkFader_s.Flash2.Kill();
			SOkFader_s.Flash2 = null;
		}
	}

	public void ToBuild()
	{
		// If AutoSID is missing from the level table, both icons keep whatever state they had.
		if (mb_gamelvl_sp.gamelvl_map.ContainsKey(AutoSID))
		{
			mb_gamelvl level = mb_gamelvl_sp.gamelvl_map[AutoSID];
			bool hasAltIcon = false;
			Hashtable iconAddr = M3UIChapter.GetIconAddr();
			// An icon name listed in the M3UIChapter table shows img2 with the mapped sprite name;
			// any other name is looked up directly on img, and only one of the two is shown.
			if (iconAddr.ContainsKey(level.szIconAddr))
			{
				string spriteName = (string)iconAddr[level.szIconAddr];
				img2.spriteId = img2.GetSpriteIdByName(spriteName);
				hasAltIcon = true;
			}
			else
			{
				img.spriteId = img.GetSpriteIdByName(level.szIconAddr);
			}
			M3CC_LABEL.SetTk2DSpriteInst(img, 0 == (hasAltIcon ? 1 : 0));
			M3CC_LABEL.SetTk2DSpriteInst(img2, hasAltIcon);
		}
		sStarNum = 0;
		if (StoryData.s_StarMap.ContainsKey(AutoSID))
		{
			Star star = StoryData.s_StarMap[AutoSID];
			sStarNum = star.byStar2;
		}
		int i;
		// byStar2 must be 0 to 3, since a higher value runs past the three sprites.
		for (i = 0; i < sStarNum; i++)
		{
			sStar[i].spriteId = sStar[i].GetSpriteIdByName(sStarImg[0]);
		}
		for (; i < 3; i++)
		{
			sStar[i].spriteId = sStar[i].GetSpriteIdByName(sStarImg[1]);
		}
		// The level right after the saved progress is the last open one: with progress 105, level
		// 106 is open and 107 is locked.
		int unlockedSID = ChaID.sData.nGameLvl62 + 1;
		if (AutoSID > 14000)
		{
			unlockedSID = ChaID.sData.nGameLvlStone97 + 1;
			Dictionary<int, GamelvlStone> sTearDefeatMap = StoryData.s_TearDefeatMap;
			bool defeated = sTearDefeatMap.ContainsKey(AutoSID);
			M3CC_LABEL.SetTk2DSpriteInst(defeatIcon, defeated);
			// A defeated stone level shows its mark and disables the tap collider.
			M3CC_LABEL.SetTeColInst(TeCol, !defeated);
		}
		else
		{
			M3CC_LABEL.SetTk2DSpriteInst(defeatIcon, false);
			M3CC_LABEL.SetTeColInst(TeCol, true);
		}
		bool isLocked = AutoSID > unlockedSID;
		M3CC_LABEL.SetTk2DSpriteInst(Locked, isLocked);
		// A locked level also deactivates TeCol itself.
		NGUITools.SetActive(TeCol, 0 == (isLocked ? 1 : 0));
	}

	public void M3UI_onStartCombatHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// The indexer is used here, so the level must exist in the table even though ToBuild
		// checks for it.
		mb_gamelvl level = mb_gamelvl_sp.gamelvl_map[AutoSID];
		Hashtable iconAddr = M3UIChapter.GetIconAddr();
		if (iconAddr.ContainsKey(level.szIconAddr))
		{
			SOkFader_s.img = img2;
		}
		else
		{
			SOkFader_s.img = img;
		}
		SOkFader_s.SetOnFinished(M3UI_onStartCombat_callback, true);
		M3CC_LABEL.FlashGrayDelegate(SOkFader_s);
	}

	private void M3UI_onStartCombat_callback()
	{
		M3CC_COMBAT.PosX = 0;
		M3CC_COMBAT.PosY = 0;
		// CombatType 2 is the value KillData checks to set the shift map from the chapter id.
		M3CC_COMBAT.CombatType = 2;
		M3CC_COMBAT.qwObjID = (ulong)AutoSID;
		M3CC_COMBAT.byFarm = 0;
		M3CC_COMBAT.byResByAct = 0;
		M3CC_COMBAT.wUseItem1 = 0;
		M3CC_COMBAT.wUseItem2 = 0;
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
		CombatSCard.SID_gamelvl = AutoSID;
		M3UIDefended orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(GuideGamelvl.AckOnGuideGamelvlEvent, true);
		orCreateFrame.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
		orCreateFrame.AddOnSlideTo(orCreateFrame.M3UI_DOUpdateMarker, true);
		M3CC_CHECKPOINT.CHECKPOINT_STLast();
		orCreateFrame.SetSelectState(2);
		orCreateFrame.Build();
		float nearDEPTH = M3UI2DParent.GetNearDEPTH<M3UIChapter>(M3UI2DParent.DEPTH_TOP3);
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP3);
	}

	public void UpdateToDefeat()
	{
		if (AutoSID > 14000)
		{
			Dictionary<int, GamelvlStone> sTearDefeatMap = StoryData.s_TearDefeatMap;
			bool defeated = sTearDefeatMap.ContainsKey(AutoSID);
			M3CC_LABEL.SetTk2DSpriteInst(defeatIcon, defeated);
			M3CC_LABEL.SetTeColInst(TeCol, !defeated);
		}
	}

	public void AnimateToBuild_star(int n)
	{
		// The string form of StartCoroutine is needed for StopCoroutine by name to stop an earlier
		// run, so a repeat call restarts the count.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", n);
	}

	private IEnumerator Countdown(int n)
	{
		yield return CoroutineTool.waitForSeconds_0_15;
		int s = sStarNum;
		// Lights sprites from sStarNum up to n: with 1 star earned before and n 3, it lights
		// sStar[1] then sStar[2]. n must not exceed 3.
		for (n -= s; n > 0; n--)
		{
			sStar[s].spriteId = sStar[s].GetSpriteIdByName(sStarImg[0]);
			FlashBigger(sStar[s]);
			s++;
			yield return CoroutineTool.waitForSeconds_0_37;
		}
	}

	/// <summary>
	/// The newly lit star swells to 1.5 times its size and settles back; a star still swelling
	/// when the next one lights is put back at once.
	/// </summary>
	private void FlashBigger(tk2dSprite star)
	{
		if (SeqFlashBigger != null)
		{
			SeqFlashBigger.Kill(true);
			SeqFlashBigger = null;
		}
		Transform tr = star.transform;
		Vector3 sc = tr.localScale;
		SeqFlashBigger = DOTween.Sequence()
			.SetAutoKill(true)
			.SetUpdate(UpdateType.Fixed, true)
			.SetEase(Ease.Linear)
			.Append(tr.DOScale(sc * 1.5f, 0.15f))
			.Append(tr.DOScale(sc, 0.2f));
		SeqFlashBigger.Play();
	}

	public void GUIDE_DOStartCombat()
	{
		// Lets the guide start a fight through the same path as a tap on TeCol.
		M3UI_onStartCombatHandler(TeCol);
	}
}
