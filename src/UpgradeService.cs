using System.Collections.Generic;
using UnityEngine;

namespace JALVATOR.StationUpgrade
{
    // Buys and removes a station's extensions for the player at it. The owner of the station's
    // network view writes the bought list; a player who does not own it asks the owner by RPC and
    // waits for the answer.
    internal static class UpgradeService
    {
        // The RPC names. Requests carry the prefab (and for a purchase whether it is paid); answers
        // carry the prefab and whether it was done (and for a removal whether it had been paid).
        private const string BuyRpc = "jalvator_su_buy";
        private const string BoughtRpc = "jalvator_su_bought";
        private const string RemoveRpc = "jalvator_su_remove";
        private const string RemovedRpc = "jalvator_su_removed";

        /// <summary>
        /// A request sent to a station's owner; Paid tells whether materials were taken for it.
        /// </summary>
        private sealed class Request
        {
            internal CraftingStation Station;
            internal ExtensionDef Def;
            internal Player Player;
            internal bool Paid;
            internal bool Removal;
        }

        private static readonly List<Request> Waiting = new();

        /// <summary>
        /// The stations whose network view has this service's handlers. Destroyed stations compare
        /// equal to null and are dropped on the next tick.
        /// </summary>
        private static readonly HashSet<CraftingStation> Registered = new();

        // Refills `states` with one row per extension of the station that is installed or whose
        // materials the player knows, in catalog order. The old rows go back to `pool` first.
        internal static void Evaluate(CraftingStation station, Player player, List<UpgradeRow> states, List<UpgradeRow> pool)
        {
            pool.AddRange(states);
            states.Clear();
            foreach (ExtensionDef def in StationCatalog.For(station))
            {
                bool installed = StationUpgrades.IsInstalled(station, def);
                if (!installed && !Known(def, player))
                {
                    continue;
                }

                UpgradeRow row;
                if (pool.Count > 0)
                {
                    row = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);
                }
                else
                {
                    row = new UpgradeRow();
                }

                row.Def = def;
                row.Bought = StationUpgrades.IsBought(station, def.Prefab);
                row.Free = player.NoCostCheat();
                row.StationMissing = false;
                row.State = installed ? UpgradeState.Installed : StateOf(station, def, player, out row.StationMissing);
                states.Add(row);
            }
        }

        // Whether any extension of the station would show as Ready.
        internal static bool HasReady(CraftingStation station, Player player)
        {
            foreach (ExtensionDef def in StationCatalog.For(station))
            {
                if (IsReady(station, def, player))
                {
                    return true;
                }
            }

            return false;
        }

        // Buys a Ready extension: the materials are taken (unless free) and the owner records it.
        internal static void TryBuy(CraftingStation station, ExtensionDef def, Player player)
        {
            if (player == null || !IsReady(station, def, player))
            {
                return;
            }

            bool paid = !player.NoCostCheat();
            if (paid)
            {
                player.ConsumeResources(def.Piece.m_resources, 0);
            }

            var request = new Request { Station = station, Def = def, Player = player, Paid = paid };
            if (station.m_nview.IsOwner())
            {
                Bought(request, StationUpgrades.ApplyOnOwner(station, def.Prefab, paid));
                return;
            }

            Waiting.Add(request);
            station.m_nview.InvokeRPC(BuyRpc, def.Prefab, paid);
        }

        // Takes a bought extension off the station; the owner does it.
        internal static void TryRemove(CraftingStation station, ExtensionDef def, Player player)
        {
            if (player == null || !StationUpgrades.IsBought(station, def.Prefab))
            {
                return;
            }

            var request = new Request { Station = station, Def = def, Player = player, Removal = true };
            if (station.m_nview.IsOwner())
            {
                bool removed = StationUpgrades.RemoveOnOwner(station, def.Prefab, out request.Paid);
                Removed(request, removed);
                return;
            }

            Waiting.Add(request);
            station.m_nview.InvokeRPC(RemoveRpc, def.Prefab);
        }

        // Registers the RPC handlers on each station's network view once it is valid.
        internal static void Tick()
        {
            Registered.RemoveWhere(station => station == null);
            foreach (CraftingStation station in CraftingStation.m_allStations)
            {
                ZNetView net = station != null ? station.m_nview : null;
                if (net == null || !net.IsValid() || !Registered.Add(station))
                {
                    continue;
                }

                // Run by the owner.
                net.Register<string, bool>(BuyRpc, (sender, prefab, paid) =>
                    net.InvokeRPC(sender, BoughtRpc, prefab, StationUpgrades.ApplyOnOwner(station, prefab, paid)));
                net.Register<string>(RemoveRpc, (sender, prefab) =>
                {
                    bool removed = StationUpgrades.RemoveOnOwner(station, prefab, out bool paid);
                    net.InvokeRPC(sender, RemovedRpc, prefab, removed, paid);
                });

                // Run by the player who asked.
                net.Register<string, bool>(BoughtRpc, (sender, prefab, done) =>
                {
                    Request request = Answered(station, prefab, false);
                    if (request != null)
                    {
                        Bought(request, done);
                    }
                });
                net.Register<string, bool, bool>(RemovedRpc, (sender, prefab, done, paid) =>
                {
                    Request request = Answered(station, prefab, true);
                    if (request != null)
                    {
                        request.Paid = paid;
                        Removed(request, done);
                    }
                });
            }
        }

        // Takes the handlers off again and forgets the waiting requests.
        internal static void UnregisterAll()
        {
            foreach (CraftingStation station in Registered)
            {
                if (station != null && station.m_nview != null)
                {
                    station.m_nview.Unregister(BuyRpc);
                    station.m_nview.Unregister(BoughtRpc);
                    station.m_nview.Unregister(RemoveRpc);
                    station.m_nview.Unregister(RemovedRpc);
                }
            }

            Registered.Clear();
            Waiting.Clear();
        }

        /// <summary>
        /// Drops the recoverable materials of the extension at the station, as the extension piece
        /// itself drops them when torn down.
        /// </summary>
        internal static void DropMaterials(CraftingStation station, ExtensionDef def)
        {
            foreach (Piece.Requirement req in def.Piece.m_resources)
            {
                if (req.m_resItem != null && req.m_recover)
                {
                    ItemDrop.DropItem(req.m_resItem.m_itemData, req.GetAmount(0), station.transform.position + Vector3.up, Quaternion.identity);
                }
            }
        }

        // Whether the extension's row would show as Ready.
        private static bool IsReady(CraftingStation station, ExtensionDef def, Player player)
        {
            return !StationUpgrades.IsInstalled(station, def) && Known(def, player) && StateOf(station, def, player, out _) == UpgradeState.Ready;
        }

        // All of the piece's materials have been seen by the player.
        private static bool Known(ExtensionDef def, Player player)
        {
            foreach (Piece.Requirement req in def.Piece.m_resources)
            {
                if (req.m_resItem != null && !player.IsMaterialKnown(req.m_resItem.m_itemData.m_shared.m_name))
                {
                    return false;
                }
            }

            return true;
        }

        // The state of an extension that is not installed.
        private static UpgradeState StateOf(CraftingStation station, ExtensionDef def, Player player, out bool stationMissing)
        {
            stationMissing = false;
            if (IsWaiting(station, def, player))
            {
                return UpgradeState.Pending;
            }

            Piece piece = def.Piece;
            stationMissing = piece.m_craftingStation != null && CraftingStation.HaveBuildStationInRange(piece.m_craftingStation.m_name, player.transform.position) == null;

            return stationMissing || !player.HaveRequirements(piece) ? UpgradeState.Short : UpgradeState.Ready;
        }

        private static bool IsWaiting(CraftingStation station, ExtensionDef def, Player player)
        {
            foreach (Request request in Waiting)
            {
                if (!request.Removal && request.Station == station && request.Def == def && request.Player == player)
                {
                    return true;
                }
            }

            return false;
        }

        // The first waiting request of this kind for the station and prefab, taken off the list.
        private static Request Answered(CraftingStation station, string prefab, bool removal)
        {
            int index = Waiting.FindIndex(r => r.Removal == removal && r.Station == station && r.Def.Prefab == prefab);
            if (index < 0)
            {
                return null;
            }

            Request request = Waiting[index];
            Waiting.RemoveAt(index);

            return request;
        }

        // Recorded: the player is told. Refused: what was taken goes back.
        private static void Bought(Request request, bool done)
        {
            if (done)
            {
                Show(request, "$jalvator_su_upgraded");
                return;
            }

            if (request.Paid && request.Player != null)
            {
                foreach (Piece.Requirement req in request.Def.Piece.m_resources)
                {
                    if (req.m_resItem != null)
                    {
                        request.Player.GetInventory().AddItem(req.m_resItem.gameObject, req.GetAmount(0));
                    }
                }
            }
            Show(request, "$jalvator_su_failed");
        }

        // Removed: a paid entry's materials drop at the station.
        private static void Removed(Request request, bool done)
        {
            if (done && request.Paid && request.Station != null)
            {
                DropMaterials(request.Station, request.Def);
            }
            Show(request, done ? "$jalvator_su_removed" : "$jalvator_su_removefailed");
        }

        // Shows the text, filled with the station's and the extension's names.
        private static void Show(Request request, string key)
        {
            if (request.Player != null)
            {
                string station = request.Station != null ? Translations.Text(request.Station.m_name) : "";
                request.Player.Message(MessageHud.MessageType.Center, string.Format(Translations.Text(key), station, Translations.Text(request.Def.Piece.m_name)));
            }
        }
    }
}
