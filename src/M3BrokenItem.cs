/*
 * A scrolling list item that shows one damaged ship type and offers to repair it with gold or
 * gems. Setting gid or calling ResetItem only raises a flag. LateUpdate then maps the item id to a
 * ship through M3CC_SHIP_BROKEN.GetBroken and rebuilds the labels at most once per frame.
 * ToBuild_pub does the same rebuild at once. Init must run first because it finds the labels and
 * wires the two buttons.
 */
using UnityEngine;

public class M3BrokenItem : ScrollSurface
{
    public int AutoShipID = 0;
    public GameObject brokenGo;
    private UILabel namedLabel;
    private UILabel shipNumLabel;
    public UISprite shipIcon;
    public GameObject goldsButton;
    public GameObject gemsButton;
    private UILabel gemsLabel;
    private UILabel goldsLabel;

    bool hasChanged = false;
    int mAutoItemID = 0;
    public void Init()
    {
        InitBrokenBiaoTi();

        UIEventListener.Get(goldsButton).onClick = M3UI_onGoldButtonHandler;
        UIEventListener.Get(gemsButton).onClick = M3UI_onGemButtonHandler;
    }

    void InitBrokenBiaoTi()
    {
        namedLabel = M3CC_LABEL.FindCall_labelX(brokenGo, "named");
        shipNumLabel = M3CC_LABEL.FindCall_labelX(brokenGo, "num");

        gemsLabel = M3CC_LABEL.FindCall_labelX(gemsButton, "Label");
        goldsLabel = M3CC_LABEL.FindCall_labelX(goldsButton, "Label");
    }

    void ToBuild()
    {
        // Name and icon come from the ship appearance table. The name is wrapped in NGUI colour
        // markup, which is why encoding is enabled on the label.
        if (mb.ship_app_map.ContainsKey(AutoShipID))
        {
            mb_ship_app hardSp = mb.ship_app_map[AutoShipID];
            string fml = "[77D966]{0}[-]";
            namedLabel.supportEncoding = true;
            string str = mb.GetLangByTag(hardSp.szName);
            namedLabel.text = string.Format(fml, str);
            shipIcon.spriteName = mb.GetLangByTag(hardSp.szIconAddr);
        }

        int brokenCount = 0;
        if (ShipData.s_ShipMap.ContainsKey(AutoShipID))
        {
            Ship ship = ShipData.s_ShipMap[AutoShipID];
            brokenCount = ship.wNumBroken3;
            shipNumLabel.text = GCBetter.X_IntToString(brokenCount);
        }

        bool isVisible = false;
        if (mb.ship_repair_map.ContainsKey(AutoShipID))
        {
            mb_ship_repair hardSp = mb.ship_repair_map[AutoShipID];
            // Totals scale with the broken count. The gem price goes through CeilToInt, so a
            // fractional total rounds up, for example 4.5 becomes 5.
            int treasure = hardSp.priceGold * brokenCount;
            int treasAvi = UnityEngine.Mathf.CeilToInt(hardSp.priceGem * brokenCount);

            goldsLabel.text = Currency.get_dot_2(treasure);
            gemsLabel.text = Currency.get_dot_2(treasAvi);
            isVisible = true;
        }
        // Both buttons are hidden when the ship has no repair price entry.
        M3CC_LABEL.SetButtonIcon(goldsButton, isVisible);
        M3CC_LABEL.SetButtonIcon(gemsButton, isVisible);
    }

    /// <summary>
    /// The balance is compared with the price of a single ship from GetGoldCount_1st, not with the
    /// total shown on the label. The second argument of ReqBrokenRepair is 0 here and 1 in the gem
    /// handler.
    /// </summary>
    private void M3UI_onGoldButtonHandler(GameObject go)
    {
        int nGold = (int)ChaID.sData.nGold14;
        int gGold = GetGoldCount_1st();
        if (nGold < gGold)
        {
            string str = mb.GetLangByTag("repairNoMoney");
            M3UIAck.GO_ack(str, null);
            return;
        }
        ShipData.ReqBrokenRepair(AutoShipID, 0);
    }
    int GetGoldCount_1st()
    {
        int treasure = 0;
        if (mb.ship_repair_map.ContainsKey(AutoShipID))
        {
            mb_ship_repair hardSp = mb.ship_repair_map[AutoShipID];
            treasure = hardSp.priceGold * 1;
        }
        return treasure;
    }
    private void M3UI_onGemButtonHandler(GameObject go)
    {
        int nGem = (int)ChaID.sData.nGem13;
        int gGem = GetGemCount_1st();
        if (nGem < gGem)
        {
            string str = mb.GetLangByTag("repairNoMoney");
            M3UIAck.GO_ack(str, null);
            return;
        }
        ShipData.ReqBrokenRepair(AutoShipID, 1);
    }
    public int GetGemCount_1st()
    {
        int treasAvi = 0;
        if (mb.ship_repair_map.ContainsKey(AutoShipID))
        {
            mb_ship_repair hardSp = mb.ship_repair_map[AutoShipID];
            treasAvi = UnityEngine.Mathf.CeilToInt(hardSp.priceGem * 1f);
        }
        return treasAvi;
    }

    public override int gid
    {
        get
        {
            return mAutoItemID;
        }
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }
    }
    public override void ResetItem()
    {
        hasChanged = true;
    }

    /// <summary>
    /// Deferring the rebuild to LateUpdate merges several gid or ResetItem changes in one frame
    /// into one rebuild. A GetBroken result of 0 leaves the labels as they were.
    /// </summary>
    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            AutoShipID = M3CC_SHIP_BROKEN.GetBroken(mAutoItemID);
            if (AutoShipID == 0)
            {
                return;
            }

            ToBuild();
        }
    }

    /// <summary>
    /// Rebuilds immediately without clearing hasChanged, so a pending LateUpdate rebuild still runs
    /// afterwards.
    /// </summary>
    public void ToBuild_pub()
    {
        AutoShipID = M3CC_SHIP_BROKEN.GetBroken(mAutoItemID);
        if (AutoShipID == 0)
        {
            return;
        }
        ToBuild();
    }
}
