/*
 * Recycles a fixed ring of SURFACE_NUM prefab surfaces to show PAGING_NUM logical pages along one
 * axis. A parent M3UIScrollView pushes each drag delta into OnDragScroll, which moves every child
 * and adds the delta to a running total. MoveDrag turns each whole spacing of that total into
 * surfaces lifted from one end of the ring to the other, with their gid renumbered. pagedCar is
 * the ring slot holding the lowest gid, and the slot before it holds the highest. Init must run
 * before SetCapacity. With centerOnChild on, recycling stops and a finished drag springs the
 * nearest surface to the origin instead.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class M3UIRollObjects : MonoBehaviour{
	
	#region Define vars.
	public enum Side { Horizontal, Vertical }
	public delegate void OnDragPageID( int nPageID );

	// 是否插入至中間
	private bool mCenterOnChild = false;

	public Side side;

	// 水平或垂直滑動原件
	public GameObject PrefabSurf;

	public int spacing = 210;

	// 綁定準備滑動的個數
	public int SURFACE_NUM = 0;

	// 初始滑動數
	public int pagedCar = 0;

	// 偏移量
	private int mSegSurf = 70;

	// 紀錄上一個停住的曲面
	private int mCenterOnLastIndex = -1;

	/// <summary>
	/// Only SetCapacity changes this, so the default 5 applies until then; surfaces whose gid is
	/// not below it are deactivated.
	/// </summary>
	private int PAGING_NUM = 5;

	// 當下自已滑產生的變化
	Vector3 mBasedOnDelta = Vector3.zero;

	// 相對此物件原始位置
	Vector3 mBasedOnPos = Vector3.zero;

	// 顯示隱藏滑動子物件的基準(下面可滑出來的地方)
	Vector3 mBasedOnTe = new Vector3( 0, +40, +6 );

	// 紀錄滑在特定範圍內的個數
	private int mArrangeCapacity = 0;

	// tag名稱為 hideWithIn 的子物件
	private Transform mHideWithIn = null;

	private Transform mTrans;

	// 滑動無限輪播
	private ScrollSurface[] mPagedSlots = new ScrollSurface[0];

	/// <summary>
	/// Invoked with the gid of the surface picked by OnMomentumFinished or SetCenterOnIndex, after
	/// its spring scroll starts.
	/// </summary>
	public OnDragPageID onDragingPage;

	/// <summary>
	/// 拖拽事件首先通过這裡
	/// </summary>
	private M3UIScrollView mScroll;
	#endregion

	#region 初始化

	void Awake(){
		ForceAwake();
	}

	/// <summary>
	/// Sets mSegSurf to a third of spacing rounded up (210 gives 70) and assigns OnDragScroll as
	/// the drag handler of the nearest parent M3UIScrollView, replacing any handler it had.
	/// </summary>
	public void ForceAwake(){
		mTrans = transform;
		mSegSurf = Mathf.CeilToInt( spacing * 0.33333f );
        mBasedOnPos = mTrans.localPosition;
        this.mScroll = NGUITools.FindInParents<M3UIScrollView>(base.gameObject);
        if ( this.mScroll != null ){
            this.mScroll.onDragScroll = OnDragScroll;
		}
	}

	// 移動偏移值
	public int GapOnSurf{
		set{ mSegSurf = value; }
		get{ return mSegSurf; }
	}

	/// <summary>
	/// Switching on routes the scroll view's drag-finished event to OnMomentumFinished, and
	/// switching off clears it; both read mScroll, so ForceAwake must have found a scroll view
	/// first.
	/// </summary>
	public bool centerOnChild{
		get{ return mCenterOnChild; }
		set{ 
			mCenterOnChild = value; 

			if( mCenterOnChild ){
				mScroll.onDragFinished = OnMomentumFinished;
			}
			else{
				mScroll.onDragFinished = null;
			}
		}
	}

	/// <summary>
	/// Only the first child tagged hideWithIn is kept, and its position becomes the restore point
	/// for ResetPosition. Each surface gets a three-digit name (7 gives Scroll-007), sits spacing *
	/// i to the right or downward with the prefab's z, takes gid i and stays inactive until
	/// SetCapacity.
	/// </summary>
	public void Init(){
		mTrans = this.transform;
		foreach( Transform t in mTrans ){
			if( t.tag == "hideWithIn" ){
				mHideWithIn = t;
				mBasedOnTe = t.localPosition;
				break;
			}
		}
		mBasedOnPos = mTrans.localPosition;

		mPagedSlots = new ScrollSurface[ SURFACE_NUM ];		// SURF綁定絕對數量
		for (int i = 0; i < SURFACE_NUM; ++i) {
			GameObject go = NGUITools.AddChild(this.gameObject, PrefabSurf);
			go.name = "Scroll-" + i.ToString ("D3");

			Transform t = go.transform;
			float z = t.localPosition.z;
			t.localPosition = ( side == M3UIRollObjects.Side.Horizontal ) ? 
									new Vector3( spacing * i, 0, z ) : 
									new Vector3( 0, -spacing * i, z );

			ScrollSurface surf = go.GetComponent<ScrollSurface>();
			surf.gid = i;
			mPagedSlots[ i ] = surf;
			SetScrollSurface(surf, false);
		}
	}

	// 重置回初始位置
	public void ResetPosition(){
		// Puts every slot back to its Init layout with gid equal to its index and pagedCar at slot
		// 0; active states are left as they are.
		mBasedOnDelta = Vector3.zero;
		pagedCar = 0;

		for (int i = 0; i < SURFACE_NUM; ++i) {
			GameObject go = mPagedSlots[ i ].gameObject;

			Transform t = go.transform;
			float z = t.localPosition.z;
			t.localPosition = ( side == M3UIRollObjects.Side.Horizontal ) ? 
				new Vector3( spacing * i, 0, z ) : 
					new Vector3( 0, -spacing * i, z );

			ScrollSurface surf = mPagedSlots[ i ];
			surf.gid = i;
		}

		if( mHideWithIn != null ){
			mHideWithIn.localPosition = mBasedOnTe;
		}
	}

	#endregion

	#region 限制曲面資訊
	/// <summary>
	/// 限制綁定曲面
	/// </summary>
	public int Capa{
		get{ return mArrangeCapacity; }
	}

	/// <summary>
	/// The count is stored first so Capa reports it even before Init has built slots, in which case
	/// PAGING_NUM stays unchanged. With 5 slots, a count of 3 hides slots 3 and 4 and shows the
	/// hideWithIn children, while a count of 8 shows all 5 and hides those children.
	/// </summary>
	public void SetCapacity(int maxCount){
		mArrangeCapacity = maxCount;
		// 當初始化曲面尚未完成，則return
		ScrollSurface s = mPagedSlots.Length > 0 ? mPagedSlots[0] : null;
		if( s == null ){
			return;
		}

		// 實際綁定個數
		PAGING_NUM = mArrangeCapacity;

		int capa = Mathf.Min(SURFACE_NUM, PAGING_NUM);
		int i = 0;

		for (; i < capa; ++i) {
			ScrollSurface t = mPagedSlots [ i ];
			t.ResetItem();
			SetScrollSurface(t, t.gid < PAGING_NUM );
		}

		for (; i < SURFACE_NUM; ++i) {
			ScrollSurface t = mPagedSlots[ i ];
			SetScrollSurface(t, false);
		}

		bool inst = capa < SURFACE_NUM;
		foreach (Transform t in mTrans) {
			if( t.tag == "hideWithIn"){
				// 個數不足滑動區的數量時，顯示隱藏區的曲面否則不顯示.
				NGUITools.SetActiveSelf( t.gameObject, inst );
			}
		}
	}

	public ScrollSurface[] GetTab(){
		return mPagedSlots;
	}
	#endregion

	#region 滑動曲面
	/// <summary>
	/// Recycling only happens when pages outnumber surfaces; otherwise every page already has its
	/// own surface.
	/// </summary>
	public void MoveDrag( Vector4 clipRange){
		if( centerOnChild ){
			return;
		}

		if( PAGING_NUM > SURFACE_NUM ){
			if( side == M3UIRollObjects.Side.Horizontal ){
				HorizontalScroll( clipRange );
			}
			else if( side == M3UIRollObjects.Side.Vertical ){
				VerticalScroll( clipRange );
			}
		}
	}

	/// <summary>
	/// Every child follows the drag except a hideWithIn child that is inactive; the running total
	/// is what the scroll methods convert into whole spacings.
	/// </summary>
	public void OnDragScroll(Vector3 delta){
		mBasedOnDelta += delta;

		foreach( Transform tf in mTrans ){
			if( tf.tag == "hideWithIn" ){
				if( NGUITools.GetActiveSelf(tf.gameObject) == false ){
					continue;
				}
			}
			tf.localPosition += delta;
		}
	}
	#endregion

	public void SetDragScroll( float delta ){
		if( mScroll == null ) return;
		mScroll.Scroll( delta );
	}

	// 水平
	private void HorizontalCenterOnChild( ref int PagedID, ref Transform closest){
		// The search starts at the last snapped slot, or slot 0 on the first call, and steps one
		// slot toward the drag when that slot has drifted more than mSegSurf from the origin. A
		// positive x scans downward to slot 0, otherwise upward to min(PAGING_NUM, SURFACE_NUM).
		// The active slot with the smallest floored |x| wins and is remembered. Example: last slot
		// 2 at x = 90 with mSegSurf 70 scans slots 1 and 0.
		int minDistance = int.MaxValue;
		int localPosX = 0;	// 當前曲面偏移量
		int capa = 0;			// 開始查找曲面
		
		if( mCenterOnLastIndex == -1 ){
			capa = 0;
		}
		else{
			Transform t = mPagedSlots[ mCenterOnLastIndex ].transform;
			localPosX = Mathf.FloorToInt( t.localPosition.x );
			int moveSurf = Mathf.FloorToInt( Mathf.Abs( t.localPosition.x ) );
			// 曲面偏移超出偏移量
			if( moveSurf > mSegSurf ){
				if( localPosX > 0 ){
					// 向前找
					capa = Mathf.Max( 0, mCenterOnLastIndex - 1 );
				}
				else{
					// 向後找
					capa = Mathf.Min( PAGING_NUM - 1, mCenterOnLastIndex + 1 );
				}
			}
			else{
				capa = mCenterOnLastIndex;
			}
		}

		if (localPosX > 0) {
			for (int i = capa; i >= 0; --i){
				Transform t = mPagedSlots[i].transform;
				if( !NGUITools.GetActive( t.gameObject ) ){
					continue;
				}
				int num = Mathf.FloorToInt( Mathf.Abs( t.localPosition.x ) );
				if( minDistance > num ){
					closest = t; minDistance = num;
					// 取得第幾張曲面
					PagedID = mPagedSlots[i].gid;
					// 紀錄上次查找的曲面
					mCenterOnLastIndex = i;
				}
			}
		} 
		else {
			for (int i = capa; i < Mathf.Min( PAGING_NUM, SURFACE_NUM ); ++i){
				Transform t = mPagedSlots[i].transform; 
				if( !NGUITools.GetActive( t.gameObject ) ){
					continue;
				}
				int num = Mathf.FloorToInt( Mathf.Abs( t.localPosition.x ) );
				if( minDistance > num ){
					closest = t; minDistance = num;
					// 取得第幾張曲面
					PagedID = mPagedSlots[i].gid;
					// 紀錄上次查找的曲面
					mCenterOnLastIndex = i;
				}
			}
		}
	}

	// 垂直
	private void VerticalCenterOnChild( ref int PagedID, ref Transform closest){
		// Mirrors the horizontal search with the direction reversed because slots are laid out
		// downward: a positive y, or a first call, scans toward higher slots.
		int minDistance = int.MaxValue;
		int localPosY = 0;	// 當前曲面偏移量
		int capa = 0;			// 開始查找曲面

		if( mCenterOnLastIndex == -1 ){
			capa = 0;
		}
		else{
			Transform t = mPagedSlots[ mCenterOnLastIndex ].transform;
			localPosY = Mathf.FloorToInt( t.localPosition.y );
			int moveSurf = Mathf.FloorToInt( Mathf.Abs( t.localPosition.y ) );
			// 曲面偏移超出偏移量
			if( moveSurf > mSegSurf ){
				if( localPosY > 0 ){
					// 向後找
					capa = Mathf.Min( PAGING_NUM - 1, mCenterOnLastIndex + 1 );
				}
				else{
					// 向前找
					capa = Mathf.Max( 0, mCenterOnLastIndex - 1 );
				}
			}
			else{
				capa = mCenterOnLastIndex;
			}
		}

		if ( localPosY > 0 || mCenterOnLastIndex == -1 ) {
			// 找下一個
			for (int i = capa; i < Mathf.Min( PAGING_NUM, SURFACE_NUM ); ++i){
				Transform t = mPagedSlots[i].transform;
				int num = Mathf.FloorToInt( Mathf.Abs( t.localPosition.y ) );
				if( minDistance > num ){
					closest = t; minDistance = num;
					// 取得第幾張曲面
					PagedID = mPagedSlots[i].gid;
					// 紀錄上次查找的曲面
					mCenterOnLastIndex = i;
				}
			}
		} 
		else {
			// 找上一個
			for (int i = capa; i >= 0; --i){
				Transform t = mPagedSlots[i].transform; 
				if( !NGUITools.GetActive( t.gameObject ) ){
					continue;
				}
				int num = Mathf.FloorToInt( Mathf.Abs( t.localPosition.y ) );
				if( minDistance > num ){
					closest = t; minDistance = num;
					// 取得第幾張曲面
					PagedID = mPagedSlots[i].gid;
					// 紀錄上次查找的曲面
					mCenterOnLastIndex = i;
				}
			}
		}
	}

	/// <summary>
	/// If no slot is found, nothing moves and no callback fires. Otherwise momentum is zeroed and
	/// the spring target is minus the closest surface's position scaled by the scroll view's scale,
	/// which brings that surface to the origin.
	/// </summary>
	public void OnMomentumFinished(){
		Transform closest = null;
		int PagedID = -1; // 第幾張曲面

		if( side == M3UIRollObjects.Side.Horizontal ){
			HorizontalCenterOnChild( ref PagedID, ref closest );
		}
		else if( side == M3UIRollObjects.Side.Vertical ){
			VerticalCenterOnChild( ref PagedID, ref closest );
		}

		// 移動至最近的曲面位置
		if (closest != null){
			Vector3 vDrag = Vector3.zero - closest.localPosition;
			vDrag.Scale( mScroll.scale );
			mScroll.currentMomentum = Vector3.zero;
			SpringScroll.Begin( mScroll.gameObject, vDrag, 13f, (int)mScroll.side );

			if( onDragingPage != null ){
				onDragingPage( PagedID );
			}
		}
	}

	/// <summary>
	/// 取得曲面位置
	/// </summary>
	/// <returns>The to position.</returns>
	/// <param name="t1">T1.</param>
	Vector3 BasedToPos( Transform t1){
		// Adds the position recorded at Init or ForceAwake to the surface's local offset, for the
		// edge tests in the scroll methods.
		return mBasedOnPos + t1.localPosition;
	}

	#region 水平滑動
	/// <summary>
	/// Horizontals the scroll.
	/// 水平變化
	/// </summary>
	/// <param name="clipRange">Clip range.</param>
	private void HorizontalScroll(Vector4 clipRange){
		// 水平區間限制
		// 將座標轉換成曲面單位距離
		int dx = 0;
		// Whole spacings are taken out of the running drag and the remainder is kept: with spacing
		// 210 and 450 of leftward drag, dx is -2 and -30 stays; under one spacing nothing moves.
		float def_spacing = spacing * 1f;
		if( Mathf.Abs( mBasedOnDelta.x ) > def_spacing ){
			// 曲面向左滑時為正號，右滑時為負號
			dx = (int) (mBasedOnDelta.x / def_spacing);
			// 重置滑動狀態
			mBasedOnDelta.x -= dx * def_spacing;
		}

		int capa = PAGING_NUM; 		// 區間限制
		int captPagedNum = SURFACE_NUM;				// 當前曲面個數

		if( captPagedNum < 1 ){
			// 初始曲面未完成前,不初始變化
			return;
		}

		Vector3 vec = new Vector3( spacing, 0, 0 );
		// The ring slot just before pagedCar; with 5 slots and pagedCar 0 it is slot 4.
		int tailsIndex = (captPagedNum + pagedCar - 1) % captPagedNum;	// 倒數第二個車廂感應
		float ScreenX = (clipRange.z) * 0.5f;
		float edge_dis = 2 * spacing;	// 最後兩個曲面位置已偏移

		if ( dx < 0 ) {
			// 取得偏移絕對值
			// 將所有內容往左調
			int setup = Mathf.Abs( dx );
			// Content moved left: head surfaces are lifted past the tail only while the tail gid
			// is at most capa and the head lies more than two spacings beyond half of clipRange.z;
			// setup is capped at capa minus the tail gid plus 1.
			int top = pagedCar;
			ScrollSurface headSurf = mPagedSlots[pagedCar];
			ScrollSurface tailsSurf = mPagedSlots[tailsIndex];
			Vector3 ppp = BasedToPos( headSurf.transform );

			// 當視窗一半不需產生更大的內容數量時，可取消
			if( tailsSurf.gid < (capa + 1) && ppp.x + ScreenX < -edge_dis ){
				// 往左邊移動
				// 判定曲面滑到盡頭，超過則限制住滑到盡頭的個數
				int maxover = capa - tailsSurf.gid + 1;
				if( maxover < setup ){
					setup = maxover;
				}

				headSurf = mPagedSlots[ tailsIndex ];

				// Each lifted surface takes the previous gid plus one and sits one spacing to its
				// right. Example: 5 slots, pagedCar 0 and dx -2 move slots 0 and 1 behind slot 4,
				// and pagedCar becomes 2.
				for (int i = 0; i < setup; ++i) {
					top = (captPagedNum + pagedCar + i ) % captPagedNum;
					ScrollSurface scroll = mPagedSlots[ top ];
					scroll.gid = headSurf.gid + 1;
					scroll.transform.localPosition = headSurf.transform.localPosition + vec;

					headSurf = scroll;
					SetScrollSurface(scroll, scroll.gid < PAGING_NUM);
				}
				pagedCar = (captPagedNum + top + 1) % captPagedNum;	// 往後一格
			}else{
				// At the end of the list the leftover drag is dropped, so it cannot build up and
				// set off a burst of recycling later.
				mBasedOnDelta = Vector3.zero;
			}
		}
		else if ( dx > 0 ) { //ScreenX + border下緣 > -dx
			// 取得偏移絕對值
			// 將所有內容往右調
			int setup = Mathf.Abs (dx);
			// Content moved right: tail surfaces go one spacing before the head with gid one
			// lower, while the head gid is above 0 and the tail lies more than two spacings past
			// the right half-width. Capping setup at the head gid stops gids at 0, and the last
			// slot moved becomes pagedCar.
			int top = tailsIndex;
			ScrollSurface tailsSurf = mPagedSlots[tailsIndex];
			ScrollSurface headSurf = mPagedSlots[pagedCar];

			Vector3 pDown = BasedToPos( tailsSurf.transform );
			if( headSurf.gid > 0 && pDown.x - ScreenX > edge_dis ){
				// 不要超過滑到這個擾動的曲面編號
				if( headSurf.gid < setup ){
					setup = headSurf.gid;
				}

				tailsSurf = mPagedSlots[ pagedCar ];

				//往右邊移動
				for (int i = 0; i < setup; ++i) {
					top = ( captPagedNum + tailsIndex - i ) % captPagedNum;
					ScrollSurface scroll = mPagedSlots[ top ];
					scroll.gid = tailsSurf.gid - 1;
					scroll.transform.localPosition = tailsSurf.transform.localPosition - vec;

					tailsSurf = scroll;
					SetScrollSurface(scroll, scroll.gid >= 0);
				}
				pagedCar = top;
			}else{
				mBasedOnDelta = Vector3.zero;
			}
		}
	}

	#endregion

	#region 垂直滑動
	private void VerticalScroll(Vector4 clipRange){
		// 垂直區間限制
		// 將座標轉換成曲面單位距離
		int dy = 0;
		float def_spacing = spacing * 1f;
		if( Mathf.Abs( mBasedOnDelta.y ) > def_spacing ){
			// 曲面向上滑時為正號，下滑時為負號
			dy = (int) (mBasedOnDelta.y / def_spacing);
			// 重置滑動狀態
			mBasedOnDelta.y -= dy * def_spacing;
		}

		int capa = PAGING_NUM; 		// 區間限制
		int captPagedNum = SURFACE_NUM;				// 當前曲面個數

		if( captPagedNum < 1 ){
			// 初始曲面未完成前,不初始變化
			return;
		}
		
		Vector3 vec = new Vector3( 0, spacing, 0 );
		int tailsIndex = (captPagedNum + pagedCar - 1) % captPagedNum;	// 倒數第二個車廂感應
		float ScreenY = (clipRange.w) * 0.5f;
		float edge_dis = 2 * spacing;	// 最後兩個曲面位置已偏移
		
		if ( dy < 0 ) {
			// 取得偏移絕對值
			// 垂直向上滑，因為必有一個曲面面向前端
			// 所有曲面往下
			int setup = Mathf.Abs( dy );
			// Content moved down: tail surfaces go one spacing above the head with gid one lower,
			// like the horizontal rightward case, with the test using half of clipRange.w.
			int top = tailsIndex;
			ScrollSurface tailsSurf = mPagedSlots[tailsIndex];
			ScrollSurface headSurf = mPagedSlots[pagedCar];
			Vector3 ppp = BasedToPos( tailsSurf.transform );
			
			// 當視窗一半不需產生更大的內容數量時，可取消
			if( headSurf.gid > 0 && ppp.y + ScreenY < -edge_dis ){
				// 判定曲面滑到盡頭，超過則限制住滑到盡頭的個數
				if( headSurf.gid < setup ){
					setup = headSurf.gid;
				}
				
				tailsSurf = mPagedSlots[ pagedCar ];
				
				for (int i = 0; i < setup; ++i) {
					top = ( captPagedNum + tailsIndex - i ) % captPagedNum;
					
					ScrollSurface scroll = mPagedSlots[ top ];
					scroll.gid = tailsSurf.gid - 1;
					scroll.transform.localPosition = tailsSurf.transform.localPosition + vec;
					
					tailsSurf = scroll;
					SetScrollSurface(scroll, scroll.gid >= 0 );
				}
				pagedCar = top;
			}else{
				mBasedOnDelta = Vector3.zero;
			}
		}
		else if ( dy > 0 ) { //ScreenY + border上緣 > -dy
			// 取得偏移絕對值
			// 垂直向下滑，因為必有一個曲面再尾端
			// 所以整個曲面往上
			int setup = Mathf.Abs ( dy );
			// Content moved up: head surfaces go one spacing below the tail with gid one higher,
			// like the horizontal leftward case.
			int top = pagedCar;
			ScrollSurface headSurf = mPagedSlots[pagedCar];
			ScrollSurface tailsSurf = mPagedSlots[tailsIndex];
			Vector3 pDown = BasedToPos( headSurf.transform );
			
			if( tailsSurf.gid < (capa + 1) && pDown.y - ScreenY > edge_dis ){
				// 不要超過最大值
				// 判定曲面滑到佈緣，超過則限制住滑到佈緣的個數
				int maxover = capa - tailsSurf.gid + 1;
				if( maxover < setup ){
					setup = maxover;
				}
				
				headSurf = mPagedSlots[ tailsIndex ];
				
				for (int i = 0; i < setup; ++i) {
					top = (captPagedNum + pagedCar + i ) % captPagedNum;
					
					ScrollSurface scroll = mPagedSlots[ top ];
					scroll.gid = headSurf.gid + 1;
					scroll.transform.localPosition = headSurf.transform.localPosition - vec;
					
					headSurf = scroll;
					SetScrollSurface(scroll, scroll.gid < PAGING_NUM );
				}
				pagedCar = (captPagedNum + top + 1) % captPagedNum;	// 往後一格
			}else{
				mBasedOnDelta = Vector3.zero;
			}
		}
		
	}
	#endregion

	static void SetScrollSurface(ScrollSurface s, bool inst){
		NGUITools.SetActive( s.gameObject, inst );
	}

	/// <summary>
	/// True while PAGING_NUM is below 1, including after SetCapacity(0).
	/// </summary>
	public bool disableDragIfNoPaged{
		get{
			return PAGING_NUM < 1;
		}
	}

	/*
	 * 滑動相關
	 */
	#region Scroller functions
	public void SetDragSvGap(float svGapVal){
		mScroll.momentumAmount = svGapVal;
	}

	/// <summary>
	/// The index is a ring slot, not a gid. It is stored as the start of the next center search
	/// even when no spring runs because pages outnumber surfaces.
	/// </summary>
	public void SetCenterOnIndex( int item ){
		mCenterOnLastIndex = item;
		if (SURFACE_NUM < PAGING_NUM) {
			M3Debuger.Log("No support SetCenterOnIndex");
		}else{
			Transform closest = mPagedSlots [item].transform;
			if (closest != null) {
				int PagedID = mPagedSlots[item].gid;
				Vector3 vDrag = Vector3.zero - closest.localPosition;
				vDrag.Scale( mScroll.scale );
				mScroll.currentMomentum = Vector3.zero;
				SpringScroll.Begin( mScroll.gameObject, vDrag, 13f, (int)mScroll.side );

				if( onDragingPage != null ){
					onDragingPage( PagedID );
				}
			}
		}
	}
	#endregion
}
