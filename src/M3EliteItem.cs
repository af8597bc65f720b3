/*
 * Shows one horde challenge slot and opens the scout frame when it is tapped. ToBuild looks up the
 * challenge card by SID and shows its star count. If the slot has an entry in
 * HordeChallengeSCard.s_IsGoneMap, it shows only a reward box; otherwise it shows the challenge
 * icon and an HP bar. The icon goes to img2 when the card's icon address is a key in the chapter
 * icon table, and to img otherwise; M3UI_DOFlashOkFader picks the same sprite to flash gray. When
 * the flash ends, the callback stores SID in the static M3UIScoutElite.SID and then builds and
 * pops up the scout frame.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;


/// <summary>
/// UI item for elite
/// </summary>
///
public class M3EliteItem : MonoBehaviour
{
    #region - Misc -
    /// <summary>
    /// Indexed by the s_IsGoneMap value for this SID: 0 selects the closed-box sprite and 1 the
    /// open one.
    /// </summary>
    private static string[] box_open_close = new string[] { "item_award_box_close", "item_award_box_open" };
    #endregion

    #region - Data -
    public tk2dSprite img;
    public tk2dSprite img2;
    public tk2dSprite box;
    public tk2dTextMesh StarNum;
    public tk2dSprite AS_star;
    public UISlider HP;
    /// <summary>
    /// Key into mb_horde_sp.horde_challenge_map. ToBuild indexes that map without checking, so SID
    /// must be present before ToBuild runs.
    /// </summary>
    public int SID;
    #endregion

    #region - Impl of ToolTipUI -
    public void Init()
    {
        ForceNoMatch();
    }
    #endregion

    #region - OnDestroy -
    /// <summary>
    /// Nulling each tween after Kill lets a second pass skip it.
    /// </summary>
    void OnDestroy()
    {
        //We must manually Kill Tweens when destoryed
        if (SOkFader_s.Flash1 != null)
        {
            SOkFader_s.Flash1.Kill();
            SOkFader_s.Flash1 = null;
        }
        if (SOkFader_s.Flash2 != null)
        {
            SOkFader_s.Flash2.Kill();
            SOkFader_s.Flash2 = null;
        }
    }
    #endregion

    /// <summary>
    /// ToBuild starts with this, so a slot rebuilt for another SID or state keeps no sprite or HP
    /// bar from the last build.
    /// </summary>
    private void ForceNoMatch()
    {
        M3CC_LABEL.SetTk2DSpriteInst(img, false);
        M3CC_LABEL.SetTk2DSpriteInst(img2, false);
        M3CC_LABEL.SetTk2DSpriteInst(box, false);
        NGUITools.SetActive(HP.gameObject, false);
    }

    #region - To build -
    public void ToBuild()
    {
        ForceNoMatch();
        // The indexer throws if SID is not in the map; M3UI_DOFlashOkFader checks first, this
        // method does not.
        mb_horde_challenge card = mb_horde_sp.horde_challenge_map[SID];
        StarNum.text = GCBetter.X_IntToString(card.nStars);

        // Box slots return here, so they skip the icon and the HP bar, which stay hidden from
        // ForceNoMatch.
        if (HordeChallengeSCard.s_IsGoneMap.ContainsKey(SID))
        {
            M3CC_LABEL.SetTk2DSpriteInst(box, true);
            int IsGone = HordeChallengeSCard.s_IsGoneMap[SID];
            box.spriteId = box.GetSpriteIdByName(box_open_close[IsGone]);
            return;
        }

        //Icon
        bool bIJ = false;

        // A found key means the table holds the sprite name for img2; otherwise the address itself
        // is used as img's sprite name. Exactly one of the two images is shown.
        Hashtable ht = M3UIChapter.GetIconAddr();
        if (ht.ContainsKey(card.szIconAddr))
        {
            string iconValue = (string)ht[card.szIconAddr];
            img2.spriteId = img2.GetSpriteIdByName(iconValue);
            bIJ = true;
        }
        else
        {
            img.spriteId = img.GetSpriteIdByName(card.szIconAddr);
        }
        M3CC_LABEL.SetTk2DSpriteInst(img, !bIJ);
        M3CC_LABEL.SetTk2DSpriteInst(img2, bIJ);

        //HP on show
        NGUITools.SetActive(HP.gameObject, true);

        //HP
        if (HordeChallengeSCard.s_EliteMap.ContainsKey(SID))
        {
            HordeBossSCard bossCard = HordeChallengeSCard.GetBoss(SID);
            // HP ratio = sum of (boss ship wNum2 at byPos-1 × nHealth) / sum of (n × nHealth), so
            // byPos is 1-based. Example: blocks (n 10, nHealth 5, wNum2 4) and (n 2, nHealth 100,
            // wNum2 2) give 220 / 250 = 0.88.
            SetDefense_gamelvl[] ass = M3CC_CHEST.ToSetDefense(ref card.fleets);
            int fleetBlockLen = ass.Length, eachFleetOwnNum, eachBossTotalHp;
            eachFleetOwnNum = 0;
            eachBossTotalHp = 0;
            for (int i = 0; i < fleetBlockLen; ++i)
            {
                int fPos = ass[i].byPos;
                eachFleetOwnNum += ass[i].n * ass[i].nHealth;
                eachBossTotalHp += bossCard.byShipDesc[fPos - 1].wNum2 * ass[i].nHealth;
            }

            // Max(1, …) keeps the divisor nonzero when there are no fleet blocks; then both sums
            // are 0 and the bar reads 0.
            float fHp = (float)(eachBossTotalHp) / (float)(Mathf.Max(1, eachFleetOwnNum));
            HP.sliderValue = fHp;
        }
        else
        {
            // Challenges without an elite entry show a full bar.
            HP.sliderValue = 1.0f;
        }
    }
    #endregion

    #region - UI on response to Dialog -

    #region - UI flash gray -
    /** Use it in my active gameobject for fading once.
        */
    public void M3UI_DOFlashOkFader()
    {
        var mapN = mb_horde_sp.horde_challenge_map;
        if (!mapN.ContainsKey(SID))
        {
            return;
        }

        mb_horde_challenge card = mapN[SID];
        Hashtable ht = M3UIChapter.GetIconAddr();
        if (ht.ContainsKey(card.szIconAddr))
        {
            SOkFader_s.img = img2;
        }
        else
        {
            SOkFader_s.img = img;
        }

        // The callback is registered before FlashGrayDelegate starts the flash, so the scout frame
        // opens once the flash finishes.
        SOkFader_s.SetOnFinished(M3UI_FlashGray_callback, true);
        M3CC_LABEL.FlashGrayDelegate(SOkFader_s);
    }
    void M3UI_FlashGray_callback()
    {
        M3UIScoutElite scoutui = M3UI2DParent.GetOrCreateFrame<M3UIScoutElite>();
        if (scoutui == null)
        {
            return;
        }

        //static kee it first, and use it to ToBuild, since M3UIScoutElite.SID kept as just clicked
        M3UIScoutElite.SID = SID;

        // Input stays blocked until the scout frame's finish delegate runs TouchProtect_dis,
        // queued ahead of its fader update.
        M3GameTe.TouchProtect(true);
        //Remind: AddOnFinished is appending to the existing delegate
        scoutui.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        scoutui.AddOnFinished(scoutui.M3UI_DOUpdateFader, true);
        scoutui.Build();

        float nNearPopDepth = M3UI2DParent.GetNearDEPTH<M3Storyline>(M3UI2DParent.DEPTH_TOP3);
        scoutui.Popup(nNearPopDepth);
    }
    /// <summary>
    /// Shared by the flash and OnDestroy, which kills the Flash1 and Flash2 tweens the fader holds.
    /// </summary>
    FlashOkFader SOkFader_s = new FlashOkFader();
    #endregion

    #endregion
}
