using UnityEngine;

// 主设置界面Item
public class M3SettingItem : MonoBehaviour
{
	public GameObject Label1;
	public GameObject Label2;
    public UICheckbox checkbox;

    //UI系统初始化
    public void Init()
    {
        // Set replaces existing handlers, so calling Init twice does not attach this one twice.
        EventDelegate.Set(checkbox.onChange, M3UI_onChange);
    }

	private void M3UI_onChange()
	{
		// Label1 shows when checked and Label2 when unchecked, so exactly one is visible at a
		// time.
		bool state = UICheckbox.current.value;
        M3CC_LABEL.SetButtonIcon(Label1, state);
        M3CC_LABEL.SetButtonIcon(Label2, !state);
	}

	#region Unity frame function
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	#endregion Unity frame function
}
