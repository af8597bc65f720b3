/*
 * Fills one scout-report row (ship count, health, attack, name label and icon) from one of three
 * sources: a PVE defense entry, a PVP defense entry or a combat TE entry. Each builder looks the
 * ship ID up in mb.ship_app_map to get the localized name and the icon. When the ID is missing,
 * the builder passes this row to ScoutFleetList.SetScoutCtrl with false. Init only sets label font
 * scales and is separate from the builders.
 */
using UnityEngine;

public class M3FleetScout : MonoBehaviour 
{
    public int byPos;
    public UILabel teShipCount;
    public UILabel teHealth;
    public UILabel teAttack;
    public UILabel teNamed;
    public UISprite shipIcon;

    public GameObject GE;

    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(teShipCount, M3CC_LABEL.FONT_MEMO_005);
        M3CC_LABEL.SetTeLabelScale(teHealth, M3CC_LABEL.FONT_MEMO_005);
        M3CC_LABEL.SetTeLabelScale(teAttack, M3CC_LABEL.FONT_MEMO_005);
        M3CC_LABEL.SetTeLabelScale(teNamed, M3CC_LABEL.FONT_FLEET_LOC);
    }

    /* PVE */
    public void ToBuild_gamelvl(SetDefense_gamelvl gli)
    {
        // The count is wrapped in parentheses, so n = 5 shows "(5)".
        teShipCount.text = string.Format("({0})", gli.n);
        teHealth.text = GCBetter.X_IntToString(gli.nHealth);
        teAttack.text = GCBetter.X_IntToString(gli.nAP);
        if (mb.ship_app_map.ContainsKey(gli.nShipID))
        {
            mb_ship_app shipApp = mb.ship_app_map[gli.nShipID];
            teNamed.text = mb.GetLangByTag( shipApp.szName );
            shipIcon.spriteName = shipApp.szIconAddr;
            M3CC_LABEL.SetTeIconInst(shipIcon, true);
        }
        else
        {
            ScoutFleetList.SetScoutCtrl(this, false);
        }
    }
    /* PVE's empty */
    public void ToBuild_n0()
    {
        // Only the icon is set, to a fixed sprite, and the labels keep whatever text they had.
        shipIcon.spriteName = "ty_di_kuang";
        M3CC_LABEL.SetTeIconInst(shipIcon, true);
    }

    /* PVP */
    public void ToBuild_pvp(ScoutDefense_pvp sli)
    {
        if (mb.ship_app_map.ContainsKey(sli.wShipID))
        {
            ScoutFleetList.SetScoutCtrl(this, true);
            mb_ship_app shipApp = mb.ship_app_map[sli.wShipID];
            string shipName = mb.GetLangByTag(shipApp.szName);
            // The count follows the name, so a ship named Frigate with num 3 shows "Frigate(3)".
            teNamed.text = string.Format("{0}({1})", shipName, sli.num);

            // The flag passed here is whether byAnti equals TEAntiType_Dis.
            M3CC_LABEL.SetTeLabelInst(teNamed, sli.byAnti == (int)TEAntiType.TEAntiType_Dis);

            string[] spriteNames = {shipApp.szIconAddr, "IconAnti"};
            // byAnti indexes a two-element array, so it must be 0 or 1. A value of 0 picks the
            // ship's own icon and 1 picks "IconAnti".
            shipIcon.spriteName = spriteNames[sli.byAnti];
            M3CC_LABEL.SetTeIconInst(shipIcon, true);
        }
        else
        {
            ScoutFleetList.SetScoutCtrl(this, false);
            
            // For an unknown ship, only byAnti 1 sets an icon, which is "IconAnti". Any other
            // value leaves the icon as it was.
            if (sli.byAnti == 1)
            {
                string[] spriteNames = { "IconDis", "IconAnti" };
                shipIcon.spriteName = spriteNames[sli.byAnti];
                M3CC_LABEL.SetTeIconInst(shipIcon, true);
            }
        }
    }

    /* working TE */
    public void ToBuild_te(TECombatAShip gli)
    {
        // 如果舰只ID表中有的话
        int gID = gli.wShipID1;
        // The lookup uses wShipID1 and the shown count comes from wNum2.
        if (mb.ship_app_map.ContainsKey(gID))
        {
            mb_ship_app shipApp = mb.ship_app_map[gID];
            string shipName = mb.GetLangByTag(shipApp.szName);
            teNamed.text = string.Format("{0}({1})", shipName, gli.wNum2);
            shipIcon.spriteName = shipApp.szIconAddr;
            M3CC_LABEL.SetTeIconInst(shipIcon, true);
        }
        else
        {
            ScoutFleetList.SetScoutCtrl(this, false);
        }
    }
}
