/*
 * A popup frame that offers two choices; each choice closes the frame and then runs a callback the
 * caller stored beforehand. Awake looks up the two buttons and the biaoTi label under IntroTop,
 * fills their text from language tags and wires the clicks. Callers then pass their handlers
 * through SetMigrateCallback and SetFortressCallback. A button click destroys the frame first and
 * then executes and clears the matching stored delegate. The close control plays a scale and fade
 * out, blocking touch until the scaler finishes.
 */
using UnityEngine;

///=============================================================
/// M3CheckFloor
/// choose between moving and fortress building
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3CheckFloor")]
public class M3CheckFloor : M3UI2DFrame
{
	public GameObject closeCheck;
	public GameObject IntroTop;

	/// <summary>
	/// Found by name under IntroTop in InitTabBiaoTi, so these are null until Awake runs.
	/// </summary>
	private GameObject GotoButton;
	private GameObject FortButton;

	private UILabel biaoTi;

	private TabScaler SScaler = new TabScaler();
	public GameObject ScalarGE;
	public GameObject MaskGE;

	/// <summary>
	/// Caller handlers wrapped as delegates; null until a Set call, and cleared both on use and on
	/// destroy.
	/// </summary>
	EventDelegate OnGotoCallback = null;
	EventDelegate OnFortressCallback = null;

	void Awake()
	{
		Init();
	}
	void OnDestroy()
	{
		if (OnGotoCallback != null)
		{
			OnGotoCallback.Clear();
			OnGotoCallback = null;
		}
		if (OnFortressCallback != null)
		{
			OnFortressCallback.Clear();
			OnFortressCallback = null;
		}
	}
	void Init()
	{
		// InitTabBiaoTi must run before the listener lines below, because it is what assigns
		// GotoButton and FortButton.
		InitTabBiaoTi();
		SScaler.Init(ScalarGE);
		SFader_s.Init(MaskGE);
		UIEventListener.Get(GotoButton).onClick = M3UI_onGotoButtonHandler;
		UIEventListener.Get(FortButton).onClick = M3UI_onFortButtonHandler;
		UIEventListener.Get(closeCheck).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		GotoButton = M3CC_LABEL.FindCall_objX(IntroTop, "GotoButton");
		UILabel t = M3CC_LABEL.FindCall_labelX(GotoButton, "Label");
		t.text = mb.GetLangByTag("moveIslandPropTitle");
		M3CC_LABEL.SetTeLabelScale(t, M3CC_LABEL.FONT_BUTTON);
		FortButton = M3CC_LABEL.FindCall_objX(IntroTop, "FortButton");
		UILabel ts = M3CC_LABEL.FindCall_labelX(FortButton, "Label");
		ts.text = mb.GetLangByTag("fortressBuildTitle");
		M3CC_LABEL.SetTeLabelScale(ts, M3CC_LABEL.FONT_BUTTON);

		biaoTi = M3CC_LABEL.FindCall_labelX(IntroTop, "biaoTi");
		biaoTi.text = mb.GetLangByTag("horde_fortress_check");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// Touch is blocked while the frame animates out; the callbacks that lift the block and
		// dismiss the panel are registered on the scaler before the scale-out starts.
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void SetMigrateCallback(EventDelegate.Callback del)
	{
		// Any earlier delegate is cleared before it is replaced, so only the latest handler is
		// kept.
		if (OnGotoCallback != null)
		{
			OnGotoCallback.Clear();
			OnGotoCallback = null;
		}
		OnGotoCallback = new EventDelegate(del);
	}

	public void SetFortressCallback(EventDelegate.Callback del)
	{
		if (OnFortressCallback != null)
		{
			OnFortressCallback.Clear();
			OnFortressCallback = null;
		}
		OnFortressCallback = new EventDelegate(del);
	}

	void M3UI_onGotoButtonHandler(GameObject go)
	{
		// The frame is destroyed before the callback runs, so it is already gone when the callback
		// executes.
		M3UI2DParent.DestroyFrame<M3CheckFloor>();

		if (OnGotoCallback != null)
		{
			// isValid skips a delegate that can no longer be called; the delegate is cleared
			// whether or not it ran, so it runs at most once.
			if (OnGotoCallback.isValid)
			{
				OnGotoCallback.Execute();
			}
			OnGotoCallback.Clear();
		}
	}
	void M3UI_onFortButtonHandler(GameObject go)
	{
		M3UI2DParent.DestroyFrame<M3CheckFloor>();
		if (OnFortressCallback != null)
		{
			if (OnFortressCallback.isValid)
			{
				OnFortressCallback.Execute();
			}
			OnFortressCallback.Clear();
		}
	}
}
