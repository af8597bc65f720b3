/*
 * Runs the arena defense tab: six defend items in two columns plus one hero slot, in either view
 * state (SArenaState 0) or edit state (1). Init must run once before Build, because Build uses the
 * labels, the sticker layout callback and the hero slot that Init sets up. The button handlers
 * change the mirror data held in M3CC_ARENA and then rebuild the items. The okay button packs the
 * six Mirror records into one byte buffer and sends it. When the reply arrives, the mirror is
 * saved and the tab returns to view state.
 */
using UnityEngine;
using System;

public class M3TabArena : MonoBehaviour
{
    public DefendList TeDefendRoot;
    public GameObject dispButton;
    public GameObject maxForcesButton;
    public GameObject okayButton;
    public GameObject formButton;
	public M3DefendHero heroDefend;

    UILabel dispButtonLabel;
    UILabel maxForcesLabel;
    UILabel okayButtonLabel;
    UILabel formButtonLabel;

    public UILabel TipLabel;
    public UILabel biaoTiCmd;
    public UILabel biaoTiLabel;

    TabFader SFader = new TabFader();

	StretchedSticker SSticker;

	/// <summary>
	/// Static, so every instance and M3UIArena share it. M3ASF_SetState treats only 1 as edit, and
	/// M3UIArena sets it to 0 each time this tab is shown.
	/// </summary>
	public static int SArenaState = 0;

    public void Init()
    {
		TeDefendRoot.Init();

        InitTabBiaoTi();

        SFader.Init(gameObject);
		SSticker = GCBetter.X_GetComponent<StretchedSticker>(TeDefendRoot.root);
		// Registers the layout callback below, so item positions and scale are worked out from the
		// sticker's stretched width rather than fixed.
		SSticker.SetOnStretched(M3UI_onStickerGUI, true);

		heroDefend.Init();

		UIEventListener.Get(dispButton).onClick = M3ASF_onDispButtonHandler;
		M3CC_LABEL.SetTeColDepth(dispButton, -3.75f);
		UIEventListener.Get(maxForcesButton).onClick = M3ASF_onMaxForcesHandler;
		M3CC_LABEL.SetTeColDepth(maxForcesButton, -3.75f);
		UIEventListener.Get(okayButton).onClick = M3ASF_onOkayButtonHandler;
		M3CC_LABEL.SetTeColDepth(okayButton, -3.75f);
		UIEventListener.Get(formButton).onClick = M3ASF_onFormHandler;
		M3CC_LABEL.SetTeColDepth(formButton, -3.75f);
    }

    void InitTabBiaoTi()
    {
        dispButtonLabel = M3CC_LABEL.FindCall_labelX(dispButton, "Label");
        dispButtonLabel.text = mb.GetLangByTag("setFleet");
        M3CC_LABEL.SetTeLabelScale(dispButtonLabel, M3CC_LABEL.FONT_BUTTON);

        formButtonLabel = M3CC_LABEL.FindCall_labelX(formButton, "Label");
        formButtonLabel.text = mb.GetLangByTag("set_formation");
        M3CC_LABEL.SetTeLabelScale(formButtonLabel, M3CC_LABEL.FONT_BUTTON);

        maxForcesLabel = M3CC_LABEL.FindCall_labelX(maxForcesButton, "Label");
        maxForcesLabel.text = mb.GetLangByTag("autoMaxPower");
        M3CC_LABEL.SetTeLabelScale(maxForcesLabel, M3CC_LABEL.FONT_BUTTON);

        okayButtonLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
        okayButtonLabel.text = mb.GetLangByTag("challenge_scene_save_setting");
        M3CC_LABEL.SetTeLabelScale(okayButtonLabel, M3CC_LABEL.FONT_BUTTON);

        biaoTiLabel.text = mb.GetLangByTag("challenge_scene_current_setting");
        M3CC_LABEL.SetTeLabelScale(biaoTiLabel, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(biaoTiCmd, M3CC_LABEL.FONT_MEMO_004);

        TipLabel.text = mb.GetLangByTag("challenge_scene_tip1");
        M3CC_LABEL.SetTeLabelScale(TipLabel, M3CC_LABEL.FONT_DESC_LOC);
    }

	void M3UI_onStickerGUI()
	{
		// Each column is half the width, floored, and items scale to that half over 164. Example:
		// W = 500 gives wh = 250 and s ≈ 1.524; the first half sits at x = +125 and the second at
		// x = -125, with rows at y = 0, -62, -124. With an odd count, the extra item lands in the
		// second column, because the first loop runs len / 2 times.
		float dy = -62.0f;
		float W = SSticker.StretchedWidth;
		float wh = Mathf.FloorToInt(0.5f * W);
		float s = wh / 164.0f;

		M3DefendItem[] tab = TeDefendRoot.GetTab();
		float[] tabX = { +0.5f * wh, -0.5f * wh };
		int len = tab.Length;

		int i;
		for (i = 0 ; i < len / 2 ; i++)
		{
			M3DefendItem dic = tab[i];
			dic.SetOnSticker(s);
			Transform dicTra = dic.transform;
			dicTra.localPosition = new Vector3(tabX[0], i * dy, 0.0f);
		}
		// i carries on from the first loop, while j starts the row index at 0 again.
		for (int j = 0 ; i < len ; i++, j++) // second half goes to the next column
		{
			M3DefendItem dic = tab[i];
			dic.SetOnSticker(s);
			Transform dicTra = dic.transform;
			dicTra.localPosition = new Vector3(tabX[1], j * dy, 0.0f);
		}
	}

    public void Build()
    {
		M3DefendItem.sSelectState = 3;
		M3DefendHero.sSelectState = 3;
		M3CC_SHIP_AP.RefreshCmd();
		// Reverting only in view state keeps unsaved edits when Build runs again during editing.
		if (SArenaState == 0) { M3CC_ARENA.RevertMirror(); }
		M3CC_ARENA.ARENA_CopyToShare();
		int heroID = M3CC_ARENA.s_MirrorHeroID;
		M3ASF_SetCmdDesc(heroID);
		M3ASF_SetState(SArenaState);

		M3DefendItem[] tab = TeDefendRoot.GetTab();
		// The bound comes from DefendList.IDs, not tab.Length, so tab must hold at least that many
		// items.
		int len = DefendList.IDs.Length;
		for ( int i = 0 ; i < len ; i++ )
		{
			M3DefendItem dic = tab[i];
			dic.ToBuild();
			M3CC_LABEL.SetTeColInst(dic.gameObject, SArenaState == 1);
			dic.M3UI_DOSetXIcon_ByArena(SArenaState);
		}

		heroDefend.HeroID = M3CC_ARENA.s_MirrorHeroID;
		heroDefend.ToBuild();

		M3CC_LABEL.SetTeColInst(heroDefend.gameObject, SArenaState == 1);
		heroDefend.M3UI_DOSetXIcon_ByArena(SArenaState);
	}

    public void LightFader() { M3CC_LABEL.FadeTo(ref SFader); }

    public void M3ASF_SetCmdDesc(int nHeroID)
    {
        M3CC_SHIP_AP.RefreshCmd_hero(nHeroID);
        biaoTiCmd.text = M3CC_SHIP_AP.GetHeroLeaderShip();
    }

	public void M3ASF_SetState(int s)
	{
		bool beEdit = s == 1;
		// Equivalent to !beEdit, so dispButton always gets the opposite flag from the other three
		// buttons.
		M3CC_LABEL.SetButtonIcon(dispButton, 0 == (beEdit ? 1 : 0));
		M3CC_LABEL.SetButtonIcon(formButton, beEdit);
		M3CC_LABEL.SetButtonIcon(maxForcesButton, beEdit);
		M3CC_LABEL.SetButtonIcon(okayButton, beEdit);

		if (!beEdit)
		{
			biaoTiLabel.text = mb.GetLangByTag("challenge_scene_current_setting");
		}
		else
		{
			string tag = mb.GetLangByTag("challenge_setting_choice");
			// NGUI colour markup shows the title in green while editing; [-] ends the colour.
			biaoTiLabel.text = string.Format("[00FF00]{0}[-]", tag);
		}
	}

	void M3ASF_onDispButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// Clears the mirror before entering edit state, so editing starts from empty slots.
		M3CC_ARENA.ARENA_SetZero();
		SArenaState = 1;
		Build();
	}

	/// <summary>
	/// Fills slots 1 to 6 in order, each with the current highest-power pick. It stops early once
	/// the best pick has nAP below 1. Each pick is marked used before the next call to GetMaxAP.
	/// </summary>
	void CAST_onArenaMaxForces()
	{
		for (int i = 0; i < 6; i++)
		{
			MaxAPSCard max = M3CC_SHIP_AP.GetMaxAP();
			if (max.nAP < 1) break;

			M3CC_ARENA.ARENA_SetMirror(i + 1, max.nShipID, max.num);
			M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(max.nShipID, max.num, true);
		}
		M3CC_ARENA.ARENA_CopyToShare();
	}

	void M3ASF_onMaxForcesHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// Zeroes the mirror and refreshes before filling. Only the items are rebuilt, so the state
		// and the buttons stay as they are.
		M3CC_ARENA.ARENA_SetZero();
		M3CC_SHIP_AP.RefreshCmd();
		CAST_onArenaMaxForces();
		SetReformForces();
	}

	public void SetReformHero()
	{
		heroDefend.HeroID = M3CC_ARENA.s_MirrorHeroID;
		heroDefend.ToBuild();
	}

	public void SetReformForces()
	{
		M3DefendItem[] tab = TeDefendRoot.GetTab();
		int len = DefendList.IDs.Length;
		for ( int i = 0 ; i < len ; i++ )
		{
			M3DefendItem dic = tab[i];
			dic.ToBuild();
		}
	}

	public void M3UI_StatsReformClear()
	{
		M3CC_ARENA.ARENA_SafeRefresh();
		M3CC_ARENA.ARENA_CopyToShare();

		SetReformForces();
	}

	void M3ASF_onOkayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		// Record i starts at i * each. Example: each = 16 gives a 96-byte buffer, with slot 3 at
		// bytes 32 to 47. StructToByte must return at least each bytes, or Array.Copy throws.
		int each = xd_gameware.getsize<Mirror>();
		byte[] bytes = new byte[6 * each];
		Array.Clear(bytes, 0, bytes.Length);
		for (int i = 0; i < 6; i++)
		{
			Mirror dic = M3CC_ARENA.s_MirrorList[i];
			byte[] left = xd_pack.StructToByte(dic);
			Array.Copy(left, 0, bytes, i * each, each);
		}

		// The callback is set before the request so that the reply reaches this tab.
		ArenaData.onAckSetArenaRst = this.M3ASF_onAckSetArenaRst;
		ArenaData.ReqSetArena(ref bytes, bytes.Length);
	}

	void M3ASF_onAckSetArenaRst()
	{
		M3CC_ARENA.SaveMirror();
		SArenaState = 0;
		Build();
	}

	void M3ASF_onCancelHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		// Discards the edits by restoring the mirror, then goes back to view state.
		M3CC_ARENA.RevertMirror();
		SArenaState = 0;
		Build();
	}

	void M3ASF_onFormHandler(GameObject go)
	{
		// Requests the formation data first and opens the frame in the reply, unless
		// FirstUpdateCFalse is already set, in which case the frame opens at once.
		if (!CombatForm.FirstUpdateCFalse)
		{
			CombatForm.SetOnGetFormatRst(new EventDelegate.Callback(M3UI_onAckGetFormRst));
			CombatForm.ReqGetFormat();
		}
		else
		{
			M3UI_onAckGetFormRst();
		}
	}

	void M3UI_onAckGetFormRst()
	{
        M3XForm newform = M3UI2DParent.GetOrCreateFrame<M3XForm>();
        if (newform == null) return;
        // Touch protection stays on until the new frame's first finished callback turns it off.
        // The frame pops up at a depth near the arena frame's DEPTH_TOP4 level.
        M3GameTe.TouchProtect(true);
        newform.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        newform.AddOnFinished(newform.M3UI_DOUpdateFader, true);
        newform.AddOnFinished(newform.M3UI_DOUpdateScaler, true);
        newform.ToBuild();
        float depth = M3UI2DParent.GetNearDEPTH<M3UIArena>(M3UI2DParent.DEPTH_TOP4);
        newform.Popup(depth);
    }
}
