/*
 * Drives the animated factory sprite on a tile. Init finds the child sprite "AS" and makes sure it
 * has an animator. SetIcon then picks the clip for a mineral type, and Play and Stop control
 * playback. Instances sit in the pool TiledMineral.sStates, where a null Tile marks an entry that
 * GetFree may hand out.
 */
using UnityEngine;

public class MineralState : MonoBehaviour
{//指定矿工状态

	private TiledStorgeSlot mSlot;
	public TiledStorgeSlot Tile
	{
		get{ return mSlot;}
		set{ mSlot = value;}
	}

	/// <summary>
	/// Indexed directly by mineral type, so valid types are 0 to 5. Several types share the same
	/// clip name.
	/// </summary>
	private static string[] sFactoryClipNas = new string[] 
	{ "metal_factory", "metal_factory", "oil_factory", "silicon_factory", "uranium_factory", "metal_factory" };

	public tk2dSpriteAnimation AS_factory;

	private tk2dSprite AS;

	public tk2dSprite Sprite{
		get{ return AS; }
	}

	private tk2dSpriteAnimator AS_player;

	public void Play() {
		if (AS_player == null) return;
		AS_player.Play ();
	}

	public void Stop() {
		if (AS_player == null) return;
		AS_player.Stop ();
	}

	public void Init() {
		AS = M3CC_LABEL.Tk2D_FindCall_imgX (gameObject, "AS");
		AS_player = AS.gameObject.GetComponent<tk2dSpriteAnimator> ();
		if(AS_player==null){
			// An animator added here starts stopped, so nothing plays until SetIcon or Play is
			// called.
			AS_player = tk2dSpriteAnimator.AddComponent( AS.gameObject, AS_factory, 0 );
			AS_player.Stop ();
		}

	}

	public void SetIcon(int byMineralType)
	{
		string clipNa = sFactoryClipNas [byMineralType];
		AS_player.Play (clipNa);
	}

	/// <summary>
	/// Returns the first of 22 pool entries with no Tile. When every entry is taken it logs and
	/// returns entry 0, which still has its Tile.
	/// </summary>
	public static MineralState GetFree() {
		for (int i = 0, iLen = 22; i < iLen; ++i) {
			MineralState state = TiledMineral.sStates [i];
			if(state.Tile == null)
				return state;
		}
		M3Debuger.Log ("MineralState: no enough for use");
		return TiledMineral.sStates [0];
	}

}
