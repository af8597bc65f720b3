/*
 * Shows a popup with a map tile's name, coordinates and, by tile type, its power, alliance, signet
 * and portrait. Awake wires the labels, the signet atlas, the scale and fade tweens and the
 * buttons. Build for logged-in players, or BuildGuest otherwise, first fills the shared name and
 * coordinate labels, then shows or hides sections by entry.byType. Callers register
 * M3UI_DOUpdateFader and M3UI_DOUpdateScaler as completion callbacks to animate the popup in.
 * Closing scales and fades it out before dismissing, and the copy button copies the name saved by
 * SetToBaseInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class M3TileIntro :M3UI2DFrame {

public GameObject closeButton;
public GameObject copyButton;
public GameObject TitleGo;	UILabel biaoTi;
public GameObject nameGo;	UILabel mWildsName;
UILabel coordsLabel;
public GameObject powerGo;
UILabel stayLabel;
UILabel powerLabel;
UILabel protectLabel;
public GameObject alliesGo;
UILabel alliesLabel;
UILabel allianceName;
public GameObject IconBorder;
UISprite chaIcon;
IconAtlasList STabAtlas;
HordeSignet mSignet;

/// <summary>
/// Drives both the scale-in and the scale-out; on close it also carries the touch unlock and
/// DismissPanel.
/// </summary>
TabScaler SScaler = new TabScaler();

public GameObject IntroGo;
public GameObject MaskGE;

string SaveToClipboardStr = string.Empty;


void Awake()
{
	Init();
}

void Init() {
	InitTabSignet();
	InitTabBiaoTi();
	
	SScaler.Init(IntroGo);
	SFader_s.Init(MaskGE);
	
	InitGUIButton();
}
void InitTabBiaoTi() {
        biaoTi = M3CC_LABEL.FindCall_labelX(TitleGo,"BiaoTi");
        M3CC_LABEL.SetTeLabelScale(biaoTi,M3CC_LABEL.FONT_HEAD_003);
        biaoTi.text = mb.GetLangByTag("city_info_targetInfo");
        mWildsName = M3CC_LABEL.FindCall_labelX(nameGo,"nameLabel");
	M3CC_LABEL.SetTeLabelScale(mWildsName,M3CC_LABEL.FONT_DESC_001);
        coordsLabel = M3CC_LABEL.FindCall_labelX(nameGo,"coordsLabel");
        M3CC_LABEL.SetTeLabelScale(coordsLabel,M3CC_LABEL.FONT_DESC_002);
       	 stayLabel = M3CC_LABEL.FindCall_labelX(powerGo,"StayLabel");
         M3CC_LABEL.SetTeLabelScale(stayLabel,M3CC_LABEL.FONT_DESC_002);
        powerLabel = M3CC_LABEL.FindCall_labelX(powerGo,"powerLabel");
        M3CC_LABEL.SetTeLabelScale(powerLabel,M3CC_LABEL.FONT_DESC_002);
        protectLabel = M3CC_LABEL.FindCall_labelX(powerGo,"protectedLabel");
        M3CC_LABEL.SetTeLabelScale(protectLabel,M3CC_LABEL.FONT_DESC_002);
        alliesLabel = M3CC_LABEL.FindCall_labelX(alliesGo,"alliesLabel");
        M3CC_LABEL.SetTeLabelScale(alliesLabel,M3CC_LABEL.FONT_DESC_002);
        alliesLabel.text = mb.GetLangByTag("player_message_info_alliance");
        allianceName = M3CC_LABEL.FindCall_labelX(alliesGo,"alliesName");
        M3CC_LABEL.SetTeLabelScale(allianceName,M3CC_LABEL.FONT_DESC_002);
        chaIcon = M3CC_LABEL.FindCall_imgX(IconBorder,"Sprite");
        // The portrait border starts hidden, and only a type-2 build shows it.
        M3CC_LABEL.SetButtonIcon(IconBorder,false);
}

/// <summary>
/// Instantiates the signet atlas prefab as a child named "IconAtlas" and hands it to this object's
/// HordeSignet before its Init. If the prefab does not load, both STabAtlas and mSignet stay unset.
/// </summary>
void InitTabSignet() {
	GameObject prefab = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
	if( prefab == null ) {
		return;
	}

	GameObject go1 = NGUITools.AddChild(this.gameObject,prefab);
	go1.name = "IconAtlas";
	STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(go1);

	mSignet = GCBetter.X_GetComponent<HordeSignet>(this);
	if( mSignet != null ) {
		mSignet.SetSAtlas(STabAtlas);
		mSignet.Init();
	}

}

void InitGUIButton() {
	UIEventListener uieml = UIEventListener.Get(closeButton); uieml.onClick = M3UI_onCloseFrameGUI;
        uieml = UIEventListener.Get(copyButton); uieml.onClick = M3UI_onClipboardHandler;
}

/// <summary>
/// Touch stays locked until the scale-out finishes, and the dismissal is queued on that same
/// scaler.
/// </summary>
void M3UI_onCloseFrameGUI(GameObject go) {
	M3CC_LABEL.PlayCloseSound();
	M3GameTe.TouchProtect(true);
	SScaler.AddOnFinished(M3GameTe.TouchProtect_dis);
	SScaler.AddOnFinished(DismissPanel);
	M3CC_LABEL.ForceScaleOut(SScaler);
	M3CC_LABEL.ForceFadeOut(ref SFader_s);
}

/// <summary>
/// The copy text is set only by SetToBaseInfo, so nothing is copied before a build.
/// </summary>
void M3UI_onClipboardHandler(GameObject go) {
	if( string.IsNullOrEmpty(SaveToClipboardStr) ) {
		return;
	}
	ClipboardManager.CopyToClipboard(SaveToClipboardStr);
}

public void M3UI_DOUpdateFader() {
	M3CC_LABEL.ForceFadeTo(ref SFader_s);
}
/// <summary>
/// Touch is locked for the length of the scale-in and released when it ends.
/// </summary>
public void M3UI_DOUpdateScaler() {
	M3GameTe.TouchProtect(true);
	SScaler.SetOnFinished(M3GameTe.TouchProtect_dis);
	M3CC_LABEL.ForceScaleTo(SScaler);
}


/// <summary>
/// Returns true at the first combat card with status 4 at exactly these coordinates, and false for
/// an empty map or no match.
/// </summary>
public static bool IsBeStayMine(int PosX,int PosY) {
	foreach( KeyValuePair<ulong,TECombatASCard> kvp in CombatData.s_TeCombatAMap ) {
		TECombatASCard teca = kvp.Value;
		int byStatus = teca.byStatus6;
		bool ByArrive = ( byStatus == 4 );
		if( ByArrive && ( PosX == teca.wPosX4) && ( PosY == teca.wPosY5 ) ) {
			return true;
		}
	}
	return false;
}

/// <summary>
/// Types 1 and 4 hide power, alliance and portrait; type 2 shows all three with the power line
/// visible and the stay line hidden. Other types hide power, the signet and alliance but do not
/// touch the portrait border, which keeps whatever state the previous build gave it.
/// </summary>
public void BuildGuest(int PosX,int PosY,TiledName entry) {
	SetToBaseInfo(PosX,PosY,entry);
	if( entry.byType == 1 ) {	//player
		M3CC_LABEL.SetButtonIcon(powerGo,false);
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
		M3CC_LABEL.SetButtonIcon(IconBorder,false);
	} else if( entry.byType == 4 ) {
		M3CC_LABEL.SetButtonIcon(powerGo,false);
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
		M3CC_LABEL.SetButtonIcon(IconBorder,false);
	} else if( entry.byType == 2 ) {
		M3CC_LABEL.SetButtonIcon(IconBorder,true);
		M3CC_LABEL.SetButtonIcon(alliesGo,true);
		M3CC_LABEL.SetButtonIcon(powerGo,true);
		M3CC_LABEL.SetTeLabelInst(powerLabel,true);
		M3CC_LABEL.SetTeLabelInst(stayLabel,false);
		SetToPhotoIcon(entry);
	} else {
		M3CC_LABEL.SetButtonIcon(powerGo,false);
		M3CC_LABEL.SetSignetIcon(mSignet,false);
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
	}
}

/// <summary>
/// For type 1, the power section appears only when the player's own arrived fleet is at this tile,
/// and it then shows just the "owned" line. The fallback branch leaves the signet and portrait
/// border unchanged.
/// </summary>
public void Build(int PosX,int PosY,TiledName entry) {
	SetToBaseInfo(PosX,PosY,entry);
	
	if( entry.byType == 1 ) {	//player	
		bool isMine = IsBeStayMine(PosX,PosY);
		if( !isMine ) {
			M3CC_LABEL.SetButtonIcon(powerGo,false);
		} else {
			stayLabel.text = mb.GetLangByTag("city_info_ownned");
			M3CC_LABEL.SetTeLabelInst(stayLabel,true);
			M3CC_LABEL.SetButtonIcon(powerGo,true);
			M3CC_LABEL.SetTeLabelInst(powerLabel,false);
			M3CC_LABEL.SetTeLabelInst(protectLabel,false);
		}
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
		M3CC_LABEL.SetButtonIcon(IconBorder,false);

	} else if( entry.byType == 4 ) {
		
		M3CC_LABEL.SetButtonIcon(powerGo,false);
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
		M3CC_LABEL.SetButtonIcon(IconBorder,false);

	} else if( entry.byType == 2 ) {
		M3CC_LABEL.SetButtonIcon(IconBorder,true);
		M3CC_LABEL.SetButtonIcon(alliesGo,true);
		M3CC_LABEL.SetButtonIcon(powerGo,true);
		M3CC_LABEL.SetTeLabelInst(powerLabel,true);
		M3CC_LABEL.SetTeLabelInst(stayLabel,false);
		SetToPhotoIcon(entry);
	} else {
		M3CC_LABEL.SetButtonIcon(alliesGo,false);
		M3CC_LABEL.SetButtonIcon(powerGo,false);
	}

}

/// <summary>
/// The displayed and copied name comes from M3CC_COMBAT.szName, not from the tile entry, and the
/// format's third argument is an empty string.
/// </summary>
void SetToBaseInfo(int PosX,int PosY,TiledName entry) {
	string format = mb.GetLangByTag("city_info_playerInfo");
	mWildsName.text = string.Format(format,M3CC_COMBAT.szName,entry.byLevel3,string.Empty);

	string tmp = mb.GetLangByTag("city_info_coordinate");
        format = mb.GetLangByTag("city_info_coordinate_style");
	coordsLabel.text = tmp + string.Format(format,PosX,PosY);

	SaveToClipboardStr = M3CC_COMBAT.szName;
}

/// <summary>
/// Icon ids 1 and 2 use M3InfoBar's name table, and ids above 50 map to "photo_icon_" plus (id -
/// 50), so 53 gives "photo_icon_3". Other ids keep the previous sprite.
/// </summary>
void SetToPhotoIcon(TiledName entry) {
	int PhotoID = entry.byIcon;
	if( PhotoID == 1 || PhotoID == 2 ) {
		chaIcon.spriteName = M3InfoBar.byChaIconNames[PhotoID];
	} else if( PhotoID > 50 ) {
		chaIcon.spriteName = "photo_icon_" + GCBetter.X_IntToString(PhotoID-50);
	}
	
	string TeStr = mb.GetLangByTag("city_info_power");
	string	TeStr2 = Currency.get_dot_2(entry.nPower7);
        powerLabel.text = string.Format("{0}    {1}",TeStr,TeStr2);
	TeStr = entry.szHordeName;
	// With no alliance name, placeholder text is shown and the signet is hidden; otherwise the
	// signet is drawn from the alliance nick, color, shape and pattern.
	if( string.IsNullOrEmpty(entry.szHordeName) ) {
		TeStr = mb.GetLangByTag("alliance_info_content");
		M3CC_LABEL.SetSignetIcon(mSignet,false);
	} else {
		M3CC_LABEL.SetSignetIcon(mSignet,true);
		HordeSignetShortcut.SetSignetX(mSignet,entry.szHordeNick,entry.byIconColor,entry.byIconShape,entry.byIconPat);
	}
	allianceName.text = TeStr;

	// The protection line is shown only while nProtectTe is positive, and its text is set only in
	// that case.
	M3CC_LABEL.SetTeLabelInst(protectLabel,entry.nProtectTe>0);
	if( entry.nProtectTe > 0 ) {
		protectLabel.text = mb.GetLangByTag("city_info_protected_state");
	}

}
}
