/*
 * Binds the mod's settings and patches the game with Harmony when the plugin wakes. Each frame it
 * drives the ticks of the upgrade service, level star, upgrade window and station notice, and on
 * destroy it tears all of them down again. ModConfig holds the bound entries as static fields that
 * the other classes read directly, so Bind must run before anything reads them. Two menu settings
 * are wired to rebuild the local player's cached piece list whenever they change.
 */
using System.Reflection;
using BepInEx;
using JALVATOR.StationUpgrade.Patches;
using JALVATOR.StationUpgrade.UI;
using HarmonyLib;
using Jotunn.Utils;

namespace JALVATOR.StationUpgrade
{
    /// <summary>
    /// Static holders filled by Bind; each field stays null until Bind has run, so reading its
    /// Value earlier throws.
    /// </summary>
    internal static class ModConfig
    {
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowExtensionPieces;
        internal static BepInEx.Configuration.ConfigEntry<bool> AllowBuildingExtensions;
        internal static BepInEx.Configuration.ConfigEntry<bool> RefundOnDestroy;
        internal static BepInEx.Configuration.ConfigEntry<bool> StarGlow;
        internal static BepInEx.Configuration.ConfigEntry<bool> ShowNotice;
        internal static BepInEx.Configuration.ConfigEntry<float> NoticeDistance;

        /// <summary>
        /// The three General entries carry an admin-only attribute and Order values of 30, 20 and
        /// 10; the Display entries are plain per-player settings.
        /// </summary>
        internal static void Bind(BepInEx.Configuration.ConfigFile config)
        {
            ShowExtensionPieces = config.Bind("General", "ShowExtensionPieces", false,
                new BepInEx.Configuration.ConfigDescription(
                    "Show the station extensions (chopping block, tanning rack, forge cooler, ...) in the hammer's menu. Off: they are left out of it, and stations are upgraded from their window only. Extensions already built keep counting either way.",
                    null, new ConfigurationManagerAttributes { IsAdminOnly = true, Order = 30 }));

            AllowBuildingExtensions = config.Bind("General", "AllowBuildingExtensions", false,
                new BepInEx.Configuration.ConfigDescription(
                    "Let players build the extensions with the hammer as in the game, besides upgrading from the station's window. Off: an extension shown in the hammer's menu cannot be placed, and its description says it is made in the station's window.",
                    null, new ConfigurationManagerAttributes { IsAdminOnly = true, Order = 20 }));

            RefundOnDestroy = config.Bind("General", "RefundOnDestroy", true,
                new BepInEx.Configuration.ConfigDescription(
                    "A destroyed or torn down station drops what its paid upgrades cost (the recoverable materials, as the extension piece itself would drop them).",
                    null, new ConfigurationManagerAttributes { IsAdminOnly = true, Order = 10 }));

            StarGlow = config.Bind("Display", "StarGlow", true,
                "The level star of the crafting panel glows while an upgrade you can afford is waiting.");

            ShowNotice = config.Bind("Display", "ShowNotice", true,
                "A station with an upgrade you can afford says so above itself, the way Hugin talks.");

            // Limited to 2 to 40 metres. StationNotice compares squared distances against this
            // value and passes the value plus 10 as the bubble's distance, so the default of 10
            // shows bubbles for stations within 10 m and gives them a distance of 20.
            NoticeDistance = config.Bind("Display", "NoticeDistance", 10f,
                new BepInEx.Configuration.ConfigDescription(
                    "How close (in metres) you have to be to a station to see its notice.",
                    new BepInEx.Configuration.AcceptableValueRange<float>(2, 40)));
        }
    }

    // Crafting stations gain their extension levels from the station's window instead of by building
    // each extension piece with the hammer.
    [BepInPlugin("jalvator.stationupgrade", "JALVATOR.StationUpgrade", "0.1.1")]
    [BepInDependency("com.jotunn.jotunn")]
    [NetworkCompatibility(CompatibilityLevel.ClientMustHaveMod, VersionStrictness.Minor)]
    public sealed class StationUpgradePlugin : BaseUnityPlugin
    {
        internal static BepInEx.Logging.ManualLogSource Log;

        private Harmony _harmony;

        private void Awake()
        {
            Log = Logger;

            // Bound before the SettingChanged handlers below are attached, because those handlers
            // hang on the entries this call creates.
            ModConfig.Bind(Config);

            // The menu the config decides on is a list the game caches - rebuild it when the value changes.
            ModConfig.ShowExtensionPieces.SettingChanged += delegate { Player.m_localPlayer?.UpdateAvailablePiecesList(); };
            // Skips the rebuild when there is no local player yet, such as at the main menu.
            ModConfig.AllowBuildingExtensions.SettingChanged += delegate { Player.m_localPlayer?.UpdateAvailablePiecesList(); };

            _harmony = new Harmony("jalvator.stationupgrade");
            // Applies every Harmony patch class in this assembly; OnDestroy reverses this with
            // UnpatchSelf under the same id.
            _harmony.PatchAll(Assembly.GetExecutingAssembly());
        }

        private void Update()
        {
            // Runs every frame; StationNotice.Tick throttles itself to one check per half second
            // of unscaled time.
            UpgradeService.Tick();
            LevelStar.Tick();
            UpgradeWindow.Tick();

            StationNotice.Tick();
        }

        private void OnDestroy()
        {
            // Removes what each part created, such as windows, stars and chat bubbles, before the
            // patches are taken off, so nothing the mod added outlives them.
            UpgradeWindow.DestroyAll();
            LevelStar.DestroyAll();
            StationNotice.ClearAll();
            ExtensionDescriptionPatch.DestroyAll();
            UpgradeService.UnregisterAll();

            _harmony?.UnpatchSelf();
        }
    }
}
