using UnityEngine;

/// <summary>
/// One row of the resource buildings frame (M3TabBuildable): a building that may be put on the
/// empty site, with its icon, name and description. Tapping the row opens the create panel
/// (Builtin) under it, pushing the rows below down; tapping again closes it.
/// </summary>
public class M3MineTeItem : MonoBehaviour
{
	//! How far the rows below move while the panel is open.
	const float				k_builtin_size = 352f;
	static string[]			sUpdownName = { "lessBtn", "moreBtn", };

	/// <summary>
	/// Building id of the row (1 metal, 2 oil, 3 silicon mine).
	/// </summary>
	public int				AutoMineID;

	public GameObject		TeCol;
	public UISprite			Updown;
	public UISprite			IconSprite;
	public UILabel			namedLabel;
	public UILabel			descLabel;
	public M3BuildBuiltin	Builtin;

	M3UIScrollObjects		mTab;
	IconAtlasList			mAtlas;
	Transform				mTrans;
	bool					mTopset;

	//! The list the row sits in; it moves the rows below when the panel opens.
	public void SetSTab(M3UIScrollObjects tab)
	{
		mTab = tab;
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	/// <summary>
	/// SetSTab and BindAtlas come first. The row starts closed.
	/// </summary>
	public void Init()
	{
		mTrans = transform;
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_002);

		Builtin.Init();
		SetBuiltin(false);
		mTopset = false;
		Updown.spriteName = sUpdownName[1];

		UIEventListener.Get(TeCol).onClick = M3UI_onSelectHandler;
	}

	//! Draws the building of the row; an open panel is drawn again too.
	public void ToBuild()
	{
		mb_build_app app = null;
		if (mb.build_app_map.TryGetValue(AutoMineID, out app))
		{
			namedLabel.text = mb.GetLangByTag(app.szName);
			descLabel.text = mb.GetLangByTag(app.szDesc);
			mAtlas.SetSprite(IconSprite, app.szIconAddr);
			M3CC_LABEL.SetTeIconInst(IconSprite, true);
		}
		else
		{
			namedLabel.text = string.Empty;
			descLabel.text = string.Empty;
			M3CC_LABEL.SetTeIconInst(IconSprite, false);
		}

		if (mTopset)
		{
			Builtin.ToBuild(AutoMineID);
		}
	}

	void SetBuiltin(bool inst)
	{
		NGUITools.SetActive(Builtin.gameObject, inst);
	}

	/// <summary>
	/// The row collider is off while the rows slide, so a double tap starts no second slide;
	/// the slide's end turns it back on.
	/// </summary>
	void M3UI_onSelectHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		// The arrow shows the state being left.
		Updown.spriteName = sUpdownName[mTopset ? 1 : 0];
		M3ScrollPosition sp = null;
		if (!mTopset)
		{
			SetBuiltin(true);
			Builtin.ToBuild(AutoMineID);
			Vector3 baseoff = mTab.basedOnPos - mTrans.localPosition;
			sp = mTab.ScrollUpDown(mTrans, baseoff, new Vector3(0f, -k_builtin_size, 0f));
		}
		else
		{
			SetBuiltin(false);
			sp = mTab.ScrollUpDown(mTrans, Vector3.zero, new Vector3(0f, k_builtin_size, 0f));
		}
		if (sp != null)
		{
			sp.AddOnFinished(OnSlideFinished, true);
		}
		NGUITools.SetActive(TeCol, false);

		mTopset = !mTopset;
	}

	void OnSlideFinished()
	{
		NGUITools.SetActive(TeCol, true);
	}

	/// <summary>
	/// Closes the panel without a slide; the frame puts the rows back where they stood.
	/// </summary>
	public void ToCollect()
	{
		if (!mTopset)
		{
			return;
		}
		SetBuiltin(false);
		Updown.spriteName = sUpdownName[1];
		mTopset = false;
		NGUITools.SetActive(TeCol, true);
	}

	//! The guide opens the row as a tap would.
	public void GUIDE_DOSelectUpdown()
	{
		M3UI_onSelectHandler(TeCol);
	}
}
