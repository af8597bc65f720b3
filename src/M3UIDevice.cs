using UnityEngine;

/// <summary>
/// The dialog that fits a device to a hero's slot: the devices in hand that suit the slot (a
/// main slot 1-3 takes the devices, a side slot 11-13 the secondary ones), one picked at a time;
/// OK fits the one picked (M3CC_HERO_DEVICE.DEVICE_AssignToHero) and closes.
/// </summary>
public class M3UIDevice : M3UIDialogFrame
{
	//! The first side slot; the slots below it are main slots.
	public const int	k_SecondarySlot	= 11;
	
	public UILabel		biaoTi;
	public GameObject	closeButton;
	
	public DeviceSList	TeDevices	= new DeviceSList();
	
	public GameObject	okButton;
	public UILabel		okLabel;
	
	//! Shown when no device suits the slot.
	public UILabel		emptyLabel;
	
	int		mHeroID		= 0;
	int		mDevicePos	= 0;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(okLabel,		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(emptyLabel,	M3CC_LABEL.FONT_DESC_001);
		
		okLabel.text	= mb.GetLangByTag("confirm");
		emptyLabel.text	= mb.GetLangByTag("deviceEmpty");
		
		UIEventListener.Get(okButton).onClick		= M3UI_onOkButtonGUI;
		UIEventListener.Get(closeButton).onClick	= M3UI_onCloseGUI;
	}
	
	/// <summary>
	/// The devices that suit slot byDevicePos of hero byHeroID. The dialog is made anew each
	/// time, so the list is laid out once.
	/// </summary>
	public void	Build(int byHeroID, int byDevicePos)
	{
		mHeroID		= byHeroID;
		mDevicePos	= byDevicePos;
		
		if (byDevicePos < k_SecondarySlot)
		{
			biaoTi.text = mb.GetLangByTag("deviceSlot");
			M3CC_HERO_DEVICE.CopyDeviceToList();
		}
		else
		{
			biaoTi.text = mb.GetLangByTag("deviceSlot2");
			M3CC_HERO_DEVICE.CopySecondaryToList();
		}
		
		TeDevices.Init(this);
		
		bool hasAny = TeDevices.GetTab().Length > 0;
		M3CC_LABEL.SetTeLabelInst(emptyLabel, !hasAny);
		M3CC_LABEL.SetImageButtonInst(okButton, false);
	}
	
	//! The device picked: one of it is set aside for the slot.
	public void	ToSelect(M3DeviceItem scr)
	{
		scr.SetHighCountCtrl(true);
		scr.ForceSetUpdate(1);
		
		M3CC_LABEL.SetImageButtonInst(okButton, scr.WithCount > 0);
	}
	
	public void	ToUnselect(M3DeviceItem scr)
	{
		scr.SetHighCountCtrl(false);
		scr.ForceSetUpdate(0);
		
		M3CC_LABEL.SetImageButtonInst(okButton, false);
	}
	
	void	M3UI_onOkButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3DeviceItem sel = TeDevices.GetSel();
		if (sel == null)
			return;
		
		// All of it is on other heroes already.
		if (sel.WithCount < 1)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("deviceNotEnough"));
			return;
		}
		
		M3CC_HERO_DEVICE.DEVICE_AssignToHero(mHeroID, mDevicePos, sel.DevicePropID);
		
		DismissPanel();
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		DismissPanel();
	}
}
