/*
 * Shows a popup whose label reads a localized prompt filled with a guest world ID.
 * CheckFrameOnOpen gets or creates the frame, fills the label through ToBuild, then pops it at top
 * depth. Awake has already bound the label by then.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using xys.UI;
using xd;
using TileProtocol;

public class M3GotoWorld : M3UI2DFrame
{
	public GameObject GE;
	#region - UI 自身元素 -
	private UILabel		BiaoTi;
	#endregion
	#region - 回调 事件 初始化等 - 
	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		BiaoTi = M3CC_LABEL.FindCall_labelX(GE, "Label");
		M3CC_LABEL.SetTeLabelScale(BiaoTi, M3CC_LABEL.FONT_DESC_CN);
	}
	#endregion
	#region - ToBuild -
	private void ToBuild(int byGuestWorldID)
	{
		string tag = "goto_world_prompt_1";
		string format = mb.GetLangByTag(tag);
		// The localized format string receives the world ID as argument {0}.
		BiaoTi.text = string.Format(format, byGuestWorldID);
	}
	#endregion
	#region - 公共接口 -
	public static void CheckFrameOnDis()
	{
		M3UI2DParent.DismissFrame<M3GotoWorld>();
	}
	public static void CheckFrameOnOpen(int byGuestWorldID)
	{
		M3GotoWorld tThis = M3UI2DParent.GetOrCreateFrame<M3GotoWorld>();
		if (null == tThis)
		{
			return;
		}
		tThis.ToBuild(byGuestWorldID);
		tThis.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	#endregion
}
