/*
 * Shows a grid of logical tiles through a fixed pool of 25 TileSurface children laid out 5 by 5,
 * reusing whole rows and columns as the content is dragged. ForceAwake hooks OnDragScroll into the
 * parent M3UIScrollView, so each drag shifts every child and adds to mBasedOnDelta. MoveDrag then
 * turns each full spacing of accumulated drag into moving trailing columns or rows to the leading
 * edge with new tileX/tileY. pagedCarX and pagedCarY mark which pool column and row come first,
 * and lookups walk the pool from them modulo 5. SetCapacity reads the pool that Init builds.
 */
using UnityEngine;

public class M3TileObjects : MonoBehaviour
{
    private const int SURFACE_NUM = 25;

    public const int SLICEx1 = 1;
    private const int SLICEx3 = 3;
    public const int SLICEx5 = 5;

    private int SLICE_MAX;

    public GameObject PrefabSurf;

    private TileSurface[] mPagedSlots = new TileSurface[0];
    public int spacing = 210;

    // startDragDirty
    private Transform mTrans;
    private M3UIScrollView mScroll;
    private Vector3 mBasedOnDelta = Vector3.zero;
    private Vector3 mBasedOnPos = Vector3.zero;

    /// <summary>
    /// Grid offsets in units of spacing, row-major from the top-left (-2,+2) to the bottom-right
    /// (+2,-2); index i is row i/5, column i%5, so tileY grows downward while y falls.
    /// </summary>
    private static Vector3[] Slice9 = new Vector3[]{
        new Vector3(-2, +2, +0), new Vector3(-1, +2, +0), new Vector3(0, 2, 0), new Vector3(+1, 2, 0), new Vector3(2, +2, 0),
        new Vector3(-2, +1, +0), new Vector3(-1, +1, +0), new Vector3(0, 1, 0), new Vector3(+1, 1, 0), new Vector3(2, +1, 0),
        new Vector3(-2, +0, +0), new Vector3(-1, +0, +0), new Vector3(0, 0, 0), new Vector3(+1, 0, 0), new Vector3(2, +0, 0),
        new Vector3(-2, -1, +0), new Vector3(-1, -1, +0), new Vector3(0, -1, 0), new Vector3(+1, 0 - 1, 0), new Vector3(2, -1, 0),
        new Vector3(-2, -2, +0), new Vector3(-1, -2, +0), new Vector3(0, -2, 0), new Vector3(+1, -2, 0), new Vector3(2, -2, 0)
    };

    private class TilePiece
    {
        public int TileX;
        public int TileY;

        public TilePiece(int x1, int y1)
        {
            TileX = x1;
            TileY = y1;
        }
    }

    /// <summary>
    /// Pool coordinates (column, row) ordered outward from the centre: entry 0 is the middle slot,
    /// entries 1-8 the ring around it, entries 9-24 the outer ring, so the first 9 entries form the
    /// central 3x3 block.
    /// </summary>
    private static TilePiece[] SLICEx5_Spiral = new TilePiece[]{
        new TilePiece(2, 2),

        new TilePiece(2, 1), new TilePiece(3, 1), new TilePiece(3, 2), new TilePiece(3, 3), new TilePiece(2, 3), new TilePiece(1, 3),  
        new TilePiece(1, 2), new TilePiece(1, 1), new TilePiece(1, 0), new TilePiece(2, 0), new TilePiece(3, 0),

        new TilePiece(4, 0), new TilePiece(4, 1), new TilePiece(4, 2), new TilePiece(4, 3), new TilePiece(4, 4), new TilePiece(3, 4),
        new TilePiece(2, 4), new TilePiece(1, 4), new TilePiece(0, 4), new TilePiece(0, 3), new TilePiece(0, 2), new TilePiece(0, 1),
        new TilePiece(0, 0)
    };
    //-----------------------------------------------
    void Awake()
    {
        ForceAwake();
    }
    /// <summary>
    /// mBasedOnPos is taken from this transform here, and BasedToPos relies on it staying fixed,
    /// since drags move the children rather than this transform. Assigning onDragScroll replaces
    /// any handler the scroll view already had.
    /// </summary>
    public void ForceAwake()
    {
        mTrans = transform;
        mBasedOnPos = mTrans.localPosition;

        mScroll = NGUITools.FindInParents<M3UIScrollView>(gameObject);

        if(mScroll != null)
        {
            mScroll.ForcePreAwake();
            mScroll.onDragScroll = OnDragScroll;
        }
    }

    public void SetDragSvGap(float svGapVal)
    {
        mScroll.momentumAmount = svGapVal;
    }

    // 5 x 5 surface
    public void Init()
    {
        mTrans = transform;
        mBasedOnPos = mTrans.localPosition;
        // Each call adds 25 new children; rowSlice gets whatever SLICE_MAX holds at this moment,
        // which is 0 until SetCapacity has run.
        mPagedSlots = new TileSurface[SURFACE_NUM];

        for(int i = 0; i < SURFACE_NUM; i++)
        {
            GameObject go = NGUITools.AddChild(gameObject, PrefabSurf);
            go.name = "Scroll-" + i.ToString("D3");

            Vector3 TilePos = Slice9[i];
            Transform GoTrans = go.transform;
            float Z = GoTrans.localPosition.z;
            GoTrans.localPosition = new Vector3(TilePos.x * spacing, TilePos.y * spacing, Z);

            TileSurface Tile = go.GetComponent<TileSurface>();

            int TileY = 0;
            int TileX = 0;

            Tile.rowSlice = SLICE_MAX;            // <<<<<<< Set Default!!
            // DivRem gives row and column: i = 13 yields tileY 2, tileX 3, matching Slice9[13] =
            // (+1, 0).
            TileY = System.Math.DivRem(i, 5, out TileX);            // <<<<<<< Set Default!!
            Tile.tileY = TileY;            // <<<<<<< Set Default!!
            Tile.tileX = TileX;            // <<<<<<< Set Default!!

            mPagedSlots[i] = Tile;

            SetTileSurface(Tile, true); // 滚动之前的可见性
        }
    }

    public void SetCapacity(int maxCount)
    {
        TileSurface Tile0 = mPagedSlots[0];
        if(Tile0 == null)
        {
            return;
        }

        // A value of 1 turns on only slot 12, the centre, and a value of 3 turns on the 9 slots
        // named by the first 9 spiral entries; neither case hides anything already active. Any
        // other value refits rowSlice on all 25 slots and shows a slot only while both its tileX
        // and tileY lie in 0..maxCount-1, so 2 shows the top-left 2x2 after Init.
        SLICE_MAX = maxCount;
        if(SLICE_MAX == 1)
        { // 1x1
            int ColIndex = 0;
            ColIndex = SLICEx5 * 2 + 2;

            TileSurface Tile = mPagedSlots[ColIndex];
            Tile.rowSlice = SLICE_MAX;
            SetTileSurface(Tile, true);
        }
        else if(SLICE_MAX == SLICEx3)
        {
            int SLICE_MAX2 = Mathf.Min(SLICEx5, SLICE_MAX);
            for(int i = 0; i < 9; i++)
            {
                TilePiece TileP = SLICEx5_Spiral[i];

                int TileIndex = TileP.TileY * SLICEx5 + TileP.TileX;
                TileSurface TileTmp = mPagedSlots[TileIndex];
                SetTileSurface(TileTmp, true);
            }
        }
        else
        {
            for(int i = 0; i < SURFACE_NUM; i++)
            {
                TileSurface s = mPagedSlots[i];

                s.rowSlice = SLICE_MAX;
                SetTileSurface(s, CheckTileVis(s, SLICE_MAX));
            }
        }
    }

    /// <summary>
    /// Puts every slot back at its Slice9 spot and resets the cursors and the pending drag, but
    /// keeps tileX, tileY and visibility as they are.
    /// </summary>
    public void ResetVisPosition2()
    {
        mBasedOnDelta = Vector3.zero;
        pagedCarX = 0;
        pagedCarY = 0;
        for(int i = 0; i < SURFACE_NUM; i++)
        {
            GameObject go = mPagedSlots[i].gameObject;

            Transform GoTrans = go.transform;
            Vector3 Slice = Slice9[i];
            float Z = GoTrans.localPosition.z;
            GoTrans.localPosition = new Vector3(Slice.x * spacing, Slice.y * spacing, Z);
        }
    }

    /// <summary>
    /// Does the same reset as ResetVisPosition2, also restores the tile coordinates, and hides all
    /// 25 slots, so nothing shows until a later call such as SetCapacity or RestrictVisLocation2
    /// turns slots on again.
    /// </summary>
    public void ResetPosition()
    {
        mBasedOnDelta = Vector3.zero;
        pagedCarX = 0;
        pagedCarY = 0;
        for(int i = 0; i < SURFACE_NUM; i++)
        {
            GameObject go = mPagedSlots[i].gameObject;

            Transform GoTrans = go.transform;
            Vector3 Slice = Slice9[i];
            float Z = GoTrans.localPosition.z;
            GoTrans.localPosition = new Vector3(Slice.x * spacing, Slice.y * spacing, Z);

            TileSurface Tile = mPagedSlots[i];
            int TileY = 0;
            int TileX = 0;

            TileY = System.Math.DivRem(i, 5, out TileX);            // <<<<<<< Set Default!!
            Tile.tileY = TileY;            // <<<<<<< Set Default!!
            Tile.tileX = TileX;            // <<<<<<< Set Default!!

            SetTileSurface(Tile, false);
        }
    }

    //--------------------------------------------
    public int Capa { get { return this.SLICE_MAX; ; } }
    /// <summary>
    /// A slot is visible only when both coordinates fall in [0, n); a 4x4 grid shows (3,3) but
    /// hides (4,0) and (-1,2).
    /// </summary>
    private static bool CheckTileVis(TileSurface s, int n) { return (s.tileX >= 0 && s.tileX < n) && (s.tileY >= 0 && s.tileY < n); }
    private static void SetTileSurface(TileSurface s, bool inst)
    {
        NGUITools.SetActive(s.gameObject, inst);
    }

    /// <summary>
    /// Returns the pool array itself, so callers see and can alter the live slots.
    /// </summary>
    public TileSurface[] GetTab()
    {
        return mPagedSlots;
    }

    //--------------------------
    public void MoveDrag(Vector4 clipRange)
    {
        // With a side of 5 or less every tile already has its own slot, so no recycling is needed.
        if(SLICE_MAX > SLICEx5)
        {
            HorizontalScroll(clipRange);
            VerticalScroll(clipRange);
        }
    }

    /// <summary>
    /// Adds this transform's stored local position to a child's, giving the child's position in the
    /// parent's space by translation only.
    /// </summary>
    private Vector3 BasedToPos(Transform t1)
    {
        return mBasedOnPos + t1.localPosition;
    }

    /// <summary>
    /// Pool column (0-4) holding the leftmost tile column, and pool row holding the top tile row;
    /// (cursor + 4) % 5 is then the rightmost column or the bottom row.
    /// </summary>
    public int pagedCarX = 0;
    public int pagedCarY = 0;
    void HorizontalScroll(Vector4 clipRange)
    {
        int ColumMoveAxisX = 0;
        float threshold = spacing * 1f;
        // Whole spacings of drag become column shifts and the remainder is kept: with spacing 210,
        // mBasedOnDelta.x = -450 gives -2 and leaves -30.
        if(Mathf.Abs(mBasedOnDelta.x) > threshold)
        {
            ColumMoveAxisX = (int)(mBasedOnDelta.x / threshold);
            mBasedOnDelta.x -= ColumMoveAxisX * threshold;
        }

        int max = SLICE_MAX;

        int SLICE_MIN = SLICEx5;
        int ColumCount = SLICE_MIN;
        if(ColumCount < 1) return;
        Vector3 ColumMoveAxisXDeltaPos = new Vector3(spacing, 0, 0);

        int carX_Before1 = (ColumCount + pagedCarX - 1) % ColumCount;
        // Half the clip width; a column counts as out of view once it lies more than this plus two
        // spacings from the parent's origin.
        float offset = clipRange.z * 0.5f;
        float edge = 2 * spacing;
        // Content moving left: the leftmost column (s1) is tested against the edge, and the
        // rightmost (s2) tells whether tile columns remain beyond it.
        if(ColumMoveAxisX < 0)
        {
            int myX_Delta = System.Math.Abs(ColumMoveAxisX);

            int carX_After1 = pagedCarX;
            TileSurface s1 = mPagedSlots[carX_After1];
            //-----------------
            TileSurface s2 = mPagedSlots[carX_Before1];
            Vector3 BasedPos = BasedToPos(s1.transform);
            int edge1 = Mathf.CeilToInt(BasedPos.x + offset);
            if(s2.tileX < max - 1 && BasedPos.x + offset < -edge)
            {
                // Columns left to reveal; the shift is capped there so tileX never passes max-1.
                // With max 8 and the rightmost column at tileX 6, at most 1 column moves.
                int slackNum = (max - s2.tileX - 1);
                if(slackNum < myX_Delta)
                {
                    myX_Delta = slackNum;
                }

                // For each row, chain from the rightmost slot: each leftmost pool column in turn
                // gets a tileX one higher and lands one spacing to the right of the previous slot.
                for(int row_y = 0; row_y < ColumCount; row_y++)
                {
                    s1 = mPagedSlots[carX_Before1 + row_y * ColumCount];
                    for(int i = 0; i < myX_Delta; i++)
                    {
                        carX_After1 = (ColumCount + pagedCarX + i) % ColumCount;
                        TileSurface s3 = mPagedSlots[carX_After1 + row_y * ColumCount];
                        s3.tileX = s1.tileX + 1;
                        s3.transform.localPosition = s1.transform.localPosition + ColumMoveAxisXDeltaPos;
                        s1 = s3;
                    }
                }

                // The column after the last one moved becomes the new leftmost: pagedCarX 0 with
                // one column moved gives 1.
                pagedCarX = (ColumCount + carX_After1 + 1) % ColumCount;
            }
            else
            {
                // No column can be recycled, so the pending drag is dropped instead of building
                // up.
                mBasedOnDelta.x = 0;
            }
        }
        else if(ColumMoveAxisX > 0)
        {
            // Content moving right mirrors the branch above: rightmost columns move ahead of the
            // leftmost with tileX one lower, stopping at tileX 0, and the last one moved becomes
            // leftmost.
            int myX_Delta = System.Math.Abs(ColumMoveAxisX);

            int carX_After1 = carX_Before1;
            TileSurface s1 = mPagedSlots[carX_Before1];
            //-----------------
            TileSurface s2 = mPagedSlots[pagedCarX];
            Vector3 runtCalcLocalPosition = BasedToPos(s1.transform);
            int edge2 = Mathf.CeilToInt(runtCalcLocalPosition.x - offset);
            if(s2.tileX > 0 && runtCalcLocalPosition.x - offset > edge)
            {
                if(s2.tileX < myX_Delta)
                {
                    myX_Delta = s2.tileX;
                }

                for(int row_y = 0; row_y < ColumCount; row_y++)
                {
                    s1 = mPagedSlots[pagedCarX + row_y * ColumCount];
                    for(int i = 0; i < myX_Delta; i++)
                    {
                        carX_After1 = (ColumCount + carX_Before1 - i) % ColumCount;
                        TileSurface s3 = mPagedSlots[carX_After1 + row_y * ColumCount];

                        s3.tileX = s1.tileX - 1;
                        s3.transform.localPosition = s1.transform.localPosition - ColumMoveAxisXDeltaPos;
                        s1 = s3;
                    }
                }

                pagedCarX = carX_After1;
            }
            else
            {
                mBasedOnDelta.x = 0;
            }
        }
    }

    /// <summary>
    /// Follows the same scheme along y with pool rows: row r starts at slot r*5 and tileY grows
    /// downward. A negative shift moves bottom rows above the top, and a positive one moves top
    /// rows below the bottom.
    /// </summary>
    void VerticalScroll(Vector4 clipRange)
    {
        int RowMoveAxisY = 0;
        float threshold = spacing;
        if(Mathf.Abs(mBasedOnDelta.y) > threshold)
        {
            RowMoveAxisY = (int)(mBasedOnDelta.y / threshold);
            mBasedOnDelta.y -= RowMoveAxisY * threshold;
        }

        int max = SLICE_MAX;

        int SLICE_MIN = 5;
        int RowCount = SLICE_MIN;
        if(RowCount < 1) return;
        Vector3 RowMoveAxisYDeltaPos = new Vector3(0, spacing, 0);

        int carY_Before1 = (RowCount + pagedCarY - 1) % RowCount;
        float offset = clipRange.w * 0.5f;
        float edge = 2 * spacing;
        if(RowMoveAxisY < 0)
        {
                     int myY_Delta = System.Math.Abs(RowMoveAxisY);

            int carY_After1 = carY_Before1;
            TileSurface s1 = mPagedSlots[carY_Before1 * SLICEx5];
            TileSurface s2 = mPagedSlots[pagedCarY * SLICEx5];

            Vector3 runtCalcLocalPosition = BasedToPos(s1.transform);
            // Needs tile rows above (top tileY > 0) and the bottom row more than half the clip
            // height plus two spacings below the origin.
            if(s2.tileY > 0 && runtCalcLocalPosition.y + offset < -edge)
            {
                if(s2.tileY < myY_Delta)
                {
                    myY_Delta = s2.tileY;
                }

                for(int col_x = 0; col_x < RowCount; col_x++)
                {
                    s1 = mPagedSlots[pagedCarY * SLICEx5 + col_x];
                    for(int i = 0; i < myY_Delta; i++)
                    {
                        carY_After1 = (RowCount + carY_Before1 - i) % RowCount;
                        TileSurface s3 = mPagedSlots[carY_After1 * SLICEx5 + col_x];
                        s3.tileY = s1.tileY - 1;
                        s3.transform.localPosition = s1.transform.localPosition + RowMoveAxisYDeltaPos;
                        s1 = s3;
                    }
                }

                pagedCarY = carY_After1;
            }
            else
            {
                mBasedOnDelta.y = 0;
            }
        }
        else if(RowMoveAxisY > 0)
        {
                    int myY_Delta = System.Math.Abs(RowMoveAxisY);

            int carY_After1 = pagedCarY;
            TileSurface s1 = mPagedSlots[pagedCarY * SLICEx5];
            TileSurface s2 = mPagedSlots[carY_Before1 * SLICEx5];

            Vector3 runtCalcLocalPosition = BasedToPos(s1.transform);
            // Needs rows below (bottom tileY < max-1) and the top row past the edge above; the cap
            // keeps tileY within max-1.
            if(s2.tileY < max - 1 && runtCalcLocalPosition.y - offset > edge)
            {
                int slackNum = (max - s2.tileY - 1);
                if(slackNum < myY_Delta)
                {
                    myY_Delta = slackNum;
                }
                // 共用分 25 块中1块数据 1/25 复用
                // 只穷列和行 25个图形
                for(int col_x = 0; col_x < RowCount; col_x++)
                {
                    s1 = mPagedSlots[carY_Before1 * SLICEx5 + col_x];
                    for(int i = 0; i < myY_Delta; i++)
                    {
                        carY_After1 = (RowCount + pagedCarY + i) % RowCount;
                        TileSurface s3 = mPagedSlots[carY_After1 * SLICEx5 + col_x];
                        s3.tileY = s1.tileY + 1;
                        s3.transform.localPosition = s1.transform.localPosition - RowMoveAxisYDeltaPos;
                        s1 = s3;
                    }
                }

                pagedCarY = (RowCount + carY_After1 + 1) % RowCount;
            }
            else
            {
                mBasedOnDelta.y = 0;
            }
        }
    }
    //----------------
    public void OnDragScroll(Vector3 delta)
    {
        // Accumulates drag for MoveDrag and shifts each direct child of this transform, not the
        // transform itself.
        mBasedOnDelta += delta;

        foreach(Transform t in mTrans)
        {
            t.localPosition += delta;
        }
    }

    // translateTransInSight
    public void SetLocation(int X, int Y)
    {
        Vector3 deltaVec = Vector3.zero;
        deltaVec = RestrictVisLocation2(X, Y);
        // Going through OnDragScroll also adds the jump to mBasedOnDelta, so the next MoveDrag
        // treats it as drag distance; jumps under 0.005 are skipped.
        if(deltaVec.magnitude > 0.005f)
        {
            OnDragScroll(deltaVec);
            mScroll.SetDirtyWithinBounds();
        }
    }

    public Vector3 RestrictVisSpiral(int X, int Y)
    {
        // With SLICE_MAX 3, X and Y in 0..2 give indices 0..8, the central 3x3 block that
        // SetCapacity(3) activates; X = 1, Y = 0 gives entry (2,1), slot 7, just above the centre.
        // The index must stay below 25.
        int min = Mathf.Min(SLICEx5, SLICE_MAX);
        int TileIndex = (Y * min + X);

        {
            TilePiece TileP = SLICEx5_Spiral[TileIndex];
            TileSurface Tile = mPagedSlots[TileP.TileY * SLICEx5 + TileP.TileX];

            Tile.rowSlice = min;
            Transform trsfm = Tile.GetComponent<Transform>();
            // The negated local position is the shift that would bring this slot to the parent's
            // origin.
            return Vector3.zero - trsfm.localPosition;
        }
    }

    private Vector3 RestrictVisLocation2(int X, int Y)
    {
        // Picks a window of CurrentSlice consecutive tile coordinates around X (and Y), centred
        // where possible and clamped at both ends. With SLICE_MAX 10, X = 0 or 1 gives columns
        // 0-4, X = 5 gives 3-7, and X = 8 or 9 gives 5-9.
        int CurrentSlice = Mathf.Min(5, SLICE_MAX);
        int sliceMax = SLICE_MAX;
        int sliceMinEnd = SLICE_MAX - 2;
        int sliceMinHalf = CurrentSlice / 2;

        int[] KeyX = new int[CurrentSlice];
        int x2 = sliceMinHalf;
        if(X >= 0 && X < sliceMinHalf)
        {
            x2 = X;
        }
        else if(X >= sliceMinEnd && X < sliceMax)
        {
            // Near the far end the window is pinned to the last CurrentSlice columns: X = 9 gives
            // x2 = 5 + 9 - 10 = 4 columns before X.
            x2 = CurrentSlice + X - sliceMax;
        }

        int i = 0;
        for(int base_x = x2; base_x > 0; base_x--)
        {
            KeyX[i] = X - base_x;
            i++;
        }

        int s2 = i;
        int ii = 0;
        while(i < CurrentSlice)
        {
            KeyX[i] = X + ii;
            i++;
            ii++;
        }

        //-------------------------------
        int[] KeyY = new int[CurrentSlice];
        int y2 = sliceMinHalf;
        if(Y >= 0 && Y < sliceMinHalf)
        {
            y2 = Y;
        }
        else if(Y >= sliceMinEnd && Y < sliceMax)
        {
            y2 = CurrentSlice + Y - sliceMax;
        }

        i = 0;
        for(int base_y = y2; base_y > 0; base_y--)
        {
            KeyY[i] = Y - base_y;
            i++;
        }

        int s3 = i;
        ii = 0;
        while(i < CurrentSlice)
        {
            KeyY[i] = Y + ii;
            i++;
            ii++;
        }

        int CarX_1 = pagedCarX;
        int CarY_1 = pagedCarY;



        // Centres a smaller window in the 5x5 pool: side 3 starts one slot past the cursor and
        // side 5 starts at it; slots outside the window are left as they were.
        int restricX = (5 - CurrentSlice) / 2;

        // Window entries go to pool columns and rows in cursor order, so the leftmost pool column
        // takes the lowest tileX; each gets rowSlice and visibility refreshed, but no slot moves.
        for(int j = 0; j < CurrentSlice; j++)
        {
            CarY_1 = (5 + pagedCarY + j + restricX) % 5;
            for(int k = 0; k < CurrentSlice; k++)
            {
                CarX_1 = (5 + pagedCarX + k + restricX) % 5;
                TileSurface s1 = mPagedSlots[CarY_1 * 5 + CarX_1];
                s1.tileX = KeyX[k];
                s1.tileY = KeyY[j];

                s1.rowSlice = SLICE_MAX;
                SetTileSurface(s1, CheckTileVis(s1, SLICE_MAX));
            }
        }

        // s2 and s3 are the positions of X and Y inside their windows, so this is the pool slot
        // now holding (X, Y).
        CarX_1 = (5 + pagedCarX + s2 + restricX) % 5;
        CarY_1 = (5 + pagedCarY + s3 + restricX) % 5;
        TileSurface ss1 = mPagedSlots[CarY_1 * 5 + CarX_1];

        Transform trsfm = ss1.GetComponent<Transform>();
        return Vector3.zero - trsfm.localPosition;
    }

    /// <summary>
    /// Assigns X-2..X+2 and Y-2..Y+2 to the pool in cursor order, putting (X, Y) two slots past
    /// each cursor, with no clamping: coordinates outside the grid are just hidden. It moves
    /// nothing, returns nothing and leaves rowSlice as is.
    /// </summary>
    public void RestrictVisLocation(int X, int Y)
    {
        int max = 2;
        int[] Key = new int[5];

        int ii = max;
        int i = 0;
        while(ii > 0)
        {
            Key[i] = -ii;
            ii--;
            i++;
        }
        int s2 = i;

        int jj = 0;
        while(i < 5)
        {
            Key[i] = jj;
            i++;
            jj++;
        }

        int CarX_1 = pagedCarX;
        int CarY_1 = pagedCarY;

        for(int j = 0; j < 5; j++)
        {
            CarY_1 = (5 + pagedCarY + j) % 5;
            for(int k = 0; k < 5; k++)
            {
                CarX_1 = (5 + pagedCarX + k) % 5;
                TileSurface s1 = mPagedSlots[CarY_1 * 5 + CarX_1];
                s1.tileX = X + Key[k];
                s1.tileY = Y + Key[j];

                SetTileSurface(s1, CheckTileVis(s1, SLICE_MAX));
            }
        }
    }
}
