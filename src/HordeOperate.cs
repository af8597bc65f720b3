using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alliance operations on the alliance's growth (the donation list, donations and their
/// cooldown), its challenge stages, the impeachment of the leader and the offices it holds.
/// Handlers get the raw packet and the size of the reply header, so records start at 1 + offset
/// (byte 0 is the command). The server sends cooldowns as seconds left; they are kept as the time
/// they end, on the clock of xd_gameware.GetCurTime.
/// </summary>
public class HordeOperate : MonoBehaviour
{
	/// <summary>
	/// Votes to impeach a leader who has been away too long; the reply marks the vote.
	/// </summary>
	public static void ReqHordeImpeach()
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_IMPEACH;
		req.qwObjID3 = 0;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;

		M3UIWaiting.AddWaitingCmd(121);
		net.Send(req);
	}

	/// <summary>
	/// The donation list (HordeGather: cooldown, the two multiple prices, the skill count, then
	/// that many HordeSkill records). Skill 0 is the alliance's own level.
	/// </summary>
	public static void AckHordeOperateRst_gather_get(byte[] data, int offset)
	{
		HordeGather st = xd_pack.ByteToStruct<HordeGather>(data, 1 + offset);
		int size = xd_gameware.getsize<HordeGather>();
		int now = xd_gameware.GetCurTime();
		HordeGatherSCard.nCD1 = st.nCD1 + now;
		HordeGatherSCard.by5Use2 = st.by5Use2;
		HordeGatherSCard.by10Use3 = st.by10Use3;
		HordeGatherSCard.byNum4 = st.byNum4;

		HordeSkill[] sts = xd_pack.ByteToStructArray<HordeSkill>(data, 1 + offset + size, st.byNum4);
		for (int i = 0; i < st.byNum4; ++i)
		{
			HordeSkill skill = sts[i];
			if (skill.wSkillID1 == 0)
			{
				HordeGatherSCard.hordeGather = skill;
			}
			else
			{
				HordeGatherSCard.s_HordeSkillMap[skill.wSkillID1] = skill;
			}
		}
		M3CC_HORDE_SKILL.ToStatsHordeGather();
		M3UIDonate.StatsUpdateDonate();
	}

	/// <summary>
	/// A donation was taken (HordeDonate): the new multiple prices and cooldown. The donating
	/// screens count the donation and its rewards themselves.
	/// </summary>
	public static void AckHordeOperateRst_donate(byte[] data, int offset)
	{
		HordeDonate st = xd_pack.ByteToStruct<HordeDonate>(data, 1 + offset);
		HordeGatherSCard.by5Use2 = st.by5Use4;
		HordeGatherSCard.by10Use3 = st.by10Use5;
		HordeGatherSCard.nCD1 = st.nCD6 + xd_gameware.GetCurTime();
	}

	/// <summary>
	/// The donation cooldown was bought off for gems: it is over, and the gems are taken (the
	/// price of common definition 131, as the reset window shows it).
	/// </summary>
	public static void AckHordeOperateRst_donate_reset(byte[] data, int offset)
	{
		HordeGatherSCard.nCD1 = xd_gameware.GetCurTime();
		int gem = (int)xd_gameware.GetCmndef(131, 30f);
		M3GameTe.Deduct_buyxx(gem);
		M3UI2DParent.DestroyFrame<M3ResetDonate>();
		M3StageDonate.StatsOnStageUpdate();
	}

	/// <summary>
	/// The challenge stages (HordeChallenge: today's challenges, then byNumChallenge2 stages still
	/// standing, each a HordeChallengeShip and its 6 ship counts, byNumGone3 HordeGone stages
	/// beaten and byNumGot4 HordeGot stages whose reward is taken).
	/// </summary>
	public static void AckHordeOperateRst_got_get(byte[] data, int offset)
	{
		HordeChallenge st = xd_pack.ByteToStruct<HordeChallenge>(data, 1 + offset);
		int n = 1 + offset + xd_gameware.getsize<HordeChallenge>();
		int shipSize = xd_gameware.getsize<HordeChallengeShip>();
		int descSize = xd_gameware.getsize<HordeChallengeShipDesc>();

		HordeChallengeSCard.ResetChallengeData();
		HordeChallengeSCard.byChallenge1 = st.byChallenge1;
		for (int i = 0; i < st.byNumChallenge2; ++i)
		{
			HordeChallengeShip ship = xd_pack.ByteToStruct<HordeChallengeShip>(data, n);
			n += shipSize;
			HordeBossSCard card = new HordeBossSCard();
			card.wID1 = ship.wID1;
			card.byShipDesc = xd_pack.ByteToStructArray<HordeChallengeShipDesc>(data, n, 6);
			n += descSize * 6;
			HordeChallengeSCard.s_EliteMap[card.wID1] = card;
		}
		HordeGone[] gones = xd_pack.ByteToStructArray<HordeGone>(data, n, st.byNumGone3);
		n += xd_gameware.getsize<HordeGone>() * st.byNumGone3;
		for (int i = 0; i < st.byNumGone3; ++i)
		{
			HordeChallengeSCard.s_IsGoneMap[gones[i].wID1] = 0;
		}
		HordeGot[] gots = xd_pack.ByteToStructArray<HordeGot>(data, n, st.byNumGot4);
		for (int i = 0; i < st.byNumGot4; ++i)
		{
			HordeChallengeSCard.s_IsGoneMap[gots[i].wID1] = 1;
		}
		HordeChallengeSCard.byNumChallenge2 = HordeChallengeSCard.s_EliteMap.Count;
		HordeChallengeSCard.byNumGone3 = HordeChallengeSCard.s_IsGoneMap.Count;
		HordeChallengeSCard.byNumGot4 = st.byNumGot4;
		M3CC_HORDE.CopyHordeBossToList();
		M3HordeChallenge.UpdateChallenge_now();
	}

	/// <summary>
	/// A vote to impeach the leader was cast (HordeImpeach: votes needed, votes so far).
	/// </summary>
	public static void AckHordeDataRst_impeach(byte[] data, int offset)
	{
		HordeImpeach st = xd_pack.ByteToStruct<HordeImpeach>(data, 1 + offset);
		HordeAnnounce.byImpeachMax = st.byImpeachMax1;
		HordeAnnounce.byImpeachNum = st.byImpeachNum2;
		M3HordeImpeach.StatsHordeImpeachUpdate();
	}

	/// <summary>
	/// A member of the alliance was given a kingdom office (an Office record). The office list
	/// takes it; when it is the player, the player's office and its bonuses change.
	/// </summary>
	public static void AckHordeDataRst_setoffice(byte[] data, int offset)
	{
		Office o = xd_pack.ByteToStruct<Office>(data, 1 + offset);
		KingsPostSCard card = new KingsPostSCard();
		card.byOffice1 = o.byOffice1;
		card.szName = xd_gameware.BytesToStr(o.szName3);
		card.byIcon4 = o.byIcon4;
		KingsData.s_KingsPostMap[card.byOffice1] = card;
		if (ChaID.isSelf(card.szName))
		{
			ChaID.sData.byOffice113 = o.byOffice1;
			M3CC_BUFF_post.StatsToBuff_post();
		}
		M3UIWorld.StatsSlaveIcon_now();
	}
}
