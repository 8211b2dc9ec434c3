using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace JALVATOR.StationUpgrade.Patches
{
    /// <summary>
    /// While AllowBuildingExtensions is off, an extension piece's description in the hammer's menu
    /// says that it is made in its station's window. Written whenever the game builds the menu.
    /// </summary>
    [HarmonyPatch(typeof(Player), nameof(Player.UpdateAvailablePiecesList))]
    internal static class ExtensionDescriptionPatch
    {
        /// <summary>
        /// The game's own description of each piece written over, so it can be put back.
        /// </summary>
        private static readonly Dictionary<Piece, string> Originals = new();

        private static void Postfix(Player __instance)
        {
            if (__instance.m_buildPieces == null)
            {
                return;
            }

            foreach (GameObject prefab in __instance.m_buildPieces.m_pieces)
            {
                ExtensionDef def = prefab != null ? StationCatalog.Find(prefab.name) : null;
                if (def == null || prefab.GetComponent<Piece>() != def.Piece)
                {
                    continue;
                }

                if (!Originals.TryGetValue(def.Piece, out string original))
                {
                    Originals[def.Piece] = original = def.Piece.m_description;
                }
                def.Piece.m_description = ModConfig.AllowBuildingExtensions.Value
                    ? original
                    : string.Format(Translations.Text("$jalvator_su_buildnote"), Translations.Text(def.StationName));
            }
        }

        // Puts the game's descriptions back.
        internal static void DestroyAll()
        {
            foreach (KeyValuePair<Piece, string> original in Originals)
            {
                if (original.Key != null)
                {
                    original.Key.m_description = original.Value;
                }
            }
            Originals.Clear();
        }
    }
}
