/*
 * Shows one kingdom office slot: the office title from the office table, and either the holder's
 * name and portrait or a not-set text with the office's default icon. Init must run before
 * ToBuild, and BindSAtlas supplies the atlas that both icon paths use.
 */
using System.Collections.Generic;
using UnityEngine;

public class KingsPostItem : MonoBehaviour
{
    #region Core Logic Components
    
    private UILabel postLabel;
    private UILabel playerName;
    private UISprite postIcon;

    private IconAtlasList mAtlas;
    
    #region Generic

    ///<summary>
    ///用于配置启动时的初始化
    ///</summary>
    [HideInInspector]
    public int AutoPostID;

    #endregion
    #endregion
    
    #region Custom Interface

    public void Init()
    {
        postIcon = M3CC_LABEL.FindCall_imgX(gameObject, "ScaleX/SIcon");
        postLabel = M3CC_LABEL.FindCall_labelX(gameObject, "Label");
        M3CC_LABEL.SetTeLabelScale(postLabel, M3CC_LABEL.FONT_POST_LOC);

        playerName = M3CC_LABEL.FindCall_labelX(gameObject, "nameLabel");
        M3CC_LABEL.SetTeLabelScale(playerName, M3CC_LABEL.FONT_MEMO_005);
    }

    public void BindSAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

    public void ToBuild()
    {
        BaseSetPostLabel(AutoPostID);

        #region UI

        KingsPostSCard card = KingsData.GetKingsPost(AutoPostID);

        if (card == null)
        {
            playerName.text = mb.GetLangByTag("officer_noset");
            // With no holder, the icon comes from the post icon set at index AutoPostID-1, so post
            // 1 uses the first entry.
            M3CC_PHOTO.SetKingsPostIcon(postIcon, mAtlas, AutoPostID-1); 

            postIcon.MakePixelPerfect();
            return;
        }
        
        playerName.text = card.szName;
        M3CC_PHOTO.SetPhotoSprite(postIcon, mAtlas, card.byIcon4);

        postIcon.MakePixelPerfect();
        #endregion
    }
    #endregion
    #region Generic Behaviors

    /// <summary>
    /// An id missing from office_map clears the title rather than leaving the previous text.
    /// </summary>
    private void BaseSetPostLabel(int byID)
    {
        Dictionary<int, mb_office> map = mb_kingwar_sp.office_map;
        if (map.ContainsKey(byID))
        {
            mb_office info = map[byID];
            postLabel.text = mb.GetLangByTag(info.szName);
        }
        else
        {
            postLabel.text = string.Empty;
        }
    }

    #endregion
}
