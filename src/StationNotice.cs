using System.Collections.Generic;
using UnityEngine;

namespace JALVATOR.StationUpgrade
{
    // Shows a chat bubble above a crafting station that has an extension you can afford, the way Hugin
    // talks, so the player can see it without opening the station's window.
    internal static class StationNotice
    {
        /// <summary>
        /// Uses unscaled time, so the check keeps running while the game's time scale is changed.
        /// </summary>
        private const float CheckInterval = 0.5f;

        // Kept over the top of the station's model rather than at a fixed height: the models are not of
        // a size - see `HeightOf`.
        private const float AboveTop = 0.6f;

        // Compared by station reference rather than by name.
        private static readonly HashSet<CraftingStation> Shown = new();
        /// <summary>
        /// Destroyed stations are moved here first, because a HashSet cannot be changed while it is
        /// being enumerated.
        /// </summary>
        private static readonly List<CraftingStation> Gone = new();
        private static readonly Dictionary<CraftingStation, float> Heights = new();

        private static float _next;
        private static string _language;

        internal static void Tick()
        {
            if (Time.unscaledTime < _next)
            {
                return;
            }

            _next = Time.unscaledTime + CheckInterval;

            Player player = Player.m_localPlayer;
            Chat chat = Chat.instance;
            // Any of these clears every bubble, so turning ShowNotice off removes those shown
            // within half a second.
            if (player == null || chat == null || !ModConfig.ShowNotice.Value || player.IsDead())
            {
                ClearAll();
                return;
            }

            // A change of language clears the bubbles, so they are written anew in the new one.
            string language = Localization.instance != null ? Localization.instance.GetSelectedLanguage() : null;
            if (language != _language)
            {
                ClearAll();
                _language = language;
            }

            // The current station only counts as open while the inventory window is visible.
            CraftingStation open = InventoryGui.IsVisible() ? player.GetCurrentCraftingStation() : null;

            float max = ModConfig.NoticeDistance.Value;

            foreach (CraftingStation station in CraftingStation.m_allStations)
            {
                if (station == null)
                {
                    continue;
                }

                // The station whose window is open gets no bubble: the bubble is for the stations nobody is at.
                bool ready = station != open && (station.transform.position - player.transform.position).sqrMagnitude <= max * max
                          && StationCatalog.For(station).Count > 0 && UpgradeService.HasReady(station, player);

                // Add is false for a station already shown, so its text is set once and is not
                // refreshed. This is why a language change must clear everything first.
                if (ready && Shown.Add(station))
                {
                    chat.SetNpcText(station.gameObject, Vector3.up * HeightOf(station), max + 10f, 0f,
                        Translations.Text(station.m_name), Translations.Text("$jalvator_su_notice") + "\n<size=80%>" + Translations.Text("$jalvator_su_noticehint") + "</size>", false);
                }
                else if (!ready && Shown.Remove(station))
                {
                    chat.ClearNpcText(station.gameObject);
                }
            }

            // Destroyed stations are dropped from the lists.
            foreach (CraftingStation held in Shown)
            {
                // A destroyed station compares equal to null here through Unity's equality check.
                if (held == null)
                {
                    Gone.Add(held);
                }
            }
            foreach (CraftingStation lost in Gone)
            {
                Shown.Remove(lost);
                Heights.Remove(lost);
            }
            Gone.Clear();
        }

        // The height of the top of the station's mesh renderers above its position, plus `AboveTop`;
        // measured once per station.
        private static float HeightOf(CraftingStation station)
        {
            // Measured once per station. ClearAll empties the cache, so the next bubble measures
            // again.
            if (Heights.TryGetValue(station, out float cached))
            {
                return cached;
            }

            // 1.5 above the position is used only when there is no mesh renderer. The first
            // renderer replaces this value, so a lower model gets its real top.
            float top = station.transform.position.y + 1.5f;
            bool any = false;
            foreach (Renderer rend in station.GetComponentsInChildren<Renderer>())
            {
                if (rend is MeshRenderer or SkinnedMeshRenderer)
                {
                    top = any ? Mathf.Max(top, rend.bounds.max.y) : rend.bounds.max.y;
                    any = true;
                }
            }

            // E.g. a station at y 30 with its mesh top at 32.1 gives 2.1 + 0.6 = 2.7.
            cached = top - station.transform.position.y + AboveTop;
            Heights[station] = cached;

            return cached;
        }

        /// <summary>
        /// Destroyed stations get no chat call, but every list is still emptied.
        /// </summary>
        internal static void ClearAll()
        {
            Chat chat = Chat.instance;
            foreach (CraftingStation station in Shown)
            {
                if (chat != null && station != null)
                {
                    chat.ClearNpcText(station.gameObject);
                }
            }

            Shown.Clear();
            Heights.Clear();
        }
    }
}
