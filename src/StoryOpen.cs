using UnityEngine;

/// <summary>
/// The opening story shown over the login before the first guide step: its text, and a tap
/// anywhere that closes it.
/// </summary>
public class StoryOpen : M3UI2DFrame
{
	public UILabel		storyLabel;
	public GameObject	nextButton;
	public UILabel		nextLabel;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		M3CC_LABEL.SetTeLabelScale(storyLabel,	M3CC_LABEL.FONT_STORY_LOC);
		M3CC_LABEL.SetTeLabelScale(nextLabel,	M3CC_LABEL.FONT_BUTTON);
		
		storyLabel.text	= mb.GetLangByTag("story_open");
		nextLabel.text	= mb.GetLangByTag("tap_continue");
		
		UIEventListener.Get(nextButton).onClick = M3UI_onNextGUI;
	}
	
	void	M3UI_onNextGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		FrameOnDismissed();
		DismissPanel();
	}
}
