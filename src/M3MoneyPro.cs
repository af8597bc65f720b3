/*
 * A single resource readout: ToBuild sets the icon by indexing IconNames with the resource number
 * and shows the amount. For every resource except gems, the amount turns red near its buffered
 * capacity. GetVIPDesc picks localized or fixed VIP text from xd_gameware's check code.
 */
using UnityEngine;

public class M3MoneyPro : MonoBehaviour
{
	public UISprite	proIcon;
	public UILabel	proLabel;

	static string[] IconNames = new string[] {
		"resourse_small_gem", "resourse_small_metal", "resourse_small_oil", "resourse_small_silicon", "resourse_small_uranium",
		"resourse_small_gold",
	};

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(proLabel, M3CC_LABEL.FONT_MEMO_007);
	}

	public void ToBuild(int pro, int num)
	{
		proIcon.spriteName = IconNames[pro];
		int nCap = num;
		int nBuff = 0;
		int nWarn = 0;
		if (pro == (int)eResourceType.RES_GEM) {
		} else {
			nBuff = RESOURCE_GrowTe.BUFF_Capacity(pro);
			// The threshold is 95% rounded up: a capacity of 1000 gives 950, so 949 shows white
			// and 950 shows red.
			nWarn = Mathf.CeilToInt(nBuff * 0.95f);
			proLabel.color = (nCap < nWarn ? Color.white : Color.red);
		}
		proLabel.text = Currency.getCurrencyFormat(nCap);
	}
	
	public static string GetVIPDesc()
	{
		int code = xd_gameware.GetGovAppCheck();
		// 此版本需要修改充值方式
		if (code == (int)eGovAppEnum.CheckMuch) {
			return mb.GetLangByTag("vip_desc");
		}
		else {
			// A format string with a {0} slot, left for the caller to fill.
			return "VIP {0}";
		}
	}
}
