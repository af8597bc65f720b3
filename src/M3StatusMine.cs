/*
 * Shows the status row for one resource, chosen by `kMineID` (0 is gems, 1–5 are mined resources).
 * `Init` runs once after `Awake`, and `ToBuild` refreshes the labels, slider and buff countdown
 * from `ChaID.sData` and the growth tables. Tapping `TeCol` scrolls the parent list by 352 units
 * and toggles `mTopset`. When the slide ends, the embedded `M3MineBuiltin` is filled for `kMineID`
 * and faded in, or hidden when collapsing. The recharge button opens the gem frame unless a game
 * setting turns it off. A named coroutine refreshes the buff time text every tick until the buff
 * expires.
 */
using UnityEngine;
using System.Collections;

public class M3StatusMine : MonoBehaviour
{
/// <summary>
/// Index into `sNamed`, `sImgNamed`, the per-resource tables in `M3SF_StatsCurrency` and
/// `Builtin.Funcs`, so it must stay within 0..5.
/// </summary>
public int kMineID;
public GameObject  ResIntro;
UILabel  opRechangeLabel;
public UILabel  gemsCountLabel;
public UILabel  dynCountLabel;

public UISlider capacity; 
public UISprite  propIcon;
public GameObject opRecharge;

public GameObject  TeCol;
public UISprite Updown;
static string[]  sNamed = {
    "gem",
    "metal",
    "oil",
    "silicon",
    "uranium",
    "money",
};
public static string[] sImgNamed = {
    "resourse_normal_gem",
    "resourse_normal_metal",
    "resourse_normal_oil",
    "resourse_normal_silicon",
    "resourse_normal_uranium", 
    "resourse_normal_gold", 
};
/// <summary>
/// `SetUpdown_down` reads this before `mTopset` flips, so expanding shows entry 0 and collapsing
/// shows entry 1.
/// </summary>
static string[] sUpdownName = { "lessBtn", "moreBtn", };
UILabel  CapaLabel;
UILabel  resNamedLabel;
UILabel  growCountLabel;
/// <summary>
/// Percentage shown in front of the countdown text; it is set per resource in `M3SP_onDealTe`.
/// </summary>
int  propAddition;
public UILabel propCountdown;
public M3MineBuiltin Builtin;
/// <summary>
/// True while the row is expanded and the builtin panel is shown.
/// </summary>
bool  mTopset;
Transform  mTrans;
M3UIScrollObjects  mTab;
void  Awake(){
    mTrans = transform;
}
/// <summary>
/// `mTab` is looked up among the parents, and the select handler scrolls through it, so this object
/// must sit under an `M3UIScrollObjects`. `ForceNoMatch` starts the row with the builtin panel
/// hidden and its buttons iconless.
/// </summary>
public void Init(){
    InitTabBiaoTi();
    mTab = NGUITools.FindInParents<M3UIScrollObjects>( gameObject );
    //
    M3MineBuiltin a = Builtin;
    a.Init();
    
    ForceNoMatch();
    UIEventListener.Get( opRecharge ).onClick = MSMF_onRechangeHandler;
    UIEventListener.Get(  TeCol ).onClick = M3UI_onSelectHandler;
}
void  InitTabBiaoTi(){
    M3CC_LABEL.SetTeLabelScale( gemsCountLabel, M3CC_LABEL.FONT_STATUS );

    resNamedLabel = M3CC_LABEL.FindCall_labelX( ResIntro, "nameLabel" );
    M3CC_LABEL.SetTeLabelScale( resNamedLabel, M3CC_LABEL.FONT_HEAD_003 );

    growCountLabel = M3CC_LABEL.FindCall_labelX( ResIntro, "growCount" );
    M3CC_LABEL.SetTeLabelScale( growCountLabel, M3CC_LABEL.FONT_COUNT_002 );
    M3CC_LABEL.SetTeLabelScale( dynCountLabel, M3CC_LABEL.FONT_COUNT_003 );
    CapaLabel = M3CC_LABEL.FindCall_labelX( ResIntro, "Label" );
    M3CC_LABEL.SetTeLabelScale( CapaLabel, M3CC_LABEL.FONT_COUNT_002 );
    opRechangeLabel = M3CC_LABEL.FindCall_labelX( opRecharge, "Label" );
    M3CC_LABEL.SetTeLabelScale( opRechangeLabel, M3CC_LABEL.FONT_BUTTON );
    M3CC_LABEL.SetTeLabelScale( propCountdown, M3CC_LABEL.FONT_BUFFTIME_001 );
}   
/// <summary>
/// `ResIntro` shows only for mined resources. Gems take the first branch and hide the buff
/// countdown. The other resources fill counts, growth and buff time, and refill the builtin props
/// if the row is already expanded.
/// </summary>
public void ToBuild(){
    NGUITools.SetActive( ResIntro, kMineID>0 );
    //
    resNamedLabel.text  = mb.GetLangByTag( sNamed[ kMineID ] );
    propIcon.spriteName = sImgNamed[ kMineID ];
    //
    M3CC_LABEL.SetTeLabelInst( gemsCountLabel, false );
    opRechangeLabel.text = mb.GetLangByTag( "recharge" );
    //
    if( 0==kMineID ){
        M3SF_CS_onDimond( this );
        SetResourceTe( this, false );
    }
    else{
        M3SF_StatsCurrency( kMineID, this );
        M3SP_onDealTe( kMineID, this );
        NGUITools.SetActive( TeCol, true );
        //
        if( mTopset ){
            Builtin.ToBuild( kMineID );
        }
    }
}
void MSMF_onRechangeHandler( GameObject go ){
    M3CC_LABEL.PlayButtonSound();
    // A value of 0 from this setting turns off the recharge popup and shows a notice instead.
    int onoff = (int)xd_gameware.GetCmndef( 83, 1f );
    if( 0==onoff ){
        string c = mb.GetLangByTag( "alliance_scene_soon" );
        M3UIAck.GO_ack( c, null );
        return;
    }

    M3UIGem gemPop = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
    if( gemPop==null )
        return;
    //
    float depth = M3UI2DParent.DEPTH_TOP2;
    // `TouchProtect(true)` is paired with `TouchProtect_dis`, registered as the popup's first
    // slide callback; the month-card feed is queued after it.
    depth = M3UI2DParent.GetNearDEPTH<  M3IslandCenter  >( depth );
    
    M3GameTe.TouchProtect( true );
    gemPop.Set1stOnSlideTo( M3GameTe.TouchProtect_dis, true );
    gemPop.AddOnSlideTo( gemPop.DOInfeedMonthCard, true );

    gemPop.ToBuild_month();
    gemPop.ToSlide( depth );
}
void ForceNoMatch(){
    SetMineBuiltinInst( Builtin, false );
    //
    M3CC_LABEL.SetButtonIcon( ResIntro, false );
    M3CC_LABEL.SetButtonIcon( opRecharge, false );
    M3CC_LABEL.SetButtonIcon(  TeCol, false );
}
static void M3SF_CS_onDimond( M3StatusMine GE ){
    string c = mb.GetLangByTag( "ownedGem" );
    int ins = (int)ChaID.sData.nGem13;
    string cue = Currency.getCurrencyFormat( ins );
    GE.gemsCountLabel.text = string.Format( c, cue );
    M3CC_LABEL.SetTeLabelInst( GE.gemsCountLabel, true );

    M3CC_LABEL.SetTeIconInst( GE.Updown, false );
    NGUITools.SetActive( GE.opRecharge, true );
}
/// <summary>
/// The entries at index 0 are placeholders, because gems are handled by `M3SF_CS_onDimond`. Growth
/// is a base rate plus a percentage bonus summed from several sources and floored. Example: base
/// 100 and a 25% total bonus give 100 + floor(100 × 0.25) = 125, and the label shows 125 × 60 =
/// 7500.
/// </summary>
static   void M3SF_StatsCurrency( int id, M3StatusMine GE ){
    int[]  hold = { 0,
                    (int)ChaID.sData.nMetal15,  
                    (int)ChaID.sData.nOil16,  
                    (int)ChaID.sData.nSilicon17,  
                    (int)ChaID.sData.nUranium18,  
                    (int)ChaID.sData.nGold14,  
    };
    int[]  bufpoints = {
          0,
          RESOURCE_GrowTe.BUFF_MetalGrow, 
          RESOURCE_GrowTe.BUFF_OilGrow, 
          RESOURCE_GrowTe.BUFF_SiliconGrow, 
          RESOURCE_GrowTe.BUFF_UraniumGrow, 
          RESOURCE_GrowTe.BUFF_GoldGrow, 
    };
    //

    //    set  count/capacity
    string c = Currency.getCurrencyFormat( hold[id] );
    int ins = RESOURCE_GrowTe.BUFF_Capacity( id ); 
    string  cue    = Currency.getCurrencyFormat( ins ); 
    GE.CapaLabel.text  = mb.GetLangByTag( "capacity" );
    GE.dynCountLabel.text = string.Format( "{0}/{1}", c, cue );

    //
    //    set  GrowPoint
    int  cellp = bufpoints[id]
        + M3CC_TECH.TECH_GrowPoint[id]
        + M3CC_BUFF_gamelvl.BUFF_wMineGrow[ id ]
        + M3CC_vip.vip_ResGrowUp

        + M3CC_BUFF_post.BUFF_wResGrow
        + M3CC_FORTRESS.BUFF_ResGrow_UpVal
    ;
    float cgate = cellp * 0.01f;
    int  base2 = RESOURCE_GrowTe.RESOURCE_GrowPoint[id]
               + RESOURCE_GrowTe.ccResAddition;
    int  groupv = base2 + Mathf.FloorToInt( base2*cgate );
    string d  = mb.GetLangByTag( "produceSpeed" );
    string e  = Currency.getCurrencyFormat( groupv*60 );
    GE.growCountLabel.text = string.Format( d, e );
    //
    //    set  capacity
    float aa = (float)hold[id];
    float bb = (float)ins;
    float  valu = aa / bb;
    GE.capacity.sliderValue = valu;
}
static void  SetResourceTe( M3StatusMine s, bool inst ){
   M3CC_LABEL.SetTeLabelInst( s.propCountdown, inst );
}
/// <summary>
/// The id picks the buff percentage and end time. For any other id, `endTimeSecs` stays 0, so the
/// label is hidden. `Begin` always runs: with an end time already passed, the coroutine skips its
/// loop and just hides the label.
/// </summary>
static void  M3SP_onDealTe( int id, M3StatusMine s ){
    int endTimeSecs = 0;
    switch( id ){
    case 5:
      s.propAddition  = ChaID.sData.wGoldGrow19;
      endTimeSecs = RESOURCE_GrowTe.BUFF_GoldEndTimeSecs;
      break;
    case 1:
      s.propAddition  = ChaID.sData.wMetalGrow21;
      endTimeSecs = RESOURCE_GrowTe.BUFF_MetalEndTimeSecs;
      break;
    case 2:
      s.propAddition  = ChaID.sData.wOilGrow23;
      endTimeSecs = RESOURCE_GrowTe.BUFF_OilEndTimeSecs;
      break;
    case 3:
      s.propAddition  = ChaID.sData.wSiliconGrow25;
      endTimeSecs = RESOURCE_GrowTe.BUFF_SiliconEndTimeSecs;
      break;
    case 4:
      s.propAddition  = ChaID.sData.wUraniumGrow27;
      endTimeSecs = RESOURCE_GrowTe.BUFF_UraniumEndTimeSecs;
      break;
    default:
      break;
    }
    int  cc = xd_gameware.GetCurTime();
    bool dd = endTimeSecs > cc;
      {
        SetResourceTe( s, dd );
        s.Begin( endTimeSecs );
      }
  //
}
/// <summary>
/// Stops the running countdown, writes a fixed remaining time and hides the label.
/// </summary>
void  UpdateTeCancel( int secs ){
    StopCoroutine( "Countdown" );
    //
    string c = StringTime.HMS_getStringFromSecs( secs );
    //
    string f = "+{0}% {1}";
    propCountdown.text = string.Format( f, propAddition, c );
        SetResourceTe( this, false );
}
/// <summary>
/// `StopCoroutine` with a string stops only coroutines started by name, which is why
/// `StartCoroutine` also uses the string overload. Restarting replaces any countdown from an
/// earlier `ToBuild`.
/// </summary>
void  Begin( int EndTimeSecs )
{
     StopCoroutine( "Countdown" );
     StartCoroutine( "Countdown", EndTimeSecs );
}
//info propCountdown
IEnumerator  Countdown( int EndTimeSecs )
{
     // A negative remainder is clamped to 0, so an expired buff never enters the loop.
     int sec = EndTimeSecs - xd_gameware.GetCurTime();
     if( sec < 0 )
          sec  = 0;
     string s1 = "+{0}% {1}";
     //
     while( sec > 0 )
     {
          // The remainder is recomputed each pass before display, so the text follows the current
          // time rather than a decremented counter.
          sec = EndTimeSecs - xd_gameware.GetCurTime();
          string s2 = StringTime.HMS_getStringFromSecs( sec );
          propCountdown.text = string.Format( s1, propAddition, s2 );
          yield return CoroutineTool.waitForSeconds_1;
     }
        SetResourceTe( this, false );
}
static void SetMineBuiltinInst( M3MineBuiltin s, bool inst ){
    NGUITools.SetActive( s.gameObject, inst );
}

void  SetUpdown_down(){
    UISprite c = Updown;
    if( c!=null ){
        int ckk = mTopset? 1 : 0;
        c.spriteName = sUpdownName[ ckk ];
    }
}
void  SetUpdown_zd(){
    UISprite c = Updown;
    if( c!=null ){
        c.spriteName = sUpdownName[ 1 ];
    }
}

    /// <summary>
    /// Expanding scrolls by `mTab.basedOnPos` minus this row's position, then 352 units down.
    /// Collapsing scrolls 352 units up with no base offset. `TeCol` is disabled until a finish
    /// callback turns it back on, which blocks repeat taps mid-slide. `mTopset` flips here, before
    /// either callback runs, so `OnSlideFinished` already sees the new state.
    /// </summary>
    public void M3UI_onSelectHandler(GameObject go){
        M3CC_LABEL.PlayButtonSound();
        //
        if( !mTopset ){
            SetUpdown_down();
            SetMineBuiltin( true );
            //
            Vector3 baseoff = mTab.basedOnPos - mTrans.localPosition;
            const float deltaOff   = 352f;
            Vector3 deltaOff2 = new Vector3( 0f, -deltaOff, 0f );
            M3ScrollPosition sp = mTab.ScrollUpDown(
                                        mTrans,
                                        baseoff,
                                        deltaOff2 );
            if( sp!=null )
                sp.AddOnFinished( OnSlideFinished, true );
        }
        else{
            SetUpdown_down();
            SetMineBuiltin( false );
            //
            Vector3 deltaOff = new Vector3( 0f, 352f, 0f );
            M3ScrollPosition sp = mTab.ScrollUpDown(
                                        mTrans,
                                        Vector3.zero,
                                        deltaOff );
            if( sp!=null )
                sp.AddOnFinished( OnSlideFinished_done, true );
        }
        NGUITools.SetActive(  TeCol, false );
        //
        mTopset = !mTopset;
    }



    /// <summary>
    /// On show, the builtin button icon is switched off until `OnSlideFinished` enables it.
    /// </summary>
    void SetMineBuiltin( bool inst ){
        if( Builtin==null )
           return;
        SetMineBuiltinInst( Builtin, inst );
        if( inst )
            Builtin.SetBuiltinCtrl( false );
    }
    /// <summary>
    /// Collapses instantly without scrolling and does nothing when the row is not expanded.
    /// </summary>
    public void ToCollect(){
        if( !mTopset )
            return;
        SetMineBuiltin( false );
        SetUpdown_zd();
        mTopset = false;
    }
    /// <summary>
    /// Runs after the expand slide, with `mTopset` already true, so props are built and faded in.
    /// </summary>
    void  OnSlideFinished(){
        NGUITools.SetActive(  TeCol, true );
        Builtin.SetBuiltinCtrl( mTopset );
        if( mTopset ){
            Builtin.ToBuild( kMineID );
            Builtin.ToUpdownFader();
        }
    }
    void  OnSlideFinished_done(){
        NGUITools.SetActive(  TeCol, true );
        Builtin.SetBuiltinCtrl( mTopset );
    }
    /// <summary>
    /// Reads the same slot array that `Builtin.ToBuild` fills; indexes 0..2 hold the current
    /// resource's props.
    /// </summary>
    public M3StatusProp GetStatusProp( int idx )
    {
        PropMineList a = Builtin.TeList;
        M3StatusProp[] tbs = a.GetProps();
        M3StatusProp s = tbs[ idx ];
        return s;
    }

}
