using System.Collections.Generic;
using HarmonyLib;

namespace JALVATOR.StationUpgrade.Patches
{
    /// <summary>
    /// A destroyed or torn down station drops, besides its own resources, what each of its paid
    /// upgrades cost, while RefundOnDestroy is on. Free upgrades drop nothing.
    /// </summary>
    [HarmonyPatch(typeof(Piece), nameof(Piece.DropResources))]
    internal static class RefundPatch
    {
        private static void Postfix(Piece __instance)
        {
            CraftingStation station = __instance.GetComponent<CraftingStation>();
            if (station == null || !ModConfig.RefundOnDestroy.Value)
            {
                return;
            }

            List<StationUpgrades.Entry> bought = StationUpgrades.Bought(station);
            for (int i = 0; i < bought.Count; i++)
            {
                ExtensionDef def = StationCatalog.Find(bought[i].Prefab);
                if (bought[i].Paid && def != null && def.StationName == station.m_name)
                {
                    UpgradeService.DropMaterials(station, def);
                }
            }
        }
    }
}
