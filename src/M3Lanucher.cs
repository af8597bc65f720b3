/*
 * Launcher frame that shows patch progress on a loading bar, then animates the bar to full and
 * hands off to the first glue build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renrelor;

//! Launcher UI
public class	M3Lanucher : M3UI2DFrame
{
	public UISlider	LoadingBar;
	
	void	Awake()
	{
		Init();
	}
	
	void	Init()
	{
		M3LangId.InitLanguage_s();
		
		ShowLoadingBar(LoadingBar, true);
		LoadingBar.sliderValue	= 0f;
	}
	
	public static void	StatsUpdateProgress_now()
	{
		M3Lanucher ui = M3UI2DParent.Find<M3Lanucher>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		if (patcher.m_neednum > 0)
		{
			// The float cast makes this a fractional division; for example, 30 of 120 finished
			// gives 0.25.
			float progress	        = (float)patcher.m_finsize / patcher.m_totalsize;
			ui.LoadingBar.sliderValue = progress;
		}
	}
	
	public static void	Done()
	{
		M3Lanucher ui = M3UI2DParent.Find<M3Lanucher>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		ui.Begin();
	}
	
	public void	Begin()
	{
		// Stopping first keeps repeated Begin calls from running two countdowns.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown");
	}
	
	IEnumerator Countdown()
	{
		ShowLoadingBar(LoadingBar, true);
		
		float val = LoadingBar.value;
		// For example, val 0.35 gives s = 7 steps of 0.1, one every 0.05s wait, after which the
		// bar is hidden and set to 1.
		int s	= Mathf.CeilToInt((1 - val) * 10);
		
		int n	= 1;
		while (s > 0)
		{
			yield return CoroutineTool.waitForSeconds_0_05;
			LoadingBar.sliderValue =  val + ((n++) * 0.1f);
			--s;
		}
		
		ShowLoadingBar(LoadingBar, false);
		LoadingBar.sliderValue = 1f;
		
		M3GlueRoot.GLUE_ToBuild_1st();
	}
	
	static void	ShowLoadingBar(UISlider s, bool inst)
	{
		NGUITools.SetActive(s.gameObject, inst);
	}
}
