/*
 * Checks the plugin's rules one at a time by calling its classes directly. The tests write the
 * station's stored upgrade string and owner by hand instead of going through the window. At
 * gathers the shared lookups: the workbench, its ZDO, the string under StationUpgrades.BoughtKey,
 * and the rows UpgradeService builds for the local player. Each test opens its own Session, and
 * the one static table a test edits is restored in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace JALVATOR.StationUpgrade.Tests
{
    internal static class At
    {
        /// <summary>
        /// Returns the first station whose m_name matches; First throws if none is registered.
        /// </summary>
        internal static CraftingStation Station(string name) => CraftingStation.m_allStations.First(s => s.m_name == name);

        internal static CraftingStation Bench => Station("$piece_workbench");

        internal static ZDO Zdo(CraftingStation station) => station.m_nview.GetZDO();

        /// <summary>
        /// Sets the owner to a UID one above the local one, so the local peer is no longer the
        /// owner.
        /// </summary>
        internal static void OtherOwner(CraftingStation station) => Zdo(station).SetOwner(ZNet.GetUID() + 1);

        /// <summary>
        /// An unset key reads as the empty string, the same as a cleared one.
        /// </summary>
        internal static string Stored(CraftingStation station) => Zdo(station).GetString(StationUpgrades.BoughtKey, "");

        /// <summary>
        /// The second list passed to Evaluate is discarded, and only the first is returned.
        /// </summary>
        internal static List<UpgradeRow> Rows(Session s)
        {
            var rows = new List<UpgradeRow>();
            UpgradeService.Evaluate(Bench, s.Host.Player, rows, new List<UpgradeRow>());
            return rows;
        }
    }

    public class StationUpgradesRules
    {
        /// <summary>
        /// Entries split on ';' and empty ones are dropped. The text after the last ':' is the paid
        /// flag and only '1' counts, so 'a:b:1' keeps 'a:b' as the prefab and 'a:2' is unpaid. With
        /// nothing before the colon, as in ':1', the whole text stays the prefab, unpaid. Null and
        /// empty input give no entries.
        /// </summary>
        [Theory]
        [InlineData("a:1;;b:0", "a+ b-")]
        [InlineData("a:b:1", "a:b+")]
        [InlineData("x", "x-")]
        [InlineData(":1", ":1-")]
        [InlineData("a:2", "a-")]
        [InlineData("", "")]
        [InlineData(null, "")]
        public void Parse(string raw, string expected)
        {
            var into = new List<StationUpgrades.Entry>();
            StationUpgrades.Parse(raw, into);
            Assert.Equal(expected, string.Join(" ", into.Select(e => e.Prefab + (e.Paid ? "+" : "-"))));
        }

        /// <summary>
        /// Three refusals: another peer owns the station, the prefab is another station's
        /// extension, or the prefab is already stored, even unpaid. Each returns false and leaves
        /// the stored string as it was.
        /// </summary>
        [Theory]
        [InlineData("", "piece_workbench_ext1", true)]
        [InlineData("", "piece_forge_ext1", false)]
        [InlineData("piece_workbench_ext1:0", "piece_workbench_ext1", false)]
        public void ApplyOnOwnerRefuses(string bought, string prefab, bool otherOwner)
        {
            using var s = new Session();
            CraftingStation bench = At.Bench;
            At.Zdo(bench).Set(StationUpgrades.BoughtKey, bought);
            if (otherOwner) At.OtherOwner(bench);

            Assert.False(StationUpgrades.ApplyOnOwner(bench, prefab, true));
            Assert.Equal(bought, At.Stored(bench));
        }

        /// <summary>
        /// Removal is refused when another peer owns the station or when the prefab is not stored.
        /// Paid stays false and nothing is written.
        /// </summary>
        [Theory]
        [InlineData("piece_workbench_ext1:1", true)]
        [InlineData("piece_workbench_ext2:1", false)]
        public void RemoveOnOwnerRefuses(string bought, bool otherOwner)
        {
            using var s = new Session();
            CraftingStation bench = At.Bench;
            At.Zdo(bench).Set(StationUpgrades.BoughtKey, bought);
            if (otherOwner) At.OtherOwner(bench);

            Assert.False(StationUpgrades.RemoveOnOwner(bench, "piece_workbench_ext1", out bool paid));
            Assert.False(paid);
            Assert.Equal(bought, At.Stored(bench));
        }

        /// <summary>
        /// Entries naming another station's extension or an unknown prefab add nothing, so the
        /// first two cases count only piece_workbench_ext2, for one extra level. A stored entry
        /// whose piece is also built beside the bench adds nothing either. The bench ends at level
        /// 2 in every case.
        /// </summary>
        [Theory]
        [InlineData("piece_workbench_ext2:1;piece_forge_ext1:1", false, 1)]
        [InlineData("piece_workbench_ext2:1;piece_nowhere:1", false, 1)]
        [InlineData("piece_workbench_ext1:1", true, 0)]
        public void ExtraLevelsSkip(string bought, bool builtCopy, int extra)
        {
            using var s = new Session();
            CraftingStation bench = At.Bench;
            At.Zdo(bench).Set(StationUpgrades.BoughtKey, bought);
            if (builtCopy)
            {
                string output = s.Run("set General.ShowExtensionPieces true", "set General.AllowBuildingExtensions true",
                    "give Wood 10", "give Flint 10", "build piece_workbench_ext1");
                Assert.Contains("placed the Chopping block", output);
            }

            Assert.Equal(extra, StationUpgrades.ExtraLevels(bench));
            Assert.Equal(2, bench.GetLevel());
        }
    }

    public class StationCatalogRules
    {
        // A new item whose build table holds one piece `prefab`, made as the host makes prefabs.
        private static void AddTable(string prefab, string stationName)
        {
            // The parent is inactive, so the new objects stay inert prefabs.
            var parent = new GameObject("TestPrefabs");
            parent.SetActive(false);
            var built = new GameObject(prefab);
            built.transform.SetParent(parent.transform);
            built.AddComponent<ZNetView>();
            Piece piece = built.AddComponent<Piece>();
            piece.m_name = "$" + prefab;
            piece.m_resources = new Piece.Requirement[0];
            // The piece needs nothing to build, and its extension points at the named station, or
            // at null.
            built.AddComponent<StationExtension>().m_craftingStation = stationName != null ? At.Station(stationName) : null;

            var tableObject = new GameObject("TestTable");
            tableObject.transform.SetParent(parent.transform);
            PieceTable table = tableObject.AddComponent<PieceTable>();
            table.m_pieces.Add(built);
            var item = new GameObject("TestTool");
            item.transform.SetParent(parent.transform);
            item.AddComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = table;
            // Registering the tool in ObjectDB puts its table where the catalog lookups below find
            // it.
            ObjectDB.instance.m_items.Add(item);
        }

        /// <summary>
        /// A new prefab is found once its table is added. A known prefab keeps its first station
        /// and the same Piece even when a later table ties it to the forge. A piece with no station
        /// is never found. The forge lists 2 extensions, or 3 when the new one is for it.
        /// </summary>
        [Theory]
        [InlineData("piece_new_ext", "$piece_forge", null, "$piece_forge")]
        [InlineData("piece_workbench_ext1", "$piece_forge", "$piece_workbench", "$piece_workbench")]
        [InlineData("piece_stationless", null, null, null)]
        public void ScanOfAddedTable(string prefab, string station, string before, string after)
        {
            using var s = new Session();
            Assert.Equal(before, StationCatalog.Find(prefab)?.StationName);
            Piece first = StationCatalog.Find(prefab)?.Piece;

            AddTable(prefab, station);

            ExtensionDef def = StationCatalog.Find(prefab);
            Assert.Equal(after, def?.StationName);
            if (first != null) Assert.Same(first, def.Piece);
            Assert.Equal(after == "$piece_forge" ? 3 : 2, StationCatalog.For(At.Station("$piece_forge")).Count);
        }
    }

    public class TranslationsRules
    {
        /// <summary>
        /// An own key with no line of its own comes back unchanged, even though the game now has a
        /// word for it. Other keys are translated by the game's Localization.
        /// </summary>
        [Theory]
        [InlineData("German", "$jalvator_su_nosuchkey", "$jalvator_su_nosuchkey")]
        [InlineData("German", "$piece_workbench", "Workbench")]
        public void Text(string language, string key, string expected)
        {
            using var s = new Session();
            Localization.instance.SetLanguage(language);
            // An own key handed to the game would come back as this word.
            Localization.instance.AddWord(language, "jalvator_su_nosuchkey", "game's");
            Assert.Equal(expected, Translations.Text(key));
        }

        [Fact]
        public void ShortLanguageTakesEnglishForMissingLines()
        {
            using var s = new Session();
            // Puts a two-line language into the private static Languages table. Index 1 answers
            // the failed-upgrade key, and the free label, past the end of the array, falls back to
            // English.
            var languages = (Dictionary<string, string[]>)typeof(Translations)
                .GetField("Languages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            languages["Short"] = new[] { "S0", "S1" };
            try
            {
                Localization.instance.SetLanguage("Short");
                Assert.Equal("S1", Translations.Text("$jalvator_su_failed"));
                Assert.Equal("Free", Translations.Text("$jalvator_su_free"));
            }
            finally
            {
                // Removed in finally because the table is static and would otherwise leak into
                // other tests.
                languages.Remove("Short");
            }
        }
    }

    public class UpgradeServiceRules
    {
        [Fact]
        public void RowsLeaveOutUnknownMaterialsButKeepInstalled()
        {
            using var s = new Session();
            s.Run("give Wood 10", "give Flint 10");
            // Wood and Flint make only the Chopping block's materials known. The Tanning rack
            // stays listed because it is stored as installed, while the Adze, which needs Bronze,
            // is left out.
            At.Zdo(At.Bench).Set(StationUpgrades.BoughtKey, "piece_workbench_ext2:1");

            List<UpgradeRow> rows = At.Rows(s);
            Assert.Equal(new[] { "piece_workbench_ext1 Ready", "piece_workbench_ext2 Installed" },
                rows.Select(r => r.Def.Prefab + " " + r.State));
        }

        /// <summary>
        /// The Adze needs Wood 10, Bronze 2 and a forge. With go workbench 2 the forge counts as
        /// missing and the row is Short despite full materials. At -2 it is Ready, or Short with
        /// Bronze 1. With nocost on, one Wood and one Flint make the Chopping block Ready and Free.
        /// </summary>
        [Theory]
        [InlineData("go workbench 2|give Wood 10|give Bronze 2", "piece_workbench_ext3", "Short", true, false)]
        [InlineData("go workbench -2|give Wood 10|give Bronze 2", "piece_workbench_ext3", "Ready", false, false)]
        [InlineData("go workbench -2|give Wood 10|give Bronze 1", "piece_workbench_ext3", "Short", false, false)]
        [InlineData("nocost on|give Wood 1|give Flint 1", "piece_workbench_ext1", "Ready", false, true)]
        public void RowState(string commands, string prefab, string state, bool stationMissing, bool free)
        {
            using var s = new Session();
            s.Run(commands.Split('|'));

            UpgradeRow row = At.Rows(s).Single(r => r.Def.Prefab == prefab);
            Assert.Equal(state, row.State.ToString());
            Assert.Equal(stationMissing, row.StationMissing);
            Assert.Equal(free, row.Free);
        }

        [Fact]
        public void PendingUntilOwnerAnswers()
        {
            using var s = new Session();
            s.Run("give Wood 10", "give Flint 10", "owner workbench other");

            // With another peer as owner the purchase is only requested. The row stays Pending
            // until a one-second wait lets that owner answer, and then it is Installed and stored
            // as paid.
            UpgradeService.TryBuy(At.Bench, StationCatalog.Find("piece_workbench_ext1"), s.Host.Player);
            Assert.Equal(UpgradeState.Pending, At.Rows(s).Single().State);
            s.Host.Wait(1);
            Assert.Equal(UpgradeState.Installed, At.Rows(s).Single().State);
            Assert.Equal("piece_workbench_ext1:1", At.Stored(At.Bench));
        }

        [Fact]
        public void RefusedPurchaseGivesMaterialsBack()
        {
            using var s = new Session();
            Inventory inventory = s.Host.Player.GetInventory();
            // The request to the other owner takes Wood 10 and Flint 10 at once, and building the
            // same extension takes 10 more of each, leaving Wood 10 and Flint 0.
            string output = s.Run("set General.ShowExtensionPieces true", "set General.AllowBuildingExtensions true",
                "give Wood 30", "give Flint 20", "owner workbench other", "open", "click star", "click 0", "build piece_workbench_ext1");
            Assert.Equal(10, inventory.CountItems("$item_wood"));
            Assert.Equal(0, inventory.CountItems("$item_flint"));

            // The owner refuses, so the request's 10 wood and 10 flint come back (20 and 10) and
            // nothing is stored.
            output = s.Run("wait 1");
            Assert.Contains("Upgrade failed - materials returned", output);
            Assert.Equal(20, inventory.CountItems("$item_wood"));
            Assert.Equal(10, inventory.CountItems("$item_flint"));
            Assert.Equal("", At.Stored(At.Bench));
        }
    }

    public class StationNoticeRules
    {
        /// <summary>
        /// A bubble counts only if one of the chat's NPC texts is attached to this station's
        /// object.
        /// </summary>
        private static bool Bubble(CraftingStation station) => Chat.instance.m_npcTexts.Any(t => t.m_go == station.gameObject);

        /// <summary>
        /// Gives the Chopping block's materials, runs the extra commands, then waits a second so
        /// the notice has been updated.
        /// </summary>
        private static Session Ready(params string[] more)
        {
            var s = new Session();
            s.Run("give Wood 10", "give Flint 10");
            s.Run(more);
            s.Host.Wait(1);
            return s;
        }

        /// <summary>
        /// Shown only within the notice distance: 11 m is inside 12 but outside 10.
        /// </summary>
        [Theory]
        [InlineData("12", "11", true)]
        [InlineData("10", "11", false)]
        public void Distance(string noticeDistance, string metres, bool shown)
        {
            using Session s = Ready("set Display.NoticeDistance " + noticeDistance, "go workbench " + metres);
            Assert.Equal(shown, Bubble(At.Bench));
        }

        [Fact]
        public void OpenStationGetsNone()
        {
            using Session s = Ready();
            Assert.True(Bubble(At.Bench));

            // A station that is open gets no bubble.
            s.Run("open");
            s.Host.Wait(1);
            Assert.False(Bubble(At.Bench));
        }

        /// <summary>
        /// The bubble goes either through ClearAll or once the materials stop being enough: taking
        /// one flint leaves 9 of 10.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Cleared(bool clearAll)
        {
            using Session s = Ready();
            Assert.True(Bubble(At.Bench));

            if (clearAll)
            {
                StationNotice.ClearAll();
            }
            else
            {
                s.Host.Player.GetInventory().RemoveItem("$item_flint", 1);
                s.Host.Wait(1);
            }
            Assert.Empty(Chat.instance.m_npcTexts);
        }
    }
}
