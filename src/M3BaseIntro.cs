/*
 * A building information popup. Build looks up the building's name, description, level and
 * per-level config and fills the title and description labels. Closing plays a sound, blocks touch
 * and runs the scale-out and fade-out; when scaling finishes, the panel is dismissed and touch is
 * allowed again.
 */
using System.Collections.Generic;
using UnityEngine;

public class M3BaseIntro: M3UI2DFrame
{
	public GameObject TeCol;
	public GameObject IntroGE;
	public GameObject MaskGE;
	public GameObject nameGo;

	private UILabel BBnameText;
	private UILabel BBdesc;
	/// <summary>
	/// Animates IntroGE and is shared by the open (M3UI_DOUpdateScaler) and close paths.
	/// </summary>
	private TabScaler SScaler = new TabScaler ();

	private void Awake ()
	{
		Init ();
	}

	private void Init ()
	{
		SScaler.Init (IntroGE);
		// SFader_s is inherited from the base frame and is driven here by MaskGE.
		SFader_s.Init (MaskGE);
		InitButtonGUI ();
		InitTabBiaoTi ();
	}

	private void InitTabBiaoTi ()
	{
		BBnameText = M3CC_LABEL.FindCall_labelX (nameGo, "Label");
		M3CC_LABEL.SetTeLabelScale (BBnameText, M3CC_LABEL.FONT_HEAD_003);

		BBdesc = M3CC_LABEL.FindCall_labelX (nameGo, "BaseDesc");
		M3CC_LABEL.SetTeLabelScale (BBdesc, M3CC_LABEL.FONT_DESC_LOC);
	}

	private void InitButtonGUI ()
	{
		UIEventListener.Get (TeCol).onClick = M3UI_onCloseHandler;
	}

	public void M3UI_DOUpdateScaler ()
	{
		M3CC_LABEL.ForceScaleTo (SScaler);
	}

	public void M3UI_DOUpdateFader ()
	{
		M3CC_LABEL.ForceFadeTo (ref SFader_s);
	}

	private void M3UI_onCloseHandler (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		M3GameTe.TouchProtect (true);
		// Touch stays blocked from here until the scale-out finishes and TouchProtect_dis runs.
		SScaler.SetOnFinished (DismissPanel, true);
		SScaler.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut (SScaler);
		M3CC_LABEL.ForceFadeOut (ref SFader_s);
	}

	public void Build (int gID, int SiteID)
	{
		int key = mb.PosAndIDToU16 (gID, SiteID);
		int bid = 0;
		string desc = string.Empty;
		// Kept as the title when build_app_map has no entry for gID.
		string nameLabel = "resourceBuild5";

		if (mb.build_app_map.ContainsKey (gID)) {
			mb_build_app buildapp = mb.build_app_map [gID];
			nameLabel = mb.GetLangByTag (buildapp.szName);
			desc = mb.GetLangByTag (buildapp.szDesc);
		}

		if (BuildData.s_BuildingMap.ContainsKey (key)) {
			Build build = BuildData.s_BuildingMap [key];
			// bid stays 0 for a site with nothing built.
			bid = build.byLevel3;
		}

		string lvLabel = mb.GetLangByTag ("buildNameAndLevel");
		BBnameText.text = string.Format (lvLabel, nameLabel, bid);

		// Max makes an unbuilt site (bid 0) read its level-1 config. The description then shows
		// level-1 figures while the title shows level 0.
		int fkey = mb.PosAndIDToU16 (gID, Mathf.Max (1, bid));
		int growVal = 0;
		if (mb.res_map.ContainsKey (fkey)) {
			mb_res res = mb.res_map [fkey];
			growVal = res.nVal;
		}

		if (mb.build_map.ContainsKey (fkey)) {
			mb_build build = mb.build_map [fkey];
			BBdesc.text = g_format_intro (desc, gID, bid, growVal, build.nCapacity);
		} else {
			// A missing build config clears the description even when desc text was found.
			BBdesc.text = string.Empty;
		}
	}

	private static string g_format_intro (string s1, int gID, int deckLevel, int growVal, int nCapa)
	{
		switch (gID) {
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 7:
			// The rate is multiplied by 60 before formatting, so nVal 25 shows as 1500.
			string producv = Currency.getCurrencyFormat (growVal * 60);
			string nCapasi = Currency.getCurrencyFormat (nCapa);
			return string.Format (s1, producv, nCapasi);
		case 10:
			string nCapasz = Currency.getCurrencyFormat (nCapa);
			return string.Format (s1, nCapasz);
		case 14:
			Dictionary<int, mb_deck> deckMap = mb_deck_sp.deck_map;
			if (deckMap.ContainsKey (deckLevel)) {
				mb_deck deck = deckMap [deckLevel];
				return string.Format (s1, deck.deckVal);
			}
			// A missing deck level falls through and returns s1 with its placeholders unfilled, as
			// happens for any gID not listed.
			break;
		}
		return s1;
	}
}
