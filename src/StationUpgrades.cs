/*
 * Keeps, for each crafting station, the list of extensions bought through the mod as a string on
 * the station's ZDO. From that list it derives whether an extension counts as installed and how
 * many extra levels the station gets. Bought parses the string lazily and caches the entries per
 * station until the ZDO or its data revision changes. Writes go only through ApplyOnOwner and
 * RemoveOnOwner, which require the caller to own the ZDO, rewrite the whole string and then call
 * Refresh so the station recounts.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace JALVATOR.StationUpgrade
{
    // The paid extensions of each station: a `;`-joined list of `prefab:flag` entries stored on the
    // station`s own ZDO.
    internal static class StationUpgrades
    {
        // Parsed once per station and parsed again when the station's ZDO or its data revision changes.
        private static readonly ConditionalWeakTable<CraftingStation, Cache> Caches = new();

        /// <summary>
        /// The table holds each Cache weakly by its station, so a destroyed station's entry can be
        /// collected without any cleanup here.
        /// </summary>
        private sealed class Cache
        {
            internal ZDO Zdo;

            /// <summary>
            /// Only an initial mark; the first Bought call reparses regardless, because Zdo starts
            /// null.
            /// </summary>
            internal uint Revision = uint.MaxValue;

            internal readonly List<Entry> Entries = new();
        }

        /// <summary>
        /// Shared empty result for a station without a valid ZDO; callers must not add to it.
        /// </summary>
        private static readonly List<Entry> None = new();

        internal static readonly int BoughtKey = StringExtensionMethods.GetStableHashCode("jalvator.stationupgrade.bought");

        internal struct Entry
        {
            internal string Prefab;
            internal bool Paid;
        }

        private static ZDO ZdoOf(CraftingStation station)
        {
            ZNetView net = station != null ? station.m_nview : null;

            return net != null && net.IsValid() ? net.GetZDO() : null;
        }

        internal static List<Entry> Bought(CraftingStation station)
        {
            ZDO zdo = ZdoOf(station);
            if (zdo == null)
            {
                return None;
            }

            // The returned list is the cache's own and is cleared and refilled in place on the
            // next change, so callers should read it rather than keep or modify it.
            Cache cache = Caches.GetOrCreateValue(station);
            if (cache.Zdo == zdo && cache.Revision == zdo.DataRevision)
            {
                return cache.Entries;
            }

            cache.Zdo = zdo;
            cache.Revision = zdo.DataRevision;
            cache.Entries.Clear();
            Parse(zdo.GetString(BoughtKey, ""), cache.Entries);

            return cache.Entries;
        }

        // `prefab:flag` tokens, the flag 1 for a paid purchase and 0 otherwise.
        internal static void Parse(string raw, List<Entry> into)
        {
            if (string.IsNullOrEmpty(raw))
            {
                return;
            }

            // RemoveEmptyEntries drops the blanks left by doubled or trailing separators, as in
            // "a:1;;b:0;".
            foreach (string token in raw.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // LastIndexOf keeps any earlier colons in the prefab: for "a:b:1" the prefab is
                // "a:b" and Paid is true. A token with no colon, or with its colon at index 0 as
                // in ":1", becomes a prefab of the whole token with Paid false. Any flag other
                // than exactly "1" counts as unpaid.
                int sep = token.LastIndexOf(':');
                string prefab = sep > 0 ? token.Substring(0, sep) : token;

                into.Add(new Entry
                {
                    Prefab = prefab,
                    Paid = sep > 0 && token.Substring(sep + 1) == "1"
                });
            }
        }

        /// <summary>
        /// Matches on the prefab alone and does not check that the entry belongs to this station.
        /// </summary>
        internal static bool IsBought(CraftingStation station, string prefab)
        {
            List<Entry> list = Bought(station);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Prefab == prefab)
                {
                    return true;
                }
            }

            return false;
        }

        // Whether an extension with the same piece name is built next to the station.
        internal static bool IsAttached(CraftingStation station, ExtensionDef def)
        {
            List<StationExtension> attached = station.m_attachedExtensions;
            for (int i = 0; i < attached.Count; i++)
            {
                StationExtension extension = attached[i];
                // Compares the Piece's m_name rather than the prefab, so any built piece sharing
                // that name counts; def.Piece is never null for catalog entries.
                if (extension != null && extension.m_piece != null && extension.m_piece.m_name == def.Piece.m_name)
                {
                    return true;
                }
            }

            return false;
        }

        internal static bool IsInstalled(CraftingStation station, ExtensionDef def)
        {
            return IsBought(station, def.Prefab) || IsAttached(station, def);
        }

        // Each bought extension of this station that is not also built raises the level by one.
        internal static int ExtraLevels(CraftingStation station)
        {
            List<Entry> list = Bought(station);
            int extra = 0;
            for (int i = 0; i < list.Count; i++)
            {
                ExtensionDef def = StationCatalog.Find(list[i].Prefab);
                // Unknown prefabs and prefabs of another station are skipped, and a bought
                // extension that is also built is not counted twice. Example: with A and B bought
                // for this station and A also built next to it, extra is 1.
                if (def != null && def.StationName == station.m_name && !IsAttached(station, def))
                {
                    extra++;
                }
            }

            return extra;
        }

        // Owner side: records the purchase unless the extension does not belong to this station or is
        // already installed.
        internal static bool ApplyOnOwner(CraftingStation station, string prefab, bool paid)
        {
            ZDO zdo = ZdoOf(station);
            ExtensionDef def = StationCatalog.Find(prefab);
            // The IsInstalled check keeps a prefab from being stored twice and refuses one that is
            // already built by hand.
            if (zdo == null || !station.m_nview.IsOwner() || def == null || def.StationName != station.m_name || IsInstalled(station, def))
            {
                return false;
            }

            // Appends to the stored string: "" becomes "x:1", and "x:1" plus an unpaid y becomes
            // "x:1;y:0".
            var next = new StringBuilder(zdo.GetString(BoughtKey, ""));
            if (next.Length > 0)
            {
                next.Append(';');
            }
            next.Append(prefab).Append(':').Append(paid ? '1' : '0');
            zdo.Set(BoughtKey, next.ToString());
            Refresh(station);

            return true;
        }

        // Owner side: takes a bought extension off the list; `paid` tells whether it was paid for.
        internal static bool RemoveOnOwner(CraftingStation station, string prefab, out bool paid)
        {
            paid = false;
            ZDO zdo = ZdoOf(station);
            if (zdo == null || !station.m_nview.IsOwner())
            {
                return false;
            }

            var current = new List<Entry>();
            // Parses the ZDO string afresh instead of using the cache. Only the first entry with
            // this prefab is removed before the rest is written back, and removing the last entry
            // stores an empty string.
            Parse(zdo.GetString(BoughtKey, ""), current);
            int index = current.FindIndex(entry => entry.Prefab == prefab);
            if (index < 0)
            {
                return false;
            }

            paid = current[index].Paid;
            current.RemoveAt(index);
            var next = new StringBuilder();
            foreach (Entry entry in current)
            {
                if (next.Length > 0)
                {
                    next.Append(';');
                }
                next.Append(entry.Prefab).Append(':').Append(entry.Paid ? '1' : '0');
            }
            zdo.Set(BoughtKey, next.ToString());
            Refresh(station);

            return true;
        }

        // Makes the station recount its extensions at once.
        internal static void Refresh(CraftingStation station)
        {
            // Called after each write so the station's level reflects the new list; a null station
            // is ignored.
            if (station != null)
            {
                station.m_updateExtensionTimer = 2f;
                station.GetExtensions();
            }
        }
    }
}
