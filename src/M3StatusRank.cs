/*
 * Drives the military rank row. Init wires the buttons, splits the "rankName" text into
 * s_RankNames, and styles the labels. ToBuild shows the rank name, icon and honor text. It enables
 * the up button only when the next rank exists and its level and gold requirements are met. An
 * upgrade request rebuilds the row when the result arrives, and M3UI_dis toggles the buttons.
 */
using UnityEngine;

public class M3StatusRank : MonoBehaviour
{
	/// <summary>
	/// Empty until Init fills it, so ToBuild must come after Init.
	/// </summary>
	private static string[] s_RankNames		= new string[0];
	
	public UILabel 			biaoTi;
	public UILabel 			desc;
	public UISprite			icon;
	
	public GameObject UpButton;
	public GameObject infoButton;

	#region Status

	public void Init()
	{
		UIEventListener.Get(UpButton).onClick		= this.M3UI_onUpButtonHandler;
		UIEventListener.Get(infoButton).onClick		= this.M3UI_onInfoHandler;

		string szRankRaw			= mb.GetLangByTag("rankName");
		s_RankNames					= xd_gameware.load_string_dot(szRankRaw);

		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(desc, M3CC_LABEL.FONT_DESC_002);
	}

	public void ToBuild()
	{
		int rank_pos_nth		= (int)ChaID.sData.byRank8;
		// A negative rank is clamped to index 0 for the name, but the icon uses the raw value. For
		// example, rank 0 gives jun_xian_1.
		int rank_pos_vet		= Mathf.Max(0, rank_pos_nth);
		biaoTi.text				= s_RankNames[ rank_pos_vet ];

		icon.spriteName			= string.Format("jun_xian_{0}", rank_pos_nth+1);
		
		#region Condition
		bool bRankQuali			= false;

		//1.
		if ( mb.rank_map.ContainsKey(rank_pos_nth) ) {
			
			mb_rank rank_Down	= mb.rank_map[ rank_pos_nth ];
			string fmt			= mb.GetLangByTag("rankInfo");
			desc.text			= string.Format(fmt, rank_Down.nHonor);
		}
		
		//2.Rank next
		int rank_pos_nxt	= rank_pos_nth + 1;
		if ( mb.rank_map.ContainsKey(rank_pos_nxt) )
		{
			mb_rank rank_Next	= mb.rank_map[ rank_pos_nxt ];
			bRankQuali			= (rank_Next.nLvl <= (int)ChaID.sData.byLevel3);
			// For example, if the next rank needs level 10 and 500 gold, a level 12 player with
			// 500 gold qualifies, while one with 499 gold does not.
			bRankQuali			= bRankQuali && !(rank_Next.nGold > (int)ChaID.sData.nGold14);
		}
		M3CC_LABEL.SetImageButtonInst(UpButton, bRankQuali);
		#endregion
	}

	private void M3UI_onInfoHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();
	}
	private void M3UI_onUpButtonHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();

		SkillData.onAckUpgradeRankRst	= this.M3UI_onAckUpgradeRankRst;
		SkillData.ReqUpgradeRank();
	}
	private void M3UI_onAckUpgradeRankRst()
	{
		ToBuild();
	}
	
	/// <summary>
	/// False disables both buttons. True enables the info button and rebuilds, and the rebuild
	/// decides the up button from qualification.
	/// </summary>
	public void M3UI_dis( bool b )
	{
		M3CC_LABEL.SetTeColInst(infoButton, b);
		
		if ( !b ) {
			M3CC_LABEL.SetTeColInst(UpButton, b);
		}
		else {
			ToBuild();
		}
	}
	
	#endregion
}
