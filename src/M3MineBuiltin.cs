/*
 * Sets up and fills a panel of prop slots for one mined resource. `Init` must run first: it
 * prepares `TeList` and binds `UpdownFader` to this object. `ToBuild(id)` uses the resource id to
 * pick a routine from `Funcs`. That routine writes a fixed triple of prop IDs into the first three
 * slots of `TeList`, clears each slot's `AutoTeFunc` and rebuilds it. `SetBuiltinCtrl` switches
 * the `PropsRC` button icon and, when enabling, resets the fader alpha to 0 so that
 * `ToUpdownFader` can fade it in from zero.
 */
using UnityEngine;

public class M3MineBuiltin : MonoBehaviour
{
    public PropMineList  TeList;
    public GameObject PropsRC;
    //
    BuiltinFader UpdownFader = new BuiltinFader();
    //
    public delegate void  F_StatsTe(M3MineBuiltin s);
    /// <summary>
    /// Indexed by the resource id (1 metal, 2 oil, 3 silicon, 4 uranium, 5 gold). Slot 0 is null,
    /// so for id 0 `ToBuild` does nothing. The order must match the id tables in `M3StatusMine`.
    /// </summary>
    public F_StatsTe[] Funcs =
    {
        null,
        ToStatsTe_metal,
        ToStatsTe_oil,
        ToStatsTe_silicon,
        ToStatsTe_uranium,
        ToStatsTe_gold
    };


static void ToStatsTe_gold( M3MineBuiltin s ){
    int[] aids = { 505,
                   5,
                   10 };
    M3StatusProp[] tbs = s.TeList.GetProps();
    // Assumes `GetProps` returns at least three slots. `AutoTeFunc` is set to 0 before each slot's
    // `ToBuild`, so the slot is rebuilt from the ID alone.
    for( int i=0; i<3; i++ ){
        M3StatusProp st = tbs[ i ];
        st.AutoPropID   = aids[i];
        st.AutoTeFunc   = 0;
        st.ToBuild();
    }
}
static void  ToStatsTe_metal( M3MineBuiltin s ){
    int[] aids = { 501,
                   1,
                   6 };
    M3StatusProp[] tbs = s.TeList.GetProps();
    for( int i=0; i<3; i++ ){
        M3StatusProp st = tbs[ i ];
        st.AutoPropID = aids[i];
        st.AutoTeFunc = 0;
        st.ToBuild();
    }
}
static void ToStatsTe_oil( M3MineBuiltin s ){
    int[] aids = { 502,
                   2,
                   7 };
    M3StatusProp[] tbs = s.TeList.GetProps();
    for( int i=0; i<3; i++ ){
        M3StatusProp st = tbs[ i ];
        st.AutoPropID   = aids[i];
        st.AutoTeFunc   = 0;
        st.ToBuild();
    }
}
static void ToStatsTe_silicon( M3MineBuiltin s ){
    int[] aids = { 503,
                   3,
                   8 };
    M3StatusProp[] tbs = s.TeList.GetProps();
    for( int i=0; i<3; i++ ){
        M3StatusProp st = tbs[ i ];
        st.AutoPropID   = aids[i];
        st.AutoTeFunc   = 0;
        st.ToBuild();
    }
}
static void  ToStatsTe_uranium( M3MineBuiltin s ){
    int[] aids = { 504,
                   4,
                   9 };
    M3StatusProp[] tbs = s.TeList.GetProps();
    for( int i=0; i<3; i++ ){
        M3StatusProp st = tbs[ i ];
        st.AutoPropID   = aids[i];
        st.AutoTeFunc   = 0;
        st.ToBuild();
    }
}


/// <summary>
/// The atlas is initialised before `TeList.Init`, and the fader is bound to this `gameObject`
/// before any `ToUpdownFader` call.
/// </summary>
public void Init(){
    TeList.InitSTabPropAtlas();
    TeList.Init();
    //
    UpdownFader.Init( gameObject );
}
public void SetBuiltinCtrl( bool inst ){
    M3CC_LABEL.SetButtonIcon( PropsRC, inst );
    //
    if( inst )
        UpdownFader.alpha = 0.0f;
}
public void ToUpdownFader(){
    M3CC_LABEL.UpdownFadeTo( ref UpdownFader );
}

/// <summary>
/// The id is used directly as an index into `Funcs`.
/// </summary>
public void ToBuild( int id ){
    F_StatsTe fp = Funcs[ id ];
    if( fp!=null )
        fp( this );
}


}
