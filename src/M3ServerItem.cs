/*
 * One server entry in the server picker. It shows the area name, reports its id to M3UIBigArea
 * when tapped, and resizes its button sprite and collider to a given width.
 */
using UnityEngine;
using renrelor;

public class M3ServerItem : MonoBehaviour
{
	public GameObject Button;
	public UILabel namedLabel;
	
	private int mServerID;
	
	private UISprite		BtnSprite;
    private BoxCollider		TeCol;
	
	public void			Init()
	{
		TeCol = GetComponent<BoxCollider>();
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_SERVER_LOC);
		
		BtnSprite 						= Button.GetComponentInChildren<UISprite>();
		UIEventListener.Get(Button).onClick = M3UI_onSelectHandler;
	}
	
	public void			Build(int serverID)
	{
		mServerID = serverID;
		// Unknown ids keep the given id and leave the label unchanged; known ids take srv.nID and
		// the localized area name.
		if (mb.server_map.ContainsKey(serverID))
		{	// contans key
			mb_server srv = mb.server_map[serverID];
			mServerID = srv.nID;
			namedLabel.text = mb.GetLangByTag(srv.szAreaName);
		}
	}
	
	void 		M3UI_onSelectHandler(GameObject go)
	{
		M3UIBigArea.M3UI_DOSeleted(mServerID);
		
		M3UIBigArea ui = M3UI2DParent.Find<M3UIBigArea>();
		if (ui == null)
			return ;
		
		ui.M3UI_onCloseUI(go);
	}
	
	// 架构上不想要依赖外部Extend
	public void	M3UI_X_adpter(float X)
	{
		Transform xform = BtnSprite.transform;
		Vector3 sc		= xform.localScale;
		// The width is floored, so for example 212.7 becomes 212, and the collider takes the same
		// scale with a fixed depth offset.
		sc.x			= Mathf.Floor(X);
		xform.localScale= sc;
		
		if (TeCol != null)
		{
			TeCol.size		= sc;
			TeCol.center	= new Vector3(0, 0, -3.25f);
		}
	}
}
