/*
 * Builds the lottery tab. Init creates six hidden rows and then sets up the scroll container found
 * from the first row. Build fills the rows from the top with the lottery IDs that currently apply
 * and hides the rest.
 */
using UnityEngine;
using DG.Tweening;

public class M3TabLotto : MonoBehaviour
{
	public GameObject	prefab;
	public Transform	LottoRoot;
	public M3SV_cr		TeSV;
	
	private M3UIScrollObjects mTab;
	public UILabel biaoTi;
	private M3LottoItem[] mTabLotto = new M3LottoItem[6];
	private TabFader SFader = new TabFader();
	private const int MAX_LOTTO_ITEM = 6;
	
	public void
	Init()
	{
		SFader.Init(gameObject);
		LottoListInit();
		TeSV.Init(22);
		
		mTab = GetTab(mTabLotto[0]);
		mTab.Init();
		
		biaoTi.text = mb.GetLangByTag("daily_lotto_tip_1");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_TABLABEL);
	}
	private static M3UIScrollObjects
	GetTab(M3LottoItem s)
	{
		GameObject g = s.gameObject;

		return NGUITools.FindInParents<M3UIScrollObjects>(g);
	}
	private static int[] IDs = { 0, 1, 2, 3, 4, 5 };
	private void
	LottoListInit()
	{
		int count = IDs.Length;        
		
		float top_abs_gap = -10.0f;
		float y_abs_gap = -90.0f;
		for (int i = 0; i < count; ++i)
		{
			GameObject g = NGUITools.AddChild(LottoRoot.gameObject, prefab);
			g.name = "Lotto-" + i.ToString("D3");
			
			Transform t = g.transform;
			// Rows are 90 units apart below a 10-unit top margin, so row 2 sits at y = -190.
			t.localPosition = new Vector3(0.0f, (float)i * y_abs_gap + top_abs_gap, 0.0f);
			M3LottoItem s = g.GetComponent<M3LottoItem>();
			s.Init();
			SetLottoTeCtrl(s, false);
			mTabLotto[i] = s;
		}
	}

	public void 
	Build()
	{
		// Slots left at 0 are skipped, so the shown rows are packed from the top. With the check
		// flag at 0 and the lottery activity open, IDs 1, 2, 3 and 10 fill rows 0–3 and rows 4–5
		// are hidden. With a nonzero flag, only ID 1 appears.
		int[] nLottoAss = new int[MAX_LOTTO_ITEM];
		nLottoAss[0] = 1;
		int Govflag = xd_gameware.GetGovAppCheck();
		if(Govflag == 0)
		{
			nLottoAss[1] = 2;
			nLottoAss[2] = 3;
			if (ArenaData.IsOpen(M3CC_ACTId.k_goto_lotto))
			{
				nLottoAss[3] = 10;
			}
		}

		int index = 0;
		for (int i = 0; i < MAX_LOTTO_ITEM; ++i)
		{
			if (nLottoAss[i] == 0)
			{
				continue;
			}
			M3LottoItem s = mTabLotto[index];
			index += 1;
			SetLottoTeCtrl(s, true);
			s.LottoAutoID = nLottoAss[i];
			s.ToBuild();
		}

		int count = IDs.Length;
		for (; index < count; ++index) 
		{
			M3LottoItem s = mTabLotto[index];
			SetLottoTeCtrl(s, false);
		}
	}
	private static void
	SetLottoTeCtrl(M3LottoItem s, bool inst)
	{
		GameObject g = s.gameObject;
		NGUITools.SetActive(g, inst);
	}
	public void
	LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
}
