/*
 * Builds the whole scene in a fixed order: English words, then an inactive root of prefabs holding
 * items, the hammer's piece table, stations and extensions, then an ObjectDB filled before it goes
 * active, then placed copies of the stations, the UI objects and the player. One PieceTable is
 * shared by the hammer item and the player, and every piece is registered in it. Names are
 * localization keys starting with "$" and built from the prefab name, so the Words table below
 * must have a matching key for each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The game's content and scene: items, the hammer's build table, three stations along one line
    /// (a workbench, a forge 20 m from it and a cauldron far off) with their extension pieces, the
    /// local player, the inventory window, chat, messages and the English texts.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// All stations lie on the x axis, the line Host's go command moves along.
        /// </summary>
        public static readonly Vector3 Workbench = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 Forge = new Vector3(-20f, 0f, 0f);
        public static readonly Vector3 Cauldron = new Vector3(100f, 0f, 0f);

        /// <summary>
        /// Keys are stored without the leading "$" that the names set below carry.
        /// </summary>
        private static readonly Dictionary<string, string> Words = new Dictionary<string, string>
        {
            ["item_wood"] = "Wood", ["item_stone"] = "Stone", ["item_flint"] = "Flint",
            ["item_leatherscraps"] = "Leather scraps", ["item_deerhide"] = "Deer hide",
            ["item_copper"] = "Copper", ["item_bronze"] = "Bronze", ["item_hammer"] = "Hammer",
            ["piece_workbench"] = "Workbench", ["piece_forge"] = "Forge", ["piece_cauldron"] = "Cauldron",
            ["piece_workbench_ext1"] = "Chopping block", ["piece_workbench_ext2"] = "Tanning rack",
            ["piece_workbench_ext3"] = "Adze", ["piece_forge_ext1"] = "Forge bellows", ["piece_forge_ext2"] = "Anvils",
            ["piece_station_description"] = "A crafting station", ["piece_ext_description"] = "Raises the level of the station next to it",
            ["msg_missingstation"] = "Requires a crafting station nearby", ["msg_missingrequirement"] = "Missing requirements",
            ["inventory_stationlevel"] = "Station level", ["inventory_takeall"] = "Take all",
            ["inventory_craftingtab"] = "Crafting", ["inventory_craftbutton"] = "Craft", ["piece_chest"] = "Chest",
        };

        /// <summary>Builds the world; the player stands 2 m from the workbench.</summary>
        public static Player Build()
        {
            // A new Localization replaces whatever an earlier build left behind.
            Localization.instance = new Localization();
            foreach (KeyValuePair<string, string> word in Words)
            {
                Localization.instance.AddWord("English", word.Key, word.Value);
            }

            // Prefabs are kept under an inactive object, so they are never awake in the scene.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            // Item names become "$item_" plus the lower-case object name, so "LeatherScraps" gives
            // "$item_leatherscraps", which the key item_leatherscraps translates.
            ItemDrop wood = Item(prefabs, "Wood"), stone = Item(prefabs, "Stone"), flint = Item(prefabs, "Flint"),
                scraps = Item(prefabs, "LeatherScraps"), hide = Item(prefabs, "DeerHide"),
                copper = Item(prefabs, "Copper"), bronze = Item(prefabs, "Bronze");

            var tableObject = new GameObject("_HammerPieceTable");
            tableObject.transform.SetParent(prefabs.transform);
            PieceTable table = tableObject.AddComponent<PieceTable>();
            ItemDrop hammer = Item(prefabs, "Hammer");
            hammer.m_itemData.m_shared.m_buildPieces = table;

            // Only the workbench can be built without a station; the forge and cauldron need the
            // workbench. The forge's prefab is named plain "forge", so a typed "forge" matches it
            // by prefab name, while the others match by their localized names.
            CraftingStation workbench = Station(prefabs, table, "piece_workbench", "workbench", null, Req(wood, 10));
            CraftingStation forge = Station(prefabs, table, "forge", "forge", workbench, Req(stone, 4), Req(copper, 6));
            Station(prefabs, table, "piece_cauldron", "cauldron", workbench, Req(copper, 10));

            // The flint is the only requirement with recover off.
            Extension(prefabs, table, "piece_workbench_ext1", workbench, workbench, Req(wood, 10), Req(flint, 10, recover: false));
            Extension(prefabs, table, "piece_workbench_ext2", workbench, workbench, Req(wood, 10), Req(scraps, 10), Req(hide, 2));
            // The Adze raises the workbench's level but needs the forge to be built.
            Extension(prefabs, table, "piece_workbench_ext3", workbench, forge, Req(wood, 10), Req(bronze, 2));
            Extension(prefabs, table, "piece_forge_ext1", forge, forge, Req(wood, 5), Req(copper, 4));
            Extension(prefabs, table, "piece_forge_ext2", forge, forge, Req(wood, 5), Req(bronze, 5));

            var db = new GameObject("ObjectDB");
            db.SetActive(false);
            // The ObjectDB is added while its object is inactive and only activated at 521, once
            // all eight items are in m_items, so anything it does on becoming active sees the full
            // list.
            ObjectDB objectDB = db.AddComponent<ObjectDB>();
            foreach (ItemDrop item in new[] { wood, stone, flint, scraps, hide, copper, bronze, hammer })
            {
                objectDB.m_items.Add(item.gameObject);
            }
            db.SetActive(true);

            // Clones come out with "(Clone)" in their names, which Host's Matches strips off.
            Object.Instantiate(workbench.gameObject, Workbench, Quaternion.identity);
            Object.Instantiate(forge.gameObject, Forge, Quaternion.identity);
            Object.Instantiate(prefabs.transform.Find("piece_cauldron").gameObject, Cauldron, Quaternion.identity);

            // A RectTransform is created with it, as UI objects need one; Host records everything
            // under this window before the plugin loads.
            new GameObject("InventoryGui", typeof(RectTransform)).AddComponent<InventoryGui>();
            new GameObject("Chat").AddComponent<Chat>();
            new GameObject("MessageHud").AddComponent<MessageHud>();

            var playerObject = new GameObject("Player");
            // 2 m along +x, the same spot Host's "go" uses by default.
            playerObject.transform.position = Workbench + new Vector3(2f, 0f, 0f);
            Player player = playerObject.AddComponent<Player>();
            player.m_buildPieces = table;
            return player;
        }

        private static ItemDrop Item(GameObject prefabs, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(prefabs.transform);
            ItemDrop drop = go.AddComponent<ItemDrop>();
            // For example "Copper" gives "$item_copper".
            drop.m_itemData.m_shared.m_name = "$item_" + name.ToLowerInvariant();
            drop.m_itemData.m_shared.m_icons = new[] { Icon(name) };
            return drop;
        }

        private static Piece.Requirement Req(ItemDrop item, int amount, bool recover = true)
        {
            return new Piece.Requirement { m_resItem = item, m_amount = amount, m_recover = recover };
        }

        private static Piece Piece(GameObject prefabs, PieceTable table, string prefab, string name, string description, CraftingStation needs, Piece.Requirement[] resources)
        {
            var go = new GameObject(prefab);
            go.transform.SetParent(prefabs.transform);
            // Host reads each piece's ZDO through this ZNetView and tears pieces down through the
            // WearNTear added below.
            go.AddComponent<ZNetView>();
            Piece piece = go.AddComponent<Piece>();
            piece.m_name = name;
            piece.m_description = description;
            piece.m_icon = Icon(prefab);
            piece.m_resources = resources;
            piece.m_craftingStation = needs;
            go.AddComponent<WearNTear>();
            // Pieces are registered in the order they are created, stations first.
            table.m_pieces.Add(go);
            return piece;
        }

        private static CraftingStation Station(GameObject prefabs, PieceTable table, string prefab, string key, CraftingStation needs, params Piece.Requirement[] resources)
        {
            // The key "forge" gives the name "$piece_forge".
            Piece piece = Piece(prefabs, table, prefab, "$piece_" + key, "$piece_station_description", needs, resources);
            CraftingStation station = piece.gameObject.AddComponent<CraftingStation>();
            station.m_name = piece.m_name;
            var model = new GameObject("model");
            model.transform.SetParent(piece.transform);
            // The bounds are a 2 m cube centred 1 m up, so the model rests on the ground and
            // reaches 2 m high.
            model.AddComponent<MeshRenderer>().localBounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f));
            return station;
        }

        private static void Extension(GameObject prefabs, PieceTable table, string prefab, CraftingStation station, CraftingStation needs, params Piece.Requirement[] resources)
        {
            // The name is "$" plus the prefab name, so "piece_workbench_ext1" is shown as
            // "Chopping block".
            Piece piece = Piece(prefabs, table, prefab, "$" + prefab, "$piece_ext_description", needs, resources);
            // The station this piece extends can differ from the station needed to build it, as
            // with the Adze.
            piece.gameObject.AddComponent<StationExtension>().m_craftingStation = station;
        }

        private static Sprite Icon(string name)
        {
            // Each icon is a blank 32×32 texture with its pivot at the centre and 100 pixels per
            // unit; only the name tells one from another.
            Sprite icon = Sprite.Create(new Texture2D(32, 32, TextureFormat.RGBA32, false), new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f), 100f);
            icon.name = name;
            return icon;
        }
    }
}
