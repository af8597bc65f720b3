/*
 * Static handlers for account-level messages to and from the server. Each Req method fills a fixed
 * command struct and sends it, usually after registering a command code with the waiting
 * indicator. Each Ack method reads the matching result struct from the received bytes. It then
 * either updates the character data and refreshes the affected windows, or shows a localized
 * message chosen by the result code. InitSvrTimesZero re-requests a batch of states; once the
 * simple data has reloaded, it clears several daily flags and shows a notice.
 */
using UnityEngine;
using System;
using System.Linq;

public class OnlineData : MonoBehaviour {

	/// <summary>
	/// An empty prop list, passed by reference to the reward popup in AckGoogleADRst, where only
	/// gems are shown.
	/// </summary>
	static int[] IDs_prop = new int[0];

	public static void InitSvrTimesZero() {
		M3CC_RC.RC_ReqGetLotto ();
		M3CC_RC.RC_ReqGetDayAward ();
        M3CC_RC.RC_ReqGetHadGot();
		
		M3CC_RC.RC_ReConnUpdateState_actpush ();
		M3CC_RC.RC_ReqGetActivity ();
        int albumID = 4;
		M3CC_RC.RC_ReqGetMission (5, albumID);
		HeroSData.onAckExploreGotRst = () => {
			HeroSData.SFistRoll = true;
		};
		M3CC_RC.RC_ReqGetExplore ();

		// The handler is registered before the request is issued, so RC_onAckGetSmpDataRst runs
		// when the reloaded data arrives.
		UpgradeData.SetOnChaLoadRst(RC_onAckGetSmpDataRst, true);
		UpgradeData.ReqGetSmpData_now();
	}
	static void RC_onAckGetSmpDataRst() {
		M3UILotto.ReConnDailyStateFalse ();
		M3HordeChallenge.ReConnDailyStateFalse ();
		M3UIChapter.ReConnDailyStateFalse ();
		M3HordeHelp.StatsHordeHelpCupDailyNum ();
		M3GiftShake.StatsGiftShadeUpdate ();
		M3GiftShake.StatsUpdateTaskGoto ();
		M3GiftShake.StatsGoogleADUpdate ();
		M3HordeStorage.SetOnFirstUpdateFalse ();
		var notes = mb.GetLangByTag ("dailyresetnow");
		M3UIAck.GO_ack (notes);
	}

	public static void AckOnlineKickRst(byte[] data) {
		stc_gms_kick_t rcvBack = xd_pack.ByteToStruct<stc_gms_kick_t> (data);
		// The account or server change runs for every kick code before a message is chosen; codes
		// not listed below show no message.
		M3UIOption.M3UI_DOChgAcctOrServer ();

		if (rcvBack.byRst2 == 1) {
			var notes = mb.GetLangByTag ("kick_gm");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 5) {
			var notes = mb.GetLangByTag ("kick_gotoworld");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 4) {
			var notes = mb.GetLangByTag ("kick_nologin");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 3) {
			var notes = mb.GetLangByTag ("kick_replace");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 253) {
			var notes = mb.GetLangByTag ("kick_dbs");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 254) {
			var notes = mb.GetLangByTag ("kick_gcs");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 2) {
			var notes = mb.GetLangByTag ("kick_playercmd");
			M3UIAck.GO_ack (notes);
		} else if (rcvBack.byRst2 == 255) {
			var notes = mb.GetLangByTag ("kick_unknown");
			M3UIAck.GO_ack (notes);
		}
	}
    public static void ReqGiftCoupon(string szXCoupon)
    {
        // The message is the fixed struct followed by the coupon's bytes, and bySize2 tells the
        // receiver how many bytes follow.
        cts_char_xchg_t reqCmd; reqCmd.byCmd1 = 142;
        // byte[]
        byte[] couponByte = xd_gameware.SafeStrToBytes(szXCoupon);
        int cSize = couponByte.Length;
        reqCmd.bySize2 = (byte)cSize;
        // Send
        byte[] strByte = xd_pack.StructToByte(reqCmd);
        byte[] messageWithStringBytes = new byte[strByte.Length + cSize];
        Array.Copy(strByte, 0, messageWithStringBytes, 0, strByte.Length);
        Array.Copy(couponByte, 0, messageWithStringBytes, strByte.Length, cSize);
        M3UIWaiting.AddWaitingCmd(142);
        net.Send(ref messageWithStringBytes);
    }

    public static void AckGotGiftCoupon(byte[] data)
    {
        // Read from offset 1, and the loot bytes copied below start right after the struct at the
        // same offset, baseSize + 1.
        stc_char_xchg_rst_t rcvBack = xd_pack.ByteToStruct<stc_char_xchg_rst_t>(data, 1);
        if (rcvBack.byRst2 == 0)
        { // 序號成功
            int baseSize = xd_gameware.getsize<stc_char_xchg_rst_t>();
            // A success that carries no loot bytes shows no reward popup, but it still closes the
            // coupon window.
            if (rcvBack.bySize3 > 0)
            {
                byte[] lootBytes = new byte[rcvBack.bySize3];
                System.Array.Copy(data, baseSize + 1, lootBytes, 0, rcvBack.bySize3);
                string noteF = mb.GetLangByTag("award_redemption_text");
                string noteL = string.Format(noteF, " ");
                string lootR = M3CC_LOOTS.StatsLootToBundle_x1(lootBytes);
                M3GotxxIntro.g_rept(noteL, lootR);
            }
			M3UI2DParent.DismissFrame<M3GiftCoupon> ();
        }
        else if (rcvBack.byRst2 == -5)
        { // 不合參數
            var notes = mb.GetLangByTag("xchg_award_invalid");
            M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == -3)
        { // 這序號已經被使用過
            var notes = mb.GetLangByTag("xchg_code_had_got");
            M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == -4)
        { // 這序號超過使用期限
            var notes = mb.GetLangByTag("xchg_code_timeout");
            M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == -2)
        { // 這序號是無效的
            var notes = mb.GetLangByTag("xchg_code_invalid");
            M3UIAck.GO_ack(notes);
        }
    }

    public static void ReqSetIcon(int nIcon) {
        cts_char_seticon_t reqCmd;
        reqCmd.byCmd1 = 147;
        reqCmd.byIcon2 = (byte)nIcon;
        M3UIWaiting.AddWaitingCmd (147);
        net.Send(reqCmd);
    }
    public static void AckStatsSetIcon(byte[] data) {
        stc_char_seticon_rst_t rcvBack = xd_pack.ByteToStruct<stc_char_seticon_rst_t>(data, 1);
        if (rcvBack.byRst2 == 0) { // succ
            // The new icon id is stored in the character data first; then the land cache, king
            // post icon and player views that show it are refreshed.
            ChaID.sData.byIcon80 = rcvBack.byIcon3;
            TiledStorgeCacheData.SetMyLandHeadIcon();
            KingsData.SetMyPostIcon(); // 王位
            M3GameTe.infoUI.StatsSetIconUpdate();
            M3UIPlayer.StatsUpdateSetIcon();
            M3UI2DParent.DestroyFrame<M3XChgIcon>();
        } else if (rcvBack.byRst2 == -2) {
            var notes = mb.GetLangByTag("char_seticon_nocmd");
            M3UIAck.GO_ack(notes);
        }
    }

    public static void ReqRename(string szName) {
        cts_char_rename_t reqCmd;
        reqCmd.byCmd1 = 145;
        byte[] szByte = xd_gameware.SafeStrToBytes(szName);
        // Names longer than 32 bytes are cut to 32. Shorter ones leave the rest of the new
        // zero-filled buffer as zeros, so a 10-byte name is followed by 22 zero bytes.
        int szLen = Mathf.Min(32, szByte.Length); // CONST_STRING_2_LEN
        reqCmd.szName3 = new byte[32]; // 34-2=32;CONST_STRING_2_LEN
        Array.Copy(szByte, 0, reqCmd.szName3, 0, szLen);
        M3UIWaiting.AddWaitingCmd (145);
        net.Send(reqCmd);
    }

    public static void AckStatsRename(byte[] data) {
        stc_char_rename_rst_t rcvBack = xd_pack.ByteToStruct<stc_char_rename_rst_t>(data, 1);
        if (rcvBack.byRst2 == 0) { // succ
			PropData.AckUsePropRst_prop(M3CC_UID.ITEM_RENAME_601);
            // The applied name comes from M3XRename.S_RenameStr, not from the reply, so that field
            // must still hold the requested name when the reply arrives; one rename item is
            // consumed just before.
            ChaID.szCharName = M3XRename.S_RenameStr;
            M3UI2DParent.DestroyFrame<M3XRename>();
            M3UIPlayer.StatsUpdateSetIcon();
            M3GameTe.ForceUpdateData_now();
			M3UIProps.StatsUpdatePropCount();
        }
        else if (rcvBack.byRst2 == 5)
        { // 道具不足
			var notes = mb.GetLangByTag("prop is null");
			M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == -3)
        { // 改名一樣
			var notes = mb.GetLangByTag("char_setname_same");
			M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == 2)
        { // 名稱已存在
			var notes = mb.GetLangByTag("name has been used");
			M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == 4)
        { // 名字無效
			var notes = mb.GetLangByTag("name is not valid");
			M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == 3)
        { // 名字無效
			var notes = mb.GetLangByTag("name is not valid");
			M3UIAck.GO_ack(notes);
        }
        else if (rcvBack.byRst2 == -4)
        { // 名字無效
			var notes = mb.GetLangByTag("name is not valid");
			M3UIAck.GO_ack(notes);
        }
		// Logged for every result code, including codes that show no message.
		M3Debuger.Log ("stc_char_rename_rst_t:{0}", GCBetter.X_SByteToString(rcvBack.byRst2));
    }

    /// <summary>
    /// Unlike the other requests here, registers no waiting command before sending.
    /// </summary>
    public static void ReqSetGuide(int nGuidePoint) {
        cts_char_guide_t reqCmd;
        reqCmd.byCmd1 = 146;
        reqCmd.nStep2 = nGuidePoint;
        net.Send(reqCmd);
    }
	// 搶紅包
	public static void AckGiftTimeRst_gotxx(byte[] lootBytes) {
		var notes = mb.GetLangByTag("daily_lotto_tip_10");
		var lootR = M3CC_LOOTS.StatsLootToBundle_x1(lootBytes);
		M3GotxxIntro.g_rept(notes, lootR);

		int gTime = xd_gameware.GetCurTime ();
		ChaID.sData.nGotLastTick110 = (uint)gTime;
		int giftCount = mb_fund_sp.IDs_got_gift.Count;
		int gotToday = (int)ChaID.sData.nGotToday109;
		// Moves today's value to the next entry of IDs_got_gift. With the list 10, 20, 30, a value
		// of 20 becomes 30, while 30 (the last entry) or a value not in the list becomes 0.
		int gotIndex = mb_fund_sp.IDs_got_gift.IndexOf(gotToday);
		if (gotIndex < 0 || gotIndex > giftCount-1) {
			ChaID.sData.nGotToday109 = 0;
		} else if (gotIndex < giftCount-1) {
			int nextGift = mb_fund_sp.IDs_got_gift[gotIndex+1];
			ChaID.sData.nGotToday109 = (uint)nextGift;
		} else {
			ChaID.sData.nGotToday109 = 0;
		}
		M3GiftShake.StatsGiftShadeUpdate ();
	}
	public static void ReqGiftShake() {
		cts_char_gotxx_t reqCmd;
		reqCmd.byCmd1 = 122;
		reqCmd.byMode2 = 3;
		M3UIWaiting.AddWaitingCmd (122);
		net.Send(reqCmd);
	}
	// gAD
	public static void ReqGoogleAD(int op2, int data3) {
		cts_char_ad_t reqCmd; reqCmd.byCmd1 = 163;
		reqCmd.byOP2 = (byte)op2;
		reqCmd.nData3 = data3;
		M3UIWaiting.AddWaitingCmd (164);
		net.Send(reqCmd);
	}
	public static void AckGoogleADRst(byte[] data) {
		stc_char_ad_rst_t rcvBack = xd_pack.ByteToStruct<stc_char_ad_rst_t>(data, 1);
		if (rcvBack.byRst2 == 0) { // succ
			if (rcvBack.byOP3 == 1) {
				M3GiftShake.StatsReqGoogleADRst ();
			} else if (rcvBack.byOP3 == 2) {
				var notes = mb.GetLangByTag ("daily_lotto_tip_10");
				// A zeroed 15-slot array in which only slot 2 is set, holding the gems from the
				// reply.
				int[] lootsA = new int[15];
				Array.Clear (lootsA, 0, 15);
				lootsA [2] = rcvBack.nGem5;
				M3GotxxIntro.g_rept_x2 (notes, ref IDs_prop, ref lootsA);
				M3GameTe.SafeAdd_gemxx (rcvBack.nGem5);

				int gTime = xd_gameware.GetCurTime ();
				// The cooldown end is stored as an absolute time: now plus nTimeout4. For example,
				// now 1000 and a timeout of 300 give 1300.
				RESOURCE_GrowTe.BUFF_GoogleAdTimeSecs = gTime + rcvBack.nTimeout4;
				M3GiftShake.StatsGoogleADUpdate ();
			}
		} else {
			// Failures also set the cooldown from the reply before any message; only -3 and -4
			// have one.
			int gTime = xd_gameware.GetCurTime ();
			RESOURCE_GrowTe.BUFF_GoogleAdTimeSecs = gTime + rcvBack.nTimeout4;
			M3GiftShake.StatsGoogleADUpdate ();
			if (rcvBack.byRst2 == -3) {
				var notes = mb.GetLangByTag("google_ads_req_cd");
				M3UIAck.GO_ack(notes);
			} else if (rcvBack.byRst2 == -4) {
				var notes = mb.GetLangByTag ("google_ads_done_cd");
				M3UIAck.GO_ack(notes);
			}
		}
		M3Debuger.Log ("stc_char_ad_rst_t:{0}", GCBetter.X_SByteToString(rcvBack.byRst2));
	}
	public static void GotoGuestServerChaDataClear() {
		// Resets the first-got discount flags and empties the cached combat, assist and king-war
		// maps, along with the king logs and posts, so these caches start empty.
		M3UIProps.SetFirstGotFlashLogFalse ();
		M3UIProps.SetFirstGotDiscount (false);
		M3HordeShop.SetFirstGotDiscount (false);
		CombatData.s_TeCombatAMap.Clear ();
		CombatData.s_TeCombatDMap.Clear ();
		AssistData.s_TEAssistAMap.Clear ();
		AssistData.s_TEAssistDMap.Clear ();
		KingsData.s_TEKingWarMap.Clear ();
		KingsData.StatsKingsLogCleanUp ();
		KingsData.StatsGotKingsPostClear ();
	}
}
