/*
 * Runs the battle playback dialog. On wake it loads slot positions, creates six fleet animators
 * per side, twelve buff icons per side, two hero icons and the overlay tweens, and clears the
 * shared CombatSCard queues. Start slides the two VS banners in from opposite sides. When the V
 * banner lands, a 0.7 s timer starts a coroutine that drains CombatSCard.instructs and sends each
 * command to a fleet animator or to the prop and cannon flash overlays. Build must run after
 * CombatSCard is filled, and a static handler keyed on CombatSCard.OpFromGUI ends the fight when
 * the queue runs dry or skip is pressed.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class M3UICombat : M3UIDialogFrame {
    /// <summary>
    /// Parents for spawned bullets and damage text, reached through STab and STab_d by side number
    /// 1 or 2.
    /// </summary>
    public GameObject ByBR1;                    // for A(1ST,2ND) 
    public GameObject ByBR2;                    // for D(2ND,1ST) 
    /// <summary>
    /// Containers under which Init spawns six fleet prefabs each, placed at the StatA or StatD
    /// offsets; each container's local position is also handed to every fleet it holds.
    /// </summary>
    public GameObject ByStationA;               // for A(1ST,2ND) 
    public GameObject ByStationD;               // for D(2ND,1ST) 
    public GameObject skipButton;               // 跳过战斗 
    public GameObject PropBigIcon;              // 道具减伤 
    public GameObject redBorder;                // 舰船掉血 
    public GameObject maskBorder;               // 战斗mask  

    /// <summary>
    /// Sprite whose name PropDmg_FlashBigDouble sets from the looked-up item's icon address.
    /// </summary>
    public UISprite BtPropIcon;
    public UILabel skipButtonLabel;             // 跳过战斗 
    public UILabel ByRound;                     // 合战回合数  

    /// <summary>
    /// Holds the V and S banners, both health bars, and the title and level labels used below.
    /// </summary>
    public FightVS fightVS;                     // 战斗出场双方 
    public GameObject BuffA;                    // 双方战斗BUFF（舰队）
    public GameObject BuffD;

    public GameObject HeroA;                    // 双方战斗主将（舰队）
    public GameObject HeroD;
    private M3HeroIcon ByHeroAIcon = null;
    private M3HeroIcon ByHeroDIcon = null;

    /// <summary>
    /// Used 1-based: CreateBuffIcon6s stores icon vid at vid + 1, so slots 1..12 are filled and
    /// slot 0 stays null.
    /// </summary>
    private M3BuffIcon[] ByBuffIconA = new M3BuffIcon[13]; // 战场双方战斗中BufferIcon  
    private M3BuffIcon[] ByBuffIconD = new M3BuffIcon[13];

    /// <summary>
    /// Side lookup tables filled in Init. Index 0 is null; STab maps 1 to ByBR1 and 2 to ByBR2,
    /// while STab_d maps them the other way, so the same act number gives opposite parents.
    /// </summary>
    private GameObject[] STab = new GameObject[0];
    private GameObject[] STab_d = new GameObject[0];
    public GameObject ByR1_Prefab;
    public GameObject ByR2_Prefab;
    /// <summary>
    /// Slide tweens for the two VS banners; each is killed before a restart and in OnDestroy so
    /// motions never stack.
    /// </summary>
    private Tweener mBtVPos;
    private Tweener mBtSPos;
    /// <summary>
    /// Handle of the pending M3GameTe timer, shared by the fight-start delay and the close delay;
    /// OnDestroy and the skip handler delete it.
    /// </summary>
    private te_t te;
    private IconAtlasList STabBuffIcon;

    private IconAtlasList STabAtlas;                // 合战HeroIcon  
    
    public GameObject CannonBigIcon;            //  攻城掉血技能 
    public UISprite BtCannonIcon;               //         攻城技能的Icon 

    /// <summary>
    /// Tween holders for the overlays; each keeps its running tween in Fader so it can be killed
    /// before a restart or on destroy.
    /// </summary>
    private TabScaler BtPropIconScaler = new TabScaler();
    private TabFader  BtPropIconFader = new TabFader();
    private TabFader BtRedFader = new TabFader();
    private TabFader  BtFightFader = new TabFader();
    /// <summary>
    /// Fleet animators indexed by slot 1..6; index 0 stays empty, matching the unused first entry
    /// of StatA and StatD.
    /// </summary>
    private M3FleetAni[] _ByA = new M3FleetAni[7];
    private M3FleetAni[] _ByD = new M3FleetAni[7];
    
    private TabScaler BtCannonIconScaler = new TabScaler();
    private TabFader BtCannonIconFader = new TabFader();

    // 1ST
    static Vector3[] StatA = 
        { 
        new Vector3(0f, 0f, 0f),
        new Vector3(-119f, -38f, +1f),
        new Vector3(-35, -96f, +1f),
        new Vector3(44f, -151f, +1),
        new Vector3(+-125f, -103f, 0),
        new Vector3(+-45, -160f, 0),
        new Vector3(38f, -217f, 0)
        };
    
    // 2ND     
    static Vector3[] StatD = 
        { 
        new Vector3(0f, 0f, 0f),
        new Vector3(-42f, 103f, +1f),
        new Vector3(40f, 46f, +1f),
        new Vector3(122f, -11f, +1),
        new Vector3(-24f, 164f, 0),
        new Vector3(59f, 105f, 0),
        new Vector3(140f, 49f, 0)
        };

    /// <summary>
    /// Overwrites entries 1..6 of StatA and StatD from PositionHolder assets; entry 0 is never
    /// replaced. The tables are static, so the loaded values are shared by every dialog instance.
    /// </summary>
    public static void InitFromAsset() {
        FromStation_a();
        FromStation_d();
    }

    static void FromStation_a() {
        string szArpg = "mb/-combat-station-a";
        PositionHolder statData = Resources.Load<PositionHolder>(szArpg);
        // Missing asset: keep the built-in positions and return without unloading anything.
        if (statData == null) { return; }
        // Only a list of exactly six positions is applied; any other length leaves the table
        // unchanged, but the asset is still unloaded.
        var isOK = (6 == statData.content.Length);
        if (isOK) {     // 只允许有6个 
            for (int vid = 0; vid < 6; vid++) {
                // content[0] lands in slot 1, since slot numbers start at 1.
                StatA[vid + 1] = statData.content[vid];
            }
        }

        Resources.UnloadAsset(statData);
    }
        
    /// <summary>
    /// Same as FromStation_a, but fills StatD from the second-side asset.
    /// </summary>
    static void FromStation_d() {
        string szArpg = "mb/-combat-station-d";
        PositionHolder statData = Resources.Load<PositionHolder>(szArpg);
        if (statData == null) { return; }
        var isOK = (6 == statData.content.Length);
        if (isOK) {
            for (int vid = 0; vid < 6; vid++) {
                StatD[vid + 1] = statData.content[vid];
            }
        }

        Resources.UnloadAsset(statData);
    }

    /// <summary>
    /// Building everything in Awake means the fleets, icons and faders already exist when Start
    /// begins the intro slides that lead to the command coroutine.
    /// </summary>
    void Awake () {
        Init();
    }

    /// <summary>
    /// Both banners slide at once, but only the V tween has a completion callback, so its arrival
    /// alone schedules the fight start.
    /// </summary>
    void Start() {
        M3UI_onSplash_s();
        M3UI_onSplash_v();
    }

    /// <summary>
    /// Cancels the pending timer and kills every tween this dialog owns, so no callback reaches the
    /// dialog after it is destroyed.
    /// </summary>
    void OnDestroy() {
        if (te != null) {
            M3GameTe.DelTe(te); te = null;
        }
        
        if (mBtVPos != null) { mBtVPos.Kill(); mBtVPos = null; }
        if (mBtSPos != null) { mBtSPos.Kill(); mBtSPos = null; }
        if (BtPropIconFader.Fader != null) { BtPropIconFader.Fader.Kill(); BtPropIconFader.Fader = null; }
        if (BtPropIconScaler.Fader != null) { BtPropIconScaler.Fader.Kill(); BtPropIconScaler.Fader = null; }
        if (BtRedFader.Fader != null) { BtRedFader.Fader.Kill(); BtRedFader.Fader = null; }
        if (BtFightFader.Fader != null) { BtFightFader.Fader.Kill(); BtFightFader.Fader = null; }
        
        if (BtCannonIconFader.Fader != null) { BtCannonIconFader.Fader.Kill(); BtCannonIconFader.Fader = null; }
        if (BtCannonIconScaler.Fader != null) { BtCannonIconScaler.Fader.Kill(); BtCannonIconScaler.Fader = null; }        
    }
    
    public void M3UI_DOOpenSceneFader() {
        
    }

    /// <summary>
    /// Shifts the V banner 400 units left of its placed position, then tweens it back. With
    /// SetSpeedBased the 500 is units per second, so the trip takes 0.8 s. It runs on the fixed
    /// update and ignores time scale, and on arrival VS_completeCallback schedules the fight start.
    /// </summary>
    private void M3UI_onSplash_v() {
        if (mBtVPos != null) { mBtVPos.Kill(); mBtVPos = null; }
        
        var p = fightVS.V.transform;
        // orgPos is read before the shift and is the tween's destination, so the banner ends
        // exactly where the layout placed it.
        var orgPos = p.localPosition;
        var curPos = orgPos + new Vector3(-400f, 0f, 0f);
        p.localPosition = curPos;

        // The true argument snaps positions to whole units during the move.
        mBtVPos = p.DOLocalMove(orgPos, 500f, true);
        mBtVPos.SetAutoKill(true);
        mBtVPos.SetSpeedBased();
        mBtVPos.SetEase(Ease.Linear);
        mBtVPos.SetUpdate(UpdateType.Fixed, true);
        mBtVPos.OnComplete(VS_completeCallback);
        mBtVPos.Play();
        PrivatePlaySound("Sound/Fight_VS");
    }

    /// <summary>
    /// Plays a sound only when the effect setting is on; a value of 0 means sound effects are off.
    /// </summary>
    private static void PrivatePlaySound(string n) {
        var isOpen = SettingsData.GetSettingsOpen("settings:effect");
        if (isOpen == 0) {
            return;
        }

        SoundSpawner.PlaySound(n, false);
    }

    /// <summary>
    /// Mirror of the V slide: it starts 400 units to the right and moves left at the same speed,
    /// with no completion callback.
    /// </summary>
    private void M3UI_onSplash_s() {
        if (mBtSPos != null) { mBtSPos.Kill(); mBtSPos = null; }

        var p = fightVS.S.transform;
        var orgPos = p.localPosition;
        var curPos = orgPos + new Vector3(400f, 0f, 0f);
        p.localPosition = curPos;

        mBtSPos = p.DOLocalMove(orgPos, 500f, true);
        mBtSPos.SetSpeedBased();
        mBtSPos.SetAutoKill(true);
        mBtSPos.SetEase(Ease.Linear);
        mBtSPos.SetUpdate(UpdateType.Fixed, true);
        mBtSPos.Play();
    }

    /// <summary>
    /// Waits 0.7 s after the V banner lands before the command coroutine starts.
    /// </summary>
    private void VS_completeCallback() {
        float secs = 0.7f;
        WaitingForStartFight(secs);
    }

    /// <summary>
    /// Unknown ids return early, after any running scale tween has been killed. Known ids set the
    /// sprite and play a sound for the airstrike and EPB ids. After a 0.27 s delay the icon scales
    /// from 1 to 3 over 0.37 s while a separate fade runs, and PropDmg_FlashComplete is registered
    /// as the scaler's finish handler.
    /// </summary>
    public void PropDmg_FlashBigDouble(int propID) {
        // Killing first makes a new prop hit restart the pop instead of running two scale tweens
        // on one icon.
        if (BtPropIconScaler.Fader != null) { BtPropIconScaler.Fader.Kill(); BtPropIconScaler.Fader = null; }
        if (mb.item_app_map.ContainsKey(propID) == false) {
            return;
        }
        mb_item_app mbItem = mb.item_app_map[propID];
        BtPropIcon.spriteName = mbItem.szIconAddr;
        
        if (propID == M3CC_UID.ITEM_AIRSTRIKE) {
            M3FleetAni.PlaySound(30);
        } else if (propID == M3CC_UID.ITEM_EPB_BOMB) {
            M3FleetAni.PlaySound(31);
        }

        M3CC_LABEL.SetButtonIcon(PropBigIcon, true);
        float secs = 0.37f;
        float delay = 0.27f /* 该阶段无任何操作 */;

        BtPropIconScaler.SetOnFinished(PropDmg_FlashComplete);
        BtPropIconScaler.scale = 1f;
        // Drives the scaler's scale value through its getter and setter, from 1 up to 3.
        BtPropIconScaler.Fader = DOTween.To(BtPropIconScaler.ScaleGetter, BtPropIconScaler.ScaleSetter, 3f, secs);
        BtPropIconScaler.Fader.OnComplete(BtPropIconScaler.completeCallback_s);
        BtPropIconScaler.Fader.SetDelay(delay);
        BtPropIconScaler.Fader.SetEase(Ease.Linear);
        BtPropIconScaler.Fader.Play();

        M3CC_LABEL.ForceFadeOutOnTime(ref BtPropIconFader, 0.3f, 0.3f);
    }
    
    private void PropDmg_FlashComplete() {
        M3CC_LABEL.SetButtonIcon(PropBigIcon, false);
    }

    /// <summary>
    /// Static entry for other components: it flashes the red border of the open combat dialog and
    /// does nothing when none is open.
    /// </summary>
    public static void DORedBorderFlashTwice(int n) {
        M3UICombat uiCombat = M3UI2DParent.FindDialog<M3UICombat>();
        if (uiCombat == null) {
            return;
        }

        uiCombat.M3UI_RedBorder_FlashTwice(n);
    }

    /// <summary>
    /// Shows the red border and fades its alpha from 1 to 0 in 0.37 s, with n yoyo loops. For
    /// example, n = 4 runs out, in, out, in over 1.48 s and ends at full alpha, then the finish
    /// handler hides the border. A negative n makes DOTween loop without end, so the hide never
    /// runs.
    /// </summary>
    private void M3UI_RedBorder_FlashTwice(int n) {
        if (BtRedFader.Fader != null) { BtRedFader.Fader.Kill(); BtRedFader.Fader = null; }
        M3CC_LABEL.SetButtonIcon(redBorder, true);      // 出场 
        float secs = 0.37f;

        BtRedFader.SetOnFinished(RedBorder_FlashComplete);
        BtRedFader.alpha = 1f;
        BtRedFader.Fader = DOTween.To(BtRedFader.AlphaGetter, BtRedFader.AlphaSetter, 0f, secs);
        BtRedFader.Fader.SetEase(Ease.Linear);
        BtRedFader.Fader.SetLoops(n, LoopType.Yoyo);
        BtRedFader.Fader.OnComplete(BtRedFader.completeCallback_s);
        BtRedFader.Fader.Play();
    }
        
    private void RedBorder_FlashComplete() {
        M3CC_LABEL.SetButtonIcon(redBorder, false);
    }

    /// <summary>
    /// Converts each side's HP to a fraction through CombatSCard; the A side drives the left bar
    /// and the D side the right.
    /// </summary>
    public void StatsHP(int A_side_HP, int D_side_HP) {
        float power1d = CombatSCard.D_side_Percent(D_side_HP);
        float power2d = CombatSCard.A_side_Percent(A_side_HP);

        fightVS.bloodLeft.sliderValue = power2d;  
        fightVS.bloodRight.sliderValue = power1d;                         
    }

    /// <summary>
    /// Removes any pending timer first, so only one fight start is ever scheduled.
    /// </summary>
    private void WaitingForStartFight(float secs) { // 至少0.7秒后 
        if (te != null) {
            M3GameTe.DelTe(te); te = null;
        }

        te_pt p = new te_pt(M3UI_onStartFight_callback);
        M3GameTe.AddTe(p, secs, ref te, 0);
    }

    /// <summary>
    /// Hides both VS banners, then restarts the command coroutine. Unity's string form of
    /// StopCoroutine only stops coroutines started by name, which is why both calls use the string,
    /// and it keeps a single drain loop running.
    /// </summary>
    private void M3UI_onStartFight_callback(int d) {
        if (fightVS.V != null) {
            M3CC_LABEL.SetTk2DSpriteInst(fightVS.V, false);
        }
        
        if (fightVS.S != null) {
            M3CC_LABEL.SetTk2DSpriteInst(fightVS.S, false);
        }
        
        this.StopCoroutine("CombatQueue_DealCmdIn");
        this.StartCoroutine("CombatQueue_DealCmdIn");
    }

    // ⒈ 
    // 初始化资源  
    private void Init() {
        // Order matters: CreateHeroIcon2s loads its own atlas first, and InitBuffSIconAtlas must
        // run before CreateBuffIcon6s so the buff icons have an atlas to bind.
        InitFromAsset();
        InitBuffSIconAtlas();

        CreateHeroIcon2s();
        CreateBuffIcon6s();
        CreateStation6s_zd();

        // Index 0 is null, so an act of 0 yields no parent.
        STab = new GameObject[3] { 
            null, 
            ByBR1, // A(1ST,2ND)
            ByBR2 // D(2ND,1ST)
        };

        STab_d = new GameObject[3] { 
            null, 
            ByBR2, // for D(2ND,1ST) 
            ByBR1 // A(1ST,2ND)
        };

        // Each overlay fader or scaler is bound to its object here, before any flash or fade can
        // use it.
        BtFightFader.Init(maskBorder);
        InitSkipButton();
        InitPropDmgIcon();
        InitFlashRedBorder();
        InitCannonDmgIcon();
        // clear message-que 
        CombatSCard.combat_allover = false;
        CombatSCard.instructs.Clear();
        CombatSCard.sRepts.Clear();
    }

    /// <summary>
    /// Instantiates the buff atlas prefab under this dialog. If the prefab fails to load,
    /// STabBuffIcon stays null and the buff icons are bound to null.
    /// </summary>
    private void InitBuffSIconAtlas() {
        var prefab = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (prefab == null) {
            return;
        }

        var obj = NGUITools.AddChild(this.gameObject, prefab);
        STabBuffIcon = GCBetter.X_GetComponent<IconAtlasList>(obj);
    }

    private void InitFlashRedBorder() {
        BtRedFader.Init(redBorder);
        M3CC_LABEL.SetButtonIcon(redBorder, false);
    }

    private void InitPropDmgIcon() {
        BtPropIconFader.Init(PropBigIcon);
        BtPropIconScaler.Init(PropBigIcon);
    }

    /// <summary>
    /// Wires the click handler, hides the button until the drain loop sees the fight flagged over,
    /// and sets the localised label.
    /// </summary>
    private void InitSkipButton() {
        UIEventListener.Get(skipButton).onClick = M3UI_onSkipButtonHandler;
        M3CC_LABEL.SetTeColDepth(skipButton, -2.75f);
        NGUITools.SetActive(skipButton, false);
        M3CC_LABEL.SetTeLabelScale(skipButtonLabel, M3CC_LABEL.FONT_BUTTON);
        skipButtonLabel.text = mb.GetLangByTag("skipPlay");
    }

    // ⒌ 前日方BUFF  
    // 在舰队中有 
    private void CreateBuffIcon6s() {
        // Without the prefab no buff icons are made, and both arrays stay empty.
        GameObject bc = M3CC_LABEL.LoadUI("preload/M3BuffIcon");
        if (bc == null) { return; }
        
        var padLeft = 22f;
        var padTop = -20f;

        // Twelve icons per side in two rows of six, where DivRem gives row = vid / 6 and column =
        // vid % 6. For vid 7 that is row 1, column 1, so the A icon sits at (-22, -20); A icons
        // run leftwards with negative x.
        for (int vid = 0; vid < 12; vid++) {
            GameObject newObj = NGUITools.AddChild(BuffA, bc);
            newObj.name = "Buff-" + GCBetter.X_IntToString(vid);

            M3BuffIcon btIcon = GCBetter.X_GetComponent<M3BuffIcon>(newObj);
            btIcon.BindAtlas(STabBuffIcon); 
            btIcon.InitPadLeft();

            int x_id;
            int y_id = System.Math.DivRem(vid, 6, out x_id);
            var p = newObj.transform;
            p.localPosition = new Vector3(-x_id * padLeft, y_id * padTop, 0f);
            p.localScale = new Vector3(22f, 20f, 0f);
            ByBuffIconA[vid + 1] = btIcon;
        } // for
        
        // 右边的BUFFIcon 
        for (int vid = 0; vid < 12; vid++) {
            GameObject newObj = NGUITools.AddChild(BuffD, bc);
            newObj.name = "Buff-" + GCBetter.X_IntToString(vid);

            M3BuffIcon btIcon = GCBetter.X_GetComponent<M3BuffIcon>(newObj);
            btIcon.BindAtlas(STabBuffIcon); 
            btIcon.InitPadRight();

            int x_id;
            int y_id = System.Math.DivRem(vid, 6, out x_id);
            var p = newObj.transform;
            // D icons run rightwards with positive x, mirroring the A block.
            p.localPosition = new Vector3(x_id * padLeft, y_id * padTop, 0f);
            p.localScale = new Vector3(22f, 20f, 0f);
            // Flips the collider centre's x so the hit area follows this side's mirrored layout.
            var c = GCBetter.X_GetComponent<BoxCollider>(newObj);
            if (c) {
                var q = c.center;
                c.center = Vector3.Scale(q, new Vector3(-1, 1, 1));
            }
            
            ByBuffIconD[vid + 1] = btIcon;
        } // for
    }

    // ⒍ 前日方战船出场  
    // A(1ST,2ND):+X D(2ND,1ST):-X
    private void CreateStation6s_zd() {
        // Each side gets six fleet instances at slots 1..6 of its table, created under its station
        // and told about this dialog and the station's local position.
        Vector3 wpos1st = ByStationA.transform.localPosition;
        for (int i = 1; i < 7; i++) {
            GameObject newObj = NGUITools.AddChild(ByStationA, ByR1_Prefab);
            Transform trans = GCBetter.X_GetComponent<Transform>(newObj);
            trans.localPosition = StatA[i];

            M3FleetAni BR_1 = GCBetter.X_GetComponent<M3FleetAni>(newObj);
            
            BR_1.SetCScene(this, wpos1st);
            // Every slot starts in its Init state; Build later calls Init again for sunk entries
            // instead of ToBuild.
            BR_1.Init();
            _ByA[i] = BR_1;
        }

        Vector3 wpos2nd = ByStationD.transform.localPosition;
        for (int i = 1; i < 7; i++) {
            GameObject newObj = NGUITools.AddChild(ByStationD, ByR2_Prefab);
            Transform trans = newObj.transform;
            trans.localPosition = StatD[i];

            M3FleetAni BR_2 = GCBetter.X_GetComponent<M3FleetAni>(newObj);
            
            BR_2.SetCScene(this, wpos2nd);
            BR_2.Init();
            _ByD[i] = BR_2;
        }
    }
    
    // ⒎ 前日舰船集结  
    // a-1, a-2, a-3 //// d-6, d-5, d-4 
    public void Build() {
        // sFleets holds byNumA A entries followed by byNumD D entries, so vid_1 ends as the first
        // index of the D block. Each entry's bySlot4 selects the animator and must be between 1
        // and 6.
        int vid_1 = 0;
        for (byte vid = 0; vid < CombatSCard.byNumA; vid++) {
            var p = (Combat)CombatSCard.sFleets[vid_1];
            M3FleetAni BR_1 = _ByA[(int)p.bySlot4];
            BR_1.AutoID = p.bySlot4;
            BR_1.AutoShipID = p.wShipID1;
            BR_1.AutoSlot = p.bySlot4;
            // An entry with fewer than 1 initial unit is reset. Otherwise ToBuild gets side flag 1
            // for A, or 0 for D, together with the unit count.
            if (p.wNumInit13 < 1) {
                // 沉船时舍弃 
                BR_1.Init();
            }
            else {
                BR_1.ToBuild(1, p.wNumInit13);
            }
            
            vid_1++;
        } // for 

        int vid_2 = vid_1;
        for (byte vid = 0; vid < CombatSCard.byNumD; vid++) {
            var  i = (Combat)CombatSCard.sFleets[vid_2];
            M3FleetAni BR_2 = _ByD[(int)i.bySlot4];
            BR_2.AutoID = i.bySlot4;
            BR_2.AutoShipID = i.wShipID1;
            BR_2.AutoSlot = i.bySlot4;
            if (i.wNumInit13 < 1) {
                // 沉船时舍弃 
                BR_2.Init();
            }
            else {
                BR_2.ToBuild(0, i.wNumInit13);
            }
            
            vid_2++;
        } // for
        
        // The round label starts at 0 of 40; the drain loop overwrites it with each command's
        // round.
        if (ByRound != null) {
            string szFrom = mb.GetLangByTag("fight_scene_round");
            ByRound.text = string.Format(szFrom, 0, 40);
        } // fight_scene_round

        ToBuild_BuffIcon();
        ToBuild_HeroIcon();
        InitTabBiaoTi();
    } // Build 

    /// <summary>
    /// Only the first fleet entry of each side is read: index 0 for A and index byNumA for D. Each
    /// set bit among bits 0..11 of nBuff16 fills the next icon from slot 1. For example, nBuff16 =
    /// 5 (bits 0 and 2) puts buffs 0 and 2 into icons 1 and 2. Slots up to 6 that got no buff are
    /// reset with ToBuild_0, and slots 7..12 are not touched here.
    /// </summary>
    private void ToBuild_BuffIcon() {
        int combatIe = 0;
        
        // 1ST
        if (CombatSCard.byNumA > 0) {
            int csd = 1;
            Combat now = (Combat)CombatSCard.sFleets[combatIe];
            
            for (int wID = 0; wID < 12 /* 修改为12*/; wID++) {
                int nBuff = 1 << wID;
                if ((now.nBuff16 & nBuff) > 0) {
                    ByBuffIconA[csd].Build(wID);
                    csd++;
                }
            } //  for

            for (; csd < 7; csd++) {
                ByBuffIconA[csd].ToBuild_0();
            }
        }
        
        // 2ND
        combatIe += CombatSCard.byNumA;     // 下文描绘2nd
        
        // With no D fleets this block is skipped, and combatIe is never used to index.
        if (CombatSCard.byNumD > 0) {
            int csd = 1;
            Combat now = (Combat)CombatSCard.sFleets[combatIe];
            for (int wID = 0; wID < 12; wID++) {
                int nBuff = 1 << wID;
                if ((now.nBuff16 & nBuff) > 0) {
                    ByBuffIconD[csd].Build(wID);
                    csd++;
                }
            } //  for
            
            for (; csd < 7; csd++) {
                ByBuffIconD[csd].ToBuild_0();
            }
        }
    }

    /// <summary>
    /// Both titles use the gradeDesc3 format with a name and a level. The A title is blanked when
    /// the name is empty. For D, a positive SID_gamelvl puts the fight_content_null text in place
    /// of the level, and combat types 6 and 8 show only the name. Otherwise the level is shown,
    /// with any assist name in parentheses. Both health bars are reset to full here.
    /// </summary>
    private void InitTabBiaoTi() {
        string szFrom = mb.GetLangByTag("gradeDesc3");
        if (string.IsNullOrEmpty(CombatSCard.A_sideName)) {
            fightVS.fight1.text = string.Empty;
        }
        else {
            fightVS.fight1.text = string.Format(szFrom, CombatSCard.A_sideName, CombatSCard.A_sideLvl);
        }

        fightVS.bloodLeft.sliderValue = 1f;
        fightVS.bloodRight.sliderValue = 1f;

        if (CombatSCard.SID_gamelvl > 0) {
            var sz1 = mb.GetLangByTag("fight_content_null");
            fightVS.fight2.text = string.Format(szFrom, CombatSCard.D_sideName, sz1); // "----"
        }
        else if (M3CC_COMBAT.CombatType == 6 || M3CC_COMBAT.CombatType == 8) {
            fightVS.fight2.text = string.Format("{0}", CombatSCard.D_sideName);
        }
        else {
            var s1 = string.Format(szFrom, CombatSCard.D_sideName, CombatSCard.D_sideLvl);
            if (string.IsNullOrEmpty(CombatSCard.D_sideAssist) == false) {
                fightVS.fight2.text = string.Format("{0}({1})", s1, CombatSCard.D_sideAssist);
            }
            else {
                fightVS.fight2.text = s1;
            }
        }
        
        // The separate level labels are hidden; where a level is shown, it sits inside the title
        // text.
        M3CC_LABEL.SetTeLabelInst(fightVS.fightLv1, false);
        M3CC_LABEL.SetTeLabelInst(fightVS.fightLv2, false);
    }

    // ⒏ 指令队列1，当跳过攻击中Dealing  
    private IEnumerator CombatQueue_DealCmdIn() {
        // Each pass dequeues at most one command, updates the round label and dispatches the
        // command unless byBt is 3. It then waits wait_ms milliseconds, so 450 gives 0.45 s. An
        // empty queue waits 0.5 s and polls again. The loop ends only when combat_allover is set
        // and the queue is empty, and it then schedules the close 2.5 s later.
        string sFrom = mb.GetLangByTag("fight_scene_round");
        System.Collections.Queue DealCmdIns = CombatSCard.instructs;
        for (; ; ) {
            CombatCmd newcmd = null;
            
            if (DealCmdIns.Count > 0) {
                newcmd = (CombatCmd)DealCmdIns.Dequeue();
                if (ByRound != null) {
                    ByRound.text = string.Format(sFrom, newcmd.newround, 40);
                }
                
                // A byBt 3 command still updates the round and still applies its wait, but nothing
                // is drawn.
                if (newcmd.byBt != 3) {
                    ToDepress(newcmd);  // 制造战斗场景   
                }
            }
            
            if (newcmd != null && newcmd.wait_ms > 0) {
                float ms = newcmd.wait_ms * 0.001f;
                yield return CoroutineTool.GetWaitForSeconds(ms);
            }

            // The skip button is shown while the fight is flagged over and hidden again just
            // before the close is scheduled.
            var isCompleted = CombatSCard.combat_allover;
            if (skipButton != null) {
                M3CC_LABEL.SetButtonIcon(skipButton, isCompleted);
            }

            // Both conditions are required, so commands still queued keep playing after the fight
            // is flagged over.
            if (isCompleted && DealCmdIns.Count == 0) {
                te_pt del = new te_pt(M3UI_onCloseGUI_callback);
                M3CC_LABEL.SetButtonIcon(skipButton, false);
                // The close timer is stored in te, so the skip handler or OnDestroy can cancel it.
                M3GameTe.AddTe(del, 2.5f, ref te, 0);
                break;
            }

            // The 0.5 s poll applies only when idle; with commands waiting, the next one is taken
            // right after the previous wait.
            if (DealCmdIns.Count == 0) {
                yield return CoroutineTool.waitForSeconds_0_5;
            }
        } // for
    }

    // 延时执行GUI关闭 
    private static void M3UI_onCloseGUI_callback(int d) {
        // Timer callback; the int argument is unused, and the same end-of-fight routing as skip
        // runs.
        M3CF_onPrepareDSSMapHandler();
    }
    
    // 启动强行结束战场 
    private void M3UI_onSkipButtonHandler(GameObject go) {
        // Routes the end of the fight first, then stops the drain loop and cancels any pending
        // timer, so the timer cannot run the routing a second time.
        M3CF_onPrepareDSSMapHandler();

        this.StopAllCoroutines();
        if (te != null) {
            M3GameTe.DelTe(te); te = null;
        }
    }

    /// <summary>
    /// Stars from rounds used: up to maxRND5 rounds gives 3, up to maxRND3 gives 2, and more gives
    /// 1. The defaults 3 and 5 are replaced by the fVal of cmndef_map entries 38 and 39 when
    /// present. With the defaults, byRound 4 scores 2 and byRound 6 scores 1.
    /// </summary>
    private static int M3CF_GetScore() {
        int score = 1;
        int maxRND5 = 3;
        int maxRND3 = 5;
        int maxRND = CombatSCard.byRound;

        if (mb.cmndef_map.ContainsKey(38)) {
            mb_cmndef define = mb.cmndef_map[38];
            // The int cast truncates toward zero, so an fVal of 3.9 becomes 3.
            maxRND5 = (int)define.fVal;
        }

        if (mb.cmndef_map.ContainsKey(39)) {
            mb_cmndef define = mb.cmndef_map[39];
            maxRND3 = (int)define.fVal;
        }

        if (maxRND <= maxRND5) {
            score = 3;
        }
        else if (maxRND <= maxRND3) {
            score = 2;
        }
        else {
            score = 1;
        }

        return score;
    }
    
    // 关闭战斗系统（战斗伤害）
    private static void M3CF_onPrepareDSSMapHandler() {
        // Acts by OpFromGUI. Modes 2, 4, 6, 7 and 8 dismiss the intro frames and close at once.
        // Modes 3 and 10 store loots through StoryData and mode 5 through M3CC_LOOTS, then each
        // shows M3FightOver, which closes this dialog when dismissed. Mode 1 updates progress and
        // shows a win or lose frame, and mode 9 only triggers the guide step. Any other value does
        // nothing, and the dialog stays open.
        CombatSCard.Dump();

        if (CombatSCard.OpFromGUI == 2) {                             // 副本中 
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();
            M3UI_DOCombatUI_close();

        } else if (CombatSCard.OpFromGUI == 7) { // 竞技场 
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();
            M3UI_DOCombatUI_close();

        } else if (CombatSCard.OpFromGUI == 8) { // 军团副本    
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();
            M3UI_DOCombatUI_close();

        } else if (CombatSCard.OpFromGUI == 6) { // 扩张战     
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();
            M3UI_DOCombatUI_close();

        } else if (CombatSCard.OpFromGUI == 4) {    // 畅游沙海 
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();
            M3UI_DOCombatUI_close();

        } else if (CombatSCard.OpFromGUI == 3) {    // 副本连战斗系统
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();

            StoryData.SetLootsToBundle_gamelvl(CombatSCard.szLootsStr);

            var uiFightOver = M3UI2DParent.GetOrCreateFrame<M3FightOver>();
            // If the frame cannot be created, this path returns without closing the combat dialog.
            if (uiFightOver == null) { 
                return;
            }

            uiFightOver.SetOnDismissed(M3UI_DOCombatUI_close);
            uiFightOver.Set1stOnFinished(uiFightOver.M3UI_DOUpdateScaler);   // 1
            uiFightOver.Build();
            uiFightOver.Popup(M3UI2DParent.DEPTH_TOP4); 

        } else if (CombatSCard.OpFromGUI == 10) { 
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();

            StoryData.SetLootsToBundle_gamelvl(CombatSCard.szLootsStr);

            var uiFightOver = M3UI2DParent.GetOrCreateFrame<M3FightOver>();
            if (uiFightOver == null) { 
                return;
            }

            uiFightOver.SetOnDismissed(M3UI_DOCombatUI_close);
            uiFightOver.Set1stOnFinished(uiFightOver.M3UI_DOUpdateScaler);   // 1
            uiFightOver.Build();
            uiFightOver.Popup(M3UI2DParent.DEPTH_TOP4); 

        } else if (CombatSCard.OpFromGUI == 5) {
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();

            M3CC_LOOTS.StatsLootToBundle_x2(CombatSCard.szLootsStr);

            var uiFightOver = M3UI2DParent.GetOrCreateFrame<M3FightOver>();
            if (uiFightOver == null) { 
                return;
            }

            uiFightOver.SetOnDismissed(M3UI_DOCombatUI_close);
            uiFightOver.Set1stOnFinished(uiFightOver.M3UI_DOUpdateScaler);   // 1
            uiFightOver.Build();
            uiFightOver.Popup(M3UI2DParent.DEPTH_TOP4); 

        } else if (CombatSCard.OpFromGUI == 1) {    // 迎战开始 
            M3UI2DParent.DismissFrame<M3HeroIntro>();
            M3UI2DParent.DismissFrame<M3FightBuffIntro>();

            // Progress advances only when the won level is exactly the next one, so replaying an
            // earlier level never lowers it. With nGameLvl62 = 11, winning level 12 sets it to 12,
            // while winning level 9 leaves it at 11.
            var curLvl = 1 + ChaID.sData.nGameLvl62;       // 当前关卡进度

            // Only results 1 and 0 show a frame; any other value leaves the dialog open.
            if (CombatSCard.byCombatRst == 1) {
                // 1-----胜利 
                int score = M3CF_GetScore();
                
                int isLevelUp = CombatSCard.SID_gamelvl;
                if (curLvl == isLevelUp) {
                    // 玩家向前进，不能一直倒退 
                    ChaID.sData.nGameLvl62 = isLevelUp;
                }

                // Levels above 14000 advance a second counter by the same next-level rule and
                // request a log refresh.
                if (isLevelUp > 14000) {
                    if (1 + ChaID.sData.nGameLvlStone97 == isLevelUp) {
                        ChaID.sData.nGameLvlStone97 = isLevelUp;
                    }
                    
                    StoryData.SetOnGamelvlLogRst(M3UIChapter.UpdateDefeatIcon_now);
                    StoryData.ReqGetTearlog();
                }
                
                MissionData.StatsMissionHadDone_now();
                
                StoryData.SetLootsToBundle_gamelvl(CombatSCard.szLootsStr);

                // 星星数处理 
                M3UIChapter.UpdateStarNum_now(isLevelUp, score);
                
                var uiFightOver = M3UI2DParent.GetOrCreateFrame<M3FightOver>();
                if (uiFightOver == null) { 
                    return;
                }

                // In the win case the guide event is the first finish handler, and the star and
                // buff update and the scaler are added after it.
                uiFightOver.Set1stOnFinished(M3UIGuide.AckOnGuideCombatDataRstEvent);
                uiFightOver.SetOnDismissed(M3UI_DOCombatUI_close);
                uiFightOver.AddOnFinished(M3UI_DOStatsOpenBUFF);
                uiFightOver.AddOnFinished(uiFightOver.M3UI_DOUpdateScaler);   // 1
                uiFightOver.Build();
                uiFightOver.Popup(M3UI2DParent.DEPTH_TOP4);
            } else if (CombatSCard.byCombatRst == 0) {
                // 0-----失败 
                var uiFightLose = M3UI2DParent.GetOrCreateFrame<M3FightLose>();
                if (uiFightLose == null) {
                    return;
                }
                
                uiFightLose.SetOnDismissed(M3UI_DOCombatUI_close);
                uiFightLose.Set1stOnFinished(uiFightLose.M3UI_DOUpdateFader);
                uiFightLose.AddOnFinished(uiFightLose.M3UI_DOUpdateScaler);
                uiFightLose.Build();
                uiFightLose.Popup(M3UI2DParent.DEPTH_TOP4);
            }
        }  else if (CombatSCard.OpFromGUI == 9) {   // 引导跳转 
            // Mode 9 neither dismisses the intro frames nor closes this dialog here.
            GuideOpen1st.DOGuideGotPoint();
        }
    }

    /// <summary>
    /// Runs the mask fader with two finish handlers, closing the dialog and then calling del. Does
    /// nothing when no combat dialog is open.
    /// </summary>
    public static void M3UI_DOUpdateFadeOut(EventDelegate.Callback del) {
        M3UICombat uiCombat = M3UI2DParent.FindDialog<M3UICombat>();
        if (uiCombat == null) {
            return;
        }

        uiCombat.BtFightFader.SetOnFinished(M3UI_DOCombatUI_close);
        uiCombat.BtFightFader.AddOnFinished(del);
        
        M3CC_LABEL.ForceFadeTo(ref uiCombat.BtFightFader);
    }

    /// <summary>
    /// Destroys the combat dialog and calls DORecoveryOffscreen, the counterpart of the
    /// DOPanOffscreen calls below.
    /// </summary>
    public static void M3UI_DOCombatUI_close() {
        M3UI2DParent.DestroyDialogFrame<M3UICombat>();
        M3UI2DParent.DORecoveryOffscreen();
    }

    /// <summary>
    /// Pans the 2D parent offscreen between touch-protection calls; the Glue variant does the same
    /// with M3GlueRoot's protection.
    /// </summary>
    public static void M3UI_DOCombatUI_canpopo() {
        M3GameTe.TouchProtect(true);
        M3UI2DParent.DOPanOffscreen();
        M3GameTe.TouchProtect_dis();
    }

    public static void GLUE_DOCombatUI_canpopo() {
        M3GlueRoot.TouchProtect(true);
        M3UI2DParent.DOPanOffscreen();
        M3GlueRoot.TouchProtect_dis();
    }

    // 战斗胜利中 
    private static void M3UI_DOStatsOpenBUFF() {
        // Records this level's stars and compares the chapter total read before and after. Only a
        // rise opens chapter buffs for the old-to-new range, so the before read must stay ahead of
        // SetStoryStar_Count.
        var newScore = M3CF_GetScore();
        var curChpt = M3CC_CHECKPOINT.s_ChaptID;
        var gamelvl = CombatSCard.SID_gamelvl;
        var oldStarNum = StoryData.GetChapterStar_Count(curChpt);
        
        StoryData.SetStoryStar_Count(gamelvl, newScore);                                
        var curStarNum = StoryData.GetChapterStar_Count(curChpt);
        if (curStarNum > oldStarNum) {
            M3CC_BUFF_gamelvl.StatsOpenChapterBUFF(curChpt, oldStarNum, curStarNum);
        }
        
        M3Storyline.UpdateChaptStar_now(curChpt);
    }

    /// <summary>
    /// Slot ids start at 1, so an id below 1 returns null; the id must be at most 6 to index the
    /// array.
    /// </summary>
    public GameObject GetByD(int id) {
        if (id < 1) {
            return null;
        }

        return _ByD[id].gameObject;
    }

    /// <summary>
    /// act 2 means D attacks A; any other act means A attacks D. byBt then picks the action:
    /// attacker types use byPosA, defender types use byPosD, 9 and 16 trigger the big icon flashes,
    /// and unknown types do nothing. For example, act 2 with byBt 2 and byPosD 3 plays the hit on
    /// _ByA[3].
    /// </summary>
    private void ToDepress(CombatCmd ccCmd) {
        M3FleetAni[] defSide = null;
        M3FleetAni[] atkSide = null;
        if (ccCmd.act == 2) {
            atkSide = _ByD;
            defSide = _ByA;
        }
        else {
            atkSide = _ByA;
            defSide = _ByD;
        }

        switch (ccCmd.byBt) {
            case 1: {
                M3FleetAni atk = atkSide[(int)ccCmd.byPosA];
                atk.SetBtCmd(ccCmd);
                atk.BeBtA1();
                atk.BeBtBuffOnCheck(ccCmd.uBuffs);
                break;
            }
            case 5: {
                M3FleetAni atk = atkSide[(int)ccCmd.byPosA];
                atk.SetBtCmd(ccCmd);
                atk.BeBtDouble();
                break;
            }
            case 2: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                def.SetBtCmd(ccCmd);
                def.BeBtD1();
                break;
            }
            case 4: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                def.SetBtCmd(ccCmd);
                def.BeBtD1_zd();
                break;
            }
            case 13: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                def.SetBtCmd(ccCmd);
                def.BeBtD1_Buff_dmg();
                break;
            }
            case 14: {
                M3FleetAni atk = atkSide[(int)ccCmd.byPosA];
                atk.SetBtCmd(ccCmd);
                atk.BeBtBuffOnCheck(ccCmd.uBuffs);
                break;
            }
            case 7: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                def.SetBtCmd(ccCmd);
                def.BeBtD1_Prop_dmg();
                break;
            }
            case 9:
                PropDmg_FlashBigDouble(ccCmd.wPropID);
                break;
            case 15: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                def.SetBtCmd(ccCmd);
                def.BeBtA1_Cannon_dmg();
                break;
            }
            case 16:
                CannonDmg_FlashBigDouble(ccCmd.wPropID);
                break;
            case 8: {
                M3FleetAni atk = atkSide[(int)ccCmd.byPosA];
                atk.SetBtCmd(ccCmd);
                atk.BeBtDisturb();
                break;
            }
            case 17: {
                M3FleetAni def = defSide[(int)ccCmd.byPosD];
                // The second fleet comes from the defending side at index byPosA, not from the
                // attacking side.
                M3FleetAni extra = defSide[(int)ccCmd.byPosA];
                def.SetBtCmd(ccCmd);
                def.BeBtD1_Extra_dmg(extra);
                break;
            }
        }
    }

    // 返回null则整个忽略之 
    public CombatText CombatText_Spin(int act, int fini_val) {
        // The local table has the same order as the STab_d field: act 1 parents to ByBR2 and act 2
        // to ByBR1. The act must be 1 or 2, since index 0 is null.
        GameObject[] STab_d = new GameObject[3] { 
            null, 
            ByBR2, // for D(2ND,1ST) 
            ByBR1 // A(1ST,2ND)
        };

        var trans = GCBetter.X_GetComponent<Transform>(STab_d[act]);
        GameObject newBomb = PrefabPoolExtensions.SpawnGameObject(trans, M3CC_zd.TextPrefabPath, Vector3.zero);
        // When the pool spawns nothing, null tells the caller to skip this text.
        if (newBomb == null) {
            return null;
        }
        
        // Matching the parent's layer keeps the text drawn by the same camera as its side.
        NGUITools.SetLayer(newBomb, STab_d[act].layer);
        CombatText bt = GCBetter.X_GetComponent<CombatText>(newBomb);
        // The text starts hidden with its value already set; showing it is left to the caller.
        bt.BeHide();
        bt.Set(fini_val);
        return bt;
    }

    public void BulletAni_Splash(int id, int act, Vector3 BtFrom, Vector3 sPos,
        ref FleetSCard_zd zd, EventDelegate.Callback callback) {
        // The bullet is parented by act through STab_d, starts at BtFrom and moves straight to
        // sPos at zd.zdSpeed, with callback added for completion.
        var targetParent = GetSTab_d(act);
        BulletAni newBllt = BulletAni.BulletAni_Create(targetParent, BtFrom, M3CC_zd.BulletPrefabPath);
        newBllt.AddOnComplete(callback);
        newBllt.ToBuild(id, act);
        newBllt.ToRun(sPos, 0, zd.zdSpeed);
    }

    public GameObject GetSTab(int act) {
        return STab[act];
    }

    public GameObject GetSTab_d(int act) {
        return STab_d[act];
    }

    public void BulletAni_Bomb(int id, int act, int bt,
        Vector3 sPos, ref FleetSCard_zd zd, EventDelegate.Callback callback) {
        // The start point is a direction looked up by (bt, id, act), scaled by FlightDist_zd /
        // 1000 and added to the target. A direction of (0, 1, 0) with FlightDist_zd 500 starts the
        // bullet 0.5 units above sPos.
        var u32 = M3CC_zd.ToU32(bt, id, act);
        Vector3 btFlight = M3CC_zd.zdFlightMap[u32];
        var targetParent = GetSTab_d(act);
        float downScale = M3CC_zd.FlightDist_zd * 0.001f;
        var BtFrom = sPos + btFlight * downScale;
        BulletAni newBllt = BulletAni.BulletAni_Create(targetParent, BtFrom, M3CC_zd.BulletPrefabPath);
        newBllt.AddOnComplete(callback);
        newBllt.ToBuild(id, act);
        // Curved shots follow a path that also takes act; all others move straight.
        if (zd.isCurved) {
            newBllt.ToRunPath(sPos, 0, zd.zdSpeed, act);
        }
        else {
            newBllt.ToRun(sPos, 0, zd.zdSpeed);
        }

    }

    /// <summary>
    /// The hero atlas loads first so both icons can bind to it. Without the prefab neither icon
    /// exists, and ToBuild_HeroIcon skips both sides.
    /// </summary>
    private void CreateHeroIcon2s() {
        InitTabHeroAtlas();
        
        var prefab = M3CC_LABEL.LoadUI("preload/M3HeroIconX30");        // got HeroIcon
        if (prefab == null) { return; }

        ByHeroAIcon = null;
        var objA1 = NGUITools.AddChild(HeroA.gameObject, prefab);
        if (objA1 != null) {
            objA1.name = "HeroAIcon";
            ByHeroAIcon = GCBetter.X_GetComponent<M3HeroIcon>(objA1);
            ByHeroAIcon.BindAtlas(STabAtlas); 
            ByHeroAIcon.InitOnlySIcon();
            UIEventListener.Get(objA1).onClick = M3UI_onHeroIconHandler;
        }

        ByHeroDIcon = null;
        var objD2 = NGUITools.AddChild(HeroD.gameObject, prefab);
        if (objD2 != null) {
            objD2.name = "HeroDIcon";
            ByHeroDIcon = GCBetter.X_GetComponent<M3HeroIcon>(objD2);
            ByHeroDIcon.BindAtlas(STabAtlas); 
            ByHeroDIcon.InitOnlySIcon();
            UIEventListener.Get(objD2).onClick = M3UI_onHeroIconHandler;
        }
    }

    // appFrom : M3HeroIcon 
    private void M3UI_onHeroIconHandler(GameObject go) {
        // Clicks are ignored on objects without M3HeroIcon and on icons whose HeroID is 0.
        var src = GCBetter.X_GetComponent<M3HeroIcon>(go);
        if (src == null) {
            return;
        }

        if (src.HeroID == 0) {
            return;
        }

        var depth = M3UI2DParent.DEPTH_TOP3;
        src.M3UI_X1_DOIntro(depth);
    }

    private void InitTabHeroAtlas() {
        // found HeroIconAtlas
        var atlas = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
        if (atlas == null) { return; }

        var atlasGo = NGUITools.AddChild(this.gameObject, atlas);
        atlasGo.name = "IconAtlas";
        STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(atlasGo);
    }

    /// <summary>
    /// Each side's icon gets an array holding the hero id followed by six device values, and is
    /// then rebuilt. The icon is shown only when that side has hero data, so a side with no hero
    /// data has its icon hidden.
    /// </summary>
    private void ToBuild_HeroIcon() {
        if (ByHeroAIcon != null) {
            var curData = CombatSCard.HeroDataA;
            if (curData != null) {
                var hs = new int[] { 
                    curData.nHeroID,
                    curData.device1, 
                    curData.device2, 
                    curData.device3,
                    curData.device4,
                    curData.device5,
                    curData.device6
                };

                ByHeroAIcon.HeroID = curData.nHeroID;
                ByHeroAIcon.heroData = hs;       // 头像Icon 
                ByHeroAIcon.ToBuild();
            }

            bool isVisible = (curData != null);
            M3CC_LABEL.SetButtonIcon(ByHeroAIcon.gameObject, isVisible);
        }

        if (ByHeroDIcon != null) {
            var curData = CombatSCard.HeroDataD;
            if (curData != null) {
                var hs = new int[] { 
                    curData.nHeroID,
                    curData.device1, 
                    curData.device2, 
                    curData.device3,
                    curData.device4,
                    curData.device5,
                    curData.device6
                };

                ByHeroDIcon.HeroID = curData.nHeroID;
                ByHeroDIcon.heroData = hs;       // 头像Icon 
                ByHeroDIcon.ToBuild();
            }

            bool isVisible = (curData != null);
            M3CC_LABEL.SetButtonIcon(ByHeroDIcon.gameObject, isVisible);
        }
    }

    // Cannon （攻城） 

    private void InitCannonDmgIcon() {
        // Binds the fader and scaler to the cannon icon before any cannon flash can run.
        BtCannonIconFader.Init(CannonBigIcon);
        BtCannonIconScaler.Init(CannonBigIcon);
    }
    
    /// <summary>
    /// Same pop as the prop flash. It builds a key from scroll type 2 and the level and returns if
    /// horde_build_map lacks it. Otherwise it shows the cannon icon, scales it from 1 to 3 over
    /// 0.37 s after 0.27 s, and fades it alongside; BtCannonIcon's sprite is not changed here.
    /// </summary>
    public void CannonDmg_FlashBigDouble(int cannonLevel) {
        // Killing first makes a repeat hit restart the pop rather than stack two scale tweens.
        if (BtCannonIconScaler.Fader != null) { BtCannonIconScaler.Fader.Kill(); BtCannonIconScaler.Fader = null; }
        const int SCROLL_FORTRESS = 2;
        var u32 =  mb.LvAndIDToInt32(SCROLL_FORTRESS, cannonLevel);
        if (mb_fortress.horde_build_map.ContainsKey(u32) == false) {
            return;
        }
        M3CC_LABEL.SetButtonIcon(CannonBigIcon, true);
        float secs = 0.37f;
        float delay = 0.27f /* 该阶段无任何操作 */;

        BtCannonIconScaler.SetOnFinished(CannonDmg_FlashComplete);
        BtCannonIconScaler.scale = 1f;
        var p = BtCannonIconScaler;
        p.Fader = DOTween.To(p.ScaleGetter, p.ScaleSetter, 3f, secs);
        p.Fader.SetDelay(delay);
        p.Fader.SetEase(Ease.Linear);
        p.Fader.OnComplete(p.completeCallback_s);
        p.Fader.Play();

        M3CC_LABEL.ForceFadeOutOnTime(ref BtCannonIconFader, 0.3f, 0.3f);
    }
    
    private void CannonDmg_FlashComplete() {
        M3CC_LABEL.SetButtonIcon(CannonBigIcon, false);
    }
} // class
