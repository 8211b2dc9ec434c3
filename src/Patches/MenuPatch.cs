using HarmonyLib;

namespace JALVATOR.StationUpgrade.Patches
{
    /// <summary>
    /// While ShowExtensionPieces is off, the hammer's menu leaves the extension pieces out.
    /// </summary>
    [HarmonyPatch(typeof(Player), nameof(Player.UpdateAvailablePiecesList))]
    internal static class MenuPatch
    {
        private static void Postfix(Player __instance)
        {
            if (!ModConfig.ShowExtensionPieces.Value && __instance.m_buildPieces != null)
            {
                __instance.m_buildPieces.m_availablePieces.RemoveAll(StationCatalog.IsExtension);
            }
        }
    }
}
