/*
 * Drives one device slot on a hero: icon, grade label, lock icon, removal mark and a tap collider.
 * Init or InitDeviceDesc finds the child widgets under Intro, then a ToBuild variant fills them
 * from mb.item_app_map. Once CheckSetPattern(true) enables it, a tap either opens the M3UIDevice
 * dialog for byHeroID and byDevicePos or, when a device is shown, clears the slot.
 * hasDeviceSettings carries that choice and is changed only by ToBuild and ForceNoMatch.
 */
using UnityEngine;

public class M3DeviceAni : MonoBehaviour
{
    public GameObject gradesign;
	public GameObject boxCol;
	public GameObject Intro;

	[HideInInspector]
	public int byHeroID;

    [HideInInspector]
	public int byDevicePos;

	// private
	UILabel mDevGrade = null;

	UILabel SDevName;
	UISprite SDevIcon;
	UISprite DevLockIcon;
	UISprite XIcon;

	int AutoDevItemID = 0;
	bool hasDeviceSettings = false;

	#region Engineer

	/// <summary>
	/// Indexed by byType; the chosen tag is used as a format string with the slot number as {0}.
	/// </summary>
	static string[] DevStrSLOT =
	{
		string.Empty,
		"deviceSlot",
		"deviceSlot2"
	};

	/// <summary>
	/// Grid setup: finds SIcon, LockIcon and X and hides the lock and X; it never finds deviceName,
	/// so methods writing SDevName rely on InitDeviceDesc.
	/// </summary>
	public void Init(){
		SDevIcon = M3CC_LABEL.FindCall_imgX(Intro, "SIcon");
		DevLockIcon = M3CC_LABEL.FindCall_imgX(Intro, "LockIcon");
		XIcon = M3CC_LABEL.FindCall_imgX(Intro, "X");

		M3CC_LABEL.SetTeIconInst(XIcon, false);
		M3CC_LABEL.SetTeIconInst(DevLockIcon, false);
		if (gradesign != null)
		{
			mDevGrade = M3CC_LABEL.FindCall_labelX(gradesign, "Label");
			if (mDevGrade != null)
			{
				mDevGrade.text = string.Empty;
				M3CC_LABEL.SetTeLabelScale(mDevGrade, M3CC_LABEL.FONT_COUNT_004);
			}
		}
	}

	/// <summary>
	/// List setup: finds SIcon, deviceName and LockIcon, hiding both icons, but does not look up X.
	/// </summary>
	public void InitDeviceDesc() {

		SDevIcon = M3CC_LABEL.FindCall_imgX(Intro, "SIcon");
		M3CC_LABEL.SetTeIconInst(SDevIcon, false);

		SDevName = M3CC_LABEL.FindCall_labelX(Intro, "deviceName");
		SDevName.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(SDevName, M3CC_LABEL.FONT_FLEET_LOC);

		DevLockIcon = M3CC_LABEL.FindCall_imgX(Intro, "LockIcon");
		M3CC_LABEL.SetTeIconInst(DevLockIcon, false);

		if (gradesign != null)
		{
			mDevGrade = M3CC_LABEL.FindCall_labelX(gradesign, "Label");
			if (mDevGrade != null)
			{
				mDevGrade.text = string.Empty;
				M3CC_LABEL.SetTeLabelScale(mDevGrade, M3CC_LABEL.FONT_COUNT_004);
			}
		}
	}

	/// <summary>
	/// true makes the slot tappable and hides the lock; false disables the collider, shows the lock
	/// and removes the click handler.
	/// </summary>
	public void CheckSetPattern(bool b)
    {
		M3CC_LABEL.SetTeColInst(boxCol, b);
		M3CC_LABEL.SetTeIconInst(DevLockIcon, !b);


		if (b)
        {
			UIEventListener.Get(boxCol).onClick = M3UI_onSetDeviceHandler;
		}
        else
        {
			UIEventListener.Get(boxCol).onClick = null;
        }

    }

	/// <summary>
	/// An empty slot opens the device dialog at a depth near the captain frame, with the guide
	/// callback queued; a filled slot is unassigned by passing 0 as the item, and its widgets are
	/// reset.
	/// </summary>
	void M3UI_onSetDeviceHandler(GameObject go) {
			
		M3CC_LABEL.PlayButtonSound();

		if (!hasDeviceSettings)
		{
			M3UIDevice form = M3UI2DParent.CreateDialogFrame<M3UIDevice>();
			if (form == null) return;

			form.AddOnFinished(GuideDevice.AckOnGuideDeviceRstEvent, true);

			form.Build(byHeroID, byDevicePos);

			float nearDepth = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP4);

			form.Popup(nearDepth);
		}
		else
		{
			ToDropSetDevice();
		}
    }


	void ToDropSetDevice()
    {
		M3CC_HERO_DEVICE.DEVICE_AssignToHero(byHeroID, byDevicePos, 0);

		ForceNoMatch();
    }

    #region ToBuild

    /// <summary>
    /// A known propID shows icon, removal mark and grade, with gradeDesc1 formatted around
    /// propGrade, and marks the slot filled so the next tap clears it; otherwise these are hidden
    /// and the slot counts as empty.
    /// </summary>
    public void ToBuild(int propID)
    {
        if (mb.item_app_map.ContainsKey(propID))
        {
            mb_item_app app = mb.item_app_map[propID];

            M3CC_LABEL.SetTeIconInst(SDevIcon, true);
            M3CC_LABEL.SetTeIconInst(XIcon, true);
            M3CC_LABEL.SetButtonIcon(gradesign, true);


            if (mDevGrade != null)
            {
				string tag1 = mb.GetLangByTag("gradeDesc1");

				mDevGrade.text = string.Format(tag1, app.propGrade);
            }

            SDevIcon.spriteName = app.szIconAddr;

			hasDeviceSettings = true;
        }
        else
        {
			M3CC_LABEL.SetTeIconInst(SDevIcon, false);
			M3CC_LABEL.SetTeIconInst(XIcon, false);
			M3CC_LABEL.SetButtonIcon(gradesign, false);

			hasDeviceSettings = false;
        }
    }

	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeIconInst(SDevIcon, false);
		M3CC_LABEL.SetTeIconInst(XIcon, false);
		M3CC_LABEL.SetButtonIcon(gradesign, false);

		hasDeviceSettings = false;
	}

	/// <summary>
	/// Display only: shows the icon, never the mark or grade, and leaves hasDeviceSettings
	/// unchanged.
	/// </summary>
	public void ToBuild_proIcon_x1(int propID)
	{
		if (mb.item_app_map.ContainsKey(propID))
		{
			mb_item_app app = mb.item_app_map[propID];
			SDevIcon.spriteName = app.szIconAddr;

			M3CC_LABEL.SetTeIconInst(SDevIcon, true);
			M3CC_LABEL.SetTeIconInst(XIcon, false);
			M3CC_LABEL.SetButtonIcon(gradesign, false);
		}
		else
		{
			M3CC_LABEL.SetTeIconInst(SDevIcon, false);
			M3CC_LABEL.SetTeIconInst(XIcon, false);
			M3CC_LABEL.SetButtonIcon(gradesign, false);

		}

	}
	/// <summary>
	/// Shows the lock when b is false and writes the byType tag formatted with SLOT, e.g. SLOT = 2
	/// fills {0} with 2.
	/// </summary>
	public void ToBuild_DeviceLock_x2(bool b, int byType, int SLOT)
	{
		M3CC_LABEL.SetTeIconInst(DevLockIcon, !b);
		M3CC_LABEL.SetButtonIcon(gradesign, false);

		string tag1 = mb.GetLangByTag(DevStrSLOT[byType]);
		SDevName.text = string.Format(tag1, SLOT);
	}
	/// <summary>
	/// A known propID shows the device's localised name, icon and grade; otherwise the slot caption
	/// as in ToBuild_DeviceLock_x2. hasDeviceSettings is not changed here.
	/// </summary>
	public void ToBuild_DeviceLock_x3(bool b, int byType, int propID, int SLOT)
	{

		M3CC_LABEL.SetTeIconInst(DevLockIcon, !b);

		if (mb.item_app_map.ContainsKey(propID))
		{
			mb_item_app app = mb.item_app_map[propID];

			SDevName.text = mb.GetLangByTag(app.szName);

			M3CC_LABEL.SetTeIconInst(SDevIcon, true);
			M3CC_LABEL.SetTeIconInst(XIcon, false);
			M3CC_LABEL.SetButtonIcon(gradesign, true);

			if (mDevGrade != null)
			{
				string tag1 = mb.GetLangByTag("gradeDesc1");
				mDevGrade.text = string.Format(tag1, app.propGrade);
			}

			SDevIcon.spriteName = app.szIconAddr;
		}
		else
		{
			M3CC_LABEL.SetTeIconInst(SDevIcon, false);
			M3CC_LABEL.SetTeIconInst(XIcon, false);
			M3CC_LABEL.SetButtonIcon(gradesign, false);


			string tag2 = mb.GetLangByTag(DevStrSLOT[byType]);
			SDevName.text = string.Format(tag2, SLOT);
		}
	}

	/// <summary>
	/// Runs the same path as a real tap on boxCol.
	/// </summary>
	public void GUIDE_DOPicking_1st() {

		M3UI_onSetDeviceHandler(boxCol);
	}

	#endregion
	#endregion
}
