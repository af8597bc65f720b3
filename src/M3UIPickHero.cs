/*
 * Hero-picking dialog that shows a hero list and an embedded device panel, sliding one out as the
 * other comes in. It also gives static guide hooks that find the open dialog to report screen
 * positions and sizes or to trigger taps. Awake runs Init, which loads the board and the device
 * panel, fills the list and binds the buttons. Build resets the view to the list and fades the
 * dialog in. Sliding the list out disables the list's colliders, the drag and the OK and cancel
 * buttons, and sliding it back re-enables them, so only one side takes input at a time. On
 * confirm, the selected hero goes to the defend or arena screen chosen by a static select state.
 */
using UnityEngine;
using DG.Tweening;

public class M3UIPickHero : M3UIDialogFrame
{
public PickHeroList PickHeroRoot;
private M3UIBoard boardUI;

public GameObject	okButton;
public GameObject	cancelButton;
private UILabel		confirmBtnLabel;
private UILabel		cannoBtnLabel;

//--动画对象
private TabFader	SFader = new TabFader();
/// <summary>
/// Animates TopSticker, the hero list container, horizontally for the list and device swap.
/// </summary>
private TabSlider	SSlider = new TabSlider();
public GameObject TopSticker;

/// <summary>
/// Stays null if the device prefab fails to load; public methods that use it check for null first.
/// </summary>
private M3DeviceBuiltin mBuiltin;
public M3SV_cr TeSV;



private void Awake()
{
	Init();
}

/// <summary>
/// The board and device panel are created before the list is filled; the title and button labels
/// are set only after the board exists.
/// </summary>
private void Init()
{
	InitTabBoard();
	InitTabDevBuiltin();
	
	PickHeroRoot.InitTabAtlas();
	PickHeroRoot.Init(this);
	
	SFader.Init(gameObject);
	SSlider.Init(TopSticker);
	
	TeSV.Init(45);

	
	//固定資訊
	M3UI_UpdateBiaoTi_now();

	//static UI
	InitGUIButtons();
}

private void InitGUIButtons()
{
	UIEventListener.Get(cancelButton).onClick = M3UI_onCancelButtonHandler;
	UIEventListener.Get(okButton).onClick = M3UI_onOkButtonHandler;
}


/// <summary>
/// The panel is bound to style 1 before Init, and its button icon is set off right after creation.
/// </summary>
private void InitTabDevBuiltin()
{
	GameObject temp = M3CC_LABEL.LoadUI("Builtin/M3DevSOBuiltin");
	if(temp == null){return;}
	GameObject go = NGUITools.AddChild(this.gameObject, temp);
	go.name = "M3DevSOBuiltin";
	
	mBuiltin = go.GetComponent<M3DeviceBuiltin>();
	mBuiltin.BindStyle(1);
	mBuiltin.Init();
	
	M3CC_LABEL.SetButtonIcon(go, false);
}

private void InitTabBoard()
{
	//board	Container
	GameObject temp = M3CC_LABEL.LoadUI("board/M3UIBoard");
	if(temp == null){return;}
	GameObject go = NGUITools.AddChild(this.gameObject, temp);
	go.name = "M3UIBoard";
	
	boardUI = go.GetComponent<M3UIBoard>();
	UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCancelButtonHandler;
}

private void M3UI_UpdateBiaoTi_now()
{
	if(boardUI == null){return;}
	boardUI.biaoTi.text = mb.GetLangByTag("choiceFleet");
	M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
	
	
	confirmBtnLabel = okButton.GetComponentInChildren<UILabel>();
	confirmBtnLabel.text = mb.GetLangByTag("ok");
	M3CC_LABEL.SetTeLabelScale(confirmBtnLabel, M3CC_LABEL.FONT_BUTTON);
	
	cannoBtnLabel = cancelButton.GetComponentInChildren<UILabel>();
	cannoBtnLabel.text = mb.GetLangByTag("cancel");
	M3CC_LABEL.SetTeLabelScale(cannoBtnLabel, M3CC_LABEL.FONT_BUTTON);
}

private void M3UI_onCancelButtonHandler(GameObject go)
{
	M3CC_LABEL.PlayCloseSound();
	
	M3GameTe.TouchProtect(true);
	
	SFader.SetOnFinished(M3GameTe.TouchProtect_dis, true);
	SFader.AddOnFinished(DismissPanel, true);
	M3CC_LABEL.ForceFadeOut(ref SFader);
}

private void M3UI_onOkButtonHandler(GameObject go)
{
	M3CC_LABEL.PlayCloseSound();
	
	M3PickHeroItem sel = PickHeroRoot.GetSel();
	if(sel != null)
	{
		SetDefendUpdate(sel);
	}
	DismissPanel();
	
	return;
}

/// <summary>
/// Snaps to the list-visible state without animation, then fades the dialog in.
/// </summary>
public void Build()
{
	DOInfeedRecovery();
	M3CC_LABEL.ForceFadeTo(ref SFader);
}

//----------------------//
public void ForceCheckUpdateSLOT()
{
	if(mBuiltin == null)
	{
		return;
	}
	
	if(NGUITools.GetActive(mBuiltin.gameObject))
	{
		mBuiltin.ToBuild();
	}
	
	if(NGUITools.GetActive(TopSticker))
	{
		ToBuild_RefreshSLOT();
	}
}

private void ToBuild_RefreshSLOT()
{
	M3PickHeroItem[] tab = PickHeroRoot.GetTab();
	for (int i = 0, count = tab.Length; i < count; i += 1)
	{
		tab[i].ToBuild();
	}
}

//----------------------//
private void SetDefendUpdate(M3PickHeroItem s)
{
	int by = M3DefendHero.sSelectState;
	
	if(by == 2)
	{
		M3UIDefended.SetDefendHero_now(s.AutoHeroID);
	}
	else
	if(by == 1)
	{
		M3UIDefended.SetDefendHero_now(s.AutoHeroID);
	}
	else
	if(by == 3)
	{
		M3UIArena.SetArenaHero_now(s.AutoHeroID);
	}
}

/// <summary>
/// Slides the list out, brings the device panel in, then assigns heroID and rebuilds the panel.
/// </summary>
public void UpdateInfeedTo(int heroID)
{
	if(mBuiltin == null)
	{return;}
	
	M3UI_DOInfeedOut();
	mBuiltin.M3UI_DOInfeedTo();
	mBuiltin.HeroID = heroID;
	mBuiltin.ToBuild();
}

/// <summary>
/// Reverses UpdateInfeedTo: the device panel slides out and the list slides back in.
/// </summary>
public void UpdateInfeedOut()
{
	if(TopSticker == null){return;}
	mBuiltin.M3UI_DOInfeedOut();
	M3UI_DOInfeedTo();
}

/// <summary>
/// Instant reset used by Build: device panel hidden and list placed with input enabled.
/// </summary>
private void DOInfeedRecovery()
{
	if(mBuiltin != null)
	{
		mBuiltin.M3UI_DOInfeedOut_now();
	}
	
	if(TopSticker != null)
	{
		M3UI_DOInfeedTo_now();
	}
}

/// <summary>
/// Turns list input off while the device panel is in front: item colliders, the scroll drag and
/// both buttons.
/// </summary>
public void ToBuild_dis()
{
	M3PickHeroItem[] tab = PickHeroRoot.GetTab();
	for (int i = 0, count = tab.Length; i < count; i += 1)
	{
		tab[i].disCollider(false);
	}
	//////////////////////////////////////////////////////////////////////////
	
	if(TeSV.boxDragInst != null)
	{
		TeSV.boxDragInst.enabled = false;
	}
	//////////////////////////////////////////////////////////////////////////
	
	M3CC_LABEL.SetButtonIcon(okButton, false);
	M3CC_LABEL.SetButtonIcon(cancelButton, false);
}

public void ToBuild_no_dis()
{
	M3PickHeroItem[] tab = PickHeroRoot.GetTab();
	for (int i = 0, count = tab.Length; i < count; i += 1)
	{
		tab[i].disCollider(true);
	}
	//////////////////////////////////////////////////////////////////////////
	
	if(TeSV.boxDragInst != null)
	{
		TeSV.boxDragInst.enabled = true;
	}
	//////////////////////////////////////////////////////////////////////////
	
	M3CC_LABEL.SetButtonIcon(okButton, true);
	M3CC_LABEL.SetButtonIcon(cancelButton, true);
}

//////////////////////////////////////////////////////////////////////////////

public void M3UI_DOInfeedOut()
{
	float by = M3UI2DParent.MANUAL_WIDTH_n * -1f;
	
	M3GameTe.TouchProtect(true);
	
	SSlider.SetOnFinished(ToBuild_dis, true);
	SSlider.AddOnFinished(M3GameTe.TouchProtect_dis, true);
	M3CC_LABEL.SlideInfeedOut(SSlider, by);
}

/// <summary>
/// Slides the list back with no touch protection, and re-enables list input when the slide
/// finishes.
/// </summary>
public void M3UI_DOInfeedTo()
{
	float by = M3UI2DParent.MANUAL_WIDTH_n * -1f;
	
	SSlider.SetOnFinished(ToBuild_no_dis, true);
	M3CC_LABEL.SlideInfeedTo(SSlider, by);
}

/// <summary>
/// Places the list at the origin at once and re-enables input with no animation.
/// </summary>
public void M3UI_DOInfeedTo_now()
{
	float by = M3UI2DParent.MANUAL_WIDTH_n * -1f;
	
	SSlider.slide2 = Vector3.zero;
	ToBuild_no_dis();
}

//////////////////////////////////////////////////////////////////////////////

private static M3UIPickHero CheckGoto1st()
{
	//check
	M3UIPickHero goto1st = M3UI2DParent.FindDialog<M3UIPickHero>();
	
	return goto1st;
}

/// <summary>
/// Guide hooks read item[0] with no length check, so the list needs at least one entry. Coordinates
/// are rounded up, for example -12.3 becomes -12, and a missing dialog returns
/// GuideSeries.PixelGotoZero.
/// </summary>
public static int[] GUIDE_GotoHero_Select_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return GuideSeries.PixelGotoZero;}
	
	//get tab
	M3PickHeroItem[] item = goto1st.PickHeroRoot.GetTab();
	
	//devicelocal
	Vector3 pos = GuideData.LocalInParents(item[0].PickSDev);
	int[] xy = new int[2];
	xy[0] = Mathf.CeilToInt(pos.x);
	xy[1] = Mathf.CeilToInt(pos.y);
	return xy;
}

/// <summary>
/// Highlight size is the item background scale plus padding; for example, scale 100 by 80 gives 126
/// by 104.
/// </summary>
public static int[] GUIDE_ScaleHero_Select_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return GuideSeries.PixelGotoZero;}
	
	//get tab
	M3PickHeroItem[] item = goto1st.PickHeroRoot.GetTab();
	GameObject go = item[0].PickSDev;
	
	//scale find
	GameObject bg = M3CC_LABEL.FindCall_objX(go, "Background");
	if(bg == null){return GuideSeries.PixelGotoZero;}
	Vector3 scale = bg.transform.localScale;
	int[] xy = new int[2];
	xy[0] = 26 + Mathf.CeilToInt(scale.x);
	xy[1] = 24 + Mathf.CeilToInt(scale.y);
	return xy;
}

public static void GUIDE_DOPickHero_Select_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return;}
	
	//get tab
	M3PickHeroItem[] item = goto1st.PickHeroRoot.GetTab();
	item[0].GUIDE_DOSelect_1st();
}


/// <summary>
/// Forwards the guided tap to the device panel's back button.
/// </summary>
public static void GUIDE_DOPickHero_Back1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return;}
	
	goto1st.mBuiltin.GUIDE_DOBackButton_1st();
}

public static void GUIDE_DOPickDevice_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return;}
	
	goto1st.mBuiltin.GUIDE_DOPickDevice_1st();
}

/// <summary>
/// Unlike the item hooks, a missing dialog here yields an empty array rather than PixelGotoZero.
/// </summary>
public static int[] GUIDE_GotoHero_Device_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	//devicelocal
	Vector3 pos = goto1st.mBuiltin.GUIDE_GotoDevice_1st();
	int[] xy = new int[2];
	xy[0] = Mathf.CeilToInt(pos.x);
	xy[1] = Mathf.CeilToInt(pos.y);
	return xy;
}

public static int[] GUIDE_ScaleHero_Device_1st()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	//devicelocal
	Vector3 pos = goto1st.mBuiltin.GUIDE_ScaleDevice_1st();
	int[] xy = new int[2];
	xy[0] = 16 + Mathf.CeilToInt(pos.x);
	xy[1] = 14 + Mathf.CeilToInt(pos.y);
	return xy;
}


//----------------------//
public static int[] GUIDE_GotoHeroBackButton()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	Vector3 pos = goto1st.mBuiltin.GUIDE_GotoBackButton();
	int[] xy = new int[2];
	xy[0] = Mathf.CeilToInt(pos.x);
	xy[1] = Mathf.CeilToInt(pos.y);
	return xy;
}

public static int[] GUIDE_ScaleHeroBackButton()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	Vector3 pos = goto1st.mBuiltin.GUIDE_ScaleBackButton();
	int[] xy = new int[2];
	xy[0] = 20 + Mathf.CeilToInt(pos.x);
	xy[1] = 24 + Mathf.CeilToInt(pos.y);
	
	return xy;
}

public static int[] GUIDE_GotoHeroOkayButton()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	Vector3 pos = GuideData.LocalInParents(goto1st.okButton);
	
	int[] xy = new int[2];
	xy[0] = Mathf.CeilToInt(pos.x);
	xy[1] = Mathf.CeilToInt(pos.y);
	return xy;
}

/// <summary>
/// Highlight size is the OK button's box collider size plus 16 by 14 padding; an empty array is
/// returned when there is no collider.
/// </summary>
public static int[] GUIDE_ScaleHeroOkayButton()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return new int[0];}
	
	BoxCollider col = (BoxCollider)goto1st.okButton.collider;
	if(col == null){return new int[0];}
	
	int[] xy = new int[2];
	xy[0] = 16 + Mathf.CeilToInt(col.size.x);
	xy[1] = 14 + Mathf.CeilToInt(col.size.y);
	return xy;
}

/// <summary>
/// Runs the OK handler as if the button were tapped, confirming the current selection and
/// dismissing the dialog.
/// </summary>
public static void GUIDE_DOCheckHeroButton()
{
	//check
	M3UIPickHero goto1st = CheckGoto1st();
	if(goto1st == null){return;}
	goto1st.M3UI_onOkButtonHandler(goto1st.okButton);
}
//----------------------//
}
