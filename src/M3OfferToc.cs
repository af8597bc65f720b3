/*
 * Shows the summary bar for one resource type, offerResID. It displays the type's icon, the next
 * donation number out of 6, and stock against the amount needed for that donation. When no record
 * exists for the next donation, it shows the max-count text instead. Clicking the bar asks the
 * open M3OfferRes frame to switch to this type. Init must run before ToBuild, because it finds the
 * labels and icon.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 买报价说明.
public class M3OfferToc : MonoBehaviour
{
	public int offerResID;
	
	public GameObject StickLeft;
	UISprite propIcon;
	UILabel demandLabel;
	UILabel descLabel;
	public GameObject TeCol;
	
	static string[] sNamed = {
		"gem", 
		"metal", "oil", "silicon",
		"uranium", "money"
	};
	/// <summary>
	/// Indexed by resource type, in the same order as the cost array in ToBuild.
	/// </summary>
	public static string[] sImgNamed = {
		"resourse_normal_gem", 
		"resourse_normal_metal", "resourse_normal_oil", "resourse_normal_silicon", 
		"resourse_normal_uranium", "resourse_normal_gold"
	};

	//----------------------------------------------------
	public void Init()
	{
		propIcon = M3CC_LABEL.FindCall_imgX( StickLeft, "sIcon" );
		
		demandLabel = M3CC_LABEL.FindCall_labelX( StickLeft, "demandLabel" );
		M3CC_LABEL.SetTeLabelScale( demandLabel, M3CC_LABEL.FONT_HEAD_003 );
		
		descLabel = M3CC_LABEL.FindCall_labelX( StickLeft, "Label" );
		M3CC_LABEL.SetTeLabelScale( descLabel, M3CC_LABEL.FONT_HEAD_003 );

		UIEventListener.Get(TeCol).onClick = M3UI_onSelectHandler;
	}
	
	// 刷新资源条显示.
	public void ToBuild()
	{
		// Entry 0 is 0 because type 0 has no stock field here.
		int[] cost = new int[6]
		{
			0,
			(int)ChaID.sData.nMetal15,
			(int)ChaID.sData.nOil16,
			(int)ChaID.sData.nSilicon17,
			(int)ChaID.sData.nUranium18,
			(int)ChaID.sData.nGold14,
		};
		
		int byGatherCount = HordeGatherSCard.byGatherCount[ offerResID ];
		propIcon.spriteName = sImgNamed[ offerResID ];
		
		string byTag = mb.GetLangByTag( "horde_donate_tip_1" );
		// With 2 donations done, the text is formatted with 3 and 6.
		descLabel.text = string.Format( byTag, byGatherCount + 1, 6 );
		
		string LangStr = mb.GetLangByTag( "donateRequest" );
		// Keys the record for the next donation, the same scheme as M3OfferSMine.
		int SID = mb.PosAndIDToU16( offerResID, byGatherCount + 1 ); // 第??个.
		if ( mb_horde_sp.horde_gather_map.ContainsKey(SID) )
		{
			mb_horde_gather gather = mb_horde_sp.horde_gather_map[ SID ];
			// 资源花费对比.
			if ( cost[ offerResID ] < gather.nResCount )
			{
				LangStr += "[FF0000]{0}[-]/{1}";
			}
			else
			{
				LangStr += "{0}/{1}";
			}
			
			string eq_descCost = Currency.get_dot_2(gather.nResCount);
			string now_count = Currency.get_dot_2(cost[ offerResID ]);
			demandLabel.text = string.Format( LangStr, now_count, eq_descCost );
			
			M3CC_LABEL.SetTeLabelInst( descLabel, true ); // 没达到MAX, 则显示
		}
		else
		{
			// 没有捐献数据, 说明已经达到捐赠最大次数了.
			demandLabel.text = mb.GetLangByTag( "donateCountMax" );
			// At the max count, the progress caption is switched off along with the cost text.
			M3CC_LABEL.SetTeLabelInst( descLabel, false ); // 滞空.
		}
	}
	
	//------------------------------------------
	public void disCollider( bool b )
	{
		// Passes the flag to the click collider, so the owning frame can enable or disable
		// selection.
		M3CC_LABEL.SetTeColInst( TeCol, b );
	}
	
	void M3UI_onSelectHandler( GameObject go )
	{
		M3OfferRes offerFrame = M3UI2DParent.Find<M3OfferRes>();
		// Ignores the click when the donation frame is not open or sits behind another frame.
		if ( offerFrame == null || offerFrame.DepthInBackground )
		{
			return;
		}
		
		offerFrame.UpdateInfeedTo( offerResID, 0 );
	}
}
