// Stand-in for the game's servers: the devices fitted to the heroes (cts_char_herodev, listed by
// cts_char_heroget) and the character's skills (cts_char_addskill, cts_char_resetskill), at the
// prices of the game's tables (read through mb, as the client reads them).
using System.Collections.Generic;

/// <summary>
/// The devices fitted to the heroes, and the skill levels (kept in CharData, which the load carries).
/// </summary>
public partial class GameServerChar
{
	public List<HeroDev> devs = new List<HeroDev>();	//!< one a hero's slot that holds a device
	byte m_noskill;

	//! The level of a skill, by its SkillSCard ID (1 to 14), in CharData.
	public ref byte Skill(int nSkillID)
	{
		switch (nSkillID)
		{
		case 1: return ref data.bySkillHit33;
		case 2: return ref data.bySkillDodge34;
		case 3: return ref data.bySkillCrit35;
		case 4: return ref data.bySkillResist36;
		case 5: return ref data.bySkillZLAttack37;
		case 6: return ref data.bySkillQTAttack39;
		case 7: return ref data.bySkillXYAttack41;
		case 8: return ref data.bySkillHMAttack43;
		case 9: return ref data.bySkillZLLife38;
		case 10: return ref data.bySkillQTLife40;
		case 11: return ref data.bySkillXYLife42;
		case 12: return ref data.bySkillHMLife44;
		case 13: return ref data.bySkillJJAttack124;
		case 14: return ref data.bySkillJJLife125;
		}
		return ref m_noskill;
	}
}

public static partial class GameServerWorld
{
	/// <summary>
	/// A device fitted to a held hero's slot (0 to 3, 11 to 14, as HeroSData.SLOT_TO_IDX takes
	/// them) leaves the bag, one held of the slot's kind (item_app type 4 below
	/// M3UIDevice.k_SecondarySlot, 5 from it); the device the slot held goes back to the bag, and
	/// item 0 only takes it off.
	/// </summary>
	static void HeroDevice(GameServerChar ch, cts_char_herodev_t req, object reply)
	{
		int slot = HeroSData.SLOT_TO_IDX(req.byIdx3, 4, 10);
		mb_item_app app;
		if (!ch.heroes.Contains(req.nHeroID2))
		{
			SetRst(reply, "rst_hero");
			return;
		}
		if (slot < 0 || slot >= new HeroDevSCard().pro.Length)
		{
			SetRst(reply, "rst_slot");
			return;
		}
		if (req.nItemID4 != 0 && (ch.ItemCount(req.nItemID4) == 0 || !mb.item_app_map.TryGetValue(req.nItemID4, out app)
			|| app.nType != (req.byIdx3 < M3UIDevice.k_SecondarySlot ? 4 : 5)))
		{
			SetRst(reply, "rst_dev");
			return;
		}
		int at = ch.devs.FindIndex(d => d.nHeroID1 == req.nHeroID2 && d.byIdx2 == req.byIdx3);
		if (at >= 0)
		{
			SetField(reply, "nOldItemID", ch.devs[at].nItemID3);
			ch.AddItems(ch.devs[at].nItemID3, 1);
			ch.devs.RemoveAt(at);
		}
		if (req.nItemID4 != 0)
		{
			ch.AddItems(req.nItemID4, -1);
			ch.devs.Add(new HeroDev { nHeroID1 = req.nHeroID2, byIdx2 = req.byIdx3, nItemID3 = req.nItemID4 });
		}
	}

	/// <summary>
	/// A skill's next level, up to the character's level (as M3SkillItem offers it), paid in medals
	/// at the skill table's price for that level.
	/// </summary>
	static void AddSkill(GameServerChar ch, cts_char_addskill_t req, object reply)
	{
		mb_skill row;
		ref byte level = ref ch.Skill(req.nSkillID2);
		if (!mb.skill_map.TryGetValue(mb.PosAndIDToU16(req.nSkillID2, req.byLevel3), out row) || req.byLevel3 != level + 1
			|| req.byLevel3 > ch.data.byLevel3 || ch.ItemCount(M3CC_UID.ITEM_MADAL) < row.priceMadal)
		{
			SetRst(reply, "rst_res");
			return;
		}
		ch.AddItems(M3CC_UID.ITEM_MADAL, -row.priceMadal);
		level = req.byLevel3;
	}

	/// <summary>
	/// All skills back to level 0, for the gems of cmndef 44 (as SkillData takes them off): the
	/// medals their levels cost come back (wMedal).
	/// </summary>
	static void ResetSkill(GameServerChar ch, object reply)
	{
		uint price = (uint)xd_gameware.GetCmndef(44);
		if (ch.data.nGem13 < price)
		{
			SetRst(reply, "rst_gem");
			return;
		}
		int medals = 0;
		mb_skill row;
		for (int id = 1; id <= M3CC_SKILL.IDs.Length; ++id)
		{
			for (ref byte level = ref ch.Skill(id); level > 0; --level)
			{
				if (mb.skill_map.TryGetValue(mb.PosAndIDToU16(id, level), out row))
				{
					medals += row.priceMadal;
				}
			}
		}
		ch.data.nGem13 -= price;
		ch.AddItems(M3CC_UID.ITEM_MADAL, medals);
		SetField(reply, "wMedal", medals);
	}
}
