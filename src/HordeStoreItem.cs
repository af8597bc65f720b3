/*
 * Drives one row of a storage-deposit list. Init binds the row to a resource type, finds its
 * labels, slider and store button under the serialized roots, and wires the slider and the button.
 * Setting gid or calling ResetItem marks the row dirty, and the next LateUpdate calls
 * SetValue(true). SetValue(true) zeroes the pending amount and redraws through the per-type
 * callback in Funcs. Moving the slider runs MSBF_onSliderChange, which scales the slider fraction
 * by the largest amount that can be deposited, keeps it in mStoreNum and redraws. Pressing the
 * button sends request 29 with that amount and the resource type.
 */
using System;
using UnityEngine;

public class HordeStoreItem : ScrollSurface
{
    private delegate void StoreValueCallback(HordeStoreItem ab, bool useColor);
    /// <summary>
    /// Placeholder text shown in the three number labels until the first redraw replaces it.
    /// </summary>
    private static string Maxchar = "━";
    private int mAutoItemID;
    /// <summary>
    /// Dirty flag raised by the gid setter and ResetItem and consumed once by LateUpdate, so
    /// several changes in one frame cause only one redraw.
    /// </summary>
    private bool hasChanged;

    public GameObject Sector;
    public GameObject SliderValue;
    public GameObject StoreButton;

    [NonSerialized]
    private UILabel mResName;
    [NonSerialized]
    private UILabel todayStoreLeft;
    [NonSerialized]
    private UILabel todayStoreMax;
    [NonSerialized]
    private UISlider todayValue;

    [NonSerialized]
    private UILabel TotalNumLeft;
    [NonSerialized]
    private UILabel TotalStoreMax;

    [NonSerialized]
    private UILabel ownerNumLeft;
    [NonSerialized]
    private UILabel mOwnerNum;

    [NonSerialized]
    private UILabel todayStoreNum;

    /// <summary>
    /// Pending deposit amount chosen with the slider. Init and SetValue(true) reset it to 0, and
    /// the store button sends it only when it is above 0.
    /// </summary>
    [NonSerialized]
    private int mStoreNum;
    /// <summary>
    /// Resource type index set by Init. It indexes Funcs, sSpriteImgs and the StoreValueNum slots,
    /// so only 0 to 5 work with the callbacks, and type 0 has no callback.
    /// </summary>
    [NonSerialized]
    private int mTodayResType;

    public int Value
    {
        get { 
            return mStoreNum;
        }
    }

    /// <summary>
    /// Per-type redraw callbacks, indexed by resource type in the slot order used by GetTotalNum,
    /// GetTodayNum and GetOwnerNum. Slot 0 is null, so SetValue and slider changes redraw nothing
    /// for type 0.
    /// </summary>
    private static StoreValueCallback[] Funcs = new StoreValueCallback[]{null, 
        new StoreValueCallback(SetMetalCallback),
        new StoreValueCallback(SetOilCallback),
        new StoreValueCallback(SetSiliconCallback),
        new StoreValueCallback(SetUraniumCallback),
        new StoreValueCallback(SetGoldCallback)};
    /// <summary>
    /// Icon sprite for each resource type, also read by HordeTakeItem. Indices 6 to 8 share one
    /// sprite and have no entry in Funcs.
    /// </summary>
    public static string[] sSpriteImgs = {
        null,
        "resourse_small_metal",
        "resourse_small_oil",
        "resourse_small_silicon",
        "resourse_small_uranium",
        "resourse_small_gold",
        "IconDis",
        "IconDis",
        "IconDis"};

    /// <summary>
    /// Scratch array shared by every row. Each Get*Num call refills all six slots before reading
    /// one, so no result depends on an earlier call.
    /// </summary>
    static int[] StoreValueNum = new int[6];
    /// <summary>
    /// Formats num/toMax with Currency.get_dot_2 and adds the NGUI red color prefix when useColor
    /// is set and num has reached the limit. For example, num 1000 with toMax 1000 and useColor
    /// gets the red prefix because the test is &gt;=, while useColor false never colors.
    /// </summary>
    static string ToNumberColor(int num, int toMax, bool useColor)
    {
        string a = Currency.get_dot_2(num);
        string aMax = Currency.get_dot_2(toMax);
        if (useColor && num >= toMax)
        {
            return string.Format("{0}{1}/{2}", "[FF0000]", a, aMax);
        }
        return string.Format("{0}/{1}", a, aMax);
    }

    override public int     gid
    {
        get
        {
            return this.mAutoItemID;
        }
        // Assigning an id only marks the row dirty, and the redraw waits for LateUpdate.
        set
        {
            this.mAutoItemID = value;

            this.hasChanged = true;
        }
    }

    override public void ResetItem()
    {
        hasChanged = true;
    }

    /// <summary>
    /// Redraws the gold row. The today label shows gold stored today plus the pending mStoreNum
    /// against the daily limit. The total label shows the stored gold total against the overall
    /// limit, without the pending amount. The owned label shows the player's gold. With 500 stored
    /// today, 300 pending and a daily limit of 800, the today label reaches the limit and turns red
    /// when useColor is true.
    /// </summary>
    private static void SetGoldCallback(HordeStoreItem ab, bool useColor)
    {
        int max = FortressData.s_HordeStore.nTodayMax2;
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int added = FortressData.s_HordeStore.nTodayGold12 + ab.mStoreNum;
        string num = HordeStoreItem.ToNumberColor(added, max, useColor);

        ab.todayStoreMax.text = num;

        added = FortressData.s_HordeStore.nTotalGold7;
        num = HordeStoreItem.ToNumberColor(added, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nGold14);
        ab.mOwnerNum.text = own_num;
    }

    /// <summary>
    /// Same three labels as SetGoldCallback, filled from the metal counters.
    /// </summary>
    private static void SetMetalCallback(HordeStoreItem ab, bool useColor)
    {
        int max = FortressData.s_HordeStore.nTodayMax2;
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int added = FortressData.s_HordeStore.nTodayMetal8 + ab.mStoreNum;
        string num = HordeStoreItem.ToNumberColor(added, max, useColor);

        ab.todayStoreMax.text = num;

        added = FortressData.s_HordeStore.nTotalMetal3;
        num = HordeStoreItem.ToNumberColor(added, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nMetal15);
        ab.mOwnerNum.text = own_num;
    }
    /// <summary>
    /// Same three labels as SetGoldCallback, filled from the oil counters.
    /// </summary>
    private static void SetOilCallback(HordeStoreItem ab, bool useColor)
    {
        int max = FortressData.s_HordeStore.nTodayMax2;
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int added = FortressData.s_HordeStore.nTodayOil9 + ab.mStoreNum;
        string num = HordeStoreItem.ToNumberColor(added, max, useColor);

        ab.todayStoreMax.text = num;

        added = FortressData.s_HordeStore.nTotalOil4;
        num = HordeStoreItem.ToNumberColor(added, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nOil16);
        ab.mOwnerNum.text = own_num;
    }
    /// <summary>
    /// Same three labels as SetGoldCallback, filled from the silicon counters.
    /// </summary>
    private static void SetSiliconCallback(HordeStoreItem ab, bool useColor)
    {
        int max = FortressData.s_HordeStore.nTodayMax2;
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int added = FortressData.s_HordeStore.nTodaySilicon10 + ab.mStoreNum;
        string num = HordeStoreItem.ToNumberColor(added, max, useColor);

        ab.todayStoreMax.text = num;

        added = FortressData.s_HordeStore.nTotalSilicon5;
        num = HordeStoreItem.ToNumberColor(added, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nSilicon17);
        ab.mOwnerNum.text = own_num;
    }
    /// <summary>
    /// Same three labels as SetGoldCallback, filled from the uranium counters.
    /// </summary>
    private static void SetUraniumCallback(HordeStoreItem ab, bool useColor)
    {
        int max = FortressData.s_HordeStore.nTodayMax2;
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int added = FortressData.s_HordeStore.nTodayUranium11 + ab.mStoreNum;
        string num = HordeStoreItem.ToNumberColor(added, max, useColor);

        ab.todayStoreMax.text = num;

        added = FortressData.s_HordeStore.nTotalUranium6;
        num = HordeStoreItem.ToNumberColor(added, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nUranium18);
        ab.mOwnerNum.text = own_num;
    }
    /// <summary>
    /// With useColor true, drops the pending amount before redrawing. The slider listeners are
    /// cleared before the slider goes to 0 so the reset cannot run MSBF_onSliderChange. The amount
    /// label and mStoreNum return to 0, and the callback redraws with coloring. The store button is
    /// then disabled, because mStoreNum is 0, and the listener is attached again. With useColor
    /// false, it only redraws without coloring and keeps the pending amount.
    /// </summary>
    public void SetValue(bool useColor)
    {
        HordeStoreItem.StoreValueCallback fn_ = Funcs[mTodayResType];
        if(null != fn_)
        {
            if(useColor)
            {
                todayValue.onChange.Clear();
                todayValue.sliderValue = 0.0f;

                todayStoreNum.text = "0";
                mStoreNum = 0;

                fn_ (this, useColor);

                M3CC_LABEL.SetImageButtonInst(StoreButton, 0 < mStoreNum);

                EventDelegate.Set(todayValue.onChange, MSBF_onSliderChange);
            }
            else
                fn_ (this, false);
        }
    }

    /// <summary>
    /// Binds the row to resource type byType, which also picks the icon and the localized name, and
    /// caches widgets under Sector, SliderValue and StoreButton. It must run before the first
    /// LateUpdate that finds hasChanged set, because SetValue uses the labels and slider found
    /// here.
    /// </summary>
    public void Init(int byType)
    {
        mTodayResType = byType;

        UISprite spr_Icon = M3CC_LABEL.FindCall_imgX(Sector, "sIcon");
        spr_Icon.spriteName = sSpriteImgs[byType];

        mResName = M3CC_LABEL.FindCall_labelX(Sector, "ResName");
        mResName.text = mb.GetLangByTag(M3DemandAni.sNames[byType]);
        M3CC_LABEL.SetTeLabelScale(mResName, M3CC_LABEL.FONT_REWARD_LOC);

        todayStoreLeft = M3CC_LABEL.FindCall_labelX(Sector, "todayMaxLeft");
        todayStoreLeft.text = mb.GetLangByTag("today_store_max");
        M3CC_LABEL.SetTeLabelScale(todayStoreLeft, M3CC_LABEL.FONT_BTNIMAGE);

        todayStoreMax = M3CC_LABEL.FindCall_labelX(Sector, "todayMax");
        todayStoreMax.text = Maxchar;
        M3CC_LABEL.SetTeLabelScale(todayStoreMax, M3CC_LABEL.FONT_COUNT_003);

        TotalNumLeft = M3CC_LABEL.FindCall_labelX(Sector, "TotalNumLeft");
        TotalNumLeft.text = mb.GetLangByTag("total_store_max");
        M3CC_LABEL.SetTeLabelScale(TotalNumLeft, M3CC_LABEL.FONT_BTNIMAGE);

        TotalStoreMax = M3CC_LABEL.FindCall_labelX(Sector, "TotalNum");
        TotalStoreMax.text = HordeStoreItem.Maxchar;
        M3CC_LABEL.SetTeLabelScale(TotalStoreMax, M3CC_LABEL.FONT_COUNT_003);

        ownerNumLeft = M3CC_LABEL.FindCall_labelX(Sector, "ownerNumLeft");
        ownerNumLeft.text = mb.GetLangByTag("resourceOwned");
        M3CC_LABEL.SetTeLabelScale(ownerNumLeft, M3CC_LABEL.FONT_BTNIMAGE);

        mOwnerNum = M3CC_LABEL.FindCall_labelX(Sector, "ownerNum");
        mOwnerNum.text = HordeStoreItem.Maxchar;
        M3CC_LABEL.SetTeLabelScale(mOwnerNum, M3CC_LABEL.FONT_COUNT_003);

        todayStoreNum = M3CC_LABEL.FindCall_labelX(SliderValue, "todayNum");
        M3CC_LABEL.SetTeLabelScale(todayStoreNum, M3CC_LABEL.FONT_COUNT_003);

        // The slider and the pending amount both start at 0 before the change listener is
        // attached.
        todayValue = M3CC_LABEL.FindCall_objX(SliderValue, "todayValue").GetComponent<UISlider>();
        todayValue.sliderValue = 0.0f;

        todayStoreNum.text = "0";
        mStoreNum = 0;

        EventDelegate.Set(todayValue.onChange, MSBF_onSliderChange);

        UILabel store_label = M3CC_LABEL.FindCall_labelX(StoreButton, "Label");
        store_label.text = mb.GetLangByTag("horde_storage_store");
        M3CC_LABEL.SetTeLabelScale(store_label, M3CC_LABEL.FONT_BUTTON);

        // The click handler is assigned rather than added, so calling Init again does not stack
        // handlers.
        UIEventListener.Get(StoreButton).onClick = M3UI_onStoreHandler;
    }

    /// <summary>
    /// Sends storage request 29 with the pending amount and resource type. A zero amount sends
    /// nothing.
    /// </summary>
    void M3UI_onStoreHandler(GameObject go)
    {
        int reqID = 29;
        if (Value > 0)
            FortressData.ReqStorageOperate(reqID, Value, mTodayResType);
    }

    /// <summary>
    /// Stored total for byType from the storage counters; type 0 yields 0.
    /// </summary>
    static int GetTotalNum(int byType)
    {
        StoreValueNum[0] = 0;
        StoreValueNum[1] = FortressData.s_HordeStore.nTotalMetal3;
        StoreValueNum[2] = FortressData.s_HordeStore.nTotalOil4;
        StoreValueNum[3] = FortressData.s_HordeStore.nTotalSilicon5;
        StoreValueNum[4] = FortressData.s_HordeStore.nTotalUranium6;
        StoreValueNum[5] = FortressData.s_HordeStore.nTotalGold7;
        return StoreValueNum[byType];
    }
    /// <summary>
    /// Amount of byType stored today; type 0 yields 0.
    /// </summary>
    static int GetTodayNum(int byType)
    {
        StoreValueNum[0] = 0;
        StoreValueNum[1] = FortressData.s_HordeStore.nTodayMetal8;
        StoreValueNum[2] = FortressData.s_HordeStore.nTodayOil9;
        StoreValueNum[3] = FortressData.s_HordeStore.nTodaySilicon10;
        StoreValueNum[4] = FortressData.s_HordeStore.nTodayUranium11;
        StoreValueNum[5] = FortressData.s_HordeStore.nTodayGold12;
        return StoreValueNum[byType];
    }
    /// <summary>
    /// Owned amount of byType, narrowed to int; type 0 yields 0.
    /// </summary>
    static int GetOwnerNum(int byType)
    {
        StoreValueNum[0] = 0;
        StoreValueNum[1] = (int)ChaID.sData.nMetal15;
        StoreValueNum[2] = (int)ChaID.sData.nOil16;
        StoreValueNum[3] = (int)ChaID.sData.nSilicon17;
        StoreValueNum[4] = (int)ChaID.sData.nUranium18;
        StoreValueNum[5] = (int)ChaID.sData.nGold14;
        return StoreValueNum[byType];
    }

	/// <summary>
	/// Turns the slider position into a deposit amount capped by the limits below, then updates the
	/// amount label, the store button and the row.
	/// </summary>
	private void MSBF_onSliderChange()
    {
        int ownerMaxA = FortressData.s_HordeStore.nTodayMax2;
        int beStoredMax = FortressData.s_HordeStore.nTotalMax1;

        int lefaMax = beStoredMax - HordeStoreItem.GetTotalNum(mTodayResType);
        int todayLefaMax = ownerMaxA - HordeStoreItem.GetTodayNum(mTodayResType);
        int ownerNumA = HordeStoreItem.GetOwnerNum(mTodayResType);

        // 存储数量不能超过以下三者中较小的一个：
        // 1.玩家今日能存入的数量。
        // 2.联盟空间的剩余数量。
        // 3.玩家拥有资源的数量。
        int autoFit = Mathf.Min(lefaMax, todayLefaMax);
        // The outer Max keeps autoFit at 0 when a limit is already used up. Example: an overall
        // limit of 10000 with 8000 stored leaves 2000, and a daily limit of 1500 with 500 stored
        // today leaves 1000. Owning 700 then gives autoFit 700, and a slider at 0.5 yields 350.
        autoFit = Mathf.Max(0, Mathf.Min(autoFit, ownerNumA));

        float normalVal = Mathf.Clamp01(todayValue.value);
        float newVal = normalVal * autoFit;
        // Floor rounds down, so the amount never exceeds autoFit. A slider at 1.0 gives exactly
        // autoFit.
        int newIVal = Mathf.Max(0, (int)Mathf.Floor(newVal));

        // isNew records whether the whole-number amount moved. A small slide within the same whole
        // number leaves it false.
        bool isNew = false;
        if (mStoreNum != newIVal)
        {
            mStoreNum = newIVal;
            isNew = true;
        }

        if (mStoreNum < 1)
        {
            todayStoreNum.text = "0";
            mStoreNum = 0;
        }
        else
        {
            todayStoreNum.text = Currency.get_dot_2(mStoreNum);
        }

        // The store button is enabled only while a positive amount is pending.
        M3CC_LABEL.SetImageButtonInst(StoreButton, 0 < mStoreNum);

        // The callback gets useColor true only when the amount did not change, so the red limit
        // marking appears then and is left off right after a change.
        HordeStoreItem.StoreValueCallback fn_ = HordeStoreItem.Funcs[mTodayResType];
        if (null != fn_)
            fn_ (this, 0 == (isNew ? 1 : 0));
    }

    /// <summary>
    /// Runs the deferred redraw once per frame after a gid change or ResetItem. The flag is cleared
    /// before SetValue, so a flag raised during the redraw is handled on the next frame.
    /// </summary>
    void LateUpdate() 
    {
        if(this.hasChanged)
        {
            this.hasChanged = false;

            this.SetValue(true);
        }
    }
    
}
