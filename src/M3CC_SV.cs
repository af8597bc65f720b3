/*
 * Holds a fixed table of scroll-view layout settings, one SV_disp entry per screen, and hands
 * entries out by position. The Disp enum names the screens, and its ordinal values are the indices
 * into SV_data. The enum and the array therefore form a pair that must keep the same order and the
 * same length. GetDisp takes a plain int index, so a Disp value must be cast before lookup.
 */
using UnityEngine;

/// <summary>
/// Static only: SV_data is created once, when the class is first used, and every GetDisp call reads
/// from that same array.
/// </summary>
public static class M3CC_SV {

	/// <summary>
	/// Members carry no explicit values, so each one's ordinal is its position here. Inserting or
	/// reordering members shifts every later index, and GetDisp then returns another screen's entry
	/// unless SV_data is changed in the same way.
	/// </summary>
	public enum Disp
	{
        /// <summary>
        /// Ordinal 0, paired with the first SV_data entry, the one built from Vector2(500, 400).
        /// </summary>
        disp_made,				    //  制作界面
		disp_lad,				    //  排行界面
		disp_props,				    //  道具界面
		disp_mail,				    //  邮件界面
		disp_daily,				    //  日常界面
		disp_task,				    //  任务界面
		disp_broken,			    //  修理界面
		disp_buff,				    //  增益效果展示
		disp_build,				    //  建筑界面
		disp_mine,				    //  采矿界面
		disp_bookmark,			    //  收藏界面
		disp_made_te,			    //  制作界面-武器坦克子界面
		disp_skill,				    //  角色界面
		disp_stone,			    //  秘石界面
		disp_mineable,			    //  地产界面
		disp_profile,			    //  个性形象
        disp_fleet_te,              //  阵型界面
		disp_scout,				    //  间谍界面
		disp_defend_te,			    //  基地防御-武器
		disp_scout_te,			    //  间谍界面-侦查船子界面
		disp_warship,			    //  军舰界面
		disp_boon,				    //  祈福界面
		disp_lotto,				    //  抽奖界面
		disp_activity,			    //  活动界面
		disp_arena_match,		    //  应战界面
		/// <summary>
		/// This has its own entry, 370 high, separate from disp_mail's entry, which is 345 high.
		/// </summary>
		disp_arena_mail,		    //  邮件界面
		disp_sys_mail,			    //  邮件界面-系统子界面
		disp_horde_1,			    //  联盟界面
		disp_hordeman,			    //  联盟-成员界面
		disp_hordeinvite,		    //  联盟-搜索
		disp_hordedonate,		    //  联盟-捐献子界面
		disp_hordegather,		    //  联盟-集结子界面
		disp_hordeboss,			    //  联盟-挑战boss子界面
		/// <summary>
		/// Paired with the only entry whose third float is positive (12) and whose height is the
		/// smallest (120).
		/// </summary>
		disp_language,			    //  选择语言界面
		disp_chat,				    //  世界聊天
		disp_whisper,			    //  私聊
		disp_arena_te,			    //  应战界面-排名子界面
		disp_honor_plus,		    //  荣誉扩建界面
		disp_server,			    //  服务器号界面
		disp_vip_desc,			    //  Vip描述界面
		disp_kill,				    //  杀死界面
		disp_protocol,			    //  服务协议界面
		disp_manual_item,		    //  道具手册
		disp_manual_des,		    //  道具手册-详情
        disp_hero_item,             //  天赋道具
        disp_hero_pick,             //  天赋抽奖界面
        disp_hero_style,            //  天赋玩家头像
        disp_hordehelp,             //  联盟帮助子界面
        disp_boss_kill,             //  骨灰级boss战报
        disp_world_boss,            //  世界boss战报
        disp_hordehero,             //  联盟天赋界面
        disp_hordeshop,             //  联盟-商店界面
        disp_accel_prop,            //  加速球道具
        disp_fundin_item,           //  基金月卡
        disp_fundin_icon,           //  基金月卡-按钮
        disp_newbie_item,           //  新手礼包
        disp_hordegift,             //  联盟-礼物界面
        disp_kingdom_post,          //  指挥部公告
        disp_king_past,             //  国王往事
        disp_king_flag,             //  王国国旗界面
		disp_paygem_icon,			//  充值界面
		disp_monthcard,				//  月卡界面
		disp_offer_6th,				//  第六座礼包界面
		disp_share_1st,				//  分享有奖界面

		/// <summary>
		/// The blank line above does not restart numbering: this member continues the sequence and
		/// pairs with the entry labelled disp_hordebuild.
		/// </summary>
		disp_hordebuild,			//	联盟-建造中心
		disp_hordestorage,			//  联盟-储量界面
		disp_hordetakeout,			//  联盟-物产界面
		disp_workshop,              //  工坊界面
		disp_hero_jail,             //  重生英雄界面
		/// <summary>
		/// Last member, paired with the last SV_data entry. A new screen goes in by appending a
		/// member here and an entry at the end of SV_data.
		/// </summary>
		disp_dev1st_desc, 			//  一周年活动界面
	};

    /// <summary>
    /// Entries appear in Disp order, each labelled with its member. In every entry the Vector2 x is
    /// 500 and the fourth argument is exactly 5 less than the Vector2 y, e.g. 400 gives 395 and 120
    /// gives 115. A few entries add a fifth argument: int 0 for chat and whisper, false for
    /// disp_newbie_item and 6f for disp_king_past. By C# overload resolution these call different
    /// SV_disp constructors.
    /// </summary>
    public static SV_disp[] SV_data = {
		/// Disp.disp_made
		new SV_disp(new Vector2(500f, 400f), 75f, -292f, 395f),
		/// Disp.disp_lad
		new SV_disp(new Vector2(500f, 325f), 40f, -332f, 320f),
		/// Disp.disp_props
		new SV_disp(new Vector2(500f, 380f), 120f, -312f, 375f),
		/// Disp.disp_mail
		new SV_disp(new Vector2(500f, 345f), 70f, -262f, 340f),
		/// Disp.disp_daily
		new SV_disp(new Vector2(500f, 340f), 27f, -262f, 335f),
		/// Disp.disp_task
		new SV_disp(new Vector2(500f, 375f), 27f, -282f, 370f),
		/// Disp.disp_broken
		new SV_disp(new Vector2(500f, 290f), 80f, -292f, 285f),
		/// Disp.disp_buff
		new SV_disp(new Vector2(500f, 400f), 115f, -292f, 395f),
		/// Disp.disp_build
		new SV_disp(new Vector2(500f, 400f), 80f, -292f, 395f),
		/// Disp.disp_mine
		new SV_disp(new Vector2(500f, 370f), 75f, -276f, 365f),
		/// Disp.disp_bookmark
		new SV_disp(new Vector2(500f, 340f), 80f, -262f, 335f),
		/// Disp.disp_made_te
		new SV_disp(new Vector2(500f, 400f), 70f, -292f, 395f),
		/// Disp.disp_skill
		new SV_disp(new Vector2(500f, 340f), 80f, -257f, 335f),
		/// Disp.disp_stone
		new SV_disp(new Vector2(500f, 315f), 92f, -292f, 310f),
		/// Disp.disp_mineable
		new SV_disp(new Vector2(500f, 400f), 110f, -292f, 395f),
		/// Disp.disp_profile
		new SV_disp(new Vector2(500f, 415f), 200f, -295f, 410f),
        /// Disp.disp_fleet_te
		new SV_disp(new Vector2(500f, 365f), 70f, -317f, 360f),
		/// Disp.disp_scout
		new SV_disp(new Vector2(500f, 400f), 27f, -247f, 395f),
		/// Disp.disp_defend_te
		new SV_disp(new Vector2(500f, 430f), 60f, -272f, 425f),
		/// Disp.disp_scout_te
		new SV_disp(new Vector2(500f, 430f), 27f, -270f, 425f),
		/// Disp.disp_warship
		new SV_disp(new Vector2(500f, 350f), 90f, -227f, 345f),
		/// Disp.disp_boon
		new SV_disp(new Vector2(500f, 340f), 80f, -320f, 335f),
		/// Disp.disp_lotto
		new SV_disp(new Vector2(500f, 400f), 27f, -292f, 395f),
		/// Disp.disp_activity
		new SV_disp(new Vector2(500f, 450f), 70f, -277f, 445f),
		/// Disp.disp_arena_match
		new SV_disp(new Vector2(500f, 240f), 45f, -287f, 235f),
		/// Disp.disp_arena_mail
		new SV_disp(new Vector2(500f, 370f), 70f, -242f, 365f),
		/// Disp.disp_sys_mail
		new SV_disp(new Vector2(500f, 295f), 0f, -278f, 290f),
		/// Disp.disp_horde_1
		new SV_disp(new Vector2(500f, 320f), 27f, -302f, 315f),
		/// Disp.disp_hordeman
		new SV_disp(new Vector2(500f, 340f), 40f, -292f, 335f),
		/// Disp.disp_hordeinvite
		new SV_disp(new Vector2(500f, 315f), 50f, -302f, 310f),
		/// Disp.disp_hordedonate
		new SV_disp(new Vector2(500f, 295f), 70f, -347f, 290f),
		/// Disp.disp_hordegather
		new SV_disp(new Vector2(500f, 340f), 70f, -327f, 335f),
		/// Disp.disp_hordeboss
		new SV_disp(new Vector2(500f, 390f), 27f, -242f, 385f),
        /// Disp.disp_language
		new SV_disp(new Vector2(500f, 120f), 65f, 12f, 115f),
		/// Disp.disp_chat
		new SV_disp(new Vector2(500f, 370f), 10f, -275f, 365f, 0),
		/// Disp.disp_whisper
		new SV_disp(new Vector2(500f, 340f), 10f, -262f, 335f, 0),
		/// Disp.disp_arena_te
		new SV_disp(new Vector2(500f, 400f), 27f, -247f, 395f),
		/// Disp.disp_honor_plus
		new SV_disp(new Vector2(500f, 310f), 70f, -337f, 305f),
		/// Disp.disp_server
		new SV_disp(new Vector2(500f, 385f), 50f, -292f, 380f),
		/// Disp.disp_vip_desc
		new SV_disp(new Vector2(500f, 380f), 27f, -312f, 375f),
		/// Disp.disp_kill
		new SV_disp(new Vector2(500f, 450f), 27f, -272f, 445f),
		/// Disp.disp_protocol
		new SV_disp(new Vector2(500f, 375f), 10f, -242f, 370f),
		/// Disp.disp_manual_item
		new SV_disp(new Vector2(500f, 375f), 50f, -247f, 370f),
		/// Disp.disp_manual_des
		new SV_disp(new Vector2(500f, 375f), 10f, -247f, 370f),
		/// Disp.disp_hero_item
		new SV_disp(new Vector2(500f, 360f), 90f, -272f, 355f),
		/// Disp.disp_hero_pick
		new SV_disp(new Vector2(500f, 380f), 80f, -242f, 375f),
		/// Disp.disp_hero_style
		new SV_disp(new Vector2(500f, 400f), 120f, -292f, 395f),
		/// Disp.disp_hordehelp
		new SV_disp(new Vector2(500f, 340f), 70f, -262f, 335f),
		/// Disp.disp_boss_kill
		new SV_disp(new Vector2(500f, 270f), 30f, -257f, 265f),
		/// Disp.disp_world_boss
		new SV_disp(new Vector2(500f, 415f), 70f, -257f, 410f),
		/// Disp.disp_hordehero
		new SV_disp(new Vector2(500f, 380f), 80f, -280f, 375f),
		/// Disp.disp_hordeshop
		new SV_disp(new Vector2(500f, 350f), 120f, -295f, 345f),
		/// Disp.disp_accel_prop
		new SV_disp(new Vector2(500f, 400f), 120f, -292f, 395f),
		/// Disp.disp_fundin_item
		new SV_disp(new Vector2(500f, 320f), 80f, -337f, 315f),
		/// Disp.disp_fundin_icon
		new SV_disp(new Vector2(500f, 320f), 90f, -337f, 315f),
		/// Disp.disp_newbie_item
		new SV_disp(new Vector2(500f, 160f), 40f, -142f, 155f, false),
		/// Disp.disp_hordegift
		new SV_disp(new Vector2(500f, 375f), 60f, -307f, 370f),
		/// Disp.disp_kingdom_post
		new SV_disp(new Vector2(500f, 315f), 27f, -337f, 310f),
		/// Disp.disp_king_past
		new SV_disp(new Vector2(500f, 330f), 80f, -337f, 325f, 6f),
		/// Disp.disp_king_flag
		new SV_disp(new Vector2(500f, 355f), 80f, -247f, 350f),
		/// Disp.disp_paygem_icon
		new SV_disp(new Vector2(500f, 235f), 65f, -372f, 230f),
		/// Disp.disp_monthcard
		new SV_disp(new Vector2(500f, 160f), 65f, -420f, 155f),
		/// Disp.disp_offer_6th
		new SV_disp(new Vector2(500f, 300f), 80f, -347f, 295f),
		/// Disp.disp_share_1st
		new SV_disp(new Vector2(500f, 140f), 65f, -10f, 135f),
		/// Disp.disp_hordebuild
		new SV_disp(new Vector2(500f, 450f), 190f, -272f, 445f),
		/// Disp.disp_hordestorage
		new SV_disp(new Vector2(500f, 415f), 85f, -295f, 410f),
		/// Disp.disp_hordetakeout
		new SV_disp(new Vector2(500f, 415f), 75f, -295f, 410f),
		/// Disp.disp_workshop
		new SV_disp(new Vector2(500f, 380f), 75f, -312f, 375f),
		/// Disp.disp_hero_jail
		new SV_disp(new Vector2(500f, 400f), 80f, -292f, 395f),
		/// Disp.disp_dev1st_desc
		new SV_disp(new Vector2(500f, 180f), 20f, -412f, 175f),
    };

	/// <summary>
	/// Returns SV_data[item] with no range check, so an index below 0 or at or beyond the array
	/// length throws IndexOutOfRangeException. Example: GetDisp((int)Disp.disp_lad) is GetDisp(1),
	/// which yields the entry built from Vector2(500, 325), 40, -332, 320.
	/// </summary>
	public static SV_disp GetDisp(int item){ return SV_data[item];}
}
