/*
 * Builds the profile tab from five status panels: photo, experience, leader, boost and deck. Each
 * panel is loaded from a prefab under tabRoot and initialised once in Init, then refreshed by
 * Build or by the narrower ToBuild_* calls. When the background stretches, M3UI_onRowSticker
 * places photo and deck in a left column and the other three in a right column, and passes each
 * panel a width ratio. Init must run first; until a panel exists, every call that touches it
 * returns without effect.
 */
using UnityEngine;
using DG.Tweening;

public class M3TabProfile : MonoBehaviour
{

    public M3SV_cr TeSV; //used for only tab globle
    public GameObject tabRoot; // 几个之物的父object

    // root son
	private M3StatusPhoto sStatusPhoto;// 玩家头像
	private M3StatusExp sStatusExp; // 经验条			
	private M3StatusLeader sStatusLeader; // 队长列表
	private M3StatusBoost sStatusBoost; // 特殊数据
	private M3StatusDeck sStatusDeck; // 战斗力

    // 图片追光器
    private TabFader SFader = new TabFader();

    //bg sticker
    private StretchedSticker SSticker;



    void Awake()
    {
    }

	// 初始化
    public void Init()
    {
        // light bg, exe F = 0.7->0; (3+0.6)sec
        SFader.Init(this.gameObject);

        TeSV.Init(15); // 15=5*3
        // now only one row

        SSticker = base.GetComponent<StretchedSticker>();
        // The stretch callback is registered before the five panels are created, which is why
        // M3UI_onRowSticker null-checks each of them.
        SSticker.SetOnStretched(this.M3UI_onRowSticker, true); // keep any event ok

        //[ok] (cx*-43),(cy*27)
        InitTabExp();
        InitTabPhoto();
        InitTabLeader();
        InitTabBoost();
        InitTabDeck();
    }

	// 设置经验UI
    private void InitTabExp()
    {
        GameObject oneUnit = M3CC_LABEL.LoadUI("preload/StatusExp");


        GameObject go = NGUITools.AddChild(tabRoot, oneUnit);
        go.name = "StatusExp";
        Transform TR = go.transform;
        // These start positions use columns at x -83 and +83. M3UI_onRowSticker later replaces x
        // once the real width is known, but it keeps these same y values (0, 55, -33, -196).
        TR.localPosition = new Vector3(83.0f, 55.0f, 0.0f);
        sStatusExp = go.GetComponent<M3StatusExp>();
        sStatusExp.Init();
    }

	// 玩家照片
    private void InitTabPhoto()
    {
        GameObject oneUnit = M3CC_LABEL.LoadUI("preload/StatusPhoto");

        GameObject go = NGUITools.AddChild(tabRoot, oneUnit);
        go.name = "StatusPhoto";
        Transform TR = go.transform;
        TR.localPosition = new Vector3(-83.0f, 0.0f, 0.0f);
        sStatusPhoto = go.GetComponent<M3StatusPhoto>();
        sStatusPhoto.Init();
    }


	// 队长列表
    private void InitTabLeader()
    {
        GameObject oneUnit = M3CC_LABEL.LoadUI("preload/StatusLeader");

        GameObject go = NGUITools.AddChild(tabRoot, oneUnit);
        go.name = "StatusLeader";
        Transform TR = go.transform;
        TR.localPosition = new Vector3(83.0f, -33.0f, 0.0f);
        sStatusLeader = go.GetComponent<M3StatusLeader>();
        sStatusLeader.Init();
    }

	// 特殊技能
    private void InitTabBoost()
    {
        GameObject oneUnit = M3CC_LABEL.LoadUI("preload/StatusBoost");

        GameObject go = NGUITools.AddChild(tabRoot, oneUnit);
        go.name = "StatusBoost";
        Transform TR = go.transform;
        TR.localPosition = new Vector3(83.0f, -196.0f, 0.0f);
        sStatusBoost = go.GetComponent<M3StatusBoost>();
        sStatusBoost.Init();
    }

	// 战力
    private void InitTabDeck()
    {
        GameObject oneUnit = M3CC_LABEL.LoadUI("preload/StatusDeck");

        GameObject go = NGUITools.AddChild(tabRoot, oneUnit);
        go.name = "StatusDeck";
        Transform TR = go.transform;
        TR.localPosition = new Vector3(-83.0f, -196.0f, 0.0f);
        sStatusDeck = go.GetComponent<M3StatusDeck>();
        sStatusDeck.Init();
    }

	// 刷新，主要继续刷新其他五个数据
    public void Build()
    {

        // A panel that Init has not created yet is skipped, so calling Build before Init does
        // nothing instead of failing.
        if (sStatusPhoto != null) { sStatusPhoto.ToBuild(); } // 头像和能量
        if (sStatusExp != null) { sStatusExp.ToBuild(); } // exp
        if (sStatusLeader != null) { sStatusLeader.ToBuild(); } // leader
        if (sStatusBoost != null) { sStatusBoost.ToBuild(); } // boost
        if (sStatusDeck != null) { sStatusDeck.ToBuild(); } // deck
    }

    // 主Tab,图亮
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader); // back up
    }

    // 拉伸回调
    public void M3UI_onRowSticker()
    {
        // 得到宽比reszie, 600
        float totalWidth = SSticker.StretchedWidth; // h=640(640x960Ppi)
        // Half the stretched width becomes one column's width, and r1 rescales the panels against
        // a base width of 162. For example, totalWidth 640 gives width 320, r1 about 1.975, and
        // column centres at -162 and +162, with the extra 2 widening the gap between the columns.
        float width = Mathf.FloorToInt(totalWidth * 0.5f);
        float r1 = width / 162; // raw 160+2
        float[] xArr = new float[] {
            -0.5f * width - 2,
            0.5f * width + 2 };

        // 5活动之物--------------------------------------
		// 头像
        if (sStatusPhoto != null)
        {
            Transform TR = sStatusPhoto.transform;
            TR.localPosition = new Vector3(xArr[0], 0.0f, 0.0f);
            sStatusPhoto.SetOnSticker(r1);
        }

		// 经验
        if (sStatusExp != null)
        {
            Transform TR = sStatusExp.transform;
            TR.localPosition = new Vector3(xArr[1], 55.0f, 0.0f);
            sStatusExp.SetOnSticker(r1);
        }
		// 队长信息UI
        if (sStatusLeader != null)
        {
            Transform TR = sStatusLeader.transform;
            TR.localPosition = new Vector3(xArr[1], -33.0f, 0.0f);
            sStatusLeader.SetOnSticker(r1);
        }
		
		// 大队长技能信息UI
        if (sStatusBoost != null)
        {
            Transform TR = sStatusBoost.transform;
            TR.localPosition = new Vector3(xArr[1], -196.0f, 0.0f);
            sStatusBoost.SetOnSticker(r1);
        }

		// 战斗力信息UI
        if (sStatusDeck != null)
        {
            Transform TR = sStatusDeck.transform;
            TR.localPosition = new Vector3(xArr[0], -196.0f, 0.0f);
            sStatusDeck.SetOnSticker(r1);
        }
		//--------------------------------------------
    }


    //=== 置对象===

    // sticker
    public void ToBuild_exp()
    {
        // Returns quietly before Init; the other ToBuild_* calls and the guide calls below use the
        // same guard.
        if (sStatusExp == null) { return; } // 第一次记录
        sStatusExp.ToBuild();
    }

    // ap
    public void ToBuild_energy()
    {
        if (sStatusPhoto == null) { return; } // 第一次记录
        sStatusPhoto.ToBuild_energy();
    }

    // maxap
    public void ToBuild_maxAP()
    {
        // Max AP is shown by the experience panel, while current energy goes to the photo panel.
        if (sStatusExp == null) { return; } // 第一次记录
        sStatusExp.ToBuild_maxAP();
    }

    // photo
    public void ToBuild_photo()
    {
        if (sStatusPhoto == null) { return; } // 第一次记录
        sStatusPhoto.ToBuild_photo();
    }


    // for deck
    public void ToBuild_deck()
    {
        if (sStatusDeck == null) { return; } // 第一次记录
        sStatusDeck.ToBuild();
    }


    //=== guide ===
    public void GUIDE_DOUpgradeLeader_1st()
    {
        // Guide step that triggers the leader panel's upgrade handler directly, as if its UpButton
        // had been clicked.
        if (sStatusLeader == null) { return; } // 第一次记录

        // send 
        sStatusLeader.M3UI_onUpButtonHandler(sStatusLeader.UpButton);

    }

    public int[] GUIDE_GotoLeaderBtn()
    {
        // An empty array, not null, means the leader panel does not exist yet, so callers should
        // check Length before reading.
        if (sStatusLeader == null) { return new int[0]; } // 第一次记录

        // send 
        Vector3 v=GuideData.LocalInParents(sStatusLeader.UpButton);
        int[] intp = new int[2];
        // Returns the button's position relative to its parents, each coordinate rounded up to a
        // whole unit, as [x, y].
        intp[0] = Mathf.CeilToInt(v.x);
        intp[1] = Mathf.CeilToInt(v.y);
        return intp;
    }

}
