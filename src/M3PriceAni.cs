/*
 * Shows one training price option with icon, name and price, and can join a radio group of
 * checkboxes. ToTrain_hero_pro picks the content from AutoPriceID. IDs 12 and 11 both use the
 * first icon with their own name tag and config value, while any other positive ID indexes the
 * icon table directly and formats its price as currency. An ID of 0 or below leaves the widgets
 * unchanged.
 */
using UnityEngine;
using DG.Tweening;

public class M3PriceAni : MonoBehaviour
{
	public UISprite SIcon;
	public UILabel priceLabel;
	public UILabel nameLabel;
	public int AutoPriceID;      // 对应材料种类
	UICheckbox mChecked;

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(priceLabel, M3CC_LABEL.FONT_MEMO_006);
		M3CC_LABEL.SetTeLabelScale(nameLabel, M3CC_LABEL.FONT_MEMO_006);
	}

    /// <summary>
    /// 绑定单选组,de为0时默认选中
    /// </summary>
    /// <param name="R"></param>
    /// <param name="de"></param>
	public void InitChecked(GameObject R, int de)
	{
		mChecked = GetComponent<UICheckbox>();
		if (mChecked == null)
			return;
		mChecked.radioButtonRoot = R.transform;
		mChecked.startsChecked = (de == 0);
	}

	/// <summary>
	/// Reports false when InitChecked found no UICheckbox, including when it was never called.
	/// </summary>
	public bool isChecked()
	{
		if (mChecked == null)
			return false;
		return mChecked.isChecked;
	}

    static string[] PriceIconNames = {
        "resourse_small_gem", "resourse_small_metal", "resourse_small_oil", "resourse_small_silicon", 
        "resourse_small_uranium", "resourse_small_gold"
    };
	public void ToTrain_hero_pro()
	{
		if (AutoPriceID == 12) {	// 特级训练钻石
			SIcon.spriteName = PriceIconNames[0];
			SIcon.MakePixelPerfect();
			nameLabel.text = mb.GetLangByTag("train_lux");
			int nPrice = (int)xd_gameware.GetCmndef(67, 10f);
			priceLabel.text = string.Format(" {0}", nPrice);
		}
		else if (AutoPriceID == 11) {	// 初级训练钻石
			SIcon.spriteName = PriceIconNames[0];
			SIcon.MakePixelPerfect();
			nameLabel.text = mb.GetLangByTag("train_adv");
			int nPrice = (int)xd_gameware.GetCmndef(66, 2f);
			priceLabel.text = string.Format(" {0}", nPrice);
		}
		else if (AutoPriceID > 0) { // 训练材料
			// Here AutoPriceID must be between 1 and 5 to index the six-name table.
			SIcon.spriteName = PriceIconNames[AutoPriceID];
			SIcon.MakePixelPerfect();
			nameLabel.text = mb.GetLangByTag("train_cmn");
			int nPrice = (int)xd_gameware.GetCmndef(65, 10000f);
			priceLabel.text = Currency.getCurrencyFormat(nPrice);
		}
	}
}
