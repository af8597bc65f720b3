/*
 * Fills one gem-purchase row. Init looks up the row's labels and sprites under BuyLeft, BuyRight
 * and the row itself. ToBuild(buyId) then reads mb.iap_map to set the icon, gem count, price, VIP
 * points, discount and hot flag. Init must run before ToBuild, because the fields ToBuild uses
 * stay null until then.
 */
using UnityEngine;

public class M3GemItem : MonoBehaviour {
	public GameObject BuyRight;
	public GameObject BuyLeft;

	UILabel vipPoint;
	UILabel namedLabel;
	UILabel moneyLabel;
	UILabel discount;
	UILabel hotLabel;

	UISprite gemIcon;
	UISprite gemHotImg;
	UISprite bg;

	[HideInInspectorAttribute]
	public GameObject moneyBtn;

	/// <summary>
	/// Indexed directly by buyId, so ids 0 to 6 are valid; ids 0 and 1 share the same icon.
	/// </summary>
	static string[] buyIcons = {
		"buy_1", "buy_1", "buy_2", "buy_3", "buy_4", "buy_5", "buy_6"
	};

	/// <summary>
	/// Both hot arrays are indexed by iap1.flags, so flags must be 0, 1 or 2.
	/// </summary>
	static string[] buyHot = {
		"buy_hot", "buy_hot", "buy_cheap"
	};

	static string[] buyHotLabel = {
		" ", "selling", "affordable"
	};

	int mPayGemID = 0;
	[HideInInspectorAttribute]
	public int mPayGemCount = 0;

	public void Init()
	{
		namedLabel = M3CC_LABEL.FindCall_labelX(BuyLeft, "Label");

		M3CC_LABEL.SetTeLabelScale(namedLabel,	M3CC_LABEL.FONT_DESC_002);

		discount = M3CC_LABEL.FindCall_labelX(BuyLeft, "discount");
		M3CC_LABEL.SetTeLabelScale(discount,	M3CC_LABEL.FONT_MEMO_004);

		hotLabel = M3CC_LABEL.FindCall_labelX(BuyLeft, "hotLabel");
		M3CC_LABEL.SetTeLabelScale(hotLabel,	M3CC_LABEL.FONT_MEMO_005);

		moneyLabel = M3CC_LABEL.FindCall_labelX(BuyRight, "moneyLabel");
		M3CC_LABEL.SetTeLabelScale(moneyLabel,	M3CC_LABEL.FONT_COUNT_001);

		vipPoint = M3CC_LABEL.FindCall_labelX(BuyRight, "vipPoint");
		M3CC_LABEL.SetTeLabelScale(vipPoint,	M3CC_LABEL.FONT_MEMO_005);

		gemHotImg = M3CC_LABEL.FindCall_imgX(BuyLeft, "flags");
		M3CC_LABEL.SetTeIconInst(gemHotImg, false);

		gemIcon = M3CC_LABEL.FindCall_imgX(BuyLeft, "gemIcon");

		bg = M3CC_LABEL.FindCall_imgX(this.gameObject, "bg");

		moneyBtn = M3CC_LABEL.FindCall_objX(BuyRight, "moneyBtn");
	}

	public int payGemID { get { return mPayGemID; } }
	public int gemCount { get { return mPayGemCount; } }

	public void ToBuild(int buyId)
	{
		mPayGemID = buyId;
		gemIcon.spriteName = buyIcons[buyId];

		// Read before the ContainsKey check below, so key 1 must exist in iap_map whatever buyId
		// is.
		mb_iap iap0 = mb.iap_map[1];

		if (mb.iap_map.ContainsKey(buyId))
		{
			mb_iap iap1 = mb.iap_map[buyId];
			int rateGem = (int)(Mathf.Ceil(iap1.Price) / Mathf.Ceil(iap0.Price));

			int discountRate = (int)iap1.discount;
			// The gem text subtracts the discount: nGemCount 1100 with discount 100 shows 1000,
			// while mPayGemCount later keeps the full 1100.
			int actualGem	= iap1.nGemCount - (int)iap1.discount;

			string mod = mb.GetLangByTag("buyGemsNum");
			namedLabel.text = string.Format(mod, actualGem);

			mod = mb.GetLangByTag("buyGemsPrice");
			moneyLabel.text = string.Format(mod, iap1.Price);

			mod = mb.GetLangByTag("vip_point");
			vipPoint.text = string.Format(mod, iap1.vipPoint);

			if (discountRate < 1)
			{
				discount.text	= string.Empty;
			}
			else
			{
				mod = mb.GetLangByTag("buyGemsDiscount");
				// The localized pattern is wrapped in colour markup first; its own {0} is then
				// filled with discountRate.
				mod = string.Format("[77D966]{0}[-]", mod);
				discount.text	= string.Format(mod, discountRate);
			}

			hotLabel.text		= mb.GetLangByTag(buyHotLabel[iap1.flags]);

			mPayGemCount	= iap1.nGemCount;
			gemHotImg.spriteName		= buyHot[iap1.flags];

			M3CC_LABEL.SetTeIconInst(gemHotImg, (iap1.flags == 1) || (iap1.flags == 2));
		}
		else
		{
			M3CC_LABEL.SetTeIconInst(gemHotImg, false);
			M3CC_LABEL.SetTeLabelInst(moneyLabel, false);
		}
	}

	public void GemSticker(float sp, float y)
	{
		Transform traBg = bg.transform;
		traBg.localScale = new Vector3(sp, y, 0f);
	}
}
