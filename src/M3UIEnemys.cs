/*
 * Shows a scrolling list of enemies that are attacking, under a shared board with a close button.
 * Awake sets up the board, title, scroll view and roll rows. Build copies enemy data into a list,
 * then either resizes the roll to the new count or refreshes the rows in place. The static
 * UpdateTECombat_now rebuilds the list only while the panel exists and is in the foreground.
 */
using UnityEngine;



  

public class M3UIEnemys : M3UI2DFrame

{

	#region 实例成员变量

	public M3UIRollObjects TeRoll;
	public M3SV_cr TeSV;
	M3UIBoard boardUI;



	#endregion



	void Awake()

	{ Init(); }



	#region 外观控制

	void Init()

	{

		InitTabBoard();

		InitTabBiaoTi();

		TeSV.Init(18);

		// The roll is force-awakened before Init, and both run before InitTabItem, which reads the
		// rows from GetTab.
		TeRoll.ForceAwake();

		TeRoll.Init();
		InitTabItem();
		SSlide_s.Init(gameObject);
	}



	void M3UI_onCloseGUI(GameObject go)

	{

		M3CC_LABEL.PlayCloseSound();

		FrameOnDismissed();

		M3GameTe.TouchProtect(true);

		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);

		SSlide_s.AddOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	

	void InitTabItem()

	{

		ScrollSurface[] arItems = TeRoll.GetTab();

		int numItems = arItems.Length;

		for (int index = 0; index < numItems; ++index)

		{

			// The `as` cast yields null for any row that is not an M3EnemyItem.
			M3EnemyItem wtbi = arItems[index] as M3EnemyItem;

			wtbi.Init();

		}

	}



	void InitTabBoard()

	{

		GameObject goUIRoot = M3CC_LABEL.LoadUI("board/M3UIBoard");

		if (goUIRoot == null)

		{ return; }



		GameObject goUI = NGUITools.AddChild(gameObject, goUIRoot);

		goUI.name = "M3UIBoard";

		boardUI = goUI.GetComponent<M3UIBoard>();



		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;

	}



	void InitTabBiaoTi()

	{

		if (boardUI == null)

		{ return; }



		boardUI.biaoTi.text = mb.GetLangByTag("attackedTitle");

		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

	}

	#endregion



	#region 面板逻辑

	public void Build()

	{

		// CopyEnemyToList must run before GetMAX so the count matches the copied data.
		M3CC_ENEMY.CopyEnemyToList();

		int num = M3CC_ENEMY.GetMAX();

		// 可能超过上限

		if(num != TeRoll.Capa)

		{

			// When the enemy count differs from the current capacity, the roll is reset to its
			// start and resized. When it is unchanged, each existing row is refreshed instead.
			TeRoll.ResetPosition();

			TeRoll.SetCapacity(num);

		}

		// 刷新

		else

		{ ToBuild_pub(); }

	}



	void ToBuild_pub()

	{

		ScrollSurface[] arItems = TeRoll.GetTab();

		int numItems = arItems.Length;

		for (int index = 0; index < numItems; ++index)

		{

			M3EnemyItem wtbi = arItems[index] as M3EnemyItem;

			wtbi.ToBuild_pub();

		}

	}



	public static void UpdateTECombat_now()

	{

		M3UIEnemys teRoot = M3UI2DParent.Find<M3UIEnemys>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		teRoot.Build();

	}

	#endregion

}
