/*
 * Drives the plugin end to end through a Session, whose Run takes console-style commands and
 * returns the text the host prints, so most checks are substring matches on that output. Each test
 * opens its own Session and disposes it at the end. LoadAndUnload disposes midway instead, to
 * check that unloading undoes what loading and use changed. Material counts follow from the costs
 * the rows print, such as the Chopping block needing Wood 10 and Flint 10.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace JALVATOR.StationUpgrade.Tests
{
    /// <summary>One test per job of the plugin, through the example's host as a player runs it.</summary>
    public class JobTests
    {
        [Fact]
        public void LoadAndUnload()
        {
            var s = new Session();
            // Checks every config key, its default and the order the entries are listed in, each
            // written as Section.Key=value.
            Assert.Equal(
                new[] { "General.ShowExtensionPieces=False", "General.AllowBuildingExtensions=False", "General.RefundOnDestroy=True", "Display.StarGlow=True", "Display.ShowNotice=True", "Display.NoticeDistance=10" },
                s.Host.Plugin.Config.Entries.Select(e => e.Definition + "=" + e.GetSerializedValue()));
            Assert.All(s.Host.Plugin.Config.Entries, e => Assert.False(string.IsNullOrEmpty(e.Description.Description)));
            // The notice distance is range-checked from 2 to 40, and the config file records that
            // range.
            Assert.Contains("# Acceptable value range: From 2 to 40", System.IO.File.ReadAllText(s.ConfigFile));
            // A set of 100 is clamped to 40, the top of the range.
            Assert.Contains("Display.NoticeDistance = 40", s.Run("set Display.NoticeDistance 100"));
            // While loaded, the plugin's Harmony id must own a patch on CraftingStation.GetLevel.
            Assert.Contains("jalvator.stationupgrade", Harmony.GetPatchInfo(AccessTools.Method(typeof(CraftingStation), nameof(CraftingStation.GetLevel))).Owners);

            // Touches each feature before unload. It shows extension pieces, stands 5 m off so the
            // notice bubble appears, opens the station, opens the upgrade window with the star and
            // hovers it.
            s.Run("set General.ShowExtensionPieces true", "give Wood 30", "give Flint 20", "go workbench 5", "wait 1", "go workbench", "open", "click star", "hover");
            Piece block = ObjectDB.instance.m_items.First(i => i.name == "Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces.m_pieces
                .First(p => p.name == "piece_workbench_ext1").GetComponent<Piece>();
            // While loaded, the build piece's description is replaced with the plugin's text.
            Assert.StartsWith("Made in the station's window", Localization.instance.Localize(block.m_description));
            // Disposed by hand rather than with using, because the asserts below check what is
            // left after unload.
            s.Dispose();

            InventoryGui gui = InventoryGui.instance;
            // After unload, no object the plugin added under the window remains and no CanvasGroup
            // is left on the crafting parts. The level tooltip is enabled, no notice bubble
            // remains and the piece description is back to its game key.
            Assert.DoesNotContain(gui.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("JALVATOR_StationUpgrade"));
            Assert.All(gui.m_crafting.GetComponentsInChildren<Transform>(true), t => Assert.Null(t.GetComponent<CanvasGroup>()));
            Assert.True(gui.m_craftingStationLevelRoot.GetComponent<UITooltip>().enabled);
            Assert.Empty(Chat.instance.m_npcTexts);
            Assert.Equal("$piece_ext_description", block.m_description);
            // No patch on any method may still have an owner.
            Assert.All(Harmony.GetAllPatchedMethods(), m => Assert.Empty(Harmony.GetPatchInfo(m).Owners));
            // Reads the bench's registered RPC handlers from ZNetView's private m_functions. An
            // empty table means every handler registered on it was removed.
            var rpcs = (IDictionary)typeof(ZNetView).GetField("m_functions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(At.Bench.m_nview);
            Assert.Empty(rpcs);
        }

        [Fact]
        public void LevelStar()
        {
            using var s = new Session();
            // Wood 30 and Flint 20 make the Chopping block affordable at level 1, so hovering the
            // star gives the upgrade tip.
            string ready = s.Run("give Wood 30", "give Flint 20", "open", "hover", "screen");
            Assert.Contains("tip: Level 1 / Can be upgraded! / Click to open the station's upgrades", ready);
            // The glow stays on after unhover, and it is off within half a second of StarGlow
            // being turned off.
            Assert.Contains("star glow: on", s.Run("unhover", "screen"));
            Assert.Contains("star glow: off", s.Run("set Display.StarGlow false", "wait 0.5", "screen"));

            // The cauldron gets only the plain tooltip that the inventory window puts on its level
            // root, with no level line.
            string plain = s.Run("close", "go cauldron", "open", "hover", "screen");
            Assert.Contains("star tip: Station level", plain);
            Assert.DoesNotContain("tip: Level", plain);
        }

        [Fact]
        public void UpgradeWindow()
        {
            using var s = new Session();
            // With an empty inventory no upgrade's materials are known, so the window lists none.
            // Only the crafting background, title and level root stay shown, and the trailing
            // newline ensures no other part follows them.
            string empty = s.Run("open", "click star", "screen");
            Assert.Contains("window: Station upgrades   Level 1 [Back]", empty);
            Assert.Contains("No upgrades yet: they unlock as you discover their materials", empty);
            Assert.Contains("crafting parts shown: Bkg, TitlePanel, LevelRoot\n", empty);

            // Wood 15 and Bronze 1 list the Adze, dimmed, short of Bronze (1 of 2) and of a nearby
            // forge. The Chopping block stays out because Flint is still unknown.
            string rows = s.Run("give Wood 15", "give Bronze 1", "wait 0.5", "screen");
            Assert.Contains("row 0: Adze | Needs Forge nearby | needs Wood 15/10, Bronze 1/2 (short) [Upgrade] (dimmed)", rows);
            Assert.DoesNotContain("Chopping block", rows);

            // Back hides the window and brings back all eight crafting parts. The star toggles the
            // window, and closing the inventory or opening another station leaves it closed.
            Assert.DoesNotContain("window:", s.Run("click back", "screen"));
            Assert.Contains("crafting parts shown: Bkg, TitlePanel, LevelRoot, Tabs, RecipeList, Description, Requirements, CraftButton", s.Run("screen"));
            Assert.Contains("window:", s.Run("click star", "screen"));
            Assert.DoesNotContain("window:", s.Run("click star", "screen"));
            Assert.DoesNotContain("window:", s.Run("click star", "close", "open", "screen"));
            Assert.DoesNotContain("window:", s.Run("click star", "go forge", "open", "screen"));
        }

        [Fact]
        public void BuyAnUpgrade()
        {
            using var s = new Session();
            // Flint 5 of 10 makes the row short, so clicking it buys nothing and leaves the
            // inventory as it was.
            string shortRow = s.Run("give Wood 15", "give Flint 5", "open", "click star", "click 0", "screen");
            Assert.Contains("row 0: Chopping block | Not enough materials | needs Wood 15/10, Flint 5/10 (short) [Upgrade] (dimmed)", shortRow);
            Assert.Contains("inventory: Wood 15, Flint 5", shortRow);

            // With Flint 10 the buy spends Wood 10 and Flint 10, so Wood 15 becomes 5 and the
            // level goes from 1 to 2. The station's data stores the prefab with :1 for paid, and
            // the local player owns it.
            string bought = s.Run("give Flint 5", "wait 0.5", "click 0", "screen", "stations");
            Assert.Contains("message: Workbench upgraded: Chopping block", bought);
            Assert.Contains("crafting panel: Workbench, level 2", bought);
            Assert.Contains("row 0: Chopping block | ✓ Installed | needs Wood 5/10, Flint 0/10 [Remove]", bought);
            Assert.Contains("inventory: Wood 5", bought);
            Assert.Contains("level 2, owner me, data [piece_workbench_ext1:1]", bought);

            // With nocost on, the Tanning rack is offered free although only 1 of each leather
            // item is held. It is stored with :0, and the inventory keeps everything.
            string free = s.Run("give LeatherScraps 1", "give DeerHide 1", "nocost on", "wait 0.5", "screen", "click 1", "stations");
            Assert.Contains("row 1: Tanning rack | Free | needs Wood 5/10, Leather scraps 1/10, Deer hide 1/2 [Upgrade]", free);
            Assert.Contains("data [piece_workbench_ext1:1;piece_workbench_ext2:0]", free);
            Assert.Contains("inventory: Wood 5, Leather scraps 1, Deer hide 1", s.Run("screen"));
        }

        [Fact]
        public void RemoveAnUpgrade()
        {
            using var s = new Session();
            // Clicking the bought row again removes it: the level is back to 1 and the data is
            // empty. The only item dropped into the world is 10 wood.
            string removed = s.Run("give Wood 10", "give Flint 10", "open", "click star", "click 0", "click 0", "screen", "stations");
            Assert.Contains("message: Workbench: Chopping block removed", removed);
            Assert.Contains("crafting panel: Workbench, level 1", removed);
            Assert.Contains("level 1, owner me, data []", removed);
            Assert.Equal(new[] { "$item_wood 10" }, ItemDrop.s_instances.Select(d => d.m_itemData.m_shared.m_name + " " + d.m_itemData.m_stack));

            // The second removal goes to another owner. The stored entry is cleared before that
            // owner answers, so after the wait the removal fails with a message.
            s.Run("give Wood 10", "give Flint 10", "wait 0.5", "click 0", "owner workbench other", "click 0");
            At.Zdo(At.Bench).Set(StationUpgrades.BoughtKey, "");
            Assert.Contains("message: Could not remove the upgrade", s.Run("wait 1"));
        }

        [Fact]
        public void StationLevel()
        {
            using var s = new Session();
            // Two stored entries raise the level from 1 to 3, and the unpaid :0 entry counts as
            // much as the paid one. The panel and the star tip both show the new level.
            At.Zdo(At.Bench).Set(StationUpgrades.BoughtKey, "piece_workbench_ext1:1;piece_workbench_ext2:0");
            Assert.Contains("Workbench at (0.00, 0.00, 0.00): level 3", s.Run("stations"));
            string shown = s.Run("open", "hover", "screen");
            Assert.Contains("crafting panel: Workbench, level 3", shown);
            Assert.Contains("tip: Level 3", shown);
        }

        [Fact]
        public void StationNotice()
        {
            using var s = new Session();
            const string bubble = "bubble over the piece_workbench: Workbench: Can be upgraded! / Open it and click the level star";
            // At 5 m, with the Chopping block's materials held, the bubble appears and follows the
            // language. It is gone while the player is dead, returns after respawn and goes when
            // ShowNotice is off.
            Assert.Contains(bubble, s.Run("give Wood 10", "give Flint 10", "go workbench 5", "wait 1", "screen"));
            Assert.Contains("Kann verbessert werden!", s.Run("lang German", "wait 1", "screen"));
            Assert.DoesNotContain("bubble", s.Run("lang English", "die", "wait 1", "screen"));
            Assert.Contains(bubble, s.Run("respawn", "wait 1", "screen"));
            Assert.DoesNotContain("bubble", s.Run("set Display.ShowNotice false", "wait 1", "screen"));
        }

        [Fact]
        public void Translations()
        {
            using var s = new Session();
            string german = s.Run("lang German", "open", "click star", "screen");
            Assert.Contains("window: Stationsverbesserungen   Stufe 1 [Zurück]", german);
            Assert.Contains("Noch keine Verbesserungen", german);
            // An unknown language falls back to the English lines.
            Assert.Contains("window: Station upgrades   Level 1 [Back]", s.Run("lang Klingon", "wait 0.5", "screen"));
        }

        [Fact]
        public void ShowExtensionPieces()
        {
            using var s = new Session();
            // The extension piece is left out of the build menu until the setting is on.
            Assert.DoesNotContain("Chopping block", s.Run("give Wood 10", "give Flint 10", "menu"));
            Assert.Contains("Chopping block", s.Run("set General.ShowExtensionPieces true", "menu"));
        }

        [Fact]
        public void AllowBuildingExtensions()
        {
            using var s = new Session();
            // With building off, the menu points to the station window and placing is refused.
            // With it on, the piece places and counts as installed, raising the bench to level 2.
            string off = s.Run("set General.ShowExtensionPieces true", "give Wood 10", "give Flint 10", "menu", "build piece_workbench_ext1");
            Assert.Contains("Chopping block: Made in the station's window (Workbench): click its level star", off);
            Assert.Contains("the Chopping block can't be placed", off);

            Assert.Contains("Chopping block: Raises the level of the station next to it", s.Run("set General.AllowBuildingExtensions true", "menu"));
            string on = s.Run("build piece_workbench_ext1", "open", "click star", "screen");
            Assert.Contains("placed the Chopping block", on);
            Assert.Contains("crafting panel: Workbench, level 2", on);
            Assert.Contains("row 0: Chopping block | ✓ Built next to it", on);
        }

        [Theory]
        [InlineData(true, "on the ground: Wood 20")]
        [InlineData(false, "on the ground: Wood 10")]
        public void RefundOnDestroy(bool refund, string ground)
        {
            using var s = new Session();
            // Buys the Chopping block paid and the Tanning rack free, so only the first is stored
            // with :1. Destroying the bench then drops 10 more wood with refunds on, which is the
            // Chopping block's wood cost.
            s.Run("set General.RefundOnDestroy " + refund, "give Wood 10", "give Flint 10", "give LeatherScraps 1", "give DeerHide 1",
                "open", "click star", "click 0", "nocost on", "wait 0.5", "click 1");
            Assert.Contains("data [piece_workbench_ext1:1;piece_workbench_ext2:0]", s.Run("stations"));
            Assert.Contains(ground, s.Run("destroy workbench"));
        }
    }
}
