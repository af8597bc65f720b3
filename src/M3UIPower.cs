/*
 * Builds a column of upgrade shortcut rows for a lost fight and routes a row click to the matching
 * frame. PowerGotList.Init creates seven rows once. Build then fills them from the current mode's
 * table of enabled entries, packs the shown rows to the top and hides the rest. A click runs the
 * registered onGotoUpgrade delegates, then opens a frame chosen from the row's SID. M3UIPower
 * hosts one list inside a board with a close button. M3UIPrefs holds name, language and mark
 * constants, the name length check and two tweens that bob a mark.
 */
using UnityEngine;

using System.Collections.Generic;

using DG.Tweening;

using DG.Tweening.Core;


[System.Serializable]
public class PowerGotList
{
	public GameObject TbGots;


	public const int k_losemode_power = 1;

	public const int k_losemode_fightover = 2;

	public const int k_fightfail_maxnum = 7;

	/// <summary>
	/// Each slot holds one row created by Init. Build reuses these by slot index, so visible
	/// entries fill slots from 0 upward, not at their entry index.
	/// </summary>
	private PowerGotAni[] STab = new PowerGotAni[PowerGotList.k_fightfail_maxnum];

	/// <summary>
	/// IDs[i] is passed to the row for entry i. The click handler subtracts IDs[0] from the row's
	/// SID to index callbacks, so these values must stay consecutive and in the same order as
	/// callbacks. For example, SID 8 gives 8 - 3 = 5, which is M3UI_onStarlabUI.
	/// </summary>
	private static int[] IDs = new int[]
	{
		3,
		4,
		5,
		6,
		7,
		8,
		9
	};

	/// <summary>
	/// Static, so every instance shares it. Build writes it and each static callback reads it when
	/// the frame opens, not when the rows were built.
	/// </summary>
	private static int powergotmode = PowerGotList.k_losemode_power;

	private static List<EventDelegate> onGotoUpgrade = new List<EventDelegate>();

	private static UIEventListener.VoidDelegate[] callbacks = new UIEventListener.VoidDelegate[]
	{
		new UIEventListener.VoidDelegate(M3UI_onRearchUI),
		new UIEventListener.VoidDelegate(M3UI_onLeadership),
		new UIEventListener.VoidDelegate(M3UI_onUpgradeskill),
		new UIEventListener.VoidDelegate(M3UI_onBuildship),
		new UIEventListener.VoidDelegate(M3UI_onRepairship),
		new UIEventListener.VoidDelegate(M3UI_onStarlabUI),
		new UIEventListener.VoidDelegate(M3UI_onCheckBuff)
	};


	public static void SetOnGotoUpgrade(EventDelegate.Callback del, bool oneShot)
	{
		// NGUI's EventDelegate.Set replaces the list's contents with del, so only the latest
		// registration is kept.
		EventDelegate.Set(PowerGotList.onGotoUpgrade, del, oneShot);
	}


	public void Init()
	{
		// Rows are created only when this prefab loads.
		GameObject gameObject = M3CC_LABEL.LoadUI("preload/FightFailItem");
		if (gameObject == null)
		{
			return;
		}
		// Rows stack downward 50 units apart: row 0 at y 0, row 6 at y -300.
		float num = -50f;
		for (int i = 0; i < PowerGotList.k_fightfail_maxnum; i++)
		{
			GameObject gameObject2 = NGUITools.AddChild(this.TbGots, gameObject);
			// D3 pads the id to three digits, so the names run from Got-003 to Got-009.
			gameObject2.name = "Got-" + PowerGotList.IDs[i].ToString("D3");
			Transform transform = gameObject2.transform;
			transform.localPosition = new Vector3(0f, num * (float)i, 0f);
			PowerGotAni component = gameObject2.GetComponent<PowerGotAni>();
			component.Init();
			// Every row shares this one handler, which works out the entry at click time from the
			// row's SID.
			UIEventListener.Get(component.Button).onClick = new UIEventListener.VoidDelegate(this.M3UI_onGotoUpgradePower);
			this.STab[i] = component;
		}
	}


	public PowerGotAni[] GetTab()
	{
		return this.STab;
	}


	public void Build(int byMode)
	{
		PowerGotList.powergotmode = byMode;
		// A nonzero value means the entry is shown. The first four start enabled, and entries 4 to
		// 6 are set below.
		int[] array = new int[]
		{
			PowerGotList.k_losemode_power,
			PowerGotList.k_losemode_power,
			PowerGotList.k_losemode_power,
			PowerGotList.k_losemode_power,
			0,
			0,
			0
		};
		// Only the broken count being nonzero matters here, so the repair entry shows only when
		// something is broken.
		array[4] = M3CC_SHIP_AP.GetBrokenNum();
		if (!BuildData.GetBuildOpen(8, 1))
		{
			array[0] = 0;
		}
		// Entry 5 needs both power mode and an open starlab. Entry 6 shows only in fight-over
		// mode, so the two never appear together.
		bool flag = PowerGotList.powergotmode == PowerGotList.k_losemode_power;
		bool starlabIsOpen = BuildData.GetStarlabIsOpen();
		if (flag && starlabIsOpen)
		{
			array[5] = PowerGotList.k_losemode_power;
		}
		else
		{
			array[5] = 0;
		}
		bool flag2 = PowerGotList.powergotmode == PowerGotList.k_losemode_fightover;
		if (flag2)
		{
			array[6] = PowerGotList.k_losemode_power;
		}
		else
		{
			array[6] = 0;
		}
		// Example: power mode, entry 0 closed, nothing broken, starlab open. Entries 1, 2, 3 and 5
		// go to slots 0 to 3, and the second loop hides slots 4 to 6.
		int num = 0;
		for (int i = 0; i < PowerGotList.k_fightfail_maxnum; i++)
		{
			if (array[i] != 0)
			{
				PowerGotAni powerGotAni = this.STab[num];
				PowerGotAni.SetFightFailInst(powerGotAni, true);
				powerGotAni.Build(PowerGotList.IDs[i]);
				num++;
			}
		}
		for (int j = num; j < PowerGotList.k_fightfail_maxnum; j++)
		{
			PowerGotAni powerGotAni2 = this.STab[j];
			PowerGotAni.SetFightFailInst(powerGotAni2, false);
		}
	}


	private void M3UI_onGotoUpgradePower(GameObject go)
	{
		// go is the clicked button, so the row component is found by walking up its parents. A
		// click from outside a row does nothing.
		PowerGotAni componentInParent = go.GetComponentInParent<PowerGotAni>();
		if (componentInParent == null)
		{
			return;
		}
		// The delegates run before the target frame opens. From M3UIPower this destroys the power
		// frame first.
		if (EventDelegate.IsValid(PowerGotList.onGotoUpgrade))
		{
			EventDelegate.Execute(PowerGotList.onGotoUpgrade);
		}
		int num = componentInParent.SID - PowerGotList.IDs[0];
		PowerGotList.callbacks[num](go);
	}


	/// <summary>
	/// Every callback follows the same order. Touch protection goes on, the first slide-in turns it
	/// off, and power mode also adds idle hooks for slide-in and dismiss. The frame is then
	/// prepared and slid in at DEPTH_TOP2.
	/// </summary>
	private static void M3UI_onStarlabUI(GameObject go)
	{
		M3UIStarlab orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIStarlab>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.Refresh();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onRearchUI(GameObject go)
	{
		M3UITechCenter orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UITechCenter>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.ToBuild_research();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onLeadership(GameObject go)
	{
		M3UIPlayer orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIPlayer>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.Build();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onUpgradeskill(GameObject go)
	{
		M3UIPlayer orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIPlayer>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.ToBuild_skill();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onBuildship(GameObject go)
	{
		M3UIShipFactory orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIShipFactory>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		int num = 6;
		M3UIShipFactory.Bind(num, PowerGotList.k_losemode_power);
		orCreateFrame.ToBuild_ship(PowerGotList.k_losemode_power);
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onRepairship(GameObject go)
	{
		M3UIDefended orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.SetSelectState(PowerGotList.k_losemode_power);
		orCreateFrame.ToBuild_repair();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}


	private static void M3UI_onCheckBuff(GameObject go)
	{
		M3IslandCenter orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3IslandCenter>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		if (PowerGotList.powergotmode == PowerGotList.k_losemode_power)
		{
			orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
			orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		}
		orCreateFrame.ToBuild_prop();
		orCreateFrame.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}
}
/// <summary>
/// Frame that shows a PowerGotList under a titled board. The list's rows exist after Awake, so
/// Build must be called after that.
/// </summary>
public class M3UIPower : M3UI2DFrame
{
	public PowerGotList GotPower;

	private M3UIBoard boardUI;


	private void Awake()
	{
		this.Init();
	}


	private void Init()
	{
		// The board goes first because the title step needs boardUI, and it returns quietly if the
		// board is absent.
		this.InitTabBoard();
		this.InitTabBiaoTi();
		this.GotPower.Init();
		SSlide_s.Init(base.gameObject);
	}


	private void InitTabBiaoTi()
	{
		if (this.boardUI == null)
		{
			return;
		}
		this.boardUI.biaoTi.text = mb.GetLangByTag("upgrade_power");
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
	}


	private void InitTabBoard()
	{
		GameObject gameObject = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (gameObject == null)
		{
			return;
		}
		GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
		gameObject2.name = "M3BoardTab3";
		this.boardUI = gameObject2.GetComponent<M3UIBoard>();
		UIEventListener.Get(this.boardUI.closeButton).onClick = new UIEventListener.VoidDelegate(this.M3UI_onCloseGUI);
	}


	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// Touch protection is turned on for the slide-out. SetOnFinished replaces any earlier
		// finish callbacks and AddOnFinished appends DismissPanel, so protection is lifted before
		// the panel is dismissed.
		base.FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		SSlide_s.AddOnFinished(new EventDelegate.Callback(base.DismissPanel), true);
		M3UI2DFrame.FrameSlideOut(this.SSlide_s);
	}


	public void Build()
	{
		// One-shot registration, so a row click dismisses and destroys this frame before the
		// chosen frame opens.
		PowerGotList.SetOnGotoUpgrade(new EventDelegate.Callback(this.M3UI_onGotoUpgradePower_cb), true);
		this.GotPower.Build(PowerGotList.k_losemode_power);
	}


	public void M3UI_onGotoUpgradePower_cb()
	{
		base.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3UIPower>();
	}
}
public static class M3UIPrefs
{
	public static int k_mark_mail = 1;

	public static int k_mark_task = 2;

	public static int k_mark_lotto = 3;

	public static int k_mark_broken = 4;

	public static int k_mark_handon = 5;

	public static int k_mark_guest = 6;

	public static int k_mark_hero = 7;

	public static int k_mark_0 = 0;

	public static int k_loc_cn = 1;

	public static int k_loc_en = 0;

	public static int k_loc_tw = 2;

	public static int k_checkname_charname = 0;

	public static int k_checkname_alliance = 1;

	public static int k_checkname_account = 2;

	public static int k_checkname_password = 3;

	public static int k_checkname_alliance_search = 4;


	/// <summary>
	/// Forms a per-character key such as "42:name" by putting the current character id before n.
	/// </summary>
	private static string CAST_0(string n)
	{
		string text = string.Format("{0}:{1}", ChaID.qwCharID, n);
		return text;
	}


	public static void SaveLanguage(int n)
	{
		// The language key has no character prefix, so it applies to every character on this
		// device.
		PlayerPrefs.SetInt("PC:Language", n);
	}


	public static int GetLanguage()
	{
		// Falls back to k_loc_cn when the key has never been saved, so IsLangChecked is what tells
		// the two cases apart.
		return PlayerPrefs.GetInt("PC:Language", M3UIPrefs.k_loc_cn);
	}


	public static bool IsLangChecked()
	{
		return PlayerPrefs.HasKey("PC:Language");
	}


	public static bool CheckCommonName(string szName, int checkname)
	{
		// These are the defaults for the minimum length and the reserved margin. Entries 53 and 54
		// in cmndef_map override them with fVal truncated to int.
		int num = 3;
		int num2 = 6;
		int num3 = 26;
		if (mb.cmndef_map.ContainsKey(53))
		{
			mb_cmndef mb_cmndef = mb.cmndef_map[53];
			num = (int)mb_cmndef.fVal;
		}
		if (mb.cmndef_map.ContainsKey(54))
		{
			mb_cmndef mb_cmndef2 = mb.cmndef_map[54];
			num2 = (int)mb_cmndef2.fVal;
		}
		// Byte limits indexed by checkname. Index 4, alliance search, has a limit here but no
		// message entry below.
		int[] array = new int[]
		{
			32,
			32,
			64,
			32,
			32
		};
		string[] array2 = new string[]
		{
			"login_char_length_invalid",
			"login_char_length_invalid",
			"login_account_length_invalid",
			"login_pass_length_invalid"
		};
		string[] array3 = new string[]
		{
			"name length wrong",
			"alliance name length wrong",
			"account name length wrong",
			"password length wrong"
		};
		// Length is counted in bytes from SafeStrToBytes, not in characters.
		byte[] bytes = xd_gameware.SafeStrToBytes(szName);
		int num4 = bytes.Length;
		// Max is the limit minus the margin. Example with the defaults: charname gives 32 - 6 =
		// 26, so lengths from 3 to 25 bytes pass. The earlier value 26 is always overwritten.
		num3 = array[checkname] - num2;
		// Search skips the minimum check and is remapped to alliance so that the four-entry
		// message arrays can be indexed.
		if (checkname == M3UIPrefs.k_checkname_alliance_search)
		{
			checkname = M3UIPrefs.k_checkname_alliance;
		}
		else if (num4 < num)
		{
			string langByTag = mb.GetLangByTag(array2[checkname]);
			string text = string.Format(langByTag, num);
			M3UIAck.GO_ack(text, null);
			return false;
		}
		if (num4 >= num3)
		{
			string langByTag2 = mb.GetLangByTag(array3[checkname]);
			M3UIAck.GO_ack(langByTag2, null);
			return false;
		}
		return true;
	}


	/// <summary>
	/// Updown is passed by ref so that the new Fader is stored back into the caller's TabSlider.
	/// Any running tween is killed and slide is reset to zero before the restart.
	/// </summary>
	public static void UpdownTweener(GameObject go, ref TabSlider Updown, bool inst)
	{
		if (go == null)
		{
			return;
		}
		if (Updown.Fader != null)
		{
			Updown.Fader.Kill(false);
			Updown.Fader = null;
		}
		NGUITools.SetActive(go, inst);
		Updown.slide = Vector3.zero;
		if (inst)
		{
			Vector3 endValue = new Vector3(0f, -5f, 0f);
			// Yoyos slide between zero and 5 units down every 0.32 s forever (-1 loops). It runs
			// on fixed update and, with the true flag, ignores time scale.
			Updown.Fader = DOTween.To(new DOGetter<Vector3>(Updown.SlideGetter), new DOSetter<Vector3>(Updown.SlideSetter), endValue, 0.32f);
			Updown.Fader.SetUpdate(UpdateType.Fixed, true);
			Updown.Fader.SetLoops(-1, LoopType.Yoyo);
			Updown.Fader.SetEase(Ease.Linear);
			Updown.Fader.Play<Tweener>();
		}
	}


	/// <summary>
	/// Shows the focus mark sp and bobs it three times, 5 units down and back, then hides it;
	/// inst false hides it at once. Any earlier run held in fader is killed first.
	/// </summary>
	public static void MarkFader(Transform sp, ref Tweener fader, bool inst)
	{
		if (fader != null)
		{
			fader.Kill(false);
			fader = null;
		}
		NGUITools.SetActive(sp.gameObject, inst);
		if (inst)
		{
			// The target is taken from the current position. Kill(false) leaves the mark where it
			// stopped, so a restart mid-run bobs from that point.
			fader = sp.DOLocalMove(sp.localPosition + new Vector3(0f, -5f, 0f), 0.32f);
			fader.SetUpdate(UpdateType.Fixed, true);
			// Six yoyo loops make three down-and-back cycles, about 1.92 s, before OnComplete
			// hides the mark.
			fader.SetLoops(6, LoopType.Yoyo);
			fader.SetEase(Ease.Linear);
			fader.OnComplete(sp.MarkFader_completeCallback_s);
			fader.Play<Tweener>();
		}
	}

	/// <summary>
	/// Being an extension method, sp.MarkFader_completeCallback_s works as a callback bound to that
	/// one transform.
	/// </summary>
	private static void MarkFader_completeCallback_s(this Transform sp)
	{
		NGUITools.SetActive(sp.gameObject, false);
	}
}
