using HarmonyLib;

namespace JALVATOR.StationUpgrade.Patches
{
    /// <summary>
    /// While AllowBuildingExtensions is off, an extension piece cannot be placed with the hammer.
    /// </summary>
    [HarmonyPatch(typeof(Player), nameof(Player.PlacePiece))]
    internal static class PlacingPatch
    {
        private static bool Prefix(Piece piece)
        {
            return ModConfig.AllowBuildingExtensions.Value || !StationCatalog.IsExtension(piece);
        }
    }
}
