/*
 * Shows a description panel whose border and content are sized to the label text, and closes it
 * with a scale-and-fade animation. Awake sets up the scaler, the fader, the label text and the
 * close handler. Build then measures the label and stretches the border to fit it.
 */
using UnityEngine;

public class M3StarlabIntro : M3UI2DFrame
{
    public UILabel descLabel;
    public GameObject borderTop;
    public GameObject Intro;
    public GameObject TeCol;
    
    // scaler+fader
    public GameObject GE;
    public GameObject MaskGE;
    
    TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }
    
    void Init()
    {
        SScaler.Init( GE );
        SFader_s.Init( MaskGE );
        
        InitTabBiaoTi();

        UIEventListener.Get( TeCol ).onClick = M3UI_onCloseGUI;		
    }

    void InitTabBiaoTi()
    {        
        M3CC_LABEL.SetTeLabelScale( descLabel, M3CC_LABEL.FONT_DESC_001 );
        descLabel.text = mb.GetLangByTag( "lab_skill_scene_info" );
    }

    public void Build()
    {
        ToSetBoundsBorder();
    }
    
    void ToSetBoundsBorder()
    {
        Transform skt = descLabel.transform;
        Vector3 tglPos = skt.localPosition;
                
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds( skt );
        Vector3 scale = skt.localScale;
        
        bounds.min = Vector3.Scale( bounds.min, scale );
        bounds.max = Vector3.Scale( bounds.max, scale );
        
        // The border height is the label's distance below the origin plus its scaled height plus a
        // 40-unit margin. A label at y -20 with height 100 gives y -160 and deltaY 160, and Intro
        // is then centred at y 80.
        tglPos += new Vector3( 0.0f, -bounds.size.y - 40.0f, 0 );
        
        float deltaY = Mathf.Abs( tglPos.y );
        Transform borderT = borderTop.transform;
        Vector3 vBorderScale = borderT.localScale;
        vBorderScale.y = deltaY;
        borderT.localScale = vBorderScale;
        
        skt = Intro.transform;
        Vector3 tglPos1 = Vector3.zero;
        
        tglPos1.y = deltaY * 0.5f;
        skt.localPosition = tglPos1;
    }

	void M3UI_onCloseGUI( GameObject go )
	{
        M3CC_LABEL.PlayCloseSound();
        // Touch input stays blocked until the scaler finishes. At that point the first callback
        // re-enables touch and the added callback dismisses the panel.
        M3GameTe.TouchProtect( true );
        
        SScaler.SetOnFinished( M3GameTe.TouchProtect_dis, true );		
        SScaler.AddOnFinished( this.DismissPanel, true );

        M3CC_LABEL.ForceScaleOut( SScaler );        
        M3CC_LABEL.ForceFadeOut( ref SFader_s );
	}

	public void M3UI_DOUpdateScaler() {
		M3CC_LABEL.ForceScaleTo( SScaler );
	}
	
	public void M3UI_DOUpdateFader() {
		M3CC_LABEL.ForceFadeTo( ref SFader_s );
	}
}
