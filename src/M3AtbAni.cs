/*
 * Shows one hero attribute (pro IDs 1 to 4) as an icon plus NGUI labels, and opens an M3AtbIntro
 * popup when its collider is tapped. Init scales the labels and hides them all; each ToBuild
 * variant then fills and reveals only the widgets it uses, so labels a variant skips stay hidden.
 * The icon always takes its sprite name from mb.ship_buff_map and switches between IconAtlas1 and
 * IconAtlasDis on whether the value is positive.
 */
using UnityEngine;

public class M3AtbAni : MonoBehaviour
{
    public UIAtlas IconAtlas1;
    public UIAtlas IconAtlasDis;
	public UISprite AtbIcon;

	public UILabel proNameLabel;
	public int proItemID = 0;

	public UILabel pointLabel;
	public UILabel proLabel;
	public UILabel proNumLabel;
	public UILabel maxLimitLabel;
	public UILabel maxPointLabel;

	public GameObject TeCol;

	// private
	int AutoProAtbID = 0;
    
	#region Engineer

    /// <summary>
    /// Language tags for mb.GetLangByTag, indexed directly by pro: slot 0 pads the array so pro 1
    /// to 4 reach their own entries, and a pro outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    static string[] ProAtbNames =
    {
        string.Empty,

		"pro_atb_1",
		"pro_atb_2",
		"pro_atb_3",
		"pro_atb_4",
    };

	static string[] ProAtbImgs =
	{
		"...",

		"texiao_wuqipohuai",
		"texiao_pojiadan",
		"texiao_meichongzhadan",
		"texiao_ranshao",
	};
    /// <summary>
    /// Call before any ToBuild: five labels get the memo font scale, then ForceNoMatch hides all
    /// six, including maxPointLabel, which is not rescaled here.
    /// </summary>
    public void Init() {

		M3CC_LABEL.SetTeLabelScale(proNameLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(pointLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(maxLimitLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(proLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(proNumLabel, M3CC_LABEL.FONT_MEMO_004);

        ForceNoMatch();
    }
    /// <summary>
    /// Without a TeCol object the widget simply stays non-interactive.
    /// </summary>
    public void InitAtbPopo() {
		if (TeCol == null) return;
		UIEventListener.Get(TeCol).onClick = M3UI_onAtbPopoDescHandler;
	}
	/// <summary>
	/// AutoProAtbID is set only by ToBuild_pro_x1; until then it is 0 and the tap does nothing
	/// unless mb.ship_buff_map holds key 0. Touch protection goes on before the popup, and
	/// TouchProtect_dis is queued as the first finished callback to lift it, ahead of the fader and
	/// scaler updates.
	/// </summary>
	void M3UI_onAtbPopoDescHandler(GameObject go) {
		
		if (!mb.ship_buff_map.ContainsKey(AutoProAtbID))
			return;

		M3AtbIntro intro = M3UI2DParent.GetOrCreateFrame<M3AtbIntro>();
		if (intro == null) return;

		M3GameTe.TouchProtect(true);

		intro.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		intro.AddOnFinished(intro.M3UI_DOUpdateFader, true);
		intro.AddOnFinished(intro.M3UI_DOUpdateScaler, true);

		intro.Build(AutoProAtbID);
		
		intro.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	void ForceNoMatch() {

		M3CC_LABEL.SetTeLabelInst(proNameLabel, false);
		M3CC_LABEL.SetTeLabelInst(proLabel, false);
		M3CC_LABEL.SetTeLabelInst(proNumLabel, false);
		M3CC_LABEL.SetTeLabelInst(maxLimitLabel, false);
		M3CC_LABEL.SetTeLabelInst(maxPointLabel, false);
		M3CC_LABEL.SetTeLabelInst(pointLabel, false);
	}

	/// <summary>
	/// Fills only the icon and proNumLabel from newHero.proSkill[pro]. With wSkillVal2 = 0 the icon
	/// uses IconAtlasDis and the label shows "━"; with 5 it uses IconAtlas1 and shows "5"; a
	/// negative value picks IconAtlasDis but still prints the number. Without a buff entry the icon
	/// is hidden, yet the number is still shown.
	/// </summary>
	public void ToBuild(int pro, HeroSCard newHero)
	{
		HeroSkill info = newHero.proSkill[pro];

		if (mb.ship_buff_map.ContainsKey(pro))
		{
			mb_ship_buff buff = mb.ship_buff_map[pro];
			M3CC_LABEL.SetTeIconInst(AtbIcon, true);

			if (info.wSkillVal2 > 0){
				AtbIcon.atlas = IconAtlas1;
				AtbIcon.spriteName = buff.szIconAddr;
			}
			else{
				AtbIcon.atlas = IconAtlasDis;
				AtbIcon.spriteName = buff.szIconAddr;
			}
		}
		else {
			M3CC_LABEL.SetTeIconInst(AtbIcon, false);
		}

		if (info.wSkillVal2 == 0)
		{
			proNumLabel.text = "━";
		}
		else {
			proNumLabel.text = string.Format("{0}", info.wSkillVal2);
		}

		M3CC_LABEL.SetTeLabelInst(proNumLabel, true);

	}
    #region ToBuild
    /// <summary>
    /// maxValue only chooses the atlas; the name label always gets the plain localised attribute
    /// name.
    /// </summary>
    public void ToBuild_proName_x2(int pro, int maxValue) {

        if (mb.ship_buff_map.ContainsKey(pro))
        {
            mb_ship_buff buff = mb.ship_buff_map[pro];
            M3CC_LABEL.SetTeIconInst(AtbIcon, true);

            if (maxValue > 0)
            {
                AtbIcon.atlas = IconAtlas1;
                AtbIcon.spriteName = buff.szIconAddr;
            }
            else
            {
                AtbIcon.atlas = IconAtlasDis;
                AtbIcon.spriteName = buff.szIconAddr;
            }
        }
        else
        {
            M3CC_LABEL.SetTeIconInst(AtbIcon, false);
        }

        string tag1 = mb.GetLangByTag(ProAtbNames[pro]);


        proNameLabel.text = tag1;

        M3CC_LABEL.SetTeLabelInst(proNameLabel, true);
    }
    /// <summary>
    /// num = 3 gives the name followed by a green (3) in NGUI colour tags; 0 or below gives (━) and
    /// the disabled atlas.
    /// </summary>
    public void ToBuild_proNum_x3(int pro, int num)
    {

        if (mb.ship_buff_map.ContainsKey(pro))
        {
            mb_ship_buff buff = mb.ship_buff_map[pro];
            M3CC_LABEL.SetTeIconInst(AtbIcon, true);

            if (num > 0)
            {
                AtbIcon.atlas = IconAtlas1;
                AtbIcon.spriteName = buff.szIconAddr;
            }
            else
            {
                AtbIcon.atlas = IconAtlasDis;
                AtbIcon.spriteName = buff.szIconAddr;
            }
        }
        else
        {
            M3CC_LABEL.SetTeIconInst(AtbIcon, false);
        }

        string tag1 = mb.GetLangByTag(ProAtbNames[pro]);

        if (num > 0)
        {
            proNameLabel.text = string.Format("{0}([00FF00]{1}[-])", tag1, num);
        }
        else
        {
            proNameLabel.text = string.Format("{0}(━)", tag1);
        }

        M3CC_LABEL.SetTeLabelInst(proNameLabel, true);
    }
    /// <summary>
    /// Fullest layout, and the only variant that records pro for the popup handler.
    /// </summary>
    public void ToBuild_pro_x1(int pro, HeroSCard newHero)
    {

        HeroSkill info = newHero.proSkill[pro];

        // Icon
        if (mb.ship_buff_map.ContainsKey(pro))
        {
            AutoProAtbID = pro;
            mb_ship_buff buff = mb.ship_buff_map[pro];
            M3CC_LABEL.SetTeIconInst(AtbIcon, true);

            if (info.wSkillVal2 > 0)
            {
                AtbIcon.atlas = IconAtlas1;
                AtbIcon.spriteName = buff.szIconAddr;
            }
            else
            {
                AtbIcon.atlas = IconAtlasDis;
                AtbIcon.spriteName = buff.szIconAddr;
            }
        }
        else
        {
            M3CC_LABEL.SetTeIconInst(AtbIcon, false);
        }

		// Title-L
        string tag1 = ProAtbNames[pro];
        proLabel.text = mb.GetLangByTag(tag1);

        M3CC_LABEL.SetTeLabelInst(proLabel, true);

        proNumLabel.text = string.Format("{0}", info.wSkillVal2);

        M3CC_LABEL.SetTeLabelInst(proNumLabel, true);

		// Slots 1 to 4 mirror pro IDs; they stay 0 for a hero absent from explore_hero_map, which
		// sends the display down the dash branch below.
		int[] proVal = new int[5];
		if (mb_explore_sp.explore_hero_map.ContainsKey(newHero.heroID)) {
			mb_explore_hero fData = mb_explore_sp.explore_hero_map[newHero.heroID];
			proVal[1] = fData.Weapon_Max;
			proVal[2] = fData.Heat_Max;
			proVal[3] = fData.EMP_Max;
			proVal[4] = fData.Bomb_Max;
		}

		string tag2 = mb.GetLangByTag("proMaxValue");
		maxLimitLabel.text = string.Format("[FF8400]{0}[-]", tag2);

		M3CC_LABEL.SetTeLabelInst(maxLimitLabel, true);

		// Max Value

        if (proVal[pro] < 1){
            proNumLabel.text = "━";
            maxPointLabel.text = "[FF8400]━[-]";
			pointLabel.text = string.Empty;
        }
        else {

			maxPointLabel.text = string.Format("[FF8400]{0}[-]", proVal[pro]);

            if (info.byChgVal3 > 0)
            {
				pointLabel.text = string.Format("[00FF00]+{0}[-]", info.byChgVal3);
            }
			else if (info.byChgVal3 < 0)
            {
				pointLabel.text = string.Format("[FF0000]{0}[-]", info.byChgVal3);
            }
            else {
				pointLabel.text = string.Format("{0}", info.byChgVal3);
            }
        }

        M3CC_LABEL.SetTeLabelInst(maxPointLabel, true);
        // pointLabel is visible only when byConfirm3 is 1, whatever text it holds.
        M3CC_LABEL.SetTeLabelInst(pointLabel, newHero.byConfirm3 == 1);
    }
    #endregion
	#endregion
}
