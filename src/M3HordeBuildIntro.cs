/*
 * An info popup listing what a build at a site needs for its next level, using up to five rows of
 * a DemandList. Build looks the build up in the level table and in the current build map. An
 * unbuilt site first shows its limit level; id 1 then adds member and power rows, and other built
 * ids add a level row. Every remaining row is hidden, the border is stretched to the list height
 * and the intro is recentred. Closing blocks touch until the scaler has dismissed the panel and
 * lifted the block.
 */
using UnityEngine;

///=============================================================
/// M3HordeBuildIntro
/// horde build intro
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3HordeBuildIntro")]
public class M3HordeBuildIntro : M3UI2DFrame
{
	public DemandList TeList;

	public GameObject TeCol;
	public GameObject Intro;

	public GameObject MaskGE;
	public GameObject borderTop;
	private TabScaler SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		SScaler.Init(Intro);
		SFader_s.Init(MaskGE);
		// Build fills at most three of these five rows (one limit row plus two rows for id 1) and
		// hides the rest.
		TeList.Init(5);
		InitButtonGUI();
	}

	void InitButtonGUI()
	{
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseHandler;
	}

	public void Build(int gID, int bySitePos, int nextLevel)
	{
		// mapId keys the level table by id and next level; fortrId keys both the current build map
		// and the limit table by id and site.
		int mapId = mb.LvAndIDToInt32(gID, nextLevel);
		int fortrId = mb.PosAndIDToU16(gID, bySitePos);
		int nRowDisplay = 0;
		M3DemandAni[] tab = TeList.GetTab();
		mb_horde_build buildT = null;
		mb_fortress.horde_build_map.TryGetValue(mapId, out buildT);
		HordeBuild fortrT = default(HordeBuild);
		// up is true when the site already holds a build; only an unbuilt site shows the
		// limit-level row.
		bool up = FortressData.s_HordeBuildMap.TryGetValue(fortrId, out fortrT);
		if (!up)
		{
			mb_horde_build_limit horT = null;
			mb_fortress.horde_build_limit.TryGetValue(fortrId, out horT);
			if (null != horT)
			{
				M3DemandAni r = tab[nRowDisplay];
				DemandList.SetDemandCtrl(r, true);
				r.ToBuild_fortress(horT.nLimitLevel);
				++ nRowDisplay;
			}
		}
		if (gID == 1)
		{
			if (null != buildT)
			{
				M3DemandAni r = tab[nRowDisplay];
				DemandList.SetDemandCtrl(r, true);
				r.ToBuild_horde_member(buildT.MemberNum);
				++nRowDisplay;

				r = tab[nRowDisplay];
				DemandList.SetDemandCtrl(r, true);
				r.ToBuild_horde_power(buildT.Power);
				++nRowDisplay;
			}
		}
		else if (up && null != buildT)
		{
			M3DemandAni r = tab[nRowDisplay];
			DemandList.SetDemandCtrl(r, true);
			r.ToBuild_fortress(buildT.nLevel);
			++nRowDisplay;
		}
		// Hides every unused row, so rows filled by an earlier call do not stay visible.
		for (; nRowDisplay < 5; ++nRowDisplay)
		{
			M3DemandAni r = tab[nRowDisplay];
			DemandList.SetDemandCtrl(r, false);
		}
		ToSetBoundsBorder();
	}

	void ToSetBoundsBorder()
	{
		Transform tran = TeList.root.transform;
		Vector3 localPos = tran.localPosition;
		Bounds btBnds = NGUIMath.CalculateRelativeWidgetBounds(tran);
		Vector3 localScl = tran.localScale;
		btBnds.min = Vector3.Scale(btBnds.min, localScl);
		btBnds.max = Vector3.Scale(btBnds.max, localScl);
		// Same layout rule as the help popup, but with a 10-unit margin, measured from the list
		// root's height.
		localPos += new Vector3(0.0f, -btBnds.size.y - 10.0f, 0.0f);
		float s1 = Mathf.Abs(localPos.y);
		tran = borderTop.transform;
		Vector3 locl2 = tran.localScale;
		locl2.y = s1;
		tran.localScale = locl2;
		tran = Intro.transform;
		Vector3 v = Vector3.zero;
		v.y = s1 * 0.5f;
		tran.localPosition = v;
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	void M3UI_onCloseHandler(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		// Here the dismiss is registered before the touch release, the reverse of the order used
		// by the other frames.
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
}
