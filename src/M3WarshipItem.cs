/*
 * Shows one ship type as a row with its name, icon, available count and chosen count. ToBuild
 * clears the row, fills the name and icon from mb.ship_app_map, and shows owned ships minus ships
 * used elsewhere (M3CC_SHIP_DEFIND.s_ShipUsedMap). ForceSetUpdate then records how many the player
 * picks and lowers the shown remainder.
 */
using UnityEngine;


public class M3WarshipItem : MonoBehaviour{
    public UILabel namedLabel;
    public UILabel shipSetLabel;
    public UILabel shipCountLabel;
    public UISprite shipIcon;
    public GameObject highNum;

    int shipRealCount;
    int shipSetCount;
    int shipUsedCount;
	[HideInInspector]public int AutoItemID;
    [HideInInspector]public int ShipID = 1;

    public int RealCount { get { return shipRealCount; } }
    public int value { get { return shipSetCount; } }
    /// <summary>
    /// Ships left after other uses; it does not subtract the count picked in this row.
    /// </summary>
    public int WithCount { get { return shipRealCount - shipUsedCount; } }

    /// <summary>
    /// Shared by every row; each ToBuild overwrites it with that row's ShipID.
    /// </summary>
    static int sSaurusVal = 0;

    private static bool EndsWithSaurus(int s)
    {
        return (s == sSaurusVal);
    }

    /// <summary>
    /// Zeroes all counts and hides the labels and icon, so a ShipID missing from either map leaves
    /// those parts hidden.
    /// </summary>
    void ForceNoMatch()
    {
        M3WarshipItem.SetShipZero(this);
        M3CC_LABEL.SetTeLabelInst(namedLabel, false);
        M3CC_LABEL.SetTeLabelInst(shipCountLabel, false);
        M3CC_LABEL.SetTeLabelScale(shipCountLabel, M3CC_LABEL.FONT_MEMO_005);
        M3CC_LABEL.SetTeIconInst(shipIcon, false);
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_FLEET_LOC);
    }

    static void SetShipZero(M3WarshipItem s)
    {
        s.shipRealCount = 0;
        s.shipSetCount = 0;
        s.shipUsedCount = 0;
        s.SetHighCountCtrl(false);
    }


    public void ToBuild()
    {
        ForceNoMatch();

		sSaurusVal = ShipID;
		if (mb.ship_app_map.ContainsKey(sSaurusVal))
		{

            mb_ship_app magic = mb.ship_app_map[sSaurusVal];

		    namedLabel.text = mb.GetLangByTag(magic.szName);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);

            shipIcon.spriteName = magic.szIconAddr;
            M3CC_LABEL.SetTeIconInst(shipIcon, true);
		}
		System.Collections.Generic.
			Dictionary<int, Ship> dic = ShipData.s_ShipMap;
		if (dic.ContainsKey (ShipID)) {
			Ship refSVal = dic[ShipID];
			shipRealCount = refSVal.wNum2;

            if (M3CC_SHIP_DEFIND.s_ShipUsedMap.ContainsKey(ShipID))
            {
                shipUsedCount = M3CC_SHIP_DEFIND.s_ShipUsedMap[ShipID];
            }

			// For example, owning 10 ships with 3 used elsewhere shows 7.
			int numToend5 = shipRealCount - shipUsedCount;
			shipCountLabel.text = numToend5.ToString();
			M3CC_LABEL.SetTeLabelInst (shipCountLabel, true);
		}
    }

    public void SetHighCountCtrl(bool b)
    {
        NGUITools.SetActive(highNum, b);
    }

    /// <summary>
    /// Subtracts the picked count as well: 10 owned, 3 used and 4 picked shows 3.
    /// </summary>
    public void ForceSetUpdate(int used)
    {
        shipSetCount = used;
        shipSetLabel.text = used.ToString();
        shipCountLabel.text =
                (shipRealCount - shipUsedCount - used).ToString();
    }
}
