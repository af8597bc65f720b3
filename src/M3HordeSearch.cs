/*
 * Runs the alliance-name search bar above an alliance list. Init must be called before use: it
 * takes the list component on the same GameObject, sets the label text and fonts, and attaches the
 * search, clear (X) and input handlers. A successful search asks HordeData for the first 10
 * entries filtered by name and sets canBeXRefresh. Clearing the text, either by typing or with the
 * X button, then asks for the first unfiltered page once and clears the flag. Every request's
 * result goes to a callback that resets the pager and rebuilds the list.
 */
using UnityEngine;
//[Search / Confirm]
public class M3HordeSearch : MonoBehaviour
{
	public UIInput nameInputor;
	public UILabel searchLabel;
	public GameObject searchButton;
	private M3HordeList mPagList;
	public void Init()
	{
		mPagList = GetComponent<M3HordeList>();
		// The flag starts false, so clearing an empty box before any search sends no request.
		canBeXRefresh = false;
		M3CC_LABEL.SetTeLabelScale(searchLabel, M3CC_LABEL.FONT_HEAD_004);
		searchLabel.text = mb.GetLangByTag("alliance_list_scene_alliance_name");
		UILabel _boxLabel_ = searchButton.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(_boxLabel_, M3CC_LABEL.FONT_BUTTON);
		_boxLabel_.text = mb.GetLangByTag("alliance_list_scene_searchs");
		// The search and clear buttons share the input field as their only input; the handlers
		// read nameInputor.text rather than the event argument.
		UIEventListener.Get(searchButton).onClick = M3UI_onHordeSearch;
		UIEventListener.Get(XButton).onClick = M3UI_onHordeXHandler;
		// The clear button starts without its icon and gets one only once the field holds text.
		M3CC_LABEL.SetButtonIcon(XButton, false);
		UIEventListener.Get(nameInputor.gameObject).onInput = M3UI_onInputHandler;
	}
	public GameObject XButton;
	/// <summary>
	/// True only between a filtered search request and the next reset to the unfiltered list; it
	/// stops repeated clears from re-requesting a list that is already unfiltered.
	/// </summary>
	private bool canBeXRefresh;
	private void M3UI_onInputHandler(GameObject go, string sz)
	{
		bool _noj = string.IsNullOrEmpty(nameInputor.text);
		// The clear button's icon follows whether the field has text, on every keystroke.
		M3CC_LABEL.SetButtonIcon(XButton, !_noj);
		if(_noj && canBeXRefresh)
		{
			canBeXRefresh = false;
			// The callback is registered before the request is sent, so the reply is routed to the
			// first-page rebuild.
			HordeData.SetOnGetHordeListRst(M3UI_onAckGetHordeListRst_1st);
			HordeData.ReqGetHordeList(0, 10, string.Empty);
		}
	}
	private void M3UI_onHordeSearch(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		string _nameVal = nameInputor.text;
		// Checks run in order: empty name, then the input's own validation, then CheckCommonName.
		// The first failure stops the search, and canBeXRefresh is left unchanged.
		if(string.IsNullOrEmpty(_nameVal))
		{
			string _def = mb.GetLangByTag("alliance_list_scene_name_require");
			M3CC_LABEL.SimpConfirmOkOnly(_def);
			return;
		}
		if(!nameInputor.isValidateText())
		{
			string _def = mb.GetLangByTag("alliance name is not valid");
			M3CC_LABEL.SimpConfirmOkOnly(_def);
			return;
		}
		// When CheckCommonName rejects the name, this method returns without showing a message of
		// its own.
		if(!M3UIPrefs.CheckCommonName(_nameVal, M3UIPrefs.k_checkname_alliance_search))
		{
			return;
		}
		// The flag is set before the reply arrives, so clearing the field while the request is in
		// flight still triggers the unfiltered reload.
		canBeXRefresh = true;
		HordeData.SetOnGetHordeListRst(M3UI_onAckGetHordeListRst_1st);
		HordeData.ReqGetHordeList(0, 10, _nameVal);
	}
	private void M3UI_onAckGetHordeListRst_1st()
	{
		// The pager goes back to its first page before Build, because both search and reset
		// replies hold page 0 of the results.
		mPagList.Pag.SET_1st();
		mPagList.Build();
	}
	//Clear Text
	private void M3UI_onHordeXHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		string _nameVal = nameInputor.text;
		// An empty field makes the X button a no-op apart from the click sound.
		if(string.IsNullOrEmpty(_nameVal))
		{
			return;
		}
		nameInputor.text = string.Empty;
		M3CC_LABEL.SetButtonIcon(XButton, false);
		if(canBeXRefresh)
		{
			canBeXRefresh = false;
			HordeData.SetOnGetHordeListRst(M3UI_onAckGetHordeListRst_1st);
			HordeData.ReqGetHordeList(0, 10, string.Empty);
		}
	}
}
