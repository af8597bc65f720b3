/*
 * Shows a tile's status text, timer and flag icon. Init must run first: it finds the child
 * widgets, sets the default status (index 1) and empties the timer. The setters then update those
 * widgets. Status text comes from looking up a tag through mb and wrapping it in the format at the
 * same index, so only indices 0 and 1 exist. A small extension class lets callers show or hide the
 * whole widget without a null check.
 */
using UnityEngine;

public class ProtectState : MonoBehaviour {

	private UILabel protect;

	//[C41E3B] fightState [-] ,[ABD473] protectState [-]
	private static string[] sStatusFrom = new string[] { "[C41E3B]{0}[-]" , "[ABD473]{0}[-]" };
	/// <summary>
	/// Parallel to sStatusFrom: one index selects both the language tag and the format that wraps
	/// it.
	/// </summary>
	private static string[] sStatusTag = new string[] { "fightState" , "protectState" };

	private UILabel TimeLabel;

	private UISprite flagSprite;

	public void Init() {
		protect = M3CC_LABEL.FindCall_labelX (gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(protect , M3CC_LABEL.FONT_MEMO_LABEL);
		string lang = mb.GetLangByTag (sStatusTag [1]);
		protect.text = string.Format(sStatusFrom[1] , lang ) ;

		TimeLabel = M3CC_LABEL.FindCall_labelX (gameObject, "tmLabel");
		TimeLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(TimeLabel , M3CC_LABEL.FONT_MEMO_LABEL);

		flagSprite = M3CC_LABEL.FindCall_imgX(gameObject , "flagSprite");
		flagSprite.spriteName = "UN";
	}

	public void SetProtectColor(int SIdx) {
		string lang = mb.GetLangByTag (sStatusTag [SIdx]);
		protect.text = string.Format (sStatusFrom [SIdx], lang);
	}

	public void SetFlag( TiledName flagEntry ) {//set flag
		int flag = flagEntry.byFlag ;
		// A flag missing from mb_kingwar_sp.flag_map falls back to the "UN" sprite, the same one
		// Init sets.
		if (mb_kingwar_sp.flag_map.ContainsKey (flag)) {
			mb_flag flagRow = mb_kingwar_sp.flag_map [flag];
			flagSprite.spriteName = flagRow.szName;
		} else {
			flagSprite.spriteName = "UN";
		}
	}

	/// <summary>
	/// The static variants format any label or string without needing a ProtectState instance.
	/// </summary>
	public static void ProtectColor_labelX( UILabel s , int SIdx ) {
		string lang = mb.GetLangByTag (sStatusTag [SIdx]);
		s.text = string.Format (sStatusFrom [SIdx], lang);
	}

	public static string ProtectColor_strX( int SIdx ) {
		string lang = mb.GetLangByTag (sStatusTag [SIdx]);
		return string.Format (sStatusFrom [SIdx], lang);
	}

	/// <summary>
	/// The seconds value is turned into display text by StringTime.getStringFromSecs.
	/// </summary>
	public void SetTimeStats(int secs) {
		TimeLabel.text = StringTime.getStringFromSecs (secs);
	}

}

public static class ProtectStateShortcut {
	public static void SetProtectStateVis( this ProtectState p , bool inst ) {
		// A null ProtectState is ignored, so callers may pass one that was never created.
		if (p == null) return;
		M3CC_LABEL.SetButtonIcon (p.gameObject, inst);
	}
}
