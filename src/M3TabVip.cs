/*
 * M3CC_HOT builds the shared hot-gift list. When nTotalGem79 is 0 it first adds a synthetic
 * first-charge card, then all HotGiftData cards in ascending nItemID1 order. M3TabVip drives the
 * VIP tab: a roll of M3VipRow pages, two columns of 14 trait rows for the current level and the
 * titles, page dots, and a slide animation. ToBuildOnRow(true) shows the tab, refreshes it from
 * M3CC_vip and centres it on the level after the player's. ToBuildOnRow(false) hides the tab. The
 * infeed methods slide the panel toward -MANUAL_WIDTH_n and toggle BoxDragInst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 本來屬於 div, 單獨成檔
public static class M3CC_HOT
{
	/// <summary>
	/// OnGift1stRollDragingPage compares a card's nItemID1 with this value to detect the
	/// first-charge card.
	/// </summary>
	public const int k_firstcharge = 11001;

	/// <summary>
	/// The list is rebuilt from scratch on each CopyHotGiftToList. M3TabMonth reads it through
	/// Count and GetHotGift.
	/// </summary>
	public static ArrayList IDs_hotgift = new ArrayList();
	public static void CopyHotGiftToList()
	{
		IDs_hotgift.Clear();
		bool b_charged = 0 < ChaID.sData.nTotalGem79;	// 表示玩家首充為真, 即該玩家已經花過錢, 不用顯示 IOS/大陸版(與總充無關)的 首儲禮包 1項
		if (false == b_charged)
		{
			// 這款遊戲基本上沒有非大陸版欄位, 只是暫時借用
			HotGiftSCard sc1st = new HotGiftSCard();
			sc1st.nItemID1 = M3CC_HOT.k_firstcharge;
			sc1st.iapID4 = 0xFFFF;
			sc1st.discount = 0xFFFF;	// 無意義, 特殊禮包
			IDs_hotgift.Add( sc1st );
		}
		//
		ArrayList sorted = new ArrayList();
		// The map values are sorted in a separate list, so the first-charge card stays at index 0
		// ahead of them.
		Dictionary< int, HotGiftSCard >.Enumerator it = HotGiftData.s_HotGiftMap.GetEnumerator();
		while (it.MoveNext())
		{
			HotGiftSCard sc = it.Current.Value;
			sorted.Add(sc);
		}
		sorted.Sort(new IAPHighToLowComparer());
		IDs_hotgift.AddRange(sorted);
	}
	
	class IAPHighToLowComparer : IComparer {
		public int Compare (System.Object x, System.Object y) {
			HotGiftSCard tX = (HotGiftSCard)x;
			HotGiftSCard tY = (HotGiftSCard)y;
			//
			return tX.nItemID1 - tY.nItemID1; // nItemID1 由小到大
		}
	}

	public static HotGiftSCard GetHotGift( int item )
	{
		int CapaHot = M3CC_HOT.IDs_hotgift.Count;
		// With Count 4, items 0 to 3 return a card, while -1 or 4 return null.
		if ( ( item <0 ) || ( item > (CapaHot-1) ) ){ return null; }// 若是負數--initing or 太大 out of range
		return M3CC_HOT.IDs_hotgift[ item ] as HotGiftSCard;
	}
}

public class M3TabVip:MonoBehaviour
{
	M3UIRollObjects mTab;
	/// <summary>
	/// Each column has 14 trait rows. SetVipTitle writes title pieces into SVipLabel in this order.
	/// </summary>
	const int row_maxnum = 14;
	TabSlider SSlider = new TabSlider();
	M3VipTrait[] SVipCur = new M3VipTrait[ row_maxnum ];
	M3VipTrait[] SVipLabel = new M3VipTrait[ row_maxnum ];
	
	public GameObject TabRoll;
	public GameObject MyRowVip;
	public GameObject HeadBar;
	public GameObject VipTitle;
	public BoxCollider BoxDragInst;
	UILabel VipCur;
	UILabel VipNext;

	const int PagedDotNum = 12;
	public GameObject DotPaged;
	static string[] Dots = {"icon_yebiao", "icon_yebiao2", "page_flag_light"};// 一般1, 目前的 2, 玩家當下的 3
	UISprite[] pagedDots = new UISprite[ PagedDotNum ];
	
	/// <summary>
	/// The roll must be initialised before InitTabVipItem, which reads its tabs. InitTabBiaoTi
	/// comes after the trait rows exist, because it fills them with titles.
	/// </summary>
	public void Init()
	{//該實做 DiamondShopPage.cs-> m_DiamondBtn.onClick
		this.mTab = this.TabRoll.GetComponent<M3UIRollObjects>();
		this.mTab.ForceAwake();
		this.mTab.centerOnChild = true;
		this.mTab.SetDragSvGap(M3CC_LABEL.GetSvGap());
		this.mTab.Init();
		//
		InitTabVipItem();
		InitTabBiaoTi();
		//
		InitTabPagedDots();
		this.SSlider.Init(this.gameObject);
	}

	void InitTabVipItem()
	{
		GameObject ob = M3CC_LABEL.LoadUI("preload/M3VipTrait");
		ScrollSurface[] tabs = this.mTab.GetTab();
		for ( int i = 0, iTabCnt = tabs.Length; i < iTabCnt; ++i )
		{
			M3VipRow sc = tabs[ i ] as M3VipRow;
			sc.Init( ob );
		}
		//
		float Gap = -22.0F;
		for ( int i = 0; i < row_maxnum; ++i )
		{
			GameObject mob = NGUITools.AddChild(MyRowVip, ob);
			mob.name = "VipNum-" + i.ToString();
			Transform mT = mob.transform;
			mT.localPosition = new Vector3( 0, i*Gap , 0 );
			//
			this.SVipCur[ i ] = mob.GetComponent<M3VipTrait>();
			this.SVipCur[ i ].Init();
		}

		for ( int i = 0; i < row_maxnum; ++i )
		{
			GameObject mob = NGUITools.AddChild(VipTitle, ob);
			mob.name = "VipNum-" + i.ToString();
			Transform mT = mob.transform;
			mT.localPosition = new Vector3( 0, i*Gap , 0 );
			//
			this.SVipLabel[ i ] = mob.GetComponent<M3VipTrait>();
			this.SVipLabel[ i ].Init();
		}
	}

	/// <summary>
	/// Every roll page is forced to no-match, and the title, header and current-level containers
	/// are hidden.
	/// </summary>
	void InitTabNoMatch()
	{
		ScrollSurface[] tabs = this.mTab.GetTab();
		for ( int i = 0, iTabCnt = tabs.Length; i < iTabCnt; ++i )
		{
			M3VipRow sc = tabs[ i ] as M3VipRow;
			sc.ForceNoMatch();
		}
		//
		M3CC_LABEL.SetButtonIcon(VipTitle, false);
		M3CC_LABEL.SetButtonIcon(HeadBar, false);
		M3CC_LABEL.SetButtonIcon(MyRowVip, false);
	}

	void InitTabBiaoTi()
	{
		VipCur = M3CC_LABEL.FindCall_labelX(HeadBar, "VipCur");
		M3CC_LABEL.SetTeLabelScale(VipCur, M3CC_LABEL.FONT_HEAD_003);
		VipNext = M3CC_LABEL.FindCall_labelX(HeadBar, "VipNext");
		M3CC_LABEL.SetTeLabelScale(VipNext, M3CC_LABEL.FONT_HEAD_003);
		// The text for tag VIP9 is split on '|', and piece i goes to title row i. For example,
		// "a|b|c" fills rows 0 to 2.
		SetVipTitle( ref SVipLabel, mb.GetLangByTag("VIP9"));
	}

	void InitTabPagedDots()
	{//該實作 CommonUI/top_bar_NormalUI.cs->DotsBuild
		//
		for ( int i = 0; i < PagedDotNum; ++i )
		{
			string mstr = string.Format( "dot{0}", i+1 );
			//
			this.pagedDots[ i ] = M3CC_LABEL.FindCall_imgX( DotPaged, mstr );		// 小日號牌子
			//
			Transform t = this.pagedDots[ i ].transform;
			// Each dot is scaled to 12 by 12 before being hidden.
			t.localScale = new Vector3(12f, 12f, 1f);
	
			M3CC_LABEL.SetTeIconInst( this.pagedDots[ i ], false );
		}
	}

	/// <summary>
	/// Uses the same centring as the month tab but with 15 spacing. Capa 4 gives -22.5, -7.5, 7.5,
	/// 22.5, and Capa 3 gives -15, 0, 15.
	/// </summary>
	void Yebiao_paged_dots( int Capa )
	{
		int j = 0;
		if ( 0 == ( Capa & 0x01 ) )
		{
			int mid = Capa /2;
			for ( int i = 0; i < Capa; ++i )
			{//偶數
				float x = 1.0F*(i-mid) + 0.5F;
				M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], true );
				this.pagedDots[ j ].spriteName = Dots[ 0 ];
				Transform t = this.pagedDots[ j ].transform;
				t.localPosition = new Vector3( x*15.0F, 0, 0 );// 15 間距
				j = Mathf.Min( PagedDotNum, j+1 );
			}
		}else{
			int mid = (Capa-1) /2;
			for ( int i = 0; i < Capa; ++i )
			{//奇數
				float x = 1.0F*(i-mid);
				M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], true );
				this.pagedDots[ j ].spriteName = Dots[ 0 ];
				Transform t = this.pagedDots[ j ].transform;
				t.localPosition = new Vector3( x*15.0F, 0, 0 );// 15 間距
				j = Mathf.Min( PagedDotNum, j+1 );
			}
		}
		//
		for ( ; j< PagedDotNum; ++j )
		{
			M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], false );
		}
	}

	public void ToBuildOnRow( bool inst )
	{
		if (false == inst)
		{
			InitTabNoMatch();
		}else{
			M3CC_LABEL.SetButtonIcon(VipTitle, true);
			M3CC_LABEL.SetButtonIcon(HeadBar, true);
			M3CC_LABEL.SetButtonIcon(MyRowVip, true);
			//
			M3CC_vip.CopyVipToList();
			int CapaHot = M3CC_vip.IDs.Count;
			if ( CapaHot != this.mTab.Capa )
			{
				this.mTab.ResetPosition();
				this.mTab.SetCapacity( CapaHot );// 父類會置中, 須知 SUrfObject (當然子類再拉回來)
				Yebiao_paged_dots( CapaHot );
			}else{
				ToBuildOnVip();
			}
			//
			int iVipNow = ChaID.sData.byVIP12;
			M3VipRow.SetVipStr( ref this.SVipCur, iVipNow );
			// If the player's level is at index 3 of 10 pages, detail is min(4, 9) = 4. An unknown
			// level gives -1, which is clamped to 0, so detail becomes 1. At the last index 9,
			// detail stays 9, and with no pages detail is 0.
			int idx = Mathf.Max( 0, M3CC_vip.IndexOf( iVipNow ) );
			int iSize = Mathf.Max( 0, CapaHot-1 );
			int detail = Mathf.Min(idx +1, iSize);
			this.mTab.onDragingPage = this.OnVipRollDragingPage;//如何知道該 Roll--在 onDragingCap
			this.mTab.SetCenterOnIndex( detail );//idx 是當前的vip level,當前等級.detail表示下一級.停留在該行較合理
		}
	}

	static void SetVipTitle( ref M3VipTrait[] sVipTitle, string szDesc )
	{
		string[] szs = szDesc.Split('|');
		if ( szs.Length < 1 ){ return; }
		for ( int i = 0; i < szs.Length; ++i )
		{
			sVipTitle[ i ].ToTitle( szs[ i ] );
		}
	}

	/// <summary>
	/// The next label uses the level at the dragged index and the current label uses byVIP12, both
	/// formatted with GetVIPDesc. The dot at the player's level gets Dots[2] last, so it wins when
	/// it matches idx.
	/// </summary>
	void OnVipRollDragingPage( int idx )
	{
		//總之當前跟下個 VIP Level 不同就是了
		int iVIP_Cur = ChaID.sData.byVIP12;
		int iVIP_next = M3CC_vip.GetVipID( idx );
		//
		string str = M3MoneyPro.GetVIPDesc();
		this.VipNext.text = string.Format(str, iVIP_next);
		this.VipCur.text = string.Format(str, iVIP_Cur);
		//
		for ( int i = 0, iTabCnt = M3CC_vip.IDs.Count ; i < iTabCnt; ++i )
		{
			this.pagedDots[ i ].spriteName = Dots[ 0 ];
		}
		this.pagedDots[ idx ].spriteName = Dots[ 1 ];
		this.pagedDots[ iVIP_Cur ].spriteName = Dots[ 2 ];
	}

	void ToBuildOnVip()
	{
		ScrollSurface[] tabs = this.mTab.GetTab();
		for ( int i = 0, iTabCnt = tabs.Length; i < iTabCnt; ++i )
		{
			M3VipRow sc = tabs[ i ] as M3VipRow;
			// Each page learns its index before ToBuild, so page i shows entry i of the VIP list.
			sc.AutoVipID = i;
			sc.ToBuild();
		}
	}
		
	public void ToBuild_dis()
	{
		// Both toggles do nothing when BoxDragInst is not assigned.
		if ( this.BoxDragInst != null )
		{
			this.BoxDragInst.enabled = false;
		}
	}

	public void ToBuild_no_dis()
	{
		if ( this.BoxDragInst != null )
		{
			this.BoxDragInst.enabled = true;
		}
	}

	//
	public void M3UI_DOInfeedOut()
	{
		//
		float x = ( -1.0F  ) * M3UI2DParent.MANUAL_WIDTH_n;// (這是安全版解下面的)
		// Touch protection is on during the slide. When the slide finishes, both the drag-box
		// disable and the touch-protection release are registered to run.
		M3GameTe.TouchProtect( true );
		this.SSlider.SetOnFinished(this.ToBuild_dis, true);
		this.SSlider.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.SlideInfeedOut( this.SSlider, x );
	}

	public void M3UI_DOInfeedOut_now()
	{//即刻隱藏,,請記住下次被呼叫時應該即刻再顯示
		//
		this.SSlider.slide2 = Vector3.zero;
		float x = ( -1.0F ) * M3UI2DParent.MANUAL_WIDTH_n;
		// Only this offset remains when the method returns. The panel jumps off to the left with
		// no animation, and its drag box is disabled.
		this.SSlider.slide2 = new Vector3( x, 0, 0 );
		//
		ToBuild_dis();// 為什麼外部click event 不會reset ？先用這招
	}

	public void M3UI_DOInfeedTo()
	{
		//
		float x = ( -1.0F ) * M3UI2DParent.MANUAL_WIDTH_n;
		// The drag box is re-enabled only after the slide-in finishes, so the panel cannot be
		// dragged while it is still moving.
		this.SSlider.SetOnFinished(this.ToBuild_no_dis,true);
		M3CC_LABEL.SlideInfeedTo( this.SSlider, x );
	}

	public void M3UI_DOInfeedTo_now()
	{//即刻顯示
		//
		this.SSlider.slide2 = Vector3.zero;
		ToBuild_no_dis();
	}
}
