/*
 * Drives one row of a storage-withdrawal list, built like HordeStoreItem but with a single limit.
 * Init binds the row to a resource type and wires the slider and the take button. Setting gid or
 * calling ResetItem marks the row dirty, and the next LateUpdate calls SetValue(true), which
 * zeroes the pending amount and redraws through the per-type callback in Funcs. Moving the slider
 * runs MSBF_onSliderChange, which scales the slider fraction by the stored total of that type into
 * mTakeNum and redraws. Pressing the button sends request 30 with that amount and the type.
 */
using System;
using UnityEngine;

public class HordeTakeItem : ScrollSurface
{
    private delegate void TakeValueCallback(HordeTakeItem ab, bool useColor);
    private static string Maxchar = "━";
    private int mAutoItemID;
    /// <summary>
    /// Dirty flag raised by the gid setter and ResetItem and consumed once by LateUpdate, so
    /// several changes in one frame cause one redraw.
    /// </summary>
    private bool hasChanged;

    public GameObject Sector;
    public GameObject SliderValue;
    public GameObject TakeButton;

    [NonSerialized]
    private UILabel mResName;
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
    private UILabel todayTakeNum;

    /// <summary>
    /// Pending withdrawal amount. It is 0 after Init and after SetValue(true), and the take button
    /// sends it only when it is above 0.
    /// </summary>
    [NonSerialized]
    private int mTakeNum;
    /// <summary>
    /// Resource type index from Init. Funcs and StoreValueNum only have slots 0 to 5, and slot 0
    /// has no callback.
    /// </summary>
    [NonSerialized]
    private int mTodayResType;
    
    /// <summary>
    /// Per-type redraw callbacks in the same slot order as GetTotalNum and GetOwnerNum. The null
    /// slot 0 makes every redraw for type 0 do nothing.
    /// </summary>
    static TakeValueCallback[] Funcs = new TakeValueCallback[]{null,
        new TakeValueCallback(SetMetalCallback),
        new TakeValueCallback(SetOilCallback),
        new TakeValueCallback(SetSiliconCallback),
        new TakeValueCallback(SetUraniumCallback),
        new TakeValueCallback(SetGoldCallback)};

    override public int gid
    {
        get
        {
            return this.mAutoItemID;
        }
        set
        {
            this.mAutoItemID = value;

            hasChanged = true;
        }
    }

    override public void ResetItem()
    {
        hasChanged = true;
    }

    public int Value
    {
        get
        {
            return mTakeNum;
        }
    }

    /// <summary>
    /// Writes num/toMax with the red prefix only when useColor is set and num is at or above toMax.
    /// For example, 3000 against 3000 is red and 2999 is not.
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
    
    /// <summary>
    /// Previews the gold row after the pending withdrawal. The total label shows stored gold minus
    /// mTakeNum, floored at 0, against the overall limit. The owned label shows owned gold with a
    /// green +amount suffix when mTakeNum is positive. With 4000 stored and 1000 pending, the total
    /// label shows a remainder of 3000, and the owned figure is followed by +1000.
    /// </summary>
    static void SetGoldCallback(HordeTakeItem ab, bool useColor)
    {
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int beStoredMax = FortressData.s_HordeStore.nTotalGold7;

        int left = Mathf.Max(0, beStoredMax - ab.mTakeNum);
        string num = HordeTakeItem.ToNumberColor(left, totalAll, false);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nGold14);
        string subStr = string.Empty;
        if(0 < ab.mTakeNum)
            subStr = string.Format ("[00FF00]+{0}[-]", Currency.get_dot_2(ab.mTakeNum));
        ab.mOwnerNum.text = string.Format("{0}{1}", own_num, subStr);
    }

    /// <summary>
    /// Same preview as SetGoldCallback for the metal counters, passing useColor on to the total
    /// label.
    /// </summary>
    static void SetMetalCallback(HordeTakeItem ab, bool useColor)
    {
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int beStoredMax = FortressData.s_HordeStore.nTotalMetal3;

        int left = Mathf.Max(0, beStoredMax - ab.mTakeNum);
        string num = HordeTakeItem.ToNumberColor(left, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nMetal15);
        string subStr = string.Empty;
        if(0 < ab.mTakeNum)
            subStr = string.Format ("[00FF00]+{0}[-]", Currency.get_dot_2(ab.mTakeNum));
        ab.mOwnerNum.text = string.Format("{0}{1}", own_num, subStr);
    }
    /// <summary>
    /// Same preview for the oil counters.
    /// </summary>
    static void SetOilCallback(HordeTakeItem ab, bool useColor)
    {
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int beStoredMax = FortressData.s_HordeStore.nTotalOil4;

        int left = Mathf.Max(0, beStoredMax - ab.mTakeNum);
        string num = HordeTakeItem.ToNumberColor(left, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nOil16);
        string subStr = string.Empty;
        if(0 < ab.mTakeNum)
            subStr = string.Format ("[00FF00]+{0}[-]", Currency.get_dot_2(ab.mTakeNum));
        ab.mOwnerNum.text = string.Format("{0}{1}", own_num, subStr);
    }
    /// <summary>
    /// Same preview for the silicon counters.
    /// </summary>
    static void SetSiliconCallback(HordeTakeItem ab, bool useColor)
    {
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int beStoredMax = FortressData.s_HordeStore.nTotalSilicon5;

        int left = Mathf.Max(0, beStoredMax - ab.mTakeNum);
        string num = HordeTakeItem.ToNumberColor(left, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nSilicon17);
        string subStr = string.Empty;
        if(0 < ab.mTakeNum)
            subStr = string.Format ("[00FF00]+{0}[-]", Currency.get_dot_2(ab.mTakeNum));
        ab.mOwnerNum.text = string.Format("{0}{1}", own_num, subStr);
    }
    /// <summary>
    /// Same preview for the uranium counters.
    /// </summary>
    static void SetUraniumCallback(HordeTakeItem ab, bool useColor)
    {
        int totalAll = FortressData.s_HordeStore.nTotalMax1;
        int beStoredMax = FortressData.s_HordeStore.nTotalUranium6;

        int left = Mathf.Max(0, beStoredMax - ab.mTakeNum);
        string num = HordeTakeItem.ToNumberColor(left, totalAll, useColor);

        ab.TotalStoreMax.text = num;

        string own_num = Currency.get_dot_2((int)ChaID.sData.nUranium18);
        string subStr = string.Empty;
        if(0 < ab.mTakeNum)
            subStr = string.Format ("[00FF00]+{0}[-]", Currency.get_dot_2(ab.mTakeNum));
        ab.mOwnerNum.text = string.Format("{0}{1}", own_num, subStr);
    }
    /// <summary>
    /// Scratch array shared by every row. Each Get*Num call refills all six slots before reading
    /// one.
    /// </summary>
    static int[] StoreValueNum = new int[6];
    /// <summary>
    /// Stored total of byType, which is also the upper bound of the withdrawal slider; type 0
    /// yields 0.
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
    /// Turns the slider position into a withdrawal amount between 0 and the stored total of the
    /// type, then updates the amount label, the take button and the row.
    /// </summary>
    private void MSBF_onSliderChange()
    {
        int totalBeStoredA = HordeTakeItem.GetTotalNum (mTodayResType);

        // A negative stored total clamps to 0, so the slider can then only pick 0. Example: 4000
        // stored with the slider at 0.25 gives 1000, and Floor keeps the amount at or below the
        // total.
        int autoFit = Mathf.Max(0, totalBeStoredA);

        float normalVal = Mathf.Clamp01(todayValue.value);
        float newVal = normalVal * autoFit;
        int newIVal = Mathf.Max(0, (int)Mathf.Floor(newVal));

        // isNew records whether the whole-number amount moved.
        bool isNew = false;
        if (mTakeNum != newIVal)
        {
            mTakeNum = newIVal;
            isNew = true;
        }

        if (mTakeNum < 1)
        {
            todayTakeNum.text = "0";
            mTakeNum = 0;
        }
        else
        {
            todayTakeNum.text = Currency.get_dot_2(mTakeNum);
        }

        M3CC_LABEL.SetImageButtonInst(TakeButton, 0 < mTakeNum);

        // The callback gets useColor true only when the amount stayed the same.
        HordeTakeItem.TakeValueCallback fn_ = HordeTakeItem.Funcs[mTodayResType];
        if (null != fn_)
            fn_(this, 0 == (isNew ? 1 : 0));
    }

    /// <summary>
    /// Binds the row to resource type byType and caches its widgets. It must run before the first
    /// LateUpdate that sees hasChanged, because SetValue uses the slider and labels found here.
    /// </summary>
    public void Init(int byType)
    {
        mTodayResType = byType;

        UISprite spr_Icon = M3CC_LABEL.FindCall_imgX(Sector, "sIcon");

        spr_Icon.spriteName = HordeStoreItem.sSpriteImgs[byType];

        mResName = M3CC_LABEL.FindCall_labelX(Sector, "ResName");
        mResName.text = mb.GetLangByTag(M3DemandAni.sNames[byType]);
        M3CC_LABEL.SetTeLabelScale(mResName, M3CC_LABEL.FONT_REWARD_LOC);

        TotalNumLeft = M3CC_LABEL.FindCall_labelX(Sector, "TotalNumLeft");
        TotalNumLeft.text = mb.GetLangByTag("total_store_max");
        M3CC_LABEL.SetTeLabelScale(TotalNumLeft, M3CC_LABEL.FONT_BTNIMAGE);

        TotalStoreMax = M3CC_LABEL.FindCall_labelX(Sector, "TotalNum");
        TotalStoreMax.text = HordeTakeItem.Maxchar;
        M3CC_LABEL.SetTeLabelScale(TotalStoreMax, M3CC_LABEL.FONT_COUNT_003);

        ownerNumLeft = M3CC_LABEL.FindCall_labelX(Sector, "ownerNumLeft");
        ownerNumLeft.text = mb.GetLangByTag("resourceOwned");
        M3CC_LABEL.SetTeLabelScale(ownerNumLeft, M3CC_LABEL.FONT_BTNIMAGE);

        mOwnerNum = M3CC_LABEL.FindCall_labelX(Sector, "ownerNum");
        mOwnerNum.text = HordeTakeItem.Maxchar;
        M3CC_LABEL.SetTeLabelScale(mOwnerNum, M3CC_LABEL.FONT_COUNT_003);

        todayTakeNum = M3CC_LABEL.FindCall_labelX(SliderValue, "todayNum");
        M3CC_LABEL.SetTeLabelScale(todayTakeNum, M3CC_LABEL.FONT_COUNT_003);

        todayValue = M3CC_LABEL.FindCall_objX(SliderValue, "todayValue").GetComponent<UISlider>();
        // The slider and the pending amount both start at 0 before the listener is attached.
        todayValue.value = 0.0f;

        todayTakeNum.text = "0";
        mTakeNum = 0;

        EventDelegate.Set(todayValue.onChange, MSBF_onSliderChange);

        UILabel store_label = M3CC_LABEL.FindCall_labelX(TakeButton, "Label");
        store_label.text = mb.GetLangByTag("horde_storage_take");
        M3CC_LABEL.SetTeLabelScale(store_label, M3CC_LABEL.FONT_BUTTON);

        // Assigned rather than added, so a repeated Init keeps a single click handler.
        UIEventListener.Get(TakeButton).onClick = M3UI_onTakeOutHandler;
    }

    /// <summary>
    /// Sends storage request 30 with the pending amount and type. A zero amount sends nothing.
    /// </summary>
    void M3UI_onTakeOutHandler(GameObject go)
    {
        int reqID = 30;
        if (Value > 0)
            FortressData.ReqStorageOperate(reqID, Value, mTodayResType);
    }

    /// <summary>
    /// With useColor true, clears the slider listeners before zeroing the slider so the reset
    /// cannot run MSBF_onSliderChange. It then zeroes the amount, redraws, disables the take button
    /// and attaches the listener again. With false, it only redraws without coloring.
    /// </summary>
    public void SetValue(bool useColor)
    {
        HordeTakeItem.TakeValueCallback fn_ = HordeTakeItem.Funcs[mTodayResType];
        if (null != fn_)
        {
            if (useColor)
            {
                todayValue.onChange.Clear();
                todayValue.value = 0.0f;

                todayTakeNum.text = "0";
                mTakeNum = 0;

                fn_(this, useColor);

                M3CC_LABEL.SetImageButtonInst(TakeButton, 0 < mTakeNum);

                EventDelegate.Set(todayValue.onChange, MSBF_onSliderChange);
            }
            else
                fn_(this, false);
        }
    }
    /// <summary>
    /// Deferred redraw, at most once per frame. The flag is cleared before SetValue runs.
    /// </summary>
    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;

            this.SetValue(true);
        }
    }
}
