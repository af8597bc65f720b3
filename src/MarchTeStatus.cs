/*
 * Maps march operation codes to icon sprite names and status tags through three static tables
 * filled once in the static constructor. Each lookup returns its table's entry, or a fixed default
 * when the code is absent: fleet_opt_attack for both icon tables and state4 for the status tag.
 * Codes 0 to 8, 21, 22 and 26 have entries in both status tables, while the assist table covers
 * only 0, 1, 5 and 6.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarchTeStatus : MonoBehaviour 
{
    static Dictionary<int, string> sStatusIconAddr = new Dictionary<int, string>();
    static Dictionary<int, string> sAssistIconAddr = new Dictionary<int, string>();
    static Dictionary<int, string> sMarchStatus = new Dictionary<int, string>();

    /// <summary>
    /// Add throws on a repeated key, so each code may appear only once per table.
    /// </summary>
    static MarchTeStatus() 
    {
        sStatusIconAddr.Add(0, "fleet_opt_attack");
        sStatusIconAddr.Add(1, "fleet_opt_attack");
        sStatusIconAddr.Add(2, "fleet_opt_attack");
        sStatusIconAddr.Add(3, "fleet_opt_return");
        sStatusIconAddr.Add(4, "fleet_opt_stay");
        sStatusIconAddr.Add(5, "fleet_opt_assist_stay");
        sStatusIconAddr.Add(6, "fleet_opt_return");
        sStatusIconAddr.Add(7, "fleet_opt_kingwar");//皇家领地战
        sStatusIconAddr.Add(8, "fleet_opt_attack");//野蛮异族，世界BOSS
        sStatusIconAddr.Add(21, "fleet_opt_alliance_stay");//驻守盟军
        sStatusIconAddr.Add(22, "fleet_opt_alliancewar");//盟军战
        sStatusIconAddr.Add(26, "fleet_opt_stay");//远征驻守

        sAssistIconAddr.Add(0, "fleet_opt_attack");
        sAssistIconAddr.Add(1, "fleet_opt_assist");
        sAssistIconAddr.Add(5, "fleet_opt_assist_stay");
        sAssistIconAddr.Add(6, "fleet_opt_return");

        sMarchStatus.Add(0, "state1");
        sMarchStatus.Add(1, "state1");
        sMarchStatus.Add(2, "state4");
        sMarchStatus.Add(3, "state3");
        sMarchStatus.Add(4, "state2");
        sMarchStatus.Add(5, "state4");
        sMarchStatus.Add(6, "state4");
        sMarchStatus.Add(7, "state4");
        sMarchStatus.Add(8, "state4");//野蛮异族，世界BOSS
        sMarchStatus.Add(22, "attack_fortress");
        sMarchStatus.Add(21, "state4");
        sMarchStatus.Add(26, "state2");//远征驻守
    }

    public static string GetAssistIconAddr(int opt)
    {
        string addr;
        // Codes without an assist entry, such as 3 or 4, fall back to the attack icon rather than
        // to the status table's choice.
        if (!sAssistIconAddr.TryGetValue(opt, out addr))
        {
            addr = "fleet_opt_attack";
        }
        return addr;
    }

    public static string GetStatusIconAddr(int opt)
    {
        string addr;
        if (!sStatusIconAddr.TryGetValue(opt, out addr))
        {
            addr = "fleet_opt_attack";
        }
        return addr;
    }

    public static string GetMarchStatus(int opt)
    {
        string addr;
        // Unknown codes such as 9 share state4 with codes such as 2, 5 and 21.
        if (!sMarchStatus.TryGetValue(opt, out addr))
        {
            addr = "state4";
        }
        return addr;
    }

}
