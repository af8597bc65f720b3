/*
 * Drives the animated mech sprite on a tile. Init finds the child sprite "AS" and gives it an
 * animator if it lacks one. SetIcon picks a clip by boss type, and Play and Stop control playback.
 * Instances live in TiledWildmech.sStates, where a null Tile marks a free entry.
 */
using UnityEngine;

public class WildmechState : MonoBehaviour
{//指定野蛮人状态

	private TiledStorgeSlot mSlot;
	public TiledStorgeSlot Tile
	{
		get{ return mSlot;}
		set{ mSlot = value;}
	}

	/// <summary>
	/// Indexed by boss type 0 to 3. All four entries name the same idle clip.
	/// </summary>
	private static string[] sMechClipNas = new string[] 
	{ "ji_jia_idle" , "ji_jia_idle", "ji_jia_idle", "ji_jia_idle" };

	public tk2dSpriteAnimation AS_mech;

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
			// A newly added animator is stopped at once, so the sprite stays still until SetIcon
			// or Play.
			AS_player = tk2dSpriteAnimator.AddComponent( AS.gameObject, AS_mech, 0 );
			AS_player.Stop ();
		}
	}

	public void SetIcon(int byBossType)
	{
		string clipNa = sMechClipNas [byBossType];
		AS_player.Play (clipNa);
	}

	/// <summary>
	/// Scans the TiledWildmech pool for an entry with no Tile. When all are taken it logs and
	/// returns entry 0, which is still bound to its tile.
	/// </summary>
	public static WildmechState GetFree() {
		for (int i = 0, iLen = TiledWildmech.wildmech_maxnum; i < iLen; ++i) {
			WildmechState state = TiledWildmech.sStates [i];
			if(state.Tile == null)
				return state;
		}
		M3Debuger.Log ("WildmechState: no enough for use");
		return TiledWildmech.sStates [0];
	}

}
