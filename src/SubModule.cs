/*
 * Loads the configured heal amount, then applies the Harmony patches as the game reaches its first
 * menu, and reports the result on screen.
 */
using System;
using HarmonyLib;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;

namespace HealthOnKillFix
{
    public class SubModule : MBSubModuleBase
    {
        protected override void OnBeforeInitialModuleScreenSetAsRoot()
        {
            try
            {
                HealOnKillConfiguration.loadHealthAmount();
                // PatchAll applies every HarmonyPatch-marked class in this assembly, including the
                // kill patch.
                new Harmony("BRIVIRIX.healthonkill").PatchAll();
                InformationManager.DisplayMessage(new InformationMessage(
                    "HealthOnKill loaded with heal value at " + HealOnKillConfiguration.healAmount + "HP",
                    Color.FromUint(4282569842U)));
            }
            catch (Exception)
            {
                InformationManager.DisplayMessage(new InformationMessage("Error Initializing HealthOnKill"));
            }
        }
    }
}
