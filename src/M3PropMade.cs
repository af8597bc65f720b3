/*
 * Shows one craftable prop as a cell of a recycled scroll list and hands it to the open workshop
 * when tapped. Setting gid stores an item id and raises hasChanged, and LateUpdate then calls
 * ToBuild_now once. ToBuild_now hides every widget through ForceNoMatch and maps the id to
 * AutoPropID with M3CC_PROP.GetProp. For a nonzero result, ToBuild fills in the name, icon, held
 * count, unlock requirement and made time. BindAtlas and Init must run before any rebuild, because
 * Init looks up the labels that ToBuild writes.
 */
using System.Collections.Generic;
using UnityEngine;

public class M3PropMade : ScrollSurface
{
	public GameObject MadeIntro;

	private UILabel nameLabel;

	private UILabel propCountLabel;

	public GameObject timeicon;

	public UILabel timeCountLabel;

	private UILabel canUnlockLabel;

	public GameObject TeCol;

	public UISprite propIcon;

	public UISprite Updown;

	public GameObject infoButton;

	public int AutoPropID;

	public int UnlockGrade;

	private int mAutoItemID;

	private int BuildTimePer = 1;

	private bool hasChanged;

	private IconAtlasList mAtlas;

	private M3UIRollObjects mTab;

	public void Init()
	{
		this.ForceNoMatch();
		this.InitTabBiaoTi();
		UIEventListener.Get(this.TeCol).onClick = new UIEventListener.VoidDelegate(this.PropTe_onSelectHandler);
		UIEventListener.Get(this.infoButton).onClick = new UIEventListener.VoidDelegate(this.M3UI_onInfoButtonHandler);
	}

	/// <summary>
	/// Labels other than timeCountLabel are found by child name under MadeIntro and cleared;
	/// timeCountLabel comes from the inspector, so it is only scaled here.
	/// </summary>
	private void InitTabBiaoTi()
	{
		this.nameLabel = M3CC_LABEL.FindCall_labelX(this.MadeIntro, "nameLabel");
		this.nameLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(this.nameLabel, M3CC_LABEL.FONT_HEAD_003);
		this.propCountLabel = M3CC_LABEL.FindCall_labelX(this.MadeIntro, "propCount");
		this.propCountLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(this.propCountLabel, M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(this.timeCountLabel, M3CC_LABEL.FONT_COUNT_002);
		this.canUnlockLabel = M3CC_LABEL.FindCall_labelX(this.MadeIntro, "canUnlock");
		this.canUnlockLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(this.canUnlockLabel, M3CC_LABEL.FONT_STATUS);
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		this.mAtlas = atlas;
	}

	/// <summary>
	/// Every set, even to the same id, marks the cell dirty; the rebuild waits for LateUpdate, so
	/// several sets in one frame cost one rebuild.
	/// </summary>
	public override int gid
	{
		get
		{
			return this.mAutoItemID;
		}
		set
		{
			this.mAutoItemID = value;
			this.hasChanged = true;
		}
	}

	/// <summary>
	/// Forces a rebuild on the next LateUpdate while keeping the current item id.
	/// </summary>
	public override void ResetItem()
	{
		this.hasChanged = true;
	}

	private void M3UI_onInfoButtonHandler(GameObject go)
	{
		// giveData1 stays 0 when mb.item_map has no entry, and it is put into the description only
		// for nType 4 or 5; other types show the text as it is. With no mb.item_app_map entry
		// nothing opens.
		int num = 0;
		Dictionary<int, mb_item> item_map = mb.item_map;
		if (item_map.ContainsKey(this.AutoPropID))
		{
			mb_item mb_item = item_map[this.AutoPropID];
			num = mb_item.giveData1;
		}
		Dictionary<int, mb_item_app> item_app_map = mb.item_app_map;
		if (item_app_map.ContainsKey(this.AutoPropID))
		{
			mb_item_app mb_item_app = item_app_map[this.AutoPropID];
			float nearDEPTH = M3UI2DParent.GetNearDEPTH<M3UIWorkshop>(M3UI2DParent.DEPTH_TOP3);
			string str = mb.GetLangByTag(mb_item_app.szDesc, null);
			if (mb_item_app.nType == 4 || mb_item_app.nType == 5)
			{
				str = string.Format(str, num);
			}
			M3TearIntro.M3UI_GotoIntro_px(str, nearDEPTH);
		}
	}

	/// <summary>
	/// With b true and an mb.item_limit_map entry, the collider is on and the info button shows
	/// only while locked: nUnlockGrade 5 against level 3 shows it, and against level 5 hides it.
	/// Every other case turns both off.
	/// </summary>
	public void disCollider(bool b)
	{
		if (b)
		{
			Dictionary<int, mb_item_limit> item_limit_map = mb.item_limit_map;
			if (item_limit_map.ContainsKey(this.AutoPropID))
			{
				int workshopBuildId = 9;
				int buildLevel = BuildData.GetBuildLevel(workshopBuildId, 1);
				mb_item_limit mb_item_limit = item_limit_map[this.AutoPropID];
				M3CC_LABEL.SetTeColInst(this.TeCol, true);
				M3CC_LABEL.SetButtonIcon(this.infoButton, mb_item_limit.nUnlockGrade > buildLevel);
			}
			else
			{
				M3CC_LABEL.SetTeColInst(this.TeCol, false);
				M3CC_LABEL.SetButtonIcon(this.infoButton, false);
			}
		}
		else
		{
			M3CC_LABEL.SetTeColInst(this.TeCol, false);
			M3CC_LABEL.SetButtonIcon(this.infoButton, false);
		}
	}

	/// <summary>
	/// Does nothing without an mb.item_limit_map entry, so the widgets stay hidden by ForceNoMatch.
	/// The lock test compares nUnlockGrade with the level GetBuildLevel returns for id 9.
	/// </summary>
	public void ToBuild()
	{
		Dictionary<int, mb_item_limit> item_limit_map = mb.item_limit_map;
		if (item_limit_map.ContainsKey(this.AutoPropID))
		{
			int workshopBuildId = 9;
			int buildLevel = BuildData.GetBuildLevel(workshopBuildId, 1);
			mb_item_limit mb_item_limit = item_limit_map[this.AutoPropID];
			this.UnlockGrade = mb_item_limit.nUnlockGrade;
			Dictionary<int, mb_item_app> item_app_map = mb.item_app_map;
			if (item_app_map.ContainsKey(this.AutoPropID))
			{
				mb_item_app mb_item_app = item_app_map[this.AutoPropID];
				string langByTag = mb.GetLangByTag(mb_item_app.szName, null);
				this.nameLabel.text = string.Format("[77D966]{0}[-]", langByTag);
				M3CC_LABEL.SetTeLabelInst(this.nameLabel, true);
				this.mAtlas.SetSprite(this.propIcon, mb_item_app.szIconAddr);
				M3CC_LABEL.SetTeIconInst(this.propIcon, true);
			}
			// The held count is wNum2 of the PropData.s_ItemMap entry, or 0 when that map has
			// none.
			Dictionary<int, Item> prop_map = PropData.s_ItemMap;
			int num = 0;
			if (prop_map.ContainsKey(this.AutoPropID))
			{
				Item item = prop_map[this.AutoPropID];
				num = item.wNum2;
			}
			string langByTag2 = mb.GetLangByTag("currentNum", null);
			this.propCountLabel.text = string.Format(langByTag2 + " [00FF00]{0}[-]", num);
			M3CC_LABEL.SetTeLabelInst(this.propCountLabel, true);
			// TeCol is enabled in both branches, so a locked prop can still be tapped; only the
			// requirement text and the info button mark it as locked.
			if (mb_item_limit.nUnlockGrade > buildLevel)
			{
				M3CC_LABEL.SetTeColInst(this.TeCol, true);
				M3CC_LABEL.SetButtonIcon(this.infoButton, true);
				langByTag2 = mb.GetLangByTag("workshop_level_require", null);
				this.canUnlockLabel.text = string.Format(langByTag2, mb_item_limit.nUnlockGrade);
			}
			else
			{
				M3CC_LABEL.SetTeColInst(this.TeCol, true);
				M3CC_LABEL.SetButtonIcon(this.infoButton, false);
			}
			Dictionary<int, mb_item> item_map = mb.item_map;
			if (item_map.ContainsKey(this.AutoPropID))
			{
				mb_item mb_item = item_map[this.AutoPropID];
				// The time icon shows only for unlocked props.
				M3PropMade.SetTimeicon(this, mb_item_limit.nUnlockGrade <= buildLevel);
				// BuildTimePer keeps the raw nMadeTime for the workshop, while the label shows the
				// time after ACCEL_PropMadeTime for a count of 1.
				this.BuildTimePer = mb_item.nMadeTime;
				int secs = M3CC_PROP.ACCEL_PropMadeTime(1, mb_item.nMadeTime);
				this.timeCountLabel.text = StringTime.getStringFromSecs(secs);
			}
			// These run whether or not mb.item_map had an entry, so the lock display holds even
			// without a made time.
			M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, mb_item_limit.nUnlockGrade > buildLevel);
			M3CC_LABEL.SetButtonIcon(this.infoButton, mb_item_limit.nUnlockGrade > buildLevel);
			M3CC_LABEL.SetTeIconInst(this.Updown, true);
		}
	}

	private void ForceNoMatch()
	{
		M3PropMade.SetTimeicon(this, false);
		M3CC_LABEL.SetTeIconInst(this.propIcon, false);
		M3CC_LABEL.SetTeLabelInst(this.nameLabel, false);
		M3CC_LABEL.SetTeLabelInst(this.propCountLabel, false);
		M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, false);
		M3CC_LABEL.SetTeColInst(this.TeCol, false);
		M3CC_LABEL.SetButtonIcon(this.infoButton, false);
	}

	private void PropTe_onSelectHandler(GameObject go)
	{
		// The tap is ignored when no M3UIWorkshop is found or when it reports DepthInBackground.
		M3CC_LABEL.PlayButtonSound();
		M3UIWorkshop m3UIWorkshop = M3UI2DParent.Find<M3UIWorkshop>();
		if (m3UIWorkshop == null || m3UIWorkshop.DepthInBackground)
		{
			return;
		}
		m3UIWorkshop.UpdateInfeedTo(this.AutoPropID, this.BuildTimePer);
	}

	private static void SetTimeicon(M3PropMade s, bool inst)
	{
		NGUITools.SetActive(s.timeicon, inst);
	}

	private void LateUpdate()
	{
		// The flag is cleared first, and ToBuild_now does not set it again, so each change yields
		// one rebuild.
		if (this.hasChanged)
		{
			this.hasChanged = false;
			this.ToBuild_now();
		}
	}

	/// <summary>
	/// Also called directly by the list when its row count is unchanged. An AutoPropID of 0 from
	/// GetProp leaves the row blank.
	/// </summary>
	public void ToBuild_now()
	{
		this.ForceNoMatch();
		this.AutoPropID = M3CC_PROP.GetProp(this.mAutoItemID);
		if (this.AutoPropID == 0)
		{
			return;
		}
		this.ToBuild();
	}
}
