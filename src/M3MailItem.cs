/*
 * Renders one recycled mail row in a scrolling list and offers a button that asks for more mail.
 * Setting gid or calling ResetItem only marks the row dirty. LateUpdate then fetches the card at
 * that index from M3CC_MAIL_LIST and remembers its mail id. ToBuild fills the labels, the stretch
 * padding and the status icon, and registers the row in M3TabMail.S_MailMap. ToBuild_moreBtn shows
 * the more button only on the last row. Init must run first, because it caches the stretched label
 * and wires the click handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using DG.Tweening;


public class M3MailItem : ScrollSurface 
{
    public UILabel namedLabel;
    public UILabel dateLabel;
    public UILabel fromLabel;
    public UILabel allianceLabel;
    public UILabel moreBtnLabel;

    public UISprite stateImg;

    /// <summary>
    /// Index 2 is used for GM mail with unclaimed loot, index 1 for claimed loot, and index 3 for
    /// unread GM mail. Otherwise byReaded4 picks the entry directly, so read flags 0 and 1 map to
    /// the first two entries.
    /// </summary>
    private static string[] sSpriteMail =
    {
        "letterIconNoRead",
        "letterIconRead",
        "GM_youjian",
		"GM_youjian_blue"
    };

    /// <summary>
    /// Hides the more button and the alliance icon up front, because ToBuild and ToBuild_moreBtn
    /// only ever switch them on for the cases that need them. If mStick stays null, the padding
    /// steps in ToBuild are skipped.
    /// </summary>
    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_004);
        M3CC_LABEL.SetTeLabelScale(fromLabel, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(dateLabel, M3CC_LABEL.FONT_MEMO_006);
        M3CC_LABEL.SetTeLabelScale(allianceLabel, M3CC_LABEL.FONT_MEMO_005);
        M3CC_LABEL.SetTeLabelScale(moreBtnLabel, M3CC_LABEL.FONT_BUTTON);

        M3CC_LABEL.SetButtonIcon(moreBtnTop, false);
        M3CC_LABEL.SetTeColDepth(moreBtn, -2.75f);
		
		M3CC_LABEL.SetButtonIcon(allianceIcon, false);

        mStick = namedLabel.GetComponent<StretchedLabel>();

        UIEventListener.Get(moreBtn).onClick = M3UI_onMoreBtnHandler;
    }

    public GameObject moreBtn;
    public GameObject moreBtnTop;
	public GameObject allianceIcon;
    private StretchedLabel mStick;

    /// <summary>
    /// Does nothing once the mail is gone from MailData.s_MailMap. The start index is the loaded
    /// count divided by ten with integer division; for example, 25 loaded ids give start 2 with a
    /// count of 10.
    /// </summary>
    private void M3UI_onMoreBtnHandler(GameObject go)
    {
        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(MailTEID)==true)
        {
            MailSCard newMail = mailMap[MailTEID];
            int itemSize = M3CC_MAIL_LIST.IDs.Count;
            int newStartIndex = itemSize/10;
            MailData.ReqGetMailList(newMail.byPageType, newStartIndex, 10);
        }
    }

    /// <summary>
    /// The character limit is ceil(lineWidth / font x) times 4. For example, a lineWidth of 300 and
    /// a font x of 30 give 40, so a 50-character title becomes its first 38 characters plus " ...
    /// ...". A null title shows as empty.
    /// </summary>
    private void ToBuild_sets(string szLang)
    {
        if (string.IsNullOrEmpty(szLang))
        {
            szLang = string.Empty;
        }

        Vector3 nFontSize = M3CC_LABEL.FONT_HEAD_004;
        int nFactor = 4;
        int nPlaceValue = Mathf.CeilToInt(namedLabel.lineWidth/nFontSize.x) * nFactor;
        if (nPlaceValue < szLang.Length)
        {
            szLang = szLang.Substring(0, nPlaceValue - 2) + " ... ...";
        }
        namedLabel.text = szLang;
    }

    private void ToBuild(MailSCard newMail)
    {
		// Encoding is switched off on every build, so a reused row does not keep colour parsing
		// from an earlier mail. It is switched back on only where colour markup is added below.
		dateLabel.supportEncoding = false;
        dateLabel.text = xd_gameware.TimeIntToStr(newMail.nTime2);
        moreBtnLabel.text = mb.GetLangByTag("showMore");

        // Each branch sets the stretch padding before ForceStartIt and DOStretch, so the title
        // width is recomputed for this mail. Page type 10 with byRst7 equal to 1 uses 112 instead
        // of 58, which leaves room for the alliance icon it shows.
        if (newMail.byPageType == 11)
        {
            if (mStick != null)
            {
                mStick.borderPadding.x = 58;
                mStick.ForceStartIt();
                mStick.DOStretch();
            }

            string szLang = mb.GetLangByTag("email_to");
            fromLabel.text = string.Format(szLang, newMail.szName6);
            M3CC_LABEL.SetButtonIcon(allianceIcon, false);
        }
        else if (newMail.byPageType == 10)
        {
            string szLang = mb.GetLangByTag("email_from");
            if (string.IsNullOrEmpty(newMail.szName6) == false)
            {
                fromLabel.text = string.Format(szLang, newMail.szName6);
            }
            else
            {
                string szLang1 = mb.GetLangByTag("scout_content_system_email");
                fromLabel.text = string.Format(szLang, szLang1);
            }

            string szLang2 = mb.GetLangByTag("player_message_info_alliance");
            allianceLabel.text = string.Format("[0099FF]{0}[-]", szLang2);

            M3CC_LABEL.SetButtonIcon(allianceIcon, (newMail.byRst7 == 1));

            if (newMail.byRst7 == 1)
            {
                string szDate = xd_gameware.TimeIntToStr(newMail.nTime2);
                dateLabel.text = string.Format("[0099FF]{0}[-]", szDate);
				dateLabel.supportEncoding = true;
            }

            if (mStick != null)
            {
                if (newMail.byRst7 == 1)
                {
                    mStick.borderPadding.x = 112;
                }
                else
                {
                    mStick.borderPadding.x = 58;
                }

                mStick.ForceStartIt();
                mStick.DOStretch();
            }
        }
        else
        {
            if (mStick != null)
            {
                mStick.borderPadding.x = 58;
                mStick.ForceStartIt();
                mStick.DOStretch();
            }

            string szLang = mb.GetLangByTag("email_from");
            string szLang1 = mb.GetLangByTag("scout_content_system_email");
            fromLabel.text = string.Format(szLang, szLang1);
            M3CC_LABEL.SetButtonIcon(allianceIcon, false);
        }

        ToBuild_sets(newMail.szMailTitle);

        // newill is true when byGM9 is 1 or 2. Such mail with loot shows index 2 until byGet10
        // becomes 1, then index 1. Mail with no loot falls through to the read-flag choice.
        bool newill = ((newMail.byGM9 == 2) || (newMail.byGM9 == 1));
        if (newill && 0 == newMail.byGet10 && newMail.byLootSize14 > 0)
        {
            stateImg.spriteName = sSpriteMail[2];
            stateImg.MakePixelPerfect();
        }
        else if (newill && 1 == newMail.byGet10 && newMail.byLootSize14 > 0)
        {
            stateImg.spriteName = sSpriteMail[1];
            stateImg.MakePixelPerfect();

            Transform trans_img = stateImg.transform;
            Vector3 localScale = trans_img.localScale;
            // Runs after MakePixelPerfect so the widening is applied on top of the native size: x
            // becomes 1.05 times y.
            localScale.x = 1.05f * localScale.y;
            trans_img.localScale = localScale;
        }
        else
        {
            if (newill && newMail.byReaded4 == 0)
            {
                stateImg.spriteName = sSpriteMail[3];
            }
            else
            {
                stateImg.spriteName = sSpriteMail[(int)newMail.byReaded4];
            }

            stateImg.MakePixelPerfect();
            if (newMail.byReaded4 == 1)
            {
                Transform trans_img = stateImg.transform;
                Vector3 localScale = trans_img.localScale;
                localScale.x = 1.05f * localScale.y;
                trans_img.localScale = localScale;
            }
        }

        // Rows are recycled, so an existing entry is overwritten. For each mail id, the map points
        // to the row that built it most recently.
        Dictionary<ulong, M3MailItem> aeMailMap = M3TabMail.S_MailMap;
        if (aeMailMap.ContainsKey(newMail.qwMailID1) == true)
        {
            M3TabMail.S_MailMap[newMail.qwMailID1] = this;
        }
        else
        {
            M3TabMail.S_MailMap.Add(newMail.qwMailID1, this);
        }
    }

    public override int gid
    {
        get { return mAutoItemID; }
        // Only flags the row; the rebuild waits for LateUpdate, so several assignments in one
        // frame cost a single build.
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }
    }

    public ulong UID
    {
        get { return MailTEID; }
    }
    public override void ResetItem()
    {
        hasChanged = true;
    }

    private bool hasChanged = false;
    private int mAutoItemID = 0;
    private ulong MailTEID = 0;
    /// <summary>
    /// The flag is cleared before the lookup. If the card is missing, the row keeps its old content
    /// and is not retried until gid changes or ResetItem runs.
    /// </summary>
    void LateUpdate()
    {
        if (hasChanged)
        {
            M3CC_LABEL.SetButtonIcon(moreBtnTop, false);

            hasChanged = false;
            MailSCard newMail = M3CC_MAIL_LIST.GetMail(mAutoItemID);
            if (newMail == null)
            {
                return;
            }

            MailTEID = newMail.qwMailID1;

            ToBuild(newMail);
            ToBuild_moreBtn(newMail);
        }
    }

    /// <summary>
    /// Builds at once without checking or clearing hasChanged. If the flag was set, LateUpdate will
    /// build the row a second time.
    /// </summary>
    public void ToBuild_now()
    {
        M3CC_LABEL.SetButtonIcon(moreBtnTop, false);

        MailSCard newMail = M3CC_MAIL_LIST.GetMail(mAutoItemID);
        if (newMail == null)
        {
            return;
        }
        MailTEID = newMail.qwMailID1;
        ToBuild(newMail);
        ToBuild_moreBtn(newMail);
    }

    private void ToBuild_moreBtn(MailSCard newMail)
    {
        int itemSize = M3CC_MAIL_LIST.IDs.Count;

        bool tagReachRemoteTail = MailData.IsReachTail(newMail.byPageType, mAutoItemID);
        // For example, with 20 ids the button shows only on row 19, and only while MailData
        // reports that the remote list has not reached its tail.
        bool tag_show_moreBtn = (mAutoItemID == (itemSize - 1)) && (tagReachRemoteTail == false);

        M3CC_LABEL.SetButtonIcon(moreBtnTop, tag_show_moreBtn);
    }
}
