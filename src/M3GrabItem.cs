/*
 * Shows one resource row: an icon from a shared atlas and a text label. BindAtlas must run before
 * either builder, since both call SetSprite on the bound atlas. ToBuild fills a localized plunder
 * template, while ToBuild_fight_te shows the value signed and coloured.
 */
using UnityEngine;

public class M3GrabItem : MonoBehaviour 
{
    public UISprite propIcon;
    public UILabel GrabLabel;
    
    IconAtlasList mAtlas;

    /// <summary>
    /// IconNamed and sNames must stay the same length and order; id indexes both, so only 0 to 5
    /// are valid, and M3GrabIntro shows no more values than IconNamed names.
    /// </summary>
    public static string[] IconNamed = {"resourse_normal_gem","resourse_normal_metal","resourse_normal_oil",
                                "resourse_normal_silicon","resourse_normal_uranium", "resourse_normal_gold"};
    /// <summary>
    /// Each entry is a language tag passed to mb.GetLangByTag for the resource name.
    /// </summary>
    static string[] sNames = { "gem", "metal", "oil", "silicon", "uranium", "money"};

    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(GrabLabel, M3CC_LABEL.FONT_STATUS);
    }

    public void ToBuild(int id, ref int[] vals)
    {
        mAtlas.SetSprite(propIcon, IconNamed[id]);
        string propName = mb.GetLangByTag( sNames[id] );
        string tag = mb.GetLangByTag("scout_content_player_plunder");
        // vals is indexed by id itself, so it needs at least id + 1 elements.
        string num = Currency.getCurrencyFormat(vals[id]);
        GrabLabel.text = string.Format(tag, propName, num);
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

    public void ToBuild_fight_te(int id, ref int[] vals)
    {
        mAtlas.SetSprite(propIcon, IconNamed[id]);
        string propName = mb.GetLangByTag(sNames[id]);
        int num0 = vals[id];
        // Example: a value of -1200 shows the name and "-" plus the formatted 1200 inside NGUI red
        // colour tags. Positive values get green with "+", and zero uses the plain "{0} {1}".
        string num = Currency.getCurrencyFormat(Mathf.Abs(num0));
        string tag = "{0} {1}";
        if (num0 < 0)
        {
            tag = "[FF0000]{0} -{1}[-]";
        }
        else if (num0 > 0)
        {
            tag = "[00FF00]{0} +{1}[-]";
        }
        
        GrabLabel.text = string.Format(tag, propName, num);
    }

    public static void SetGrabTeCtrl(M3GrabItem s, bool inst)
    {
        NGUITools.SetActive(s.gameObject, inst);
    }
}
