/*
 * Shows one row of four selectable flag buttons inside a scroll list; a row whose gid is g shows
 * flags g*4 through g*4+3. The selection is static and shared by all rows: flagSel holds the
 * chosen button and flagSelID its global flag index, which KingsData applies after a successful
 * flag request. Setting gid or calling ResetItem marks the row dirty, and LateUpdate rebuilds it
 * at most once per frame.
 */
using System;
using UnityEngine;

public class KingsFlagIcon : ScrollSurface
{
    //-------------------------//
    public const int flag_maxnum = 4;
    /// <summary>
    /// Global index of the chosen flag, computed as gid*4 + column.
    /// </summary>
    public static int flagSelID = 0;
	public static GameObject flagSel = null;
	//-------------------------//
	GameObject[] flag = new GameObject[flag_maxnum];
	UISprite[] flagSTab = new UISprite[flag_maxnum];
	//-------------------------//
	bool hasChanged;
	int mAutoItemID;
	public override int gid {
		get { return mAutoItemID; }
		set { mAutoItemID = value; hasChanged = true; }
	}
    public override void ResetItem()
    {
        hasChanged = true;
    }
	//-------------------------//
	StretchedSticker SSticker;
	//-------------------------//
	void Awake() {
		Init();
	}
	public void Init() {
		for (int i = 0; i < flag_maxnum; i++) {
			string strTmpl = "flag-" + GCBetter.X_IntToString(i+1);
			// Expects children named flag-1 to flag-4, each holding an sp1 sprite for the flag
			// image and a Check sprite for the selection mark.
			flag[i] = M3CC_LABEL.FindCall_objX(gameObject, strTmpl);
			GameObject hShadow = M3CC_LABEL.FindCall_objX(flag[i], "sp1");
			flagSTab[i] = hShadow.GetComponent<UISprite>();
			UISprite spCheck = M3CC_LABEL.FindCall_imgX(flag[i], "Check");
			spCheck.spriteName = "IconDis";
            UIEventListener.Get(flag[i]).onClick = M3UI_onFlagHandler;
		}
		SSticker = GetComponent<StretchedSticker>();
        SSticker.SetOnStretched(M3UI_onSticker, true);
	}
	//-------------------------//
	void M3UI_onSticker() {
		float StretchedWidth = SSticker.StretchedWidth;
		int abs_x = 80;
		int total_abs_x = abs_x * flag_maxnum;
		// Spacing is 80 plus a quarter of the spare width, and the flags are centred around x = 0.
		// E.g. a width of 480 gives 80 + floor(160*0.25) = 120, so the positions are -180, -60, 60
		// and 180.
		int abs_xx = abs_x + (Mathf.FloorToInt((StretchedWidth - total_abs_x) * 0.25f));
		float[] tmpArray = new float[] { -1.5f*abs_xx, -0.5f*abs_xx, 0.5f*abs_xx, 1.5f*abs_xx };
		for (int i = 0, len = flag.Length; i < len; ++i) {
			GameObject t = flag[i];
			Transform tra = t.transform;
			tra.localPosition = new Vector3(tmpArray[i], 0f, 0f);
		}
    }
    //-------------------------//
	void M3UI_onFlagHandler(GameObject go) {
		int id = Array.IndexOf(flag, go);
		if (id < 0) {
			return;
		}
		if (KingsFlagIcon.flagSel != flag[id]) {
			if (KingsFlagIcon.flagSel != null) {
				UISprite spc = M3CC_LABEL.FindCall_imgX(KingsFlagIcon.flagSel, "Check");
				spc.spriteName = "IconDis";
			}
			KingsFlagIcon.flagSel = flag[id];
			UISprite sp = M3CC_LABEL.FindCall_imgX(KingsFlagIcon.flagSel, "Check");
			sp.spriteName = "guide_res";
			// The multiplier 4 matches flag_maxnum, so each row covers its own block of four flag
			// indexes.
			KingsFlagIcon.flagSelID = mAutoItemID * 4 + id;
		}
	}
	//-------------------------//
	void LateUpdate() {
		if (hasChanged) {
			hasChanged = false;
			ToBuild_pub();
		}
	}
	public void ToBuild_pub() {
		for (int i = 0; i < flag_maxnum; i++) {
			int idx = mAutoItemID * 4 + i;
			mb_flag schema = mb_kingwar_sp.GetFlag(idx);
			// Rows are reused for other gids, so a button releases the shared selection here. It
			// takes it back only if its flag ID equals flagSelID.
			if (KingsFlagIcon.flagSel == flag[i]) {
				KingsFlagIcon.flagSel = null;
			}
			UISprite spOld = M3CC_LABEL.FindCall_imgX(flag[i], "Check");
			spOld.spriteName = "IconDis";
            M3CC_LABEL.SetButtonIcon(flag[i], schema != null ? true : false);
			// With no flag data the button is switched off and its sprite is left unchanged.
			if (schema == null) continue;
			flagSTab[i].spriteName = schema.szName;
			if (schema.nID == KingsFlagIcon.flagSelID) {
				KingsFlagIcon.flagSel = flag[i];
				UISprite spc = M3CC_LABEL.FindCall_imgX(KingsFlagIcon.flagSel, "Check");
				spc.spriteName = "guide_res";
			}
		}
	}
}
