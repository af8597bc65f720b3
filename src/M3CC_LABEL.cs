/*
 * Static UI helper. It keeps named size vectors that are overwritten from mb.font_app_map by
 * LoadFont, which then points the *_LOC, FONT_BUTTON and FONT_BTNIMAGE fields at the English or
 * Chinese variant for the current language. It also wraps visibility, collider and scale changes
 * in null-guarded shortcuts, and runs DOTween fade, scale, slide and flash tweens on caller-owned
 * fader objects. Sounds are gated by the effect setting, and it offers child lookup plus a cache
 * of "Ui/" resource paths. The size fields keep their initial values until LoadFont runs, and it
 * reads the map and language only at call time.
 */
#region

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;

#endregion

public static class M3CC_LABEL
{
    public static Regex s_MailFmtRegex = new Regex(@"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$");

    //根据美术要求 UI参数属性化
    public static Vector3 FONT_HEAD_B001 = new Vector3(27f, 27f, 1f);
    /// <summary>
    /// FONT_HEAD_B001 to B003 have no entry in FontFACE, so LoadFont never changes them; the same
    /// holds for FONT_HEAD_007, FONT_COUNT_004/005, FONT_MEMO_008/009 and the TK2D_BERTH pair.
    /// </summary>
    public static Vector3 FONT_HEAD_B002 = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_HEAD_B003 = new Vector3(18f, 18f, 1f);
    /// <summary>
    /// Each vector repeats one size as x and y with z at 1, the same shape LoadFont builds from a
    /// config value and SetTeLabelScale writes to a label's localScale.
    /// </summary>
    public static Vector3 FONT_HEAD_001 = new Vector3(23f, 23f, 1f);
    public static Vector3 FONT_HEAD_002 = new Vector3(21f, 21f, 1f);
    public static Vector3 FONT_HEAD_003 = new Vector3(19f, 19f, 1f);
    public static Vector3 FONT_HEAD_004 = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_HEAD_005 = new Vector3(15f, 15f, 1f);
    public static Vector3 FONT_HEAD_006 = new Vector3(13f, 13f, 1f);
    public static Vector3 FONT_HEAD_007 = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_DESC_001 = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_DESC_002 = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_DESC_003 = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_CHAT_001 = new Vector3(15f, 15f, 1f);
    public static Vector3 FONT_TABLABEL = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_COUNT_001 = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_COUNT_002 = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_COUNT_003 = new Vector3(15f, 15f, 1f);
    public static Vector3 FONT_COUNT_004 = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_COUNT_005 = new Vector3(12f, 12f, 1f);
    public static Vector3 FONT_BUTTON = new Vector3(19f, 19f, 1f);
    public static Vector3 FONT_STATUS = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_FINISH_001 = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_MEMO_004 = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_MEMO_005 = new Vector3(15f, 15f, 1f);
    public static Vector3 FONT_MEMO_LABEL = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_MEMO_006 = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_MEMO_007 = new Vector3(13f, 13f, 1f);
    public static Vector3 FONT_MEMO_008 = new Vector3(12f, 12f, 1f);
    public static Vector3 FONT_MEMO_009 = new Vector3(10f, 10f, 1f);
    public static Vector3 FONT_SERVER_CN = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_SERVER_EN = new Vector3(18f, 18f, 1f);
    /// <summary>
    /// Vector3 is a struct, so this copies the current FONT_SERVER_CN value; later changes to
    /// FONT_SERVER_CN reach FONT_SERVER_LOC only when LoadFont reassigns it.
    /// </summary>
    public static Vector3 FONT_SERVER_LOC = FONT_SERVER_CN;
    public static Vector3 TK2D_BERTH_001 = new Vector3(0.47f, 0.47f, 1f);
    public static Vector3 TK2D_BERTH_002 = new Vector3(0.6f, 0.6f, 1f);
    public static Vector3 FONT_BUFFTIME_001 = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_DESC_CN = new Vector3(18f, 18f, 1f);
    public static Vector3 FONT_DESC_EN = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_DESC_LOC = FONT_DESC_CN;
    public static Vector3 FONT_PROP_CN = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_PROP_EN = new Vector3(15f, 15f, 1f);
    public static Vector3 FONT_PROP_LOC = FONT_PROP_CN;
    public static Vector3 FONT_POST_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_POST_EN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_POST_LOC = FONT_POST_CN;
    public static Vector3 FONT_REWARD_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_REWARD_EN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_REWARD_LOC = FONT_REWARD_CN;
    public static Vector3 FONT_FLEET_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_FLEET_EN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_FLEET_LOC = FONT_FLEET_CN;
    /// <summary>
    /// This pair has no _LOC field: LoadFont copies the chosen one straight into FONT_BUTTON,
    /// replacing whatever FONT_BUTTON itself loaded from the map.
    /// </summary>
    public static Vector3 FONT_BUTTON_CN = new Vector3(19f, 19f, 1f);
    public static Vector3 FONT_BUTTON_EN = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_STORY_CN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_STORY_EN = new Vector3(10f, 10f, 1f);
    public static Vector3 FONT_STORY_LOC = FONT_STORY_CN;
    public static Vector3 FONT_FAQ_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_FAQ_EN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_FAQ_LOC = FONT_FAQ_CN;
    public static Vector3 FONT_BOOST_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_BOOST_EN = new Vector3(14f, 14f, 1f);
    public static Vector3 FONT_BOOST_LOC = FONT_BOOST_CN;
    public static Vector3 FONT_BTNIMAGE_CN = new Vector3(17f, 17f, 1f);
    public static Vector3 FONT_BTNIMAGE_EN = new Vector3(15f, 15f, 1f);
    /// <summary>
    /// FONT_BTNIMAGE is the language-selected field for this pair, set by LoadFont from
    /// FONT_BTNIMAGE_CN or FONT_BTNIMAGE_EN.
    /// </summary>
    public static Vector3 FONT_BTNIMAGE = FONT_BTNIMAGE_CN;
    public static Vector3 FONT_SUBTAB_CN = new Vector3(16f, 16f, 1f);
    public static Vector3 FONT_SUBTAB_EN = new Vector3(13f, 13f, 1f);
    /// <summary>
    /// LoadFont replaces this with FONT_SUBTAB_CN or FONT_SUBTAB_EN.
    /// </summary>
    public static Vector3 FONT_SUBTAB_LOC = FONT_BOOST_CN;

    /// <summary>
    /// Keys into mb.font_app_map. The array position is the case number in LoadFont's switch (47
    /// names, 0 to 46), so inserting or reordering a name needs the same change in the switch.
    /// </summary>
    private static readonly string[] FontFACE =
    {
        "FONT_HEAD_001", "FONT_HEAD_002", "FONT_HEAD_003", "FONT_HEAD_004", "FONT_HEAD_005", "FONT_HEAD_006",
        "FONT_DESC_001", "FONT_DESC_002", "FONT_DESC_003", "FONT_CHAT_001", "FONT_TABLABEL", "FONT_COUNT_001",
        "FONT_COUNT_002", "FONT_COUNT_003", "FONT_BUTTON", "FONT_STATUS", "FONT_FINISH_001", "FONT_MEMO_004",
        "FONT_MEMO_005",
        "FONT_MEMO_LABEL", "FONT_MEMO_006", "FONT_MEMO_007", "FONT_BUFFTIME_001", "FONT_DESC_CN", "FONT_DESC_EN",
        "FONT_BUTTON_CN", "FONT_BUTTON_EN",
        "FONT_REWARD_CN", "FONT_REWARD_EN", "FONT_FLEET_CN", "FONT_FLEET_EN", "FONT_SERVER_CN", "FONT_SERVER_EN",
        "FONT_STORY_CN", "FONT_STORY_EN", "FONT_FAQ_CN", "FONT_FAQ_EN",
        "FONT_PROP_CN", "FONT_PROP_EN", "FONT_POST_CN", "FONT_POST_EN", "FONT_BOOST_CN", "FONT_BOOST_EN",
        "FONT_BTNIMAGE_CN", "FONT_BTNIMAGE_EN", "FONT_SUBTAB_CN", "FONT_SUBTAB_EN"
    };

    /// <summary>
    /// Two passes: first each configured size replaces its field, then the localized fields are
    /// pointed at the EN or CN variant, so they pick up values loaded in the first pass.
    /// </summary>
    public static void LoadFont()
    {
        var n = FontFACE.Length;
        for (var e = 0; e < n; e++)
        {
            var szName = FontFACE[e];
            // A name missing from the map leaves its field at the initial value or whatever an
            // earlier LoadFont call set.
            if (mb.font_app_map.ContainsKey(szName))
            {
                var f = (mb_font_app)mb.font_app_map[szName];
                // The single config value becomes both scale axes, e.g. fVal 20 gives (20, 20, 1).
                var s = new Vector3(f.fVal, f.fVal, 1.0f);
                // Case numbers must match positions in FontFACE; an index with no case falls to
                // default and is dropped.
                switch (e)
                {
                    case 0:
                        FONT_HEAD_001 = s;
                        break;
                    case 1:
                        FONT_HEAD_002 = s;
                        break;
                    case 2:
                        FONT_HEAD_003 = s;
                        break;
                    case 3:
                        FONT_HEAD_004 = s;
                        break;
                    case 4:
                        FONT_HEAD_005 = s;
                        break;
                    case 5:
                        FONT_HEAD_006 = s;
                        break;
                    case 6:
                        FONT_DESC_001 = s;
                        break;
                    case 7:
                        FONT_DESC_002 = s;
                        break;
                    case 8:
                        FONT_DESC_003 = s;
                        break;
                    case 9:
                        FONT_CHAT_001 = s;
                        break;
                    case 10:
                        FONT_TABLABEL = s;
                        break;
                    case 11:
                        FONT_COUNT_001 = s;
                        break;
                    case 12:
                        FONT_COUNT_002 = s;
                        break;
                    case 13:
                        FONT_COUNT_003 = s;
                        break;
                    case 14:
                        FONT_BUTTON = s;
                        break;
                    case 15:
                        FONT_STATUS = s;
                        break;
                    case 16:
                        FONT_FINISH_001 = s;
                        break;
                    case 17:
                        FONT_MEMO_004 = s;
                        break;
                    case 18:
                        FONT_MEMO_005 = s;
                        break;
                    case 19:
                        FONT_MEMO_LABEL = s;
                        break;
                    case 20:
                        FONT_MEMO_006 = s;
                        break;
                    case 21:
                        FONT_MEMO_007 = s;
                        break;
                    case 22:
                        FONT_BUFFTIME_001 = s;
                        break;
                    case 23:
                        FONT_DESC_CN = s;
                        break;
                    case 24:
                        FONT_DESC_EN = s;
                        break;
                    case 25:
                        FONT_BUTTON_CN = s;
                        break;
                    case 26:
                        FONT_BUTTON_EN = s;
                        break;
                    case 27:
                        FONT_REWARD_CN = s;
                        break;
                    case 28:
                        FONT_REWARD_EN = s;
                        break;
                    case 29:
                        FONT_FLEET_CN = s;
                        break;
                    case 30:
                        FONT_FLEET_EN = s;
                        break;
                    case 31:
                        FONT_SERVER_CN = s;
                        break;
                    case 32:
                        FONT_SERVER_EN = s;
                        break;
                    case 33:
                        FONT_STORY_CN = s;
                        break;
                    case 34:
                        FONT_STORY_EN = s;
                        break;
                    case 35:
                        FONT_FAQ_CN = s;
                        break;
                    case 36:
                        FONT_FAQ_EN = s;
                        break;
                    case 37:
                        FONT_PROP_CN = s;
                        break;
                    case 38:
                        FONT_PROP_EN = s;
                        break;
                    case 39:
                        FONT_POST_CN = s;
                        break;
                    case 40:
                        FONT_POST_EN = s;
                        break;
                    case 41:
                        FONT_BOOST_CN = s;
                        break;
                    case 42:
                        FONT_BOOST_EN = s;
                        break;
                    case 43:
                        FONT_BTNIMAGE_CN = s;
                        break;
                    case 44:
                        FONT_BTNIMAGE_EN = s;
                        break;
                    case 45:
                        FONT_SUBTAB_CN = s;
                        break;
                    case 46:
                        FONT_SUBTAB_EN = s;
                        break;
                    default:
                        break;
                } //end switch
            } //endif
        } //end for for FontFACE

        // Only k_loc_en selects the EN variants; every other language value takes the CN branch.
        var nLan = M3UIPrefs.GetLanguage();
        if (nLan == M3UIPrefs.k_loc_en)
        {
            FONT_DESC_LOC = FONT_DESC_EN;
            // Overwrites the FONT_BUTTON value loaded at index 14, so that entry in the map has no
            // lasting effect after this call.
            FONT_BUTTON = FONT_BUTTON_EN;
            FONT_REWARD_LOC = FONT_REWARD_EN;
            FONT_FLEET_LOC = FONT_FLEET_EN;
            FONT_SERVER_LOC = FONT_SERVER_EN;
            FONT_STORY_LOC = FONT_STORY_EN;
            FONT_FAQ_LOC = FONT_FAQ_EN;
            FONT_PROP_LOC = FONT_PROP_EN;
            FONT_POST_LOC = FONT_POST_EN;
            FONT_BOOST_LOC = FONT_BOOST_EN;
            FONT_BTNIMAGE = FONT_BTNIMAGE_EN;
            FONT_SUBTAB_LOC = FONT_SUBTAB_EN;
        }
        else
        {
            FONT_DESC_LOC = FONT_DESC_CN;
            FONT_BUTTON = FONT_BUTTON_CN;
            FONT_REWARD_LOC = FONT_REWARD_CN;
            FONT_FLEET_LOC = FONT_FLEET_CN;
            FONT_SERVER_LOC = FONT_SERVER_CN;
            FONT_STORY_LOC = FONT_STORY_CN;
            FONT_FAQ_LOC = FONT_FAQ_CN;
            FONT_PROP_LOC = FONT_PROP_CN;
            FONT_POST_LOC = FONT_POST_CN;
            FONT_BOOST_LOC = FONT_BOOST_CN;
            FONT_BTNIMAGE = FONT_BTNIMAGE_CN;
            FONT_SUBTAB_LOC = FONT_SUBTAB_CN;
        }
    }

    //UI 属性 快捷操作方式
    public static void SetTeLabelInst(UILabel s, bool inst)
    {
        if (s == null)
        {
            return;
        }

        // Compares the object's own active flag, not its hierarchy state, and skips SetActiveSelf
        // when nothing would change.
        var bOld = NGUITools.GetActiveSelf(s.gameObject);
        if (bOld == inst)
        {
            return;
        }
        NGUITools.SetActiveSelf(s.gameObject, inst);
    }

    public static void SetTeLabelScale(UILabel s, Vector3 val)
    {
        if (s == null)
        {
            return;
        }

        // Writes the vector as localScale, so the size vectors above act directly as the label's
        // pixel scale.
        var tf = s.cachedTransform;
        tf.localScale = val;
    }

    public static void SetTeIconInst(UISprite s, bool inst)
    {
        if (s == null)
        {
            return;
        }

        var bOld = NGUITools.GetActiveSelf(s.gameObject);
        if (bOld == inst)
        {
            return;
        }

        NGUITools.SetActiveSelf(s.gameObject, inst);
    }

    public static void SetTeIconScale(UISprite s, Vector3 val)
    {
        if (s == null)
        {
            return;
        }

        var tf = s.cachedTransform;
        tf.localScale = val;
    }

    public static void SetImageButtonInst(GameObject go, bool inst)
    {
        // Returns quietly when the object has no UIImageButton; isEnabled toggles the button's
        // enabled state, not the object's activity.
        var t1 = GCBetter.X_GetComponent<UIImageButton>(go);
        if (t1 == null)
        {
            return;
        }
        t1.isEnabled = inst;
    }

    public static void SetImageButtonSprite(GameObject go, string hoverName)
    {
        var t1 = GCBetter.X_GetComponent<UIImageButton>(go);
        if (t1 == null)
        {
            return;
        }

        // Pressed sprites follow a "_Down" suffix rule: "Btn_Ok" gives pressed "Btn_Ok_Down", with
        // hover and normal both "Btn_Ok".
        t1.hoverSprite = hoverName;
        t1.pressedSprite = hoverName + "_Down";
        t1.normalSprite = hoverName;
        // Sets the shown sprite at once instead of waiting for the next button state change.
        t1.target.spriteName = hoverName;
    }

    public static void SetTeColInst(GameObject go, bool inst)
    {
        var box = GCBetter.X_GetComponent<BoxCollider>(go);
        if (box == null)
        {
            return;
        }

        // Only the BoxCollider component is switched; the object and its visuals stay as they are.
        box.enabled = inst;
    }

    public static void SetButtonIcon(GameObject go, bool inst)
    {
        var old = NGUITools.GetActiveSelf(go);
        if (old == inst)
        {
            return;
        } //if same skip huge update

        // Uses NGUITools.SetActive, NGUI's recursive activation, rather than the SetActiveSelf
        // used by the other helpers here.
        NGUITools.SetActive(go, inst);
    }

    public static void SetSignetIcon(HordeSignet s, bool inst)
    {
        if (s == null)
        {
            return;
        }
        // Checks and switches s.signet, not the HordeSignet's own object.
        var old = NGUITools.GetActiveSelf(s.signet);
        if (old == inst)
        {
            return;
        } //if same skip huge update

        NGUITools.SetActive(s.signet, inst);
    }

    public static void SetTeColDepth(GameObject go, float depthZ)
    {
        var box = GCBetter.X_GetComponent<BoxCollider>(go);
        if (box == null)
        {
            return;
        }

        var old = box.center;
        // Keeps the collider centre's x and y and replaces z, e.g. centre (3, 4, 0) with depthZ -5
        // becomes (3, 4, -5).
        box.center = new Vector3(old.x, old.y, depthZ);
    }

    public static void SetTk2DSpriteScale(tk2dSprite s, Vector3 val)
    {
        s.scale = val;
    }

    public static void SetTk2DSpriteInst(tk2dSprite s, bool inst)
    {
        var bOld = NGUITools.GetActiveSelf(s.gameObject);
        if (bOld == inst)
        {
            return;
        }

        NGUITools.SetActiveSelf(s.gameObject, inst);
    }

    public static void SetTk2DTextInst(tk2dTextMesh s, bool inst)
    {
        var bOld = NGUITools.GetActiveSelf(s.gameObject);
        if (bOld == inst)
        {
            return;
        }

        NGUITools.SetActiveSelf(s.gameObject, inst);
    }

    public static void SetAnimatorFX(tk2dSpriteAnimator s, bool inst)
    {
        // Unlike the other Inst helpers, no same-state check: SetActiveSelf is called every time.
        NGUITools.SetActiveSelf(s.gameObject, inst);
    }

    public static void SetCheckBoxInst(UIToggledObjects s, bool inst)
    {
        if (s == null)
        {
            return;
        }

        // Switches the collider on the checkbox object itself so it stops or resumes taking
        // touches.
        var col = GCBetter.X_GetComponent<Collider>(s);
        if (col != null)
        {
            col.enabled = inst;
        }

        // The true argument includes inactive labels, so labels hidden earlier are found and can
        // be shown again.
        var list = s.GetComponentsInChildren<UILabel>(true);
        var n = list.Length;
        for (var e = 0; e < n; e++)
        {
            if (list[e] != null)
            {
                SetTeLabelInst(list[e], inst);
            }
        } //end for
    }

    //tweens and timers
    public static void FadeTo(ref TabFader s)
    {
        // Kill(false) stops the running tween without completing it, so its OnComplete callback
        // does not fire for the interrupted fade.
        if (s.Fader != null)
        {
            s.Fader.Kill(false);
            s.Fader = null;
        }

        // Forcing alpha to 0 makes every call start from fully transparent, even if the previous
        // fade was interrupted halfway.
        s.alpha = 0.0f;
        s.Fader = DOTween.To(s.AlphaGetter, s.AlphaSetter, 1.0f, 0.35f);
        s.Fader.SetDelay(0.087f);
        s.Fader.SetAutoKill(true);
        s.Fader.OnStart(s.onStartedCallback_s);
        s.Fader.OnComplete(s.completeCallback_s);
        // Fixed update with the independent flag set, so the fade ignores Time.timeScale and still
        // runs while the game is paused.
        s.Fader.SetUpdate(UpdateType.Fixed, true);
        s.Fader.Play();
    }

    public static void UpdownFadeTo(ref BuiltinFader s)
    {
        if (s.Fader != null)
        {
            s.Fader.Kill(false);
            s.Fader = null;
        }
        s.alpha = 0.0f;
        // Same start as FadeTo but with a shorter delay, linear ease and no start or complete
        // callbacks.
        s.Fader = DOTween.To(s.AlphaGetter, s.AlphaSetter, 1f, 0.35f);
        s.Fader.SetDelay(0.067f);
        s.Fader.SetAutoKill(true);
        s.Fader.SetUpdate(UpdateType.Fixed, true);
        s.Fader.SetEase(Ease.Linear);
        s.Fader.Play();
    }

    //快捷声音
    public static void PlayButtonSound()
    {
        PlaySound(29);
    }

    public static void PlayTankSound()
    {
        PlaySound(16);
    }

    private static void PlaySound(int id)
    {
        // An effect setting of 0 silences all effect sounds; any other value plays them.
        var nOpen = SettingsData.GetSettingsOpen("settings:effect");
        if (0 == nOpen)
        {
            return;
        }

        if (mb.sound_map.ContainsKey(id))
        {
            var ms = (mb_sound)mb.sound_map[id];
            // Ids missing from mb.sound_map fall back to the "Sound/Button" clip, so an unknown id
            // still makes the default click.
            SoundSpawner.PlaySound("Sound/" + ms.szPath, false);
        }
        else
        {
            SoundSpawner.PlaySound("Sound/Button", false);
        }
    }

    public static void PlayCloseSound()
    {
        PlayButtonSound();
    }

    public static void CheckBox_onToggle_Sound()
    {
        // Outside a touch event currentTouch or its pressed object is null, so toggles changed
        // from code stay silent.
        var t = UICamera.currentTouch;
        //一定要检查当前的，非当前时不响应
        if (t == null || t.pressed == null)
        {
            return;
        }
        PlayButtonSound();
    }

    #region UNITY_QUICK

    /// <summary>
    /// Shared by LoadUI and GetCacheUIname; keyed by the string's GetHashCode, with the "Ui/" path
    /// as the value.
    /// </summary>
    private static readonly Dictionary<int, string> cacheUINamedLists = new Dictionary<int, string>(20);

    public static GameObject LoadUI(string n)
    {
        var szPath = String.Empty;
        // A null name throws here, before any lookup.
        var nHashCode = n.GetHashCode();
        if (cacheUINamedLists.ContainsKey(nHashCode))
        {
            szPath = cacheUINamedLists[nHashCode];
        }
        else
        {
            //1st.ui cache
            szPath = "Ui/" + n;
            cacheUINamedLists.Add(nHashCode, szPath);
        }
        // Resources.Load gives null for a missing path, and the as-cast gives null for a
        // non-GameObject asset, e.g. "Confirm" loads "Ui/Confirm".
        return UnityEngine.Resources.Load(szPath) as GameObject;
    }

    public static String GetCacheUIname(string path)
    {
        // Builds and caches the same "Ui/" path as LoadUI but returns it without loading anything.
        var sRetv = String.Empty;
        var nHashCode = path.GetHashCode();
        if (cacheUINamedLists.ContainsKey(nHashCode))
        {
            sRetv = cacheUINamedLists[nHashCode];
        }
        else
        {
            //1st.ui cache
            sRetv = "Ui/" + path;
            cacheUINamedLists.Add(nHashCode, sRetv);
        }
        return sRetv;
    }

    public static void ForceScaleOut(this TabScaler spScalar)
    {
        // Speed-based, so the value is scale units per second, not a duration. Going out runs
        // twice as fast as ScaleSpeed: with ScaleSpeed 2, shrinking from 1 to 0.85 takes 0.15 / 4
        // = 0.0375 s.
        var scaling = M3UI2DFrame.ScaleSpeed * 2.0f;
        // No handle to this tween is kept, so it cannot be killed from here before it finishes.
        var sc = DOTween.To(spScalar.ScaleGetter, spScalar.ScaleSetter, 0.85f, scaling);
        sc.SetAutoKill();
        sc.SetSpeedBased(true);
        sc.SetEase(Ease.Linear);
        sc.SetUpdate(UpdateType.Fixed, true);
        sc.OnComplete(spScalar.completeCallback_s);
        sc.Play();
    }

    public static void ForceScaleTo(this TabScaler spScalar)
    {
        var scaling = M3UI2DFrame.ScaleSpeed;
        // Returns the scale to 1.0 at the plain ScaleSpeed rate; OnComplete fires when it arrives.
        var sc = DOTween.To(spScalar.ScaleGetter, spScalar.ScaleSetter, 1.0f, scaling);
        sc.SetAutoKill();
        sc.SetSpeedBased(true);
        sc.SetEase(Ease.Linear);
        sc.SetUpdate(UpdateType.Fixed, true);
        sc.OnComplete(spScalar.completeCallback_s);
        sc.Play();
    }

    public static void ForceFadeTo(ref TabFader s)
    {
        if (s.Fader != null)
        {
            s.Fader.Kill(false);
            s.Fader = null;
        }
        s.alpha = 0.0f;
        s.Fader = DOTween.To(s.AlphaGetter, s.AlphaSetter, 1.0f, 0.37f);
        s.Fader.SetUpdate(UpdateType.Fixed, true);
        // AutoKill is off, so the finished tween stays alive in s.Fader until the next fade call
        // kills it.
        s.Fader.SetAutoKill(false);
        s.Fader.SetDelay(0.087f);
        s.Fader.OnStart(s.onStartedCallback_s);
        s.Fader.OnComplete(s.completeCallback_s);
        s.Fader.Play();
    }

    public static void ForceFadeOut(ref TabFader s)
    {
        // Fades out over 0.35 s after a 0.12 s wait.
        ForceFadeOutOnTime(ref s, 0.35f, 0.12f);
    }

    public static void ForceFadeOutOnTime(ref TabFader s, float ms, float wait_ms)
    {
        if (s.Fader != null)
        {
            s.Fader.Kill(false);
            s.Fader = null;
        }
        s.alpha = 1.0f;
        // Both arguments go to DOTween as seconds: duration ms, start delay wait_ms; alpha is
        // forced to 1 first so the fade always runs from opaque to 0.
        s.Fader = DOTween.To(s.AlphaGetter, s.AlphaSetter, 0.00f, ms);
        s.Fader.SetDelay(wait_ms);
        s.Fader.SetAutoKill(true);
        s.Fader.SetUpdate(UpdateType.Fixed, true);
        s.Fader.OnComplete(s.completeCallback_s);
        s.Fader.Play();
    }

    /// <summary>
    /// Click feedback without a bright material: s.img darkens to half brightness and comes back,
    /// as FlashBrightDelegate does.
    /// </summary>
    public static void FlashGrayDelegate(FlashOkFader s)
    {
        FlashBrightDelegate(s, 0.5f);
    }

    /// <summary>
    /// Click feedback: the brightness of s goes to bright and back to 1 (FlashBrightPhase1stCallback),
    /// with touch blocked until it ends.
    /// </summary>
    public static void FlashBrightDelegate(FlashOkFader s, float bright)
    {
        // Touch stays blocked from here until phase 2 completes, about 0.54 s for the two 0.27 s
        // phases.
        M3GameTe.TouchProtect(true);
        s.Flash1 = DOTween.To(s.BrightnessGetter, s.BrightnessSetter, bright, 0.27f);
        s.Flash1.SetSpeedBased(false);
        s.Flash1.SetAutoKill(true);
        s.Flash1.SetEase(Ease.Linear);
        s.Flash1.SetUpdate(UpdateType.Fixed, true);
        // Chains the second phase on completion instead of running both tweens at once, so
        // brightness goes out to bright and only then back.
        s.Flash1.OnComplete(() => s.FlashBrightPhase1stCallback());
        s.Flash1.Play();
    }

    /// <summary>
    /// Second phase: brightness back to 1 over 0.27 s, then touch is released before the completion
    /// callback runs.
    /// </summary>
    private static void FlashBrightPhase1stCallback(this FlashOkFader s)
    {
        s.Flash2 = DOTween.To(s.BrightnessGetter, s.BrightnessSetter, 1.0f, 0.27f);
        s.Flash2.SetSpeedBased(false);
        s.Flash2.SetAutoKill(true);
        s.Flash2.SetEase(Ease.Linear);
        s.Flash2.SetUpdate(UpdateType.Fixed, true);
        s.Flash2.OnComplete(()=>
                             {
                                 M3GameTe.TouchProtect(false);
                                 // Touch is unlocked first, so the callback can start input-driven
                                 // work right away.
                                 FlashOkFader.completeCallback_s(s);
                             });
        s.Flash2.Play();
    }

    public static void SlideInfeedOut(TabSlider infeed, float S)
    {
        if (infeed.Fader != null)
        {
            infeed.Fader.Kill(false);
            infeed.Fader = null;
        }

        // Speed-based: SlideSpeed is distance per second, so duration grows with |S|, e.g. S 400
        // at SlideSpeed 2000 slides out in 0.2 s.
        var scaling = M3UI2DFrame.SlideSpeed;
        // Resetting slide2 to zero makes every slide-out start from the rest position, from
        // (0,0,0) to (S,0,0).
        infeed.slide2 = new Vector3(0.0f, 0.0f, 0.0f);
        var vS = new Vector3(S, 0.0f, 0.0f);
        infeed.Fader = DOTween.To(infeed.Slide2Getter, infeed.Slide2Setter, vS, scaling);
        infeed.Fader.SetSpeedBased();
        infeed.Fader.SetUpdate(UpdateType.Fixed, true);
        infeed.Fader.SetEase(Ease.Linear);
        infeed.Fader.OnComplete(infeed.completeCallback_infeed);
        infeed.Fader.SetAutoKill(true);
        infeed.Fader.Play();
    }

    public static void SlideInfeedTo(TabSlider infeed, float S)
    {
        if (infeed.Fader != null)
        {
            infeed.Fader.Kill(false);
            infeed.Fader = null;
        }
        var scaling = M3UI2DFrame.SlideSpeed;
        // Reverse of SlideInfeedOut: jumps to (S,0,0) and slides back to zero at the same speed.
        infeed.slide2 = new Vector3(S, 0.0f, 0.0f);
        infeed.Fader = DOTween.To(infeed.Slide2Getter, infeed.Slide2Setter, Vector3.zero, scaling);
        infeed.Fader.SetSpeedBased();
        infeed.Fader.SetUpdate(UpdateType.Fixed, true);
        infeed.Fader.SetEase(Ease.Linear);
        infeed.Fader.SetAutoKill();
        infeed.Fader.OnComplete(infeed.completeCallback_infeed);
        infeed.Fader.Play();
    }

    public static void SimpConfirmOkOnly(String szStr)
    {
        // Returns when no confirm frame could be obtained.
        var msBox = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (msBox == null)
        {
            return;
        }
        // Both finish handlers are attached before Build and Popup, the scaler as the first entry
        // and the fader after it.
        msBox.Set1stOnFinished(msBox.M3UI_DOUpdateScaler, true);
        msBox.AddOnFinished(msBox.M3UI_DOUpdateFader, true);
        msBox.Build(szStr, null);
        msBox.M3UC_SetChoice(2);
        // Shown at DEPTH_TOP4 with the text built just above.
        msBox.Popup(M3UI2DParent.DEPTH_TOP4);
    }

    public static UISprite FindCall_img(Transform s, String n)
    {
        if (s == null)
        {
            return null;
        }
        // FindChild matches a direct child name or a slash path; a null parent or a missing child
        // gives null.
        var tChd = s.FindChild(n);
        return (tChd != null) ? GCBetter.X_GetComponent<UISprite>(tChd) : null;
    }

    public static UISprite FindCall_imgX(this GameObject s, String n)
    {
        if (s == null)
        {
            return null;
        }
        return FindCall_img(s.transform, n);
    }

    public static tk2dSprite Tk2D_FindCall_imgX(this GameObject s, String n)
    {
        if (s == null)
        {
            return null;
        }
        // Goes through FindCall_objX and returns null if the child or its tk2dSprite is missing.
        var go = FindCall_objX(s, n);
        return (go != null) ? GCBetter.X_GetComponent<tk2dSprite>(go) : null;
    }

    public static UILabel FindCall_label(Transform s, String n)
    {
        if (s == null)
        {
            return null;
        }
        var tChd = s.FindChild(n);
        return (tChd != null) ? GCBetter.X_GetComponent<UILabel>(tChd) : null;
    }

    public static UILabel FindCall_labelX(this GameObject s, String n)
    {
        if (s == null)
        {
            return null;
        }
        return FindCall_label(s.transform, n);
    }

    public static GameObject FindCall_objX(this GameObject s, String n)
    {
        if (s == null)
        {
            return null;
        }
        return FindCall_obj(s.transform, n);
    }

    public static GameObject FindCall_obj(Transform s, String n)
    {
        if (s == null)
        {
            return null;
        }
        // Returns the child's GameObject, or null when no child matches n.
        var tChd = s.FindChild(n);
        return (tChd != null) ? tChd.gameObject : null;
    }

    public static Transform FindCall(Transform s, String n)
    {
        if (s == null)
        {
            return null;
        }
        var tChd = s.FindChild(n);
        return tChd;
    }

    public static float GetSvGap()
    {
        // Falls back to 45 when key 802 is missing from mb.cmndef_map; otherwise returns that
        // entry's fVal.
        var dflt = 45.0f;
        if (mb.cmndef_map.ContainsKey(802))
        {
            var ms = mb.cmndef_map[802];
            dflt = ms.fVal;
        }
        return dflt;
    }

    #endregion
}
