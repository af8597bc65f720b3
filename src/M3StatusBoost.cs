/*
 * Builds a column of game-level buff rows under RootDes and refreshes them from M3CC_BUFF_gamelvl.
 * Init loads the row prefab once and creates the rows; ToBuild must come after it. SetOnSticker
 * resizes the background width and re-runs every child sticker.
 */
using UnityEngine;

public class M3StatusBoost : MonoBehaviour
{
	const int buff_maxnum = 8;
	
	public GameObject StickLeft;
	public GameObject RootDes;
	
	UILabel biaoTi;
	GameObject rowBorder;

	M3GamelvlBuffAni[] BuffAni = new M3GamelvlBuffAni[buff_maxnum];
	
	public void Init()
	{
		InitTabBiaoTi();
		InitTabBoostList();
	}
	
	void InitTabBiaoTi()
	{
		rowBorder = M3CC_LABEL.FindCall_objX(this.gameObject, "bg");
		
		biaoTi = M3CC_LABEL.FindCall_labelX(StickLeft, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);

		biaoTi.text = mb.GetLangByTag("gamelvl_buff_tip1");
	}
	
	void InitTabBoostList()
	{
		// init buff list.
		GameObject pfBuff = M3CC_LABEL.LoadUI("preload/M3GamelvlBuffAni");
		if (pfBuff == null) {
			return;
		}
		
		float offset_y = -30;
		// Slots 1 to 7 are filled and slot 0 stays empty; rows step 30 units down, so row 1 sits
		// at y 0 and row 7 at y -180.
		for (int z = 1; z < buff_maxnum; ++z) {
			GameObject GE = NGUITools.AddChild(RootDes, pfBuff);
			GE.name = "GamelvlBuffAni" + z.ToString("D2");
			
			Transform trans = GE.transform;
			trans.localPosition = new Vector3(0f, (z-1)*offset_y, 0f);

			M3GamelvlBuffAni sc = GE.GetComponent<M3GamelvlBuffAni>();
			sc.Init();
			BuffAni[z] = sc;
		}
	}

	public void ToBuild()
	{
		// CopyToBUFF runs first so that BuffIDs holds current values; row z shows BuffIDs[z-1].
		M3CC_BUFF_gamelvl.CopyToBUFF();

		for (int z = 1; z < buff_maxnum; ++z) {
			M3GamelvlBuffAni ani = BuffAni[z];
			int id = M3CC_BUFF_gamelvl.BuffIDs[z-1];
			ani.ToBuild_buff(id, z);
		}
	}
	
	public void SetOnSticker(float s1)
	{
		// targest size.
		Transform rowTrans = rowBorder.transform;
		Vector3 rowScale = rowTrans.localScale;

		// Width is 162 times the factor, rounded down and then made even by clearing the low bit:
		// a factor of 0.5 gives 81, which becomes 80.
		int xxxx1 = Mathf.FloorToInt(162f * s1);
		rowScale.x = (xxxx1 & ~0x1);
		rowTrans.localScale = rowScale;
		
		TabSticker[] list = GetComponentsInChildren<TabSticker>();
		for (int i = 0, imax = list.Length; i < imax; ++i) {
			list[i].DoSticker();
		}
	}	
}
