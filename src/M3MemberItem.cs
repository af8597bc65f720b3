/*
 * Draws one alliance member row in a scrolling list, in one of two layouts chosen by Bind. Mode 1
 * shows rank icon, name, level, power and time since last login from GetHordeMan. Mode 2 reuses
 * the same labels for contribution totals from GetGongXian. As in the invite row, setting gid or
 * calling ResetItem only marks the row dirty, and LateUpdate or ToBuild_now does the lookup and
 * fills the labels.
 */
using UnityEngine;

public class M3MemberItem : ScrollSurface
{
	private delegate HordeManSCard F_GotHordeman(int item);
	public UISprite iconJob;
	public UILabel chaname;
	public UILabel grade;
	public UILabel power;
	public UILabel online;
	public GameObject Button;
	private bool hasChanged;
	private int mAutoItemID;
	private UILabel donateLabel;
	private UILabel dailydonateLabel;
	private UILabel todayLabel;
	private int mSet = 1;
	/// <summary>
	/// Indexed by mSet: entry 0 is null, so Bind must pass 1 or 2 before the row draws.
	/// </summary>
	private F_GotHordeman[] pt_onGotHordeman = 
	{
		null,
		M3CC_HORDE.GetHordeMan,
		M3CC_HORDE.GetGongXian
	};
	/// <summary>
	/// Rank icon sprite per byJob5 value; only 0 to 3 are valid indices.
	/// </summary>
	private static string[] sStrPost = 
	{
		"ty_100",
		"ty_98",
		"ty_96",
		"ty_100"
	};
	public override int gid
	{
		get { return mAutoItemID; }
		set 
		{
			mAutoItemID = value;
			hasChanged = true;
		}
	}
	public override void ResetItem()
	{
		hasChanged = true;
	}
	public void Bind(int d)
	{
		mSet = d;
	}
	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(chaname, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(grade, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(online, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(power, M3CC_LABEL.FONT_MEMO_004);
		//for other
		donateLabel = grade;
		dailydonateLabel = power;
		todayLabel = online;
	}
	private void ToBuild(HordeManSCard newMan)
	{
		iconJob.spriteName = sStrPost[newMan.byJob5];
		chaname.text = newMan.name;
		grade.text = newMan.byLevel4.ToString();
		power.text = Currency.get_dot_2(newMan.nPower6);
		// Seconds since the member's last login, from the current game time minus the stored login
		// time.
		int _to = xd_gameware.GetCurTime()-newMan.nLastLoginTime8;
		online.text = getLastLoginTime(_to);
	}
	private void ToBuild_gongxian(HordeManSCard newMan)
	{
		chaname.text = newMan.name;
		iconJob.spriteName = sStrPost[newMan.byJob5];
		donateLabel.text = Currency.get_dot_2(newMan.nPoint7);
		dailydonateLabel.text = Currency.get_dot_2(newMan.nPointDaily10);
		todayLabel.text = Currency.get_dot_1(newMan.nPointToday9);
	}
	void LateUpdate () 
	{
		if(hasChanged)
		{
			hasChanged = false;
			F_GotHordeman _F_onGetFunc	 = pt_onGotHordeman[mSet];
			HordeManSCard _man = _F_onGetFunc(mAutoItemID);
			if(null==_man) return;
			// Mode 2 uses the contribution layout; every other mode uses the standard one.
			if(mSet==2)
			{
				ToBuild_gongxian(_man);
			}
			else
			{
				ToBuild(_man);
			}
		}
	}
	
	public void ToBuild_now()
	{
		F_GotHordeman _F_onGetFunc	 = pt_onGotHordeman[mSet];
		HordeManSCard _man = _F_onGetFunc(mAutoItemID);
		if(null==_man) return;
		if(mSet==2)
		{
			ToBuild_gongxian(_man);
		}
		else
		{
			ToBuild(_man);
		}
	}
	/// <summary>
	/// Turns a seconds count into the localized away text: whole days when at least one day has
	/// passed, else whole hours. Examples: 90000 gives 1 day; 7200 gives 0 days and 2 hours;
	/// 9000000 gives 104 days, shown as "99+".
	/// </summary>
	public static string getLastLoginTime(int secs)
	{
		// Integer division truncates, so 86399 seconds counts as 0 days and 23 hours.
		int _asd = secs/86400;
		int _asf = secs/3600;
		string _stringo = string.Empty;
		if(_asd>0)
		{
			string _stg = mb.GetLangByTag("alliance_scene_day_away");
			if(_asd>99)
			{
				_stringo = string.Format(_stg, "99+");
			}
			else
			{
				_stringo = string.Format(_stg, _asd);
			}
		}
		else
		{
			string _stg = mb.GetLangByTag("alliance_scene_24h");
			_stringo = string.Format(_stg, _asf);
		}
		return _stringo;
	}
}
