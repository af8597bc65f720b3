/*
 * Stacks the children of this object in a single column and moves the whole object by the drag
 * deltas from the nearest parent M3UIScrollView. The child list is cached and rebuilt only when it
 * is empty, so RepositionNow and ScrollUpDown clear it first to pick up changes. ScrollUpDown
 * drives a DOTween sequence through an M3ScrollPosition that holds this object and the children
 * listed after a chosen one.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class M3UIScrollObjects : MonoBehaviour{

	public bool sorted = false;
	public M3UIScrollObjects.Direction direction = M3UIScrollObjects.Direction.Down;

	public delegate void OnDragWithinBounds();

	/// <summary>
	/// 滑動後不刷新
	/// 限制範圍內才刷新
	/// </summary>
	public M3UIScrollObjects.OnDragWithinBounds onDragWithinBounds;

	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	
	/// <summary>
	/// 拖拽事件首先通过這裡
	/// </summary>
	private M3UIScrollView mScroll;

	/*
	 * 對象列表.
	 */
	#region Children
	
	private List<Transform> mChildren = new List<Transform>();

	/// <summary>
	/// Get the game objects parented by this grid.
	/// </summary>
	public List<Transform> children
	{
		// Children tagged hideWithIn are always left out, and inactive ones are also left out
		// while hideInactive is set; sorted orders the rest by name.
		get
		{
			if (mChildren.Count == 0)
			{
				Transform myTrans = transform;
				mChildren.Clear();

				for (int i = 0, imax = myTrans.childCount; i < imax; ++i)
				{
					Transform t = myTrans.GetChild(i);
					bool isActive = NGUITools.GetActive(t.gameObject);

					//臨時處理，時效性
					if( t.CompareTag("hideWithIn") == true ){
						continue;
					}

					if (t && (t.gameObject))
					{
						if (!hideInactive || isActive) 
						{
							mChildren.Add(t);
						}		
					}
				}

				if (sorted) 
				{
					mChildren.Sort(SortByName);
				}
			}
			return mChildren;
		}
	}

	/// <summary>
	/// Comparison function should return -1 if left is less than right, 1 if left is greater than right, and 0 if they match.
	/// </summary>
	static public int SortByName(Transform left, Transform right){ return string.Compare(left.name, right.name); }

	#endregion

	// 是否使用自動定位排序
	M3ScrollPosition mScrollPos = new M3ScrollPosition();
	
	// 相對此物件原始位置
	private Vector3 mBasedOnPos;
	
	public Vector3 basedOnPos{
		// Original position minus the current one; starting at (0,0) and dragged to (0,150) gives
		// (0,-150).
		get{ return mBasedOnPos - mTrans.localPosition; }
	}
	
	private Transform mTrans;

	void Awake(){
		Init ();
	}
	
	/// <summary>
	/// 控件初始
	/// </summary>
	public void Init(){
		// Records the resting position that ResetPosition and ScrollPosition return to, then
		// replaces the parent scroll view's drag handler.
		mTrans = this.transform;
		mBasedOnPos = mTrans.localPosition;
		
		// 貼附至滑動地圖監控
        this.mScroll = NGUITools.FindInParents<M3UIScrollView>(base.gameObject);
        if ( this.mScroll != null ){
            this.mScroll.onDragScroll = OnDragScroll;
		}
	}
	
	// 滑動
	private void OnDragScroll(Vector3 delta){
		// The whole object moves rather than each child, and onDragWithinBounds runs after every
		// delta.
		mTrans.localPosition += delta;
		//限制範圍內才刷新
		if (onDragWithinBounds != null) 
		{
			onDragWithinBounds();
		}
	}

	/// <summary>
	/// 位置重置
	/// </summary>
	public void ResetPosition(bool inst){
		mTrans.localPosition = mBasedOnPos;
		if( inst && mScroll != null ){
			mScroll.RestrictWithinBounds( true );
		}
	}
	
	/*
	 * 滑動相關
	 */
	#region Scroller functions
	public void SetDragSvGap(float svGapVal){
		mScroll.momentumAmount = svGapVal;
	}

	public void ScrollPosition(bool inst, int yRel){
		// The offset is measured from the Init position, not added to the current one; inst also
		// clamps through RestrictWithinBounds.
		mTrans.localPosition = mBasedOnPos + new Vector3(0, yRel, 0);
		if( inst && mScroll != null ){
			mScroll.RestrictWithinBounds( true );
		}
	}

	/// <summary>
	/// Any running sequence is killed before the groups are rebuilt; if toTop is missing or last,
	/// no child is added to the down group.
	/// </summary>
	public M3ScrollPosition ScrollUpDown( Transform toTop, Vector3 d1, Vector3 d2 ){
		if( mScrollPos == null ){
			return null;
		}

		if( mScrollPos.Scroller != null ){
			mScrollPos.Scroller.Kill();
			mScrollPos.Scroller = null;
		}

		mChildren.Clear();
		mChildren = children;

		mScrollPos.Clear();
		mScrollPos.AddTransToUp( mTrans );

		int i, imax = mChildren.Count;
		for ( i = 0; i < imax; ++i) {
			if( mChildren[ i ] == toTop ){
				break;
			}
		}
		++i;
		for (; i < imax; ++i) {
			mScrollPos.AddTransToDown( mChildren[ i ] );
		}
		mScrollPos.ToUp = Vector3.zero;
		mScrollPos.ToDown = Vector3.zero;

		// Both tweens run together for 0.27 seconds with linear easing on the fixed update,
		// independent of Time.timeScale, and the scroll view is passed to TweenCompleteCallback at
		// the end.
		mScrollPos.Scroller = DOTween.Sequence();
		mScrollPos.Scroller.SetAutoKill(true);
		mScrollPos.Scroller.Append( DOTween.To(
			mScrollPos.ToUpGetter, mScrollPos.ToUpSetter, d1, 0.27f ) );
		mScrollPos.Scroller.Join( DOTween.To(
			mScrollPos.ToDownGetter, mScrollPos.ToDownSetter, d2, 0.27f ) );
		mScrollPos.Scroller.SetEase( Ease.Linear );
		mScrollPos.Scroller.SetUpdate( UpdateType.Fixed, true );
		mScrollPos.Scroller.OnComplete( () => {
			M3ScrollPosition.TweenCompleteCallback( mScrollPos, mScroll );
		} );
		mScrollPos.Scroller.Play();

		return mScrollPos;
	}
	#endregion
	
	#region Reposition
	/// <summary>
	/// Recalculate the position of all elements within the grid, sorting them alphabetically if necessary.
	/// </summary>
	public void RepositionNow(){
		mChildren.Clear();
		List<Transform> list = children;

		if ( list.Count > 0){
			// Variable-sized children
			RepositionVariableSize( list, padding, direction );
		}
	}
	
	/// <summary>
	/// Position the children if they are of different sizes.
	/// </summary>
	static void RepositionVariableSize( List<Transform> children, Vector2 padding, Direction direction ){
		// With columns fixed at 1, each child forms its own row, so the arrays hold one column and
		// count + 1 rows. The first pass measures bounds scaled by localScale, and the second
		// places each child.
		float cx = 0f;
		float cy = 0f;

		int columns = 1;	// 水平每個分割幾個子物件，0以上都表示水平分割
		int maxColumns = columns > 0 ? children.Count / columns + 1 : 1;
		int columnCount = columns > 0 ? columns : children.Count;
		

		Bounds[,] bounds = new Bounds[maxColumns, columnCount];
		Bounds[] boundsRowOrCol = new Bounds[columnCount];
		Bounds[] boundsRowOrCol2 = new Bounds[maxColumns];

		int rowOrCol = 0;
		int rowOrCol2 = 0;

		for (int i = 0, cnt = children.Count; i < cnt; ++i){
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds( t );
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);

			bounds[rowOrCol2, rowOrCol] = b;
			boundsRowOrCol[rowOrCol].Encapsulate( b );
			boundsRowOrCol2[rowOrCol2].Encapsulate( b );

			if (++rowOrCol >= columns && columns > 0){
				rowOrCol = 0;
				rowOrCol2++;
			}

			// A BoxCollider is recentred on the bounds at z -1.75, with a fixed width of 400 and
			// the bounds' height and depth.
			BoxCollider col = t.collider as BoxCollider;
			if (col != null){
				Vector3 bcenter = b.center;
				bcenter.z = -1.75f;
				col.center = bcenter;
				col.size = new Vector3(400, b.size.y, b.size.z);
			}
		}
		
		rowOrCol = 0;
		rowOrCol2 = 0;

		for (int i = 0, cnt = children.Count; i < cnt; ++i){
			Transform t = children[i];
			Bounds b = bounds[rowOrCol2, rowOrCol];
			Bounds contentSize1 = boundsRowOrCol[rowOrCol];
			Bounds contentSize2 = boundsRowOrCol2[rowOrCol2];
			
			Vector3 v = t.localPosition;
			
			// Since extents.x - center.x equals -b.min.x and cx is 0 on every row, x works out to
			// padding.x minus the column's min x, so every child gets the same x.
			v.x = cx + b.extents.x - b.center.x;
			v.x += (b.min.x - contentSize1.min.x) + padding.x;
			
			// Down puts the child's top edge at -cy and Up puts its bottom edge at cy. Each is
			// then shifted by half the gap between the child's height and its row's height, and by
			// padding.y.
			if (direction == M3UIScrollObjects.Direction.Down){
				v.y = -cy - b.extents.y - b.center.y;
				v.y += ((b.max.y - b.min.y) - (contentSize2.max.y - contentSize2.min.y)) * 0.5f - padding.y;
			}else{
				v.y = cy + (b.extents.y - b.center.y);
				v.y -= ((b.max.y - b.min.y) - (contentSize2.max.y - contentSize2.min.y)) * 0.5f - padding.y;
			}

			cx += (contentSize1.max.x - contentSize1.min.x) + padding.x * 2f;
			t.localPosition = v;
			
			// Every child ends a row, so cx resets and cy grows by the row height plus twice
			// padding.y; rows 100 and 60 tall with padding.y 5 start at 0 and 110.
			if (++rowOrCol >= columns && columns > 0){
				rowOrCol = 0;
				rowOrCol2++;
				
				cx = 0f;
				cy += contentSize2.size.y + padding.y * 2f;
			}
		}
	}
	
	public enum Direction{
		Down,
		Up
	}

	#endregion
}
