using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waiting mark over commands sent to the server: AddWaitingCmd notes the command whose
/// answer is awaited and shows the spinning mark with a guard that takes every touch; each answer
/// (CheckCmdReturn) strikes its command off, and the mark goes once none is left. A command sent
/// with AddWaitingCmd_nolock shows the mark but leaves the screen to touch. After k_TIMEOUT
/// seconds without the last answer every command is dropped and the mark goes.
/// </summary>
public class M3UIWaiting : M3UI2DFrame
{
	//! Seconds to wait for the answers.
	public const int	k_TIMEOUT	= 15;
	
	//! The spinning mark (its icon turns by M3UIRotateAxis), and the guard that takes the touches.
	public GameObject	aniBackgnd;
	public GameObject	Boxcol;
	public UISprite		aniIcon;
	
	/// <summary>
	/// Commands awaited, each as often as it was sent; an answer strikes one off. The commands of
	/// ms_Lock keep the guard up.
	/// </summary>
	static List<int>	ms_List	= new List<int>();
	static List<int>	ms_Lock	= new List<int>();
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		SetBackgroundInst(false);
		M3CC_LABEL.SetButtonIcon(Boxcol, false);
	}
	
	//=======================================================================
	//					commands
	//=======================================================================
	//! Notes cmd and shows the mark; touches wait for the answer.
	public static void	AddWaitingCmd(int cmd)
	{
		ms_List.Add(cmd);
		ms_Lock.Add(cmd);
		
		StartWaiting();
	}
	
	//! Notes cmd and shows the mark, but the screen stays free to touch.
	public static void	AddWaitingCmd_nolock(int cmd)
	{
		ms_List.Add(cmd);
		
		StartWaiting();
	}
	
	/// <summary>
	/// The answer to cmd came: one of it is struck off; a command not awaited changes nothing.
	/// </summary>
	public static void	CheckCmdReturn(int cmd)
	{
		if (!ms_List.Remove(cmd))
			return;
		ms_Lock.Remove(cmd);
		
		M3UIWaiting ui = M3UI2DParent.Find<M3UIWaiting>();
		if (ui == null)
			return;
		
		if (ms_List.Count == 0)
		{
			ui.StopWaiting();
			return;
		}
		
		M3CC_LABEL.SetButtonIcon(ui.Boxcol, ms_Lock.Count > 0);
	}
	
	//! Whether the answer to cmd is still awaited.
	public static bool	FindCmd(int cmd)
	{
		return ms_List.Contains(cmd);
	}
	
	/// <summary>
	/// Logged in again (login.setstatus, any login after the first): the commands sent before
	/// will get no answer, so none is awaited any more. A login made from the login screen (the
	/// account or the server was changed in the game) loads the game scene, as the first login
	/// does; a reconnect in the game stays where it is.
	/// </summary>
	public static void	RC_inWorking()
	{
		ms_List.Clear();
		ms_Lock.Clear();
		
		M3UIWaiting ui = M3UI2DParent.Find<M3UIWaiting>();
		if (ui != null)
			ui.StopWaiting();
		
		if (M3UI2DParent.Find<M3UIGlue>() != null)
		{
			HeroSData.SFistRoll = true;
			Application.LoadLevel("Homeland");
		}
	}
	
	//=======================================================================
	//					mark
	//=======================================================================
	/// <summary>
	/// Shows the mark (with the guard while a locking command waits) and starts the time-out
	/// anew.
	/// </summary>
	static void	StartWaiting()
	{
		M3UIWaiting ui = M3UI2DParent.GetOrCreateFrame<M3UIWaiting>();
		if (ui == null)
			return;
		
		if (ui.DepthInBackground)
		{
			ui.Popup(M3UI2DParent.DEPTH_TOP6);
		}
		
		M3CC_LABEL.SetButtonIcon(ui.Boxcol, ms_Lock.Count > 0);
		ui.SetBackgroundInst(true);
		
		// Restarting by name means only the last command's time-out runs.
		ui.StopCoroutine("Countdown");
		ui.StartCoroutine("Countdown", k_TIMEOUT);
	}
	
	IEnumerator	Countdown(int secs)
	{
		while (secs > 0)
		{
			secs--;
			yield return CoroutineTool.waitForSeconds_1;
		}
		
		// No answer came: nothing is awaited any more.
		ms_List.Clear();
		ms_Lock.Clear();
		
		StopWaiting();
	}
	
	void	StopWaiting()
	{
		StopCoroutine("Countdown");
		
		SetBackgroundInst(false);
		M3CC_LABEL.SetButtonIcon(Boxcol, false);
		
		DismissPanel();
	}
	
	//! The rotation is stopped before the mark hides, and started once it shows.
	void	SetBackgroundInst(bool inst)
	{
		M3UIRotateAxis kras = aniIcon.GetComponent<M3UIRotateAxis>();
		
		if (inst == false)
		{
			if (kras != null)
				kras.UpdateTECancel();
			NGUITools.SetActive(aniBackgnd, false);
		}
		else
		{
			NGUITools.SetActive(aniBackgnd, true);
			if (kras != null)
				kras.Begin();
		}
	}
}
