using UnityEngine;

/// <summary>
/// Page switcher under a list: the previous and next buttons step the page (0-based ID_set) within
/// the count given by Bind, the label shows "page/count", and every step calls the paging callback,
/// which fetches the page.
/// </summary>
public class TabPaging : MonoBehaviour
{
	public UILabel		pagingLabel;
	public GameObject	prevButton;
	public GameObject	nextButton;

	int					mPage		= 0;
	int					mPageMax	= 1;
	EventDelegate.Callback	onPaging	= null;

	public void	Init()
	{
		UIEventListener.Get(prevButton).onClick = M3UI_onPrevHandler;
		UIEventListener.Get(nextButton).onClick = M3UI_onNextHandler;
	}

	public void	SetOnPaging(EventDelegate.Callback del)
	{
		onPaging = del;
	}

	public int	ID_set()
	{
		return mPage;
	}

	//! Back to the first page without fetching: the caller builds from data it already has.
	public void	SET_1st()
	{
		mPage = 0;
		UpdateLabel();
	}

	//! Page count; at least one, and the current page is kept within it.
	public void	Bind(int pageMax)
	{
		mPageMax	= Mathf.Max(1, pageMax);
		mPage		= Mathf.Min(mPage, mPageMax - 1);
		UpdateLabel();
	}

	//! Fetches the current page again.
	public void	M3UI_DOGetPaging()
	{
		if (onPaging != null)
			onPaging();
	}

	//! Steps back a page (the first page stays) and fetches it.
	public void	M3UI_DOPrevPaging()
	{
		mPage = Mathf.Max(0, mPage - 1);
		UpdateLabel();
		M3UI_DOGetPaging();
	}

	void	M3UI_onPrevHandler(GameObject go)
	{
		if (mPage < 1)
			return;

		M3CC_LABEL.PlayButtonSound();
		M3UI_DOPrevPaging();
	}

	void	M3UI_onNextHandler(GameObject go)
	{
		if (mPage >= mPageMax - 1)
			return;

		M3CC_LABEL.PlayButtonSound();
		mPage++;
		UpdateLabel();
		M3UI_DOGetPaging();
	}

	void	UpdateLabel()
	{
		pagingLabel.text = string.Format("{0}/{1}", mPage + 1, mPageMax);
	}
}
