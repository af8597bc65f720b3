/*
 * Lets the player pick one of three saved formations and either load it or save the current
 * formation over it, for the screen that M3DefendHero.sSelectState names: 1 is defend, 2 is combat
 * and 3 is arena. formSelId follows the checkboxes, and ToBuild shows each slot's ship icon. A
 * load closes the dialog with a scale and fade while touch is blocked. A save first registers a
 * callback with CombatForm and then sends the request; the local slot, hero id and icon are
 * updated, and the dialog closed, inside that callback.
 */
using UnityEngine;

public class M3XForm : M3UI2DFrame
{
    //UI 组件
    //UI 表单 选择 阵型
    public GameObject GoFormCheck;
    public GameObject ButtonBot;
    public UILabel biaoTi;
    public GameObject closeButton;
    public GameObject MaskGE;
    public GameObject GE;

    private GameObject loadBtn;
    private UILabel loadBtnLabel;
    private GameObject saveBtn;
    private UILabel saveBtnLabel;

    private int formSelId = 0;
    private UICheckbox[] formGoSel = new UICheckbox[3];
    private UISprite[] formTankIcon = new UISprite[3];

    private TabScaler SScaler = new TabScaler();

    void Awake()
    {
        Init();
    }

    void Init()
    {
        SFader_s.Init(MaskGE);
        SScaler.Init(GE);
        InitTabButton();
    }

    void InitTabButton()
    {
        biaoTi.text = mb.GetLangByTag("choose_formation"); //choose_formation 选择编队
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        //GoFormCheck
        loadBtn = M3CC_LABEL.FindCall_objX(ButtonBot, "loadButton");
        loadBtnLabel = M3CC_LABEL.FindCall_labelX(loadBtn, "Label");
        loadBtnLabel.text = mb.GetLangByTag("load_format");
				
        M3CC_LABEL.SetTeLabelScale(loadBtnLabel, M3CC_LABEL.FONT_BUTTON);
        UIEventListener.Get(loadBtn).onClick = M3UI_onLoadBtnHandler;

        saveBtn = M3CC_LABEL.FindCall_objX(ButtonBot, "saveButton");
        saveBtnLabel = M3CC_LABEL.FindCall_labelX(saveBtn, "Label");
        saveBtnLabel.text = mb.GetLangByTag("save_format");
				
        M3CC_LABEL.SetTeLabelScale(saveBtnLabel, M3CC_LABEL.FONT_BUTTON);
        UIEventListener.Get(saveBtn).onClick = M3UI_onSaveBtnHandler;

        int sNums = 3;
        for (int sld = 0; sld < sNums; sld++)
        {
            string sRep = string.Format("form-{0}", sld + 1);
            GameObject goForm = M3CC_LABEL.FindCall_objX(GoFormCheck, sRep);
            formTankIcon[sld] = M3CC_LABEL.FindCall_imgX(goForm, "TankIcon");
            formGoSel[sld] = goForm.GetComponent<UICheckbox>();
            // All three checkboxes share one handler, which rescans them rather than reading which
            // one changed.
            EventDelegate.Set(formGoSel[sld].onChange, M3UI_onSelectChange);
        }

        UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
    }

    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        // Touch is released and the dialog dismissed when the scale-out finishes; the fade runs
        // alongside without callbacks.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);

        SScaler.AddOnFinished(DismissPanel, true);

        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    void M3UI_onLoadBtnHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
				
        M3CC_SHIP_AP.RefreshCmd();

        // Each state clears that screen's current forces, applies the selected slot and then
        // refreshes the screen. States other than 1 to 3 only close the dialog.
        int sSelectState = M3DefendHero.sSelectState; //当前状态
        switch (sSelectState)
        {
            case 3:
                {
                    M3CC_ARENA.ARENA_SetZero();
                    CombatForm.CAST_onArenaFormForces(formSelId);
                    M3UIArena.StatsUpdateFormForces();
                    break;
                }
            case 2:
                {
                    M3CC_SHIP_DEFIND.COMBAT_SetZero();
                    CombatForm.CAST_onCombatFormForces(formSelId);
                    M3UIDefended.StatsUpdateFormForces();
                    break;
                }
            case 1:
                {
                    M3CC_SHIP_DEFIND.COMBAT_SetZero();
                    CombatForm.CAST_onDefendFormForces(formSelId);
                    M3UIDefended.StatsUpdateFormForces();

                    break;
                }
            default:
                break;
        }


        M3UI_onCloseGUI(closeButton);
    }

    void M3UI_onSaveBtnHandler(GameObject go)
    {
        int sSelectState = M3DefendHero.sSelectState; //当前状态
        // Indexed by sSelectState, this gives the hero that owns the formation for states 1 to 3,
        // with 0 at either end.
        int[] S_heroStateID = new int[]
        {
            0,
            M3CC_SHIP_DEFIND.s_DefendHeroID, //1
            M3CC_SHIP_DEFIND.s_CombatHeroID, //2
            M3CC_ARENA.s_MirrorHeroID,//3
            0
        };
        // The slot and its formation are captured now, so a checkbox change before the reply
        // cannot redirect the save. The reply writes them back, records the hero, refreshes that
        // slot's icon and closes the dialog.
        format[] formset = CombatForm.s_CombatForm[formSelId].formset;
        int sSaveSlot = formSelId;
        CombatForm.SetOnSetformatRst(()=>
        {
            // The slot is the one selected when the save was pressed.
            CombatForm.s_CombatForm[sSaveSlot].formset = formset;
            CombatForm.s_CombatForm[sSaveSlot].heroID = S_heroStateID[sSelectState];
            int ShipID = GetShipID_form(sSaveSlot);
            if (mb.ship_app_map.ContainsKey(ShipID))
            {
                mb_ship_app sApp = mb.ship_app_map[ShipID];
                formTankIcon[sSaveSlot].spriteName = sApp.szIconAddr;
            }
            else
            {
                formTankIcon[sSaveSlot].spriteName = "format";
            }

            M3UI_onCloseGUI(closeButton);
        });

        switch (sSelectState)
        {
            case 3:
                {
                    CombatForm.CAST_ReqArenaSetFormat(formSelId, S_heroStateID[sSelectState], ref formset);
                    break;
                }
            case 2:
                {
                    CombatForm.CAST_ReqCombatSetFormat(formSelId, S_heroStateID[sSelectState], ref formset);
                    break;
                }
            case 1:
                {
                    CombatForm.CAST_ReqDefendSetFormat(formSelId, S_heroStateID[sSelectState], ref formset);
                    break;
                }
            default:
                break;
        }
    }

    void M3UI_onSelectChange()
    {
        for (int sld = 0; sld < 3; sld++)
        {
            UICheckbox uiCb = formGoSel[sld];
            // If more than one box is checked, the highest index wins; with none checked,
            // formSelId keeps its last value.
            if (uiCb.value == true)
            {
                formSelId = sld;
            }
        }
    }

    public void ToBuild()
    {
         for (int sld = 0; sld < 3; sld++)
         {
             // When the id found has no appearance entry, the generic format sprite is shown.
             int ShipID = GetShipID_form(sld);
             if (mb.ship_app_map.ContainsKey(ShipID))
             {
                 mb_ship_app sApp = mb.ship_app_map[ShipID];
                 formTankIcon[sld].spriteName = sApp.szIconAddr;
             }
             else
             {
                 formTankIcon[sld].spriteName = "format";
             }
         }
    }
    /// <summary>
    /// Scans the first six positions of the slot's formation and returns the first ship id that has
    /// appearance data, or 0 if none does. For example, positions holding 0, 0 and then a listed
    /// ship id yield that third id.
    /// </summary>
    private static int GetShipID_form(int SIdx)
    {
        FormSCard sCard = CombatForm.s_CombatForm[SIdx];
        for (int i = 0; i < 6; i++)
        {
            int ShipIdxID = sCard.formset[i].wShipID1; //ShipIdx ID
            if (mb.ship_app_map.ContainsKey(ShipIdxID))
            {
                return ShipIdxID;
            }
        }
        return 0;
    }

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    public void M3UI_DOUpdateScaler() {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
}
