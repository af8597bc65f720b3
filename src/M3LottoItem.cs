/*
 * Shows one lottery entry. ToBuild fills the name, description and icon from the lotto table row
 * for LottoAutoID. Entries 1, 2 and 10 also get a use counter and an enabled state, while entry 3
 * gets only a price. Pressing the button checks the gem balance locally, registers a reply
 * callback on LottoData and sends a start request. The reply deducts the price locally, raises
 * that entry's counter in SLottoSCard and rebuilds the entry. Init must run first to attach the
 * click handler.
 */
using UnityEngine;

public class M3LottoItem : MonoBehaviour
{
    public UILabel NamedLabel;
    public UILabel DescLabel;
    public UILabel TimesLabel;
    public UISprite LottoIcon;
    public GameObject lottoButton;
    public UILabel lottoButtonLabel;
    public int LottoAutoID;

    public void Init()
    {
        UIEventListener.Get(lottoButton).onClick = LottoMP_onLottoHandler;

        M3CC_LABEL.SetTeLabelScale(NamedLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(DescLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(TimesLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(lottoButtonLabel, M3CC_LABEL.FONT_BUTTON);
    }

    public void ToBuild()
    {
        // Defaults used when the id has no table row: one allowed use and a price of 0. The name,
        // description and icon then keep their previous values.
        int maxTimes = 1;
        int needMoney = 0;
        if (mb.lotto_map.ContainsKey(LottoAutoID))
        {
            mb_lotto idRow = mb.lotto_map[LottoAutoID];
            maxTimes = idRow.nTimes;
            needMoney = idRow.priceGem;
            string val = mb.GetLangByTag(idRow.szName);
            NamedLabel.text = string.Format("[77D966]{0}[-]", val);
            DescLabel.text = mb.GetLangByTag(idRow.szDesc);
            LottoIcon.spriteName = idRow.szIconAddr;
        }

        if (1 == LottoAutoID)
        {
            // The entry locks once the used count reaches the table limit. With byLotFree3 = 3 and
            // nTimes = 3, the counter shows in red and the button is disabled; with 2 it shows in
            // green and the button is enabled. The [RRGGBB]...[-] tags colour the NGUI label text.
            bool lockA1 = SLottoSCard.byLotFree3 >= maxTimes;
            string val2 = mb.GetLangByTag("daily_lotto_tip_3");
            if (lockA1)
            {
                val2 = "[FF0000]" + val2 + "[-]";
            }
            else
            {
                val2 = "[00FF00]" + val2 + "[-]";
            }
            TimesLabel.text = string.Format(val2, (int)SLottoSCard.byLotFree3, maxTimes);
            M3CC_LABEL.SetTeLabelInst(TimesLabel, true);

            lottoButtonLabel.text = mb.GetLangByTag("daily_lotto_tip_5");
            // The expression is true exactly when the entry is not locked.
            M3CC_LABEL.SetImageButtonInst(lottoButton, 0 == (lockA1 ? 1 : 0));
        }
        else if (2 == LottoAutoID)
        {
            // Entries 2 and 10 follow the same rule with their own counters and show the gem price
            // on the button.
            bool lockA3 = SLottoSCard.byLotAdv4 >= maxTimes;
            string val3 = mb.GetLangByTag("daily_lotto_tip_7");
            if (lockA3)
            {
                val3 = "[FF0000]" + val3 + "[-]";
            }
            else
            {
                val3 = "[00FF00]" + val3 + "[-]";
            }
            TimesLabel.text = string.Format(val3, (int)SLottoSCard.byLotAdv4, maxTimes);
            M3CC_LABEL.SetTeLabelInst(TimesLabel, true);

            lottoButtonLabel.text = needMoney+" (G)";
            M3CC_LABEL.SetImageButtonInst(lottoButton, 0 == (lockA3 ? 1 : 0));
        }
        else if (10 == LottoAutoID)
        {
            bool lockA3 = SLottoSCard.wLotAct6 >= maxTimes;
            string val3 = mb.GetLangByTag("daily_lotto_tip_7");
            if (lockA3)
            {
                val3 = "[FF0000]" + val3 + "[-]";
            }
            else
            {
                val3 = "[00FF00]" + val3 + "[-]";
            }
            TimesLabel.text = string.Format(val3, (int)SLottoSCard.wLotAct6, maxTimes);
            M3CC_LABEL.SetTeLabelInst(TimesLabel, true);

            lottoButtonLabel.text = needMoney+" (G)";
            M3CC_LABEL.SetImageButtonInst(lottoButton, 0 == (lockA3 ? 1 : 0));
        }
        else if (3 == LottoAutoID)
        {
            // Entry 3 has no use limit here: the counter is hidden and the button is always
            // enabled.
            M3CC_LABEL.SetTeLabelInst(TimesLabel, false);

            lottoButtonLabel.text = needMoney + " (G)";
            M3CC_LABEL.SetImageButtonInst(lottoButton, true);
        }                
    }

    void LottoMP_onLottoHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        int needMoney = 0;
        if (mb.lotto_map.ContainsKey(LottoAutoID))
        {
            mb_lotto idRow = mb.lotto_map[LottoAutoID];
            needMoney = idRow.priceGem;

            int Gem13 = (int)ChaID.sData.nGem13;
            // The balance is checked before sending, so a short balance shows a prompt and sends
            // no request. An id without a row does nothing at all.
            if (Gem13 < needMoney)
            {
                string val = mb.GetLangByTag("pleaseBuyGem");
                M3UIAck.GO_ack(val);
                return;
            }

            LottoData.onAckLottoStartRst = LottoMP_onAckLottoStartRst;
            LottoData.ReqLottoStart(LottoAutoID);
        }
    }

    void LottoMP_onAckLottoStartRst()
    {
        if (!mb.lotto_map.ContainsKey(LottoAutoID)) return;
        mb_lotto idRow = mb.lotto_map[LottoAutoID];
        int Gem13 = (int)ChaID.sData.nGem13;
        // The price is subtracted locally and clamped at 0; for example, 100 gems with a price of
        // 30 leave 70.
        ChaID.sData.nGem13 = (uint)Mathf.Max(0,Gem13 - idRow.priceGem);
        if (idRow.priceGem > 0)
        {
            PropData.AckTryUseGemDaily_now();
        }

        M3GameTe.ForceUpdateData_now();

        // Only this entry's counter goes up by one, so the following ToBuild shows the new count
        // and may lock the button. Entry 3 has no counter.
        if (1 == LottoAutoID)
        {
            int byLotFree3 = (int)SLottoSCard.byLotFree3 + 1;
            SLottoSCard.byLotFree3 = (byte)byLotFree3;
        }
        else if (2 == LottoAutoID)
        {
            int byLotAdv4 = (int)SLottoSCard.byLotAdv4 + 1;
            SLottoSCard.byLotAdv4 = (byte)byLotAdv4;
        }
        else if (10 == LottoAutoID)
        {
            int byLotAct6 = (int)SLottoSCard.wLotAct6 + 1;
            SLottoSCard.wLotAct6 = (ushort)byLotAct6;
        }

        ToBuild();
        M3UILotto.UpdateMarkIcon_now();
        M3UIMicro.StatsProceedIcon_lotto();
    }
}
