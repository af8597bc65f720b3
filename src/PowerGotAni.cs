/*
 * Localizes two labels for an item ID: Build(3) reads fight_fail_tip_3 into the description and
 * fight_fail_tip_13 into the fight-fail label. Init only sets the font scales, and
 * SetFightFailInst sets the button icon state on the given instance's object.
 */
using UnityEngine;

//--战力提示类 挂二级节点--//

public class PowerGotAni : MonoBehaviour
{
    public const string key = "fight_fail_tip_{0}";
    public UILabel descLabel;
    public UILabel fightFailLabel;
    public GameObject Button;
    private int kItemID;

    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_LOC);
        M3CC_LABEL.SetTeLabelScale(fightFailLabel, M3CC_LABEL.FONT_BUTTON);
    }

    public void Build(int kID)
    {
        kItemID = kID;
        // The local key hides the constant of the same name, so the constant is reached through
        // the class name.
        string key = string.Format(PowerGotAni.key, kItemID);
        descLabel.text = mb.GetLangByTag(key);
        key = string.Format(PowerGotAni.key, kItemID + 10);
        fightFailLabel.text = mb.GetLangByTag(key);
    }

    public int SID
    {
        get { return kItemID; }
    }

    public static void SetFightFailInst(PowerGotAni s, bool b)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, b);
    }
}
