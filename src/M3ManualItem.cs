/*
 * One tab in the manual's left list. Bind supplies the atlas, Init puts the checkbox in a radio
 * group under the parent and hooks the toggle, and Build shows the icon of a FAQ entry. Turning
 * the tab on asks the manual window to show that entry's text.
 */
using UnityEngine;

public class M3ManualItem : MonoBehaviour {
	public UISprite seticon;
	public UISprite hover;
	UICheckbox checkBox;
	UIToggledObjects mToggle;
	Transform mTrans;
	int AutoFAQID;
	IconAtlasList mAtlas;

	void Awake () { mTrans = transform; }
	/// <summary>
	/// Must run after Awake and before SetChecked, Activate or Build, because those use the
	/// checkbox and toggle fetched here.
	/// </summary>
	public void Init() {
		checkBox = GetComponent<UICheckbox>(); 
		// Tabs that share this parent form one radio group, so checking one unchecks the others.
		checkBox.radioButtonRoot = mTrans.parent;
		mToggle = GetComponent<UIToggledObjects>();
		EventDelegate.Add (mToggle.onToggle, M3UI_onToggleChange);
		M3CC_LABEL.SetTeIconInst (seticon, false);
		M3CC_LABEL.SetTeIconInst (hover, false);
	}
	public void Bind(IconAtlasList atlas) {
		mAtlas = atlas;
	}
	public int FAQID{
		get { return AutoFAQID; }
	}
	public void Build(int id) {
		AutoFAQID = id;
		var inst = false;
		if (mb.faq_map.ContainsKey (AutoFAQID)) {
			mb_faq lteb = mb.faq_map [AutoFAQID];
			mAtlas.SetSprite (seticon, lteb.szIconAddr);
			mAtlas.SetSprite (hover, lteb.szIconAddr);
			inst = true;
		}
		// An id missing from faq_map leaves both sprites hidden.
		M3CC_LABEL.SetTeIconInst (seticon, inst);
		M3CC_LABEL.SetTeIconInst (hover, inst);
	}
	public void SetChecked() { checkBox.isChecked = true; }
	public void Activate() {
		if (!checkBox.value) { return; }
		mToggle.Activate ();
	}
	void M3UI_onToggleChange() {
		M3UIManual.M3UI_DOToggleDes (AutoFAQID);
	}
	public static void SetManualItem(M3ManualItem s, bool inst) {
		M3CC_LABEL.SetButtonIcon (s.gameObject, inst);
	}
}
