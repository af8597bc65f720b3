/*
 * Shows one buff icon that opens a description popup when clicked. InitPadLeft or InitPadRight
 * must run first: each fetches the UISprite, sets its pivot, hides it and hooks the click.
 * BindAtlas must run before Build. Build maps an index through BUFF_SID to an item ID, sets the
 * sprite from that item's icon address and remembers the ID. On click, the handler builds an
 * M3FightBuffIntro for the remembered ID and pairs TouchProtect(true) with a queued
 * TouchProtect_dis.
 */
using UnityEngine;

public class M3BuffIcon : MonoBehaviour
{
    private UISprite mBuffIcon;
    private int AutoBuffID;
    private IconAtlasList mAtlas;

    /// <summary>
    /// Indexed by the s passed to Build, so valid indices are 0 to 11. Each value is the ID looked
    /// up in item_app_map.
    /// </summary>
    public static int[] BUFF_SID = new int[]
    {
        510,    //0
        511,    //1
        512,    //2
        513,    //3
        507,    //4
        506,    //5
        533,    //6-
        534,    //7-
        535,    //8-
        536,    //9-
        532,    //10-
        531 //11
    };

    private static string[] sBuffIcon = new string[]
    {
        "item_buff_jingzhun",
        "item_buff_ganrao",
        "item_buff_baoji",
        "item_buff_jianren",
        "item_buff_damage_plus",
        "item_buff_damage_reduce"
    };

    public void InitPadLeft()
    {
        mBuffIcon = GCBetter.X_GetComponent<UISprite>(this);
        mBuffIcon.pivot = UIWidget.Pivot.Left;
        M3CC_LABEL.SetTeIconInst(mBuffIcon, false);
        UIEventListener.Get(gameObject).onClick = M3UI_onBuffPopo;
    }

    public void BindAtlas(IconAtlasList s)
    {
        mAtlas = s;
    }

    public void InitPadRight()
    {
        mBuffIcon = GCBetter.X_GetComponent<UISprite>(this);
        mBuffIcon.pivot = UIWidget.Pivot.Right;
        M3CC_LABEL.SetTeIconInst(mBuffIcon, false);
        UIEventListener.Get(gameObject).onClick = M3UI_onBuffPopo;
    }

    /// <summary>
    /// Returns the 1-based position of a single set bit among the low six bits: BeCast(1) = 1,
    /// BeCast(8) = 4 and BeCast(32) = 6. An input of 0 or 64, or a value with two bits set, gives
    /// 0.
    /// </summary>
    private int BeCast(int s)
    {
        for (int i = 1; i < 7; i++)
        {
            int m = 1 << (i - 1);
            if (m == s)
            {
                return i;
            }
        }
        return 0;
    }

    public void Build(int s)
    {
        int Gid = BUFF_SID[s];
        if (mb.item_app_map.ContainsKey(Gid))
        {
            mb_item_app jB = mb.item_app_map[Gid];
            mAtlas.SetSprite(mBuffIcon, jB.szIconAddr);
            AutoBuffID = Gid;
            M3CC_LABEL.SetTeIconInst(mBuffIcon, true);
        }
        else
        {
            // With the ID cleared, a later click fails the ContainsKey check in M3UI_onBuffPopo
            // unless 0 is itself a key.
            AutoBuffID = 0;
            M3CC_LABEL.SetTeIconInst(mBuffIcon, false);
        }
    }

    public void ToBuild_0()
    {
        M3CC_LABEL.SetTeIconInst(mBuffIcon, false);
    }

    private void M3UI_onBuffPopo(GameObject go)
    {
        if (!mb.item_app_map.ContainsKey(AutoBuffID)) return;

        M3FightBuffIntro ui1 = M3UI2DParent.GetOrCreateFrame<M3FightBuffIntro>();
        if (ui1 == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        // These callbacks are added before Build and Popup. The first one undoes the
        // TouchProtect(true) just above.
        ui1.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        ui1.AddOnFinished(ui1.M3UI_DOUpdateFader, true);
        ui1.AddOnFinished(ui1.M3UI_DOUpdateScaler, true);
        ui1.Build(AutoBuffID);
        ui1.Popup(M3UI2DParent.DEPTH_TOP3);
    }
}
