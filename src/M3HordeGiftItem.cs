/*
 * Draws one gift row in the roll and sends a claim request when its button is tapped. Setting gid
 * or calling ResetItem only marks the row dirty; LateUpdate then rebuilds it at most once per
 * frame from HordeGiftData.GetGift. ToBuild_now rebuilds at once and returns the gift ID. The get
 * button is enabled only when the gift count is above zero.
 */
using UnityEngine;

public class M3HordeGiftItem : ScrollSurface
{
    #region - Impl of ToolTipUI -
    public GameObject Dummy;
    public GameObject gotButton;
    /// <summary>
    /// Looks up the icon and labels under Dummy and gotButton. SetSAtlas and Init must run before
    /// any build, since ToBuild uses these fields and mAtlas.
    /// </summary>
    public void Init()
    {
        sIcon = M3CC_LABEL.FindCall_imgX(Dummy, "Icon");
        named = M3CC_LABEL.FindCall_labelX(Dummy, "Label");
        M3CC_LABEL.SetTeLabelScale(named, M3CC_LABEL.FONT_DESC_001);
        numLabel = M3CC_LABEL.FindCall_labelX(Dummy, "num");
        M3CC_LABEL.SetTeLabelScale(numLabel, M3CC_LABEL.FONT_DESC_002);

        gotBtnLabel = M3CC_LABEL.FindCall_labelX(gotButton, "Label");
        gotBtnLabel.text = mb.GetLangByTag("daily_scene_get");
        M3CC_LABEL.SetTeLabelScale(gotBtnLabel, M3CC_LABEL.FONT_BUTTON);

        UIEventListener.Get(gotButton).onClick = M3UI_onGotButtonHandler;
    }
    UISprite sIcon;
    UILabel named, numLabel;
    UILabel gotBtnLabel;
    void M3UI_onGotButtonHandler(GameObject go)
    {
        // A row whose ID has no gift sends nothing.
        HordeGiftSCard gift = HordeGiftData.GetGift(mAutoItemID);
        if (gift == null)
        {
            return;
        }
        HordeGiftData.ReqHordeGiftGotxx(gift.nGiftID);
    }
    #endregion

    #region - Override ScrollSurface -
    int mAutoItemID;
    public override int gid
    {
        get
        {
            return mAutoItemID;
        }
        set
        {
            mAutoItemID = value;
            // Defers the rebuild to LateUpdate, so several changes in one frame cause a single
            // rebuild.
            hasChanged = true;
        }
    }
    public override void ResetItem()
    {
        hasChanged = true;
    }
    #endregion

    #region - Supplyment -
    public void SetSAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }
    private bool hasChanged = false;
    private IconAtlasList mAtlas;
    #endregion

    #region - To build -
    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            // The button is disabled first, so a row with no gift data stays disabled.
            M3CC_LABEL.SetButtonIcon(gotButton, false);

            HordeGiftSCard gift = HordeGiftData.GetGift(mAutoItemID);
            if (gift == null)
            {
                return;
            }

            ToBuild(gift);
        }
    }
    public void ToBuild(HordeGiftSCard newCard)
    {
        //E.g., "hordegift_1"
        string iconAddr = string.Format("hordegift_{0}", newCard.nGiftID);
        mAtlas.SetSprite(sIcon, iconAddr);

        // The icon key is also the language tag for the name, e.g. gift ID 3 uses "hordegift_3"
        // for both.
        named.text = string.Format("[77D966]{0}[-]", mb.GetLangByTag(iconAddr));

        string setfmt = mb.GetLangByTag("ownedPropNum");
        string remind = string.Format("[00DD00]{0}[-]", newCard.num);
        // The owned count is shown in green inside the ownedPropNum format.
        numLabel.text = string.Format(setfmt, remind);

        // For example, num 0 leaves the get button disabled.
        M3CC_LABEL.SetButtonIcon(gotButton, newCard.num > 0);
    }
    /// <summary>
    /// The immediate form of the LateUpdate rebuild. Its return value is the key in
    /// M3HordeGift.Indexes, and it is 0 when no gift exists.
    /// </summary>
    public int ToBuild_now()
    {
        M3CC_LABEL.SetButtonIcon(gotButton, false);

        HordeGiftSCard gift = HordeGiftData.GetGift(mAutoItemID);
        if (gift == null)
        {
            return 0;
        }

        ToBuild(gift);
        return gift.nGiftID;
    }
    #endregion
}
