using UnityEngine;

/// <summary>
/// Popup listing the alliance troops stationed at a tile (one HordeTroopItem row each), built
/// from the snapshot FortressData.CopyToHordeTroopList takes of the troop map.
/// </summary>
public class M3HordeTroop : M3UI2DFrame
{
	public GameObject		GE;
	public GameObject		MaskGE;
	public GameObject		closeButton;
	public UILabel			biaoTi;
	public UILabel			emptyLabel;

	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;

	TabScaler				SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

		InitTabBiaoTi();

		TeSV.Init(16);
		TeRoll.Init();
		InitTabItem();
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag("horde_troop_title");

		M3CC_LABEL.SetTeLabelScale(emptyLabel, M3CC_LABEL.FONT_DESC_LOC);
		emptyLabel.text = mb.GetLangByTag("horde_troop_empty");

		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabItem()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			HordeTroopItem item = tabs[i] as HordeTroopItem;
			item.Init();
		}
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();

		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	/// <summary>
	/// A changed count resizes the list, which rebuilds its rows; with the same count the rows
	/// are redrawn here.
	/// </summary>
	void Build()
	{
		FortressData.CopyToHordeTroopList();
		int count = FortressData.HordeTroopList.Count;
		M3CC_LABEL.SetTeLabelInst(emptyLabel, count < 1);
		if (count != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(count);
		}
		else
		{
			ScrollSurface[] tabs = TeRoll.GetTab();
			for (int i = 0, iL = tabs.Length; i < iL; ++i)
			{
				HordeTroopItem item = tabs[i] as HordeTroopItem;
				item.ToBuild_1st();
			}
		}
	}

	/// <summary>
	/// Opens the list at depth after the troop reply; touch stays blocked until it has popped up.
	/// </summary>
	public static void M3UI_StatsHordeTroop(float depth)
	{
		M3HordeTroop frame = M3UI2DParent.GetOrCreateFrame<M3HordeTroop>();
		if (frame == null)
		{
			return;
		}

		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);
		frame.Build();
		frame.Popup(depth);
	}

	//! A troop left the tile: the list is taken again, only while the popup is in front.
	public static void StatsHordeTroopUpdate()
	{
		M3HordeTroop frame = M3UI2DParent.Find<M3HordeTroop>();
		if (frame == null || frame.DepthInBackground)
		{
			return;
		}

		frame.Build();
	}
}
