/*
 * Shows one scroll row of two skill items. The row creates its two item prefabs once in Init. When
 * the scroll view assigns a new row index through gid, the row rebuilds in the next LateUpdate: it
 * maps the index to two skill IDs and hands each ID to its item. Width changes pass down through
 * SetOnSticker, which scales and places both items.
 */
using UnityEngine;
using DG.Tweening;

public class M3SkillRow : ScrollSurface
{

    private GameObject rowBorder; // sticker width
    public const int rowSize = 2; //two of items

    private int mAutoItemID;
    public override int gid
    { 
        get { return mAutoItemID; } 
        // Setting gid only raises a flag, and the rebuild waits for LateUpdate, so several
        // assignments in one frame cost a single rebuild.
        set { mAutoItemID = value; hasChanged = true; } 
    }



    private M3SkillItem[] rowSkill = new M3SkillItem[rowSize];
	private bool hasChanged = false;
	
    // for most ScrollSurface can slot
    public override void ResetItem()
    {
        hasChanged = true;
    }

    // 初始化 2个技能
    public void Init()
    {
        InitRowSkill();
    }

    // 初始化 2个技能
    private void InitRowSkill()
    {
        GameObject content = M3CC_LABEL.LoadUI("preload/ItemSkill");

        //setup self
        for (int i = 0; i < rowSize; i++)
        {

            // 加载并初始化一次
            GameObject _go = NGUITools.AddChild(this.gameObject, content);
            _go.name = "SKILL-" + i.ToString("D2");
            rowSkill[i] = _go.GetComponent<M3SkillItem>();

            rowSkill[i].Init();
        }
    }

	// brush
    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            this.ToBuildOnRow();
        }
    }

	// 刷新技能列表
    public void ToBuildOnRow()
    {
        // Each row covers two consecutive skill slots, so gid 3 reads slots 6 and 7.
        int capa_id = mAutoItemID * 2; // how now ,位置数据由序号转换而来
        for (int i = 0; i < rowSize; i++) // 2
        {
            int id = M3CC_SKILL.GetID(capa_id + i);
            // Any ID of zero or below hides the item, but only -1 skips its rebuild.
            SetSkillItemVis(rowSkill[i], id>0 ); // show or hide
            if (id==-1)
            {
                continue; // do not show this
            }
            rowSkill[i].ToBuild(id);
        }
    }


    public void SetOnSticker( float spWidth )
    {
        // For example, spWidth 640 gives total 320, r1 about 1.975, and item centres at -160 and
        // +160; each item then floors 160*r1 and rounds it down to an even width.
        float total = Mathf.FloorToInt(spWidth*0.5f); // total, int then
        float r1 = total/162;
        float[] xArr = new float[] { -0.5f * total, 0.5f * total }; // left

        for (int i = 0; i < rowSize; i++)
        {
            M3SkillItem skill = rowSkill[i];
            skill.SetOnSticker(r1); // 0.53，修改比例宽和比例高

            Transform TR = skill.transform;
            TR.localPosition = new Vector3(xArr[i], 0.0f, 0.0f);
        }
    }

    private static void SetSkillItemVis(M3SkillItem s, bool Vis )
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, Vis);
    }






    //=== guide ===	
    public void GUIDE_UpgradeRow1st()
    {
        // The guide calls this to run the first item's upgrade as if its button had been clicked.
        M3SkillItem skill = rowSkill[0];
        skill.M3UI_onUpgradeHandler(skill.UpgradeButton);
    }
    // the skill frame, 
    public Vector3 GUIDE_UpgradeButtonPosRow1st()
    {
        Vector3 V = GuideData.LocalInParents(rowSkill[0].UpgradeButton);
        return V;
    }

}
