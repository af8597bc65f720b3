using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup listing what the next level of a building needs: prerequisite buildings first, then each
/// nonzero resource cost, in at most six rows.
/// </summary>
public class M3DemandIntro : M3UI2DFrame
{
    public DemandList RequiredList;
    public GameObject TeCol;
    public GameObject IntroGE;
    public GameObject MaskGE;
	TabScaler SScaler = new TabScaler();
    void Awake(){ Init();}
    void Init()
    {
		SScaler.Init(IntroGE);
		// Six rows matches the hard limit used in Build; both must change together.
		RequiredList.Init(6);
		SFader_s.Init(MaskGE);
		InitButtonGUI();
    }

    void InitButtonGUI()
    {
		
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseHandler;
    }

    public void Build(int gID, int nextLevel)
    {
        int buildID = 7;

        SharedList<int> mark = SharedList<int>.GetList();
        mark.Add(0);

        // Position and level are packed into one key for build_map; an unknown key leaves every
        // row untouched.
        int pos_and_id = mb.PosAndIDToU16(gID, nextLevel);

        if (mb.build_map.ContainsKey(pos_and_id))
        {

            mb_build build_t = mb.build_map[pos_and_id];

            M3DemandAni[] anis = RequiredList.GetTab();
            int nUsedAni = 0;
            // Only building 7 reads its prerequisite from the core table; every other building
            // asks for building 7 at the upgrade level.
            if (build_t.nID == buildID)
            {
                mb_build_core core_build = GCBetter.X_TryGetValue(mb_build_sp.build_core_map, nextLevel);

                // A core entry with no building ID adds no prerequisite row.
                if (core_build.nBuildID > 0)
                {
                    anis[nUsedAni].ToBuild_build_core(core_build.nBuildID, core_build.nBuildLv);
                    nUsedAni++;
                }
            }
            else
            {
                anis[nUsedAni].ToBuild_build(nextLevel, buildID, 1);
                nUsedAni++;
            }

            // Slot 0 holds a placeholder so the resource index j runs 1 to 5 and passes straight
            // to ToBuild_gold as the resource kind, in the order metal, oil, silicon, uranium,
            // gold.
            mark.Add(build_t.priceMetal);
            mark.Add(build_t.priceOil);
            mark.Add(build_t.priceSilicon);
            mark.Add(build_t.priceUranium);
            mark.Add(build_t.priceGold);

            for (int j = 1; j < 6; j++)
            {
                if (mark[j] > 0)
                {
                    // With one prerequisite row and all five costs nonzero this needs six rows,
                    // the six the list holds.
                    DemandList.SetDemandCtrl(anis[nUsedAni], true);
                    anis[nUsedAni].ToBuild_gold(j, mark[j], false);
                    nUsedAni++;
                }
            }

            // Hide the unused rows left from an earlier Build; with two costs and one
            // prerequisite, rows 3 to 5 are hidden.
            for (; nUsedAni < 6; nUsedAni++)
            {
                DemandList.SetDemandCtrl(anis[nUsedAni], false);
            }
        }

        // The pooled list goes back on every path, including when the key is missing.
        SharedList<int>.PutList(mark);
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
		// SetOnFinished replaces any earlier finish callback, so the touch-protect release must be
		// added after it, not before.
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
}
