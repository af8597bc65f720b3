/*
 * Drives one chapter tile on the chapter list. Init hides the parts and hooks the tap. ToBuild
 * fills the tile from the chapter table entry at AutoID and decides whether the chapter is locked.
 * A tap flashes the tile before the chapter view opens. Chapter 21 is drawn with an animator
 * instead of an icon and label, unlocks by building level rather than story progress, and fetches
 * its log from StoryData before its view opens.
 */
using DG.Tweening;
using UnityEngine;

public class M3Chapter : MonoBehaviour
{
	public const int k_gamelvl_starlab = 21;

	public int AutoID;

	public tk2dSprite img;

	public tk2dSprite locked;

	public tk2dSlicedSprite bg;

	public tk2dSpriteAnimator AS;

	public GameObject namedGE;

	public UILabel chapterLabel;

	public UILabel FiniLabel;

	private string mChapterName;

	private FlashOkFader SOkFader_s = new FlashOkFader();

	/// <summary>
	/// Level ids of the chapter, copied from the table in ToBuild; until then it holds no ids.
	/// </summary>
	private int[] mAutolist = new int[0];

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(chapterLabel, M3CC_LABEL.FONT_MEMO_007);
		M3CC_LABEL.SetButtonIcon(namedGE, false);
		M3CC_LABEL.SetTk2DSpriteInst(img, false);
		M3CC_LABEL.SetAnimatorFX(AS, false);
		UIEventListener.Get(base.gameObject).onClick = M3UI_onCheckPointHandler;
	}

	private void OnDestroy()
	{
		// Killing the flash tweens stops them from driving the sprite after this tile is
		// destroyed.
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

	private void g_PrintedSize(UILabel label)
	{
		float scale = label.cachedTransform.localScale.x;
		Vector2 printedSize = label.font.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle);
		// Width is capped at 295 before the 1.25 factor: printed width 100 at scale 2 gives 200.3
		// and a 250.375 by 26.25 background, and the cap allows at most 368.75.
		float width = Mathf.Min(295f, (printedSize.x + 0.15f) * scale);
		bg.dimensions = new Vector2(width, 21f) * 1.25f;
	}

	public void ToBuild()
	{
		// The indexer throws if AutoID has no entry in the chapter table.
		mb_gamelvl_index chapter = mb_gamelvl_sp.gamelvl_index_map[AutoID];
		mChapterName = mb.GetLangByTag(chapter.szName);
		mAutolist = chapter.list;
		if (chapter.nID == 21)
		{
			M3CC_LABEL.SetButtonIcon(namedGE, false);
			M3CC_LABEL.SetAnimatorFX(AS, true);
			M3CC_LABEL.SetTk2DSpriteInst(img, false);
			AS.playAutomatically = false;
			AS.PlayFromFrame("tear-ani", 0);
		}
		else
		{
			M3CC_LABEL.SetAnimatorFX(AS, false);
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			img.spriteId = img.GetSpriteIdByName(chapter.szIconAddr);
			M3CC_LABEL.SetButtonIcon(namedGE, true);
			chapterLabel.text = mChapterName;
			g_PrintedSize(chapterLabel);
		}
		bool isLocked = true;
		if (chapter.nID == 1)
		{
			isLocked = false;
		}
		else if (chapter.nID == k_gamelvl_starlab)
		{
			// Chapter 21 opens once the command center reaches the unlock level stored under key
			// PosAndIDToU16(13, 1); with no such entry it stays locked.
			int limitKey = mb.PosAndIDToU16(13, 1);
			if (mb.build_limit_map.ContainsKey(limitKey))
			{
				mb_build_limit limit = mb.build_limit_map[limitKey];
				if (BuildData.commandCenterLevel >= limit.nUnlockLevel)
				{
					isLocked = false;
				}
			}
		}
		else
		{
			// Locked while story progress is more than one below the chapter's first level id:
			// with a first id of 1001, progress 999 gives -2 and locks, and 1000 gives -1 and
			// unlocks. mAutolist must not be empty here.
			isLocked = ChaID.sData.nGameLvl62 - mAutolist[0] < -1;
		}
		M3CC_LABEL.SetTk2DSpriteInst(locked, isLocked);
		if (isLocked)
		{
			// Locked tiles switch the icon to the shared gray material; unlocked ones rebuild
			// their own.
			img.GetComponent<Renderer>().sharedMaterial = ChapterList.grayMaterial;
		}
		else
		{
			img.UpdateMaterial_now();
		}
		int starByChapter = StoryData.GetStarByChapter(ref mAutolist);
		// Stars are shown out of a fixed 48.
		FiniLabel.text = string.Format("{0}/48", starByChapter);
		if (isLocked && chapter.nID == 21)
		{
			M3CC_LABEL.SetTeColInst(base.gameObject, true);
			// A locked chapter 21 answers taps with its intro text instead of opening the chapter.
			UIEventListener.Get(base.gameObject).onClick = M3UI_onTearLockedHandler;
		}
		else
		{
			M3CC_LABEL.SetTeColInst(base.gameObject, !isLocked);
		}
	}

	public void ToSetStarNum_now()
	{
		int starByChapter = StoryData.GetStarByChapter(ref mAutolist);
		FiniLabel.text = string.Format("{0}/48", starByChapter);
	}

	private void M3UI_onTearLockedHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		float nearDEPTH = M3UI2DParent.GetNearDEPTH<M3Storyline>(M3UI2DParent.DEPTH_TOP3);
		string text = mb.GetLangByTag("lab_skill_scene_info");
		M3TearIntro.M3UI_GotoIntro_px(text, nearDEPTH);
	}

	private void M3UI_onCheckPointHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (AutoID == 21)
		{
			// Chapter 21 flashes the animator's current sprite, because its img stays hidden.
			SOkFader_s.img = AS.Sprite as tk2dSprite;
		}
		else
		{
			SOkFader_s.img = img;
		}
		SOkFader_s.SetOnFinished(M3UI_onCheckPoint_callback, true);
		M3CC_LABEL.FlashGrayDelegate(SOkFader_s);
	}

	private void M3UI_onCheckPoint_callback()
	{
		M3CC_CHECKPOINT.CHECKPOINT_Story(AutoID);
		if (AutoID == 21)
		{
			// The view for chapter 21 waits for the tear log reply, through a one-shot listener.
			StoryData.SetOnGamelvlLogRst(M3UI_onAckGamelvlLogRst, true);
			StoryData.ReqGetTearlog();
		}
		else
		{
			M3UI_onAckGamelvlLogRst();
		}
	}

	private void M3UI_onAckGamelvlLogRst()
	{
		// If no frame comes back, nothing opens and touch protection is never turned on.
		M3UIChapter orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIChapter>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		// Protection turns on before the slide and off when the slide ends.
		orCreateFrame.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
		orCreateFrame.AddOnSlideTo(GuideGamelvl.AckOnGuideGamelvlEvent, true);
		orCreateFrame.Build(AutoID);
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}

	public void GUIDE_DOGotoChapter()
	{
		// Lets the guide open a chapter through the same flash and callback path as a tap.
		M3UI_onCheckPointHandler(base.gameObject);
	}
}
