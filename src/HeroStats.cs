/*
 * Builds and lays out the attacker and defender hero section of a battle mail. InitTabAtlas must
 * run before Init, because Init binds the atlas that InitTabAtlas loads to the two hero icons it
 * creates under tbRoot1 and tbRoot2. SetBiaoTiLabel fills both labels from the mail and builds an
 * icon for each side whose hero is found in the lookup. It then stacks the defender label below
 * the attacker block. GetBasedOnPos gives the point below the whole Intro block.
 */
using UnityEngine;
using DG.Tweening;
using System;

[Serializable]
public class HeroStats
{
    /// <summary>
    /// Sideways offset added to an icon root when it sits beside a hero, on top of the 30 units
    /// that Init gives each icon inside its root.
    /// </summary>
    private Vector3 SDepth = new Vector3(50f, 0f, 0f);
    private UILabel heroNamedDesc;
    private UILabel heroDefend;
    public Transform Intro;
    public Transform tbRoot1;
    public Transform tbRoot2;

    private M3HeroIcon mHeroAIcon;
    private M3HeroIcon mHeroDIcon;
    public GameObject prefab;
    IconAtlasList STabAtlas;

    /// <summary>
    /// Makes one icon per side from the same prefab. If InitTabAtlas has not run, or found no atlas
    /// prefab, STabAtlas is still null when it is bound here.
    /// </summary>
    public void Init()
    {
        GameObject childA = NGUITools.AddChild(tbRoot1.gameObject, prefab);
        Transform tran = childA.transform;
        tran.localPosition = new Vector3(30, 0f, 0f);
        mHeroAIcon = childA.GetComponent<M3HeroIcon>();
        mHeroAIcon.BindAtlas(STabAtlas);
        mHeroAIcon.Init();

        GameObject childB = NGUITools.AddChild(tbRoot2.gameObject, prefab);
        Transform tranB = childB.transform;
        tranB.localPosition = new Vector3(30, 0f, 0f);
        mHeroDIcon = childB.GetComponent<M3HeroIcon>();
        mHeroDIcon.BindAtlas(STabAtlas);
        mHeroDIcon.Init();

        GameObject introObj = Intro.gameObject;
        heroNamedDesc = M3CC_LABEL.FindCall_labelX(introObj, "heroName");
        heroDefend = M3CC_LABEL.FindCall_labelX(introObj, "defendLabel");
    }
    public void InitTabAtlas()
    {
        GameObject preIconAtlas = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
        // Returns early and leaves STabAtlas null when the atlas prefab cannot be loaded.
        if (preIconAtlas == null)
        {
            return;
        }
        GameObject atlasObject = NGUITools.AddChild(Intro.gameObject, preIconAtlas);
        atlasObject.name = "IconAtlas";
        this.STabAtlas = atlasObject.GetComponent<IconAtlasList>();
    }

    public void SetBiaoTiLabel(MailSCard newMail)
    {
        // offSet works out to -35 + -24 * 0.5 = -47. It is the drop from a label down to the icon
        // row placed under it.
        float tbh1 = -35;
        float tbh2 = -24;
        float offSet = tbh1 + tbh2 * 0.5f;
        string MsgText_a = mb.GetLangByTag("fight_content_attacker_hero");
        heroNamedDesc.text = string.Empty;
        int HasHero = 0;
        // The hero data is text parsed into integers, and the first entry is the hero ID. A zero
        // size, or an ID missing from explore_hero_app_map, both fall back to the
        // "fight_content_null" text and leave HasHero at 0.
        if (newMail.byHeroDataASize24 > 0)
        {
            string heroHeroBytesA = xd_gameware.BytesToStr(newMail.HeroDataABytes);
            int[] heroDataA = xd_gameware.load_int_dot(heroHeroBytesA);
            int heroIDA = heroDataA[0];

            if (mb_explore_sp.explore_hero_app_map.ContainsKey(heroIDA) == true)
            {
                mb_explore_hero_app mch = mb_explore_sp.explore_hero_app_map[heroIDA];
                string md = mb.GetLangByTag(mch.szName);
                heroNamedDesc.text = string.Format(MsgText_a, md);
                HasHero = 1;

                mHeroAIcon.HeroID = heroIDA;
                mHeroAIcon.heroData = heroDataA;
                mHeroAIcon.ToBuild();
            }
            else
            {
                string lang = mb.GetLangByTag("fight_content_null");
                heroNamedDesc.text = string.Format(MsgText_a, lang);
            }
        }
        else
        {
            string lang = mb.GetLangByTag("fight_content_null");
            heroNamedDesc.text = string.Format(MsgText_a, lang);
        }
        Transform tranA = heroNamedDesc.transform;
        Vector3 posA = tranA.localPosition;
        // The attacker icon is shown only when a hero was found.
        M3CC_LABEL.SetButtonIcon(mHeroAIcon.gameObject, HasHero == 1);
        if (HasHero == 0)
        {
            tbRoot1.localPosition = posA;
        }
        else
        {
            // posA is changed here, so the defender position computed below starts from this
            // lowered point.
            posA += new Vector3(0, offSet, 0f);
            tbRoot1.localPosition = posA + SDepth;
        }

        float offLineY = -20;
        // Example with the attacker label at y 0: with a hero, posA becomes -47 and posB becomes
        // -47 + (-35 - 20) = -102. Without a hero, posA stays 0 and posB becomes 0 + -24 = -24.
        Vector3 posB = new Vector3(0, HasHero * (tbh1 + offLineY), 0);
        posB += posA;
        if (HasHero == 0)
        {
            posB += new Vector3(0, 1.0f * tbh2, 0f);
        }

        string MsgText_b = mb.GetLangByTag("fight_content_defender_hero");
        heroDefend.text = string.Empty;
        // HasHero is reused for the defender side, so it is reset here to keep the attacker result
        // out of it.
        HasHero = 0;
        if (newMail.byHeroDataDSize25 > 0)
        {
            string heroHeroBytesDfence = xd_gameware.BytesToStr(newMail.HeroDataDBytes);
            int[] heroDataD = xd_gameware.load_int_dot(heroHeroBytesDfence);
            int heroIDD = heroDataD[0];
            if (mb_explore_sp.explore_hero_app_map.ContainsKey(heroIDD) == true)
            {
                mb_explore_hero_app mch = mb_explore_sp.explore_hero_app_map[heroIDD];
                string md = mb.GetLangByTag(mch.szName);
                heroDefend.text = string.Format(MsgText_b, md);
                HasHero = 1;

                mHeroDIcon.HeroID = heroIDD;
                mHeroDIcon.heroData = heroDataD;
                mHeroDIcon.ToBuild();
            }
            else
            {
                string lang = mb.GetLangByTag("fight_content_null");
                heroDefend.text = string.Format(MsgText_b, lang);
            }
        }
        else
        {
            string lang = mb.GetLangByTag("fight_content_null");
            heroDefend.text = string.Format(MsgText_b, lang);
        }
        Transform tranB = heroDefend.transform;
        // The defender label is moved. The attacker label is not; its own position serves as the
        // anchor for everything below it.
        tranB.localPosition = posB;
        M3CC_LABEL.SetButtonIcon(mHeroDIcon.gameObject, HasHero == 1);
        if (HasHero == 0)
        {
            tbRoot2.localPosition = posB;
        }
        else
        {
            posB += new Vector3(0, offSet, 0f);
            tbRoot2.localPosition = posB + SDepth;
        }
    }

    /// <summary>
    /// Returns Intro's position lowered by its scaled widget height plus a 20 unit gap. For a block
    /// 100 high at scale 1, the y value drops by 120.
    /// </summary>
    public Vector3 GetBasedOnPos()
    {
        Transform tran = Intro.transform;
        Vector3 pos = tran.localPosition;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tran);
        Vector3 scale = tran.localScale;
        bounds.min = Vector3.Scale(bounds.min, scale);
        bounds.max = Vector3.Scale(bounds.max, scale);
        pos += new Vector3(0, (-bounds.size.y - 20), 0);
        return pos;
    }

    public M3HeroIcon GetHero_a()
    {
        return this.mHeroAIcon;
    }
    public M3HeroIcon GetHero_d()
    {
        return this.mHeroDIcon;
    }
}
