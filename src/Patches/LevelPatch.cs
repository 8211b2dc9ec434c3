using HarmonyLib;

namespace JALVATOR.StationUpgrade.Patches
{
    /// <summary>
    /// A station's level counts its bought extensions besides the built ones, so the star, the
    /// window's caption and the game's recipes all see it.
    /// </summary>
    [HarmonyPatch(typeof(CraftingStation), nameof(CraftingStation.GetLevel))]
    internal static class LevelPatch
    {
        private static void Postfix(CraftingStation __instance, ref int __result)
        {
            __result += StationUpgrades.ExtraLevels(__instance);
        }
    }
}
