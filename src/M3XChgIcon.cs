/*
 * Runs the portrait picker: a centred scroll of portrait items filled from the shared M3CC_PHOTO
 * list. The centred item becomes the selection, and OK sends it to the server. Awake loads the
 * icon atlas before configuring the items so each item can receive it. Build refreshes the list
 * and recentres, and destroying the picker empties the shared list.
 */
using UnityEngine;

public class M3XChgIcon : M3UI2DFrame
{
    public M3UIRollObjects ShapeRoll;
	private int mSelectOnPhoto;

    public GameObject sTitleTop;	
    private UILabel biaoTi;
	
    private IconAtlasList STabAtlas;

    public GameObject MaskGE;

    public GameObject closeBtn;
    public GameObject okayButton;
    private UILabel okayBtnLabel;

    void Awake()
	{
		Init();
	}

    void OnDestroy()
    {
        // The portrait list is static, so it is cleared here when the picker goes away.
        M3CC_PHOTO.Clear();
    }
	
	void Init()
	{
        SFader_s.Init( MaskGE );
		
		InitTabAtlas();
		InitTabBiaoTi();
        ShapeRoll.ForceAwake();
        ShapeRoll.centerOnChild = true;
        ShapeRoll.SetDragSvGap( M3CC_LABEL.GetSvGap() );
        ShapeRoll.Init();
        InitTabShapeItem();

        // close-btn
        UIEventListener.Get( closeBtn ).onClick = M3UI_onCloseGUI;
        UIEventListener.Get( okayButton ).onClick = M3UI_onOkayButtonHandler;
	}
	
	void InitTabBiaoTi()
	{
        biaoTi = M3CC_LABEL.FindCall_labelX( sTitleTop, "biaoTi" );
        biaoTi.text = mb.GetLangByTag( "xchg_char_icon" );
        M3CC_LABEL.SetTeLabelScale( biaoTi, M3CC_LABEL.FONT_HEAD_002 );

        okayBtnLabel = M3CC_LABEL.FindCall_labelX( okayButton, "Label" );
        okayBtnLabel.text = mb.GetLangByTag( "confirm" );
        M3CC_LABEL.SetTeLabelScale( okayBtnLabel, M3CC_LABEL.FONT_BUTTON );
	}
	
	void InitTabAtlas()
	{
		GameObject childUI = M3CC_LABEL.LoadUI( "Icon/PhotoIconAtlas" );

		if ( childUI == null ) {
			return;
		}

		GameObject toBe = NGUITools.AddChild( gameObject, childUI );
		toBe.name = "IconAtlas";

        STabAtlas = toBe.GetComponent<IconAtlasList>();
	}

    void InitTabShapeItem()
    {
    	var rows = ShapeRoll.GetTab();
        int nItems = rows.Length;
        
        for ( int i = 0; i < nItems; i++ ) {
            var item = rows[i] as GrayShapeItem;
            
            // Every item gets shape type 4 and the atlas loaded earlier; if the atlas prefab was
            // missing, they get null.
            item.SetShapeType( 4 );
            item.SetSAtlas( STabAtlas );
        }
    }
	
	public void M3UI_DOUpdateFader() {
		M3CC_LABEL.ForceFadeTo( ref SFader_s );
	}
	
	void M3UI_onCloseGUI( GameObject go )
	{
        M3CC_LABEL.PlayButtonSound();
        DismissPanel();
        
        M3CC_LABEL.ForceFadeOut( ref SFader_s );
	}

    public void Build( int photo )
	{
        M3CC_PHOTO.CopyPhotoToList();
        
        int nPhoto = M3CC_PHOTO.IDs_photo.Count;
        // A changed portrait count resets the roll's position and resizes it. An unchanged count
        // only rebuilds the existing items' pictures in place.
        if ( nPhoto != ShapeRoll.Capa ) {
            ShapeRoll.ResetPosition();
            ShapeRoll.SetCapacity( nPhoto );
        }
        else {
            ToBuild_photo();
        }
        
        // A photo that is not in the list gives IndexOf -1, which is clamped to the first item.
        int idxPhoto = Mathf.Max( 0, M3CC_PHOTO.IndexOf( photo ) );
        ShapeRoll.SetCenterOnIndex( idxPhoto );

        ShapeRoll.onDragingPage = OnShapeRollDragingPage;
        // The callback is called once by hand so the selection matches the initial centre before
        // any drag.
        OnShapeRollDragingPage( idxPhoto );
	}
    private void ToBuild_photo()
    {
        var rows = ShapeRoll.GetTab();
        int nItems = rows.Length;
        
        for ( int i = 0; i < nItems; i++ ) {
            var item = rows[i] as GrayShapeItem;
            item.ToBuild_photo_now();
        }
    }
    private void OnShapeRollDragingPage( int idx )
    {
        // Positions outside the list give -1, and that is the value OK would then send.
        mSelectOnPhoto = M3CC_PHOTO.GetPhoto( idx );
    }    

    void M3UI_onOkayButtonHandler( GameObject go )
    {
        M3CC_LABEL.PlayButtonSound();
        OnlineData.ReqSetIcon( mSelectOnPhoto );
    }

	void Start() {
	}

	void Update() {
	}
}
