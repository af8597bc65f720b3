/*
 * Builds a three-column grid of selectable ship items and lets the player pick one ship and a
 * count for it. On confirm, it writes the choice into a combat, defend or arena slot. Awake runs
 * Init, which creates the board, the grid and the slider binding. Build must come after that,
 * because it stores the target slot and selects the first item. WarshipList owns the items and the
 * selected index and reports selection changes to M3UIWarship, which handles highlighting and the
 * slider. The slider sets the count on whichever item GetSel returns.
 */
using UnityEngine;
using System.Collections;

//--------------------------------------------------------------------------//
[System.Serializable]
public class WarshipList
{
//	为list的item准备的窗口，必要时需要滚动
	public Transform root;
	
	//模型
	public GameObject prefab;
	
	/// <summary>
	/// Owning dialog, set in Init; every selection change is forwarded to it as a ToUnselect or
	/// ToSelect call.
	/// </summary>
	private M3UIWarship mWarship;
	
	/// <summary>
	/// Indexed by AutoItemID, which is each item's creation index, so mPrevSelectID can index this
	/// array directly.
	/// </summary>
	private M3WarshipItem[]	mTabWarships = new M3WarshipItem[0];
	
	//上一次选中的数据
	private int mPrevSelectID = -1;
	
	public void Init(M3UIWarship pThis)
	{
		// Items sit in three columns at x -112, 0 and 112, with rows 155 units apart going down;
		// for example, i = 4 gives column 1 and row 1, so (0, -155).
		float ofY_n = -155f;
		float[] ofX = new float[]{-112, 0, 112};
		
		// The shared list is refreshed before it is read, and each entry is cast to int as the
		// item's ShipID.
		M3CC_SHIP_DEFIND.COMBAT_ToWithList();
		ArrayList templist = M3CC_SHIP_DEFIND.s_WithShipList;
		
		//copy
		mTabWarships = new M3WarshipItem[templist.Count];
		mWarship = pThis;
		
		int i = 0;
		int _x = 0;
		int _y = 0;
		int max = templist.Count;
		for(i=0; i<max; i++)
		{
			//static
			GameObject go = NGUITools.AddChild(root.gameObject, prefab);
			go.name = "M3Warship-" + i.ToString("D3");
			
			_x = i % 3;
			_y = i / 3;
			
			//EventListener
			UIEventListener.Get(go).onClick = MWSF_onSelectHandler;
			
			//座标偏移
			Transform trans = go.transform;
			trans.localPosition = new Vector3(ofX[_x], _y * ofY_n, 0);
			
			//widget -- 可以点击
			M3WarshipItem item = go.GetComponent<M3WarshipItem>();
			item.ShipID = (int)templist[i];
			item.AutoItemID = i;
			item.ToBuild();
			
			mTabWarships[i] = item;
		}
	}
	
	/// <summary>
	/// Clicking the item that is already selected does nothing. Otherwise the previous item is
	/// unselected first, and the new index is stored before ToSelect, so anything inside ToSelect
	/// that calls GetSel already sees the new item.
	/// </summary>
	private void MWSF_onSelectHandler(GameObject o)
	{
		M3WarshipItem item = o.GetComponent<M3WarshipItem>();
		if(item == null)
		{
			return;
		}
		
		//----------
		if(item.AutoItemID != mPrevSelectID)
		{
			if(mPrevSelectID >= 0)
			{
				M3WarshipItem pitem = mTabWarships[mPrevSelectID];
				mWarship.ToUnselect(pitem);
			}
			
			mPrevSelectID = item.AutoItemID;
			mWarship.ToSelect(item);
		}
	}
	
	/// <summary>
	/// Returns null while nothing has been selected or the grid is empty.
	/// </summary>
	public M3WarshipItem GetSel()
	{
		//error
		if(mPrevSelectID < 0){return null;}
		if(mTabWarships.Length < 1){return null;}

		return mTabWarships[mPrevSelectID];
	}
	
	/// <summary>
	/// Unlike a click, this runs even when idx is the current index, so that item is unselected
	/// (count reset to 0) and then selected again.
	/// </summary>
	public void SetSel(int idx)
	{
		//error
		if(mTabWarships.Length < 1){return;}
		
		if(mPrevSelectID >= 0)
		{
			M3WarshipItem pitem = mTabWarships[mPrevSelectID];
			mWarship.ToUnselect(pitem);
		}
		//----------
		mPrevSelectID = idx;
		mWarship.ToSelect(mTabWarships[mPrevSelectID]);
	}
	
	public M3WarshipItem[] GetTab()
	{
		return mTabWarships;
	}
}
//--------------------------------------------------------------------------//

public class M3UIWarship : M3UIDialogFrame
{//------------------------------标准管线---------------------------------//
	//UI control

	public WarshipList tabWarshipRoot;
	private M3UIBoard boardUI;

	public UISlider sliderCount;
	public UILabel	shipCountLabel;

	public GameObject	okButton;
	public GameObject	cancelButton;
	private UILabel		btnOkLabel;
	private UILabel		btnCannoLabel;
	public M3SV_cr TeSV;
//------------------------------------------------------//

	private StretchedSticker	SSticker;

	//--动画对象
	private TabFader	SFader = new TabFader();
	
	/// <summary>
	/// Target slot received in Build and passed to every store call in SetDefendUpdate.
	/// </summary>
	private int byWarshipPos;
	
	//----------------------------
	private void Awake()
	{
		Init();
	}
	
	//动态帧建立
	private void Init()
	{
		InitTabBoard();
		//为list的item准备的窗口，必要时需要滚动
		//warship
		tabWarshipRoot.Init(this);
		
		SFader.Init(gameObject);
		
		TeSV.Init(20);
		SSticker = TeSV.root.GetComponent<StretchedSticker>();
		// After the board is stretched, the grid is laid out again to fit the new width.
		SSticker.SetOnStretched(M3UI_onSticker, true);
		
		MWSF_UpdateBiaoTi_now();
		
		UIEventListener.Get(cancelButton).onClick = MWSF_onCancelButtonHandler;
		UIEventListener.Get(okButton).onClick = MWSF_onOkButtonHandler;
		
		EventDelegate.Add(sliderCount.onChange, MWSF_onSliderChanged);
	}
	
	private void InitTabBoard()
	{
		//board	Container
		GameObject temp = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if(temp == null){return;}
		GameObject go = NGUITools.AddChild(this.gameObject, temp);
		go.name = "M3UIBoard";
		boardUI = go.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick = MWSF_onCancelButtonHandler;
	}
	
	/// <summary>
	/// Call only after Awake has built the grid, since SetSel(0) reads the item array.
	/// </summary>
	public void Build(int byPos)
	{
		byWarshipPos = byPos;

		//--默认选中第1只
		tabWarshipRoot.SetSel(0);
		
		M3CC_LABEL.ForceFadeTo(ref SFader);
	}
	
	private void M3UI_onSticker()
	{
		float pitchside = -155f;
		float vf = 90f;
		// Columns are spread over the stretched width; for example, width 450 gives coverSide =
		// 450 - 270 = 180 and per = 90 + 60 = 150, so columns sit at x -150, 0 and 150.
		float coverSide = Mathf.FloorToInt(SSticker.StretchedWidth - vf * 3f);
		float per = vf + Mathf.FloorToInt(coverSide / 3f);
		
		M3WarshipItem[] tab = tabWarshipRoot.GetTab();
		
		float[] ofX = new float[]{-1f, 0f, 1f};
		
		int test = 0;
		for (int i = 0, count = tab.Length; i < count; i += 1)
		{
			M3WarshipItem item = tab[i];
			// j is the row and test is the column; for example, i = 5 gives row 1 and column 2, so
			// (150, -155).
			int j = System.Math.DivRem(i, 3, out test);
			Transform trans = item.transform;
			trans.localPosition = new Vector3(ofX[test] * per, j * pitchside, 0);
		}
	}

	private void MWSF_UpdateBiaoTi_now()
	{
		if(boardUI == null){return;}
		boardUI.biaoTi.text = mb.GetLangByTag("choiceFleet");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		//--确认按钮
		btnOkLabel = okButton.GetComponentInChildren<UILabel>();
		btnOkLabel.text = mb.GetLangByTag("ok");
		M3CC_LABEL.SetTeLabelScale(btnOkLabel, M3CC_LABEL.FONT_BUTTON);
		
		//--取消按钮
		btnCannoLabel = cancelButton.GetComponentInChildren<UILabel>();
		btnCannoLabel.text = mb.GetLangByTag("cancel");
		M3CC_LABEL.SetTeLabelScale(btnCannoLabel, M3CC_LABEL.FONT_BUTTON);
		
		//--已选戰艦
		shipCountLabel.text = "0";
	}
	
	private void MWSF_onSliderChanged()
	{
		M3WarshipItem sel = tabWarshipRoot.GetSel();
		if(sel == null)
		{
			return;
		}
		
		float sorted = (float)UISlider.current.value;
		int max = M3CC_SHIP_AP.GetMAX_army(sel.WithCount);
		// The slider fraction is scaled to the selected ship's maximum and rounded up, with at
		// least 1; for example, 0.5 of 7 gives 4, and 0 gives 1.
		int idx = Mathf.Max(1, Mathf.CeilToInt(sorted * max));
		
		shipCountLabel.text = idx.ToString();
		sel.ForceSetUpdate(idx);
	}
	
	public void ToUnselect(M3WarshipItem s)
	{
		//status
		s.SetHighCountCtrl(false);
		
		//data
		s.ForceSetUpdate(0);
	}
	
	/// <summary>
	/// Highlights the item, then sets the slider to full and forces it to update, so the count
	/// starts at the maximum.
	/// </summary>
	public void ToSelect(M3WarshipItem s)
	{
		//status
		s.SetHighCountCtrl(true);
		
		//data
		int max = M3CC_SHIP_AP.GetMAX_army(s.WithCount);
		sliderCount.sliderValue = 1f;
		sliderCount.ForceUpdate();
	}
	
	/// <summary>
	/// Touch input is blocked until the fade-out finishes; then protection is lifted and the panel
	/// dismissed, in that order.
	/// </summary>
	private void MWSF_onCancelButtonHandler(GameObject o)
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3GameTe.TouchProtect(true);
		
		SFader.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SFader.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceFadeOut(ref SFader);
	}
	
	/// <summary>
	/// Confirm dismisses at once with no fade, and writes nothing when no item is selected.
	/// </summary>
	private void MWSF_onOkButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3WarshipItem sel = tabWarshipRoot.GetSel();
		if(sel != null)
		{	
			SetDefendUpdate(sel);
		}
		DismissPanel();
		
		return;
	}
	
	private void SetDefendUpdate(M3WarshipItem s)
	{//-根据客户端的状态决定数据行为
		int ct = s.value;
		// State 2 writes a combat slot, 1 a defend slot and 3 an arena mirror; any other value
		// writes nothing. Each branch copies to shared data before refreshing the matching screen.
		int st = M3DefendItem.sSelectState;
		
		if(st == 2)
		{
			M3CC_SHIP_DEFIND.COMBAT_SetSTShip(byWarshipPos, s.ShipID, ct);
			M3CC_SHIP_DEFIND.COMBAT_CopyToShare();
			//--刷新
			M3UIDefended.SetDefendUpdate_now(byWarshipPos);
		}
		else
		if(st == 1)
		{
			// The chosen count ct is passed for both count arguments.
			ShipData.SetDefendShip(byWarshipPos, s.ShipID, ct, ct);
			M3CC_SHIP_DEFIND.DEFEND_CopyToShare();
			//--刷新
			M3UIDefended.SetDefendUpdate_now(byWarshipPos);
		}
		
		else
		if(st == 3)
		{
			M3CC_ARENA.ARENA_SetMirror(byWarshipPos, s.ShipID, ct);
			M3CC_ARENA.ARENA_CopyToShare();
			//--刷新
			M3UIArena.SetArenaUpdate_now(byWarshipPos);
		}
	}
}
