using System.Collections.Generic;
using UnityEngine;

namespace JALVATOR.StationUpgrade
{
    // One extension of a crafting station: its prefab name, its Piece, the StationExtension the game
    // counts it by, and the name of the station it belongs to.
    internal sealed class ExtensionDef
    {
        internal string Prefab;
        internal Piece Piece;
        internal StationExtension Extension;
        internal string StationName;
    }

    // Which pieces are extensions, on which station - read from the build tables of the items in
    // `ObjectDB` rather than named, so pieces added by other mods are found too.
    internal static class StationCatalog
    {
        /// <summary>
        /// Returned for unknown stations and shared by every such caller, so it must never be added
        /// to.
        /// </summary>
        private static readonly List<ExtensionDef> Empty = new();
        private static readonly Dictionary<string, List<ExtensionDef>> ByStation = new();
        private static readonly Dictionary<string, ExtensionDef> ByPrefab = new();
        /// <summary>
        /// Holds the prefabs' own Piece components, so a placed copy of an extension is not matched
        /// here.
        /// </summary>
        private static readonly HashSet<Piece> Pieces = new();

        // The last `ObjectDB` that was scanned; `ItemCount` tells apart a reload (same object, more items)
        // from a different database altogether.
        private static ObjectDB _db;
        /// <summary>
        /// A real count is never -1, so the first call always scans.
        /// </summary>
        private static int _itemCount = -1;

        /// <summary>
        /// Keyed by the station's m_name, so all stations with the same name share one list. The
        /// result is never null.
        /// </summary>
        internal static List<ExtensionDef> For(CraftingStation station)
        {
            Ensure();

            return station != null && ByStation.TryGetValue(station.m_name, out List<ExtensionDef> list) ? list : Empty;
        }

        internal static ExtensionDef Find(string prefab)
        {
            Ensure();

            return prefab != null && ByPrefab.TryGetValue(prefab, out ExtensionDef def) ? def : null;
        }

        internal static bool IsExtension(Piece piece)
        {
            Ensure();

            return piece != null && Pieces.Contains(piece);
        }

        // Rescans when the database is a different one or its item count has changed.
        private static void Ensure()
        {
            ObjectDB db = ObjectDB.instance;
            // With no ObjectDB the last scan stays in use, even one taken from an earlier
            // database.
            if (db == null || (db == _db && db.m_items.Count == _itemCount))
            {
                return;
            }

            _db = db;
            _itemCount = db.m_items.Count;

            ByStation.Clear();
            ByPrefab.Clear();
            Pieces.Clear();

            foreach (GameObject item in db.m_items)
            {
                ItemDrop drop = item != null ? item.GetComponent<ItemDrop>() : null;
                PieceTable table = drop != null ? drop.m_itemData.m_shared.m_buildPieces : null;
                if (table == null)
                {
                    continue;
                }

                foreach (GameObject built in table.m_pieces)
                {
                    // The first build table listing a prefab wins, so a piece found in several
                    // tables is recorded once.
                    if (built == null || ByPrefab.ContainsKey(built.name))
                    {
                        continue;
                    }

                    StationExtension extension = built.GetComponent<StationExtension>();
                    Piece piece = built.GetComponent<Piece>();
                    // An extension with no station set cannot be assigned to one and is left out.
                    if (extension == null || piece == null || extension.m_craftingStation == null)
                    {
                        continue;
                    }

                    var def = new ExtensionDef
                    {
                        Prefab = built.name,
                        Piece = piece,
                        Extension = extension,
                        StationName = extension.m_craftingStation.m_name
                    };

                    ByPrefab[def.Prefab] = def;
                    Pieces.Add(piece);

                    if (!ByStation.TryGetValue(def.StationName, out List<ExtensionDef> list))
                    {
                        ByStation[def.StationName] = list = new List<ExtensionDef>();
                    }
                    list.Add(def);
                }
            }
        }
    }
}
