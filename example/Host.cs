/*
 * Turns text commands into game input and prints what the screen then shows. The constructor
 * builds a new world, records every UI object the game creates under the inventory window, and
 * only then loads the plugin, so any UI object outside that record counts as the plugin's. Run
 * echoes a line, sends it to Command and reports input it cannot read. It then runs one frame, in
 * which Point sends pointer enter and exit for the change in what lies under the pointer and new
 * log messages are printed. Screen and Click find things by walking transforms and checking
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host: a fresh world with the plugin loaded, run frame by frame, and the player's commands.
    /// It acts only as the game, the loader and the player would: it reads the screen from the UI
    /// and clicks through the UI's own events.
    /// </summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// Twenty frames make one second, so Wait(1) runs 20 frames.
        /// </summary>
        public const float FrameTime = 0.05f;

        /// <summary>
        /// This is only printed text; the commands are matched in Command, so a new case there
        /// appears here only if a line is added by hand.
        /// </summary>
        private const string Help = @"commands:
  help                         this list
  stations                     each station: name, position, level, owner, saved data
  go <station> [metres]        stand that far from the station along the line (default 2)
  give <item> <count>          items into the inventory
  open / close                 use the nearest station in reach / close the inventory
  hover / unhover              the pointer onto / off the level star
  click star|<row>|back        left click on the level star, a row's button, Back
  wait <seconds>               the game runs that long
  set <Section.Key> <value>    change a setting
  lang <language>              the game's language
  nocost on|off                the no-cost mode
  owner <station> me|other     which peer owns the station
  menu                         the hammer's menu
  build <piece>                place a piece in front of you with the hammer
  destroy <station>            tear the station down; what lies on the ground there
  die / respawn                the player dies / comes back
  screen                       what the screen shows
  quit                         unload the plugin and end";

        private readonly TextWriter _out;
        /// <summary>
        /// Taken once, inactive objects included, before the plugin is loaded; Screen and Click
        /// treat any object under the inventory root that is missing from it as one the plugin
        /// added.
        /// </summary>
        private readonly HashSet<GameObject> _gameUi;
        /// <summary>
        /// Index into MessageHud.m_log of the next entry to print; Frame advances it so each log
        /// entry is printed exactly once.
        /// </summary>
        private int _messagesShown;
        /// <summary>
        /// Whether the pointer should be on the level star; Point works out each time what it
        /// actually hits.
        /// </summary>
        private bool _hovering;
        /// <summary>
        /// The chain that last received pointer enter, from the object hit up to the root; Point
        /// compares the new chain against it to decide who gets enter and who gets exit.
        /// </summary>
        private List<GameObject> _hovered = new List<GameObject>();

        public Host(TextWriter output, string configPath)
        {
            _out = output;
            Frames.DestroyAll();
            Player = World.Build();
            // The snapshot must come after World.Build, which creates the inventory window, and
            // before Loader.Load, or the plugin's own objects would be counted as the game's.
            _gameUi = new HashSet<GameObject>(InventoryGui.instance.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));
            Plugin = Loader.Load(configPath);
            // One frame before the first command lets the plugin run once, and any messages it
            // logs are printed straight away.
            Frame();
        }

        public Player Player { get; }

        public BaseUnityPlugin Plugin { get; private set; }

        /// <summary>Runs one command line; false once the host has quit.</summary>
        public bool Run(string line)
        {
            // Only spaces separate words, and a blank line returns without an echo and without a
            // frame.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            _out.WriteLine("> " + line.Trim());
            try
            {
                if (words[0] == "quit")
                {
                    // Quit unloads and returns false without running the closing frame.
                    Dispose();
                    return false;
                }
                if (!Command(words))
                {
                    Say($"can't read `{line.Trim()}`: type `help` for the commands");
                }
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or InvalidOperationException or NotSupportedException or ArgumentException)
            {
                // Missing words (IndexOutOfRangeException on w[1]), bad numbers (FormatException)
                // and names that match nothing (InvalidOperationException from First) end up here,
                // so the session goes on; "go" with no station is one example. Any other exception
                // type still propagates.
                Say($"can't read `{line.Trim()}` ({e.Message}): type `help` for the commands");
            }
            // Every line that is not blank and not quit ends with exactly one frame, even when it
            // could not be read.
            Frame();
            return true;
        }

        /// <summary>The game runs that long, frame by frame.</summary>
        public void Wait(float seconds)
        {
            for (float t = 0f; t < seconds - FrameTime / 2f; t += FrameTime)
            {
                Frame();
            }
        }

        public void Dispose()
        {
            // Plugin is set to null after unloading, so a second call, for example after quit,
            // does nothing.
            if (Plugin != null)
            {
                Loader.Unload(Plugin);
                Plugin = null;
                Say("plugin unloaded");
            }
        }

        private bool Command(string[] w)
        {
            // False only for an unknown first word; a known command with missing or bad arguments
            // throws, and Run catches that.
            switch (w[0])
            {
                case "help":
                    _out.WriteLine(Help);
                    return true;
                case "stations":
                    foreach (CraftingStation s in CraftingStation.m_allStations)
                    {
                        ZDO zdo = s.m_nview.GetZDO();
                        // The owner reads "me" only when the ZDO owner equals the local UID; any
                        // other value reads "other".
                        Say($"{Name(s.m_name)} at {s.transform.position}: level {s.GetLevel()}, owner {(zdo.GetOwner() == ZNet.GetUID() ? "me" : "other")}, data [{string.Join(" ", zdo.GetStrings())}]");
                    }
                    return true;
                case "go":
                    CraftingStation at = FindStation(w[1]);
                    // The player moves along +x from the station, 2 m by default. For "go forge 5"
                    // the forge is at (-20,0,0), so the player ends at (-15,0,0), 5 m away. A
                    // negative distance puts the player on the other side, and the distance
                    // printed is still positive.
                    Player.transform.position = at.transform.position + new Vector3(w.Length > 2 ? Number(w[2]) : 2f, 0f, 0f);
                    Say($"you stand at {Player.transform.position}, {Vector3.Distance(Player.transform.position, at.transform.position):0.#} m from the {Name(at.m_name)}");
                    return true;
                case "give":
                    // First throws when no item matches, and Run catches it.
                    GameObject item = ObjectDB.instance.m_items.First(i => Matches(i.name, i.GetComponent<ItemDrop>().m_itemData.m_shared.m_name, w[1]));
                    // The count is parsed as a float and truncated, so "give wood 2.9" adds 2.
                    Player.GetInventory().AddItem(item, (int)Number(w[2]));
                    Player.AddKnownItem(item.GetComponent<ItemDrop>().m_itemData);
                    Say("inventory: " + Inventory());
                    return true;
                case "open":
                    // This takes the nearest station at any distance; Interact decides whether it
                    // is in reach. The message "no station in reach" covers both an empty station
                    // list and a refused Interact.
                    CraftingStation near = CraftingStation.m_allStations.OrderBy(s => Vector3.Distance(s.transform.position, Player.transform.position)).FirstOrDefault();
                    Say(near != null && near.Interact(Player) ? $"the inventory opens at the {Name(near.m_name)}" : "no station in reach");
                    return true;
                case "close":
                    InventoryGui.instance.Hide();
                    Say("the inventory is closed");
                    return true;
                case "hover":
                case "unhover":
                    _hovering = w[0] == "hover";
                    // Point runs at once, so the enter or exit events fire before this command's
                    // frame, and _hovered already tells whether the star was hit.
                    Point();
                    Say(_hovering ? (_hovered.Count > 0 ? "the pointer is on the level star" : "no level star on screen") : "the pointer is off the level star");
                    return true;
                case "click":
                    // Click returns false only for a target that is neither star, back nor a
                    // number, and Run then reports the line as unreadable.
                    return Click(w[1]);
                case "wait":
                    Wait(Number(w[1]));
                    return true;
                case "set":
                    // The key must match Section.Key exactly, case included, as
                    // ConfigDefinition.ToString builds it. Only the next word is the value, so in
                    // "set A.B 5 m" the " m" is ignored.
                    ConfigEntryBase entry = Plugin.Config.Entries.First(e => e.Definition.ToString() == w[1]);
                    entry.SetSerializedValue(w[2]);
                    Say($"{w[1]} = {entry.GetSerializedValue()}");
                    return true;
                case "lang":
                    Localization.instance.SetLanguage(w[1]);
                    Say("language: " + w[1]);
                    return true;
                case "nocost":
                    Player.SetNoPlacementCost(w[1] == "on");
                    Say("no-cost mode " + (Player.NoCostCheat() ? "on" : "off"));
                    return true;
                case "owner":
                    CraftingStation owned = FindStation(w[1]);
                    // Any word other than "me" gives another peer, modelled as the local UID plus
                    // one.
                    owned.m_nview.GetZDO().SetOwner(w[2] == "me" ? ZNet.GetUID() : ZNet.GetUID() + 1);
                    Say($"the {Name(owned.m_name)} is owned by {(w[2] == "me" ? "me" : "another player")}");
                    return true;
                case "menu":
                    foreach (Piece piece in Player.m_buildPieces.m_availablePieces)
                    {
                        Say($"{Name(piece.m_name)}: {Name(piece.m_description)}");
                    }
                    return true;
                case "build":
                    // FirstOrDefault, unlike the other lookups, lets an unknown piece give a
                    // message instead of an exception.
                    Piece chosen = Player.m_buildPieces.m_availablePieces.FirstOrDefault(p => Matches(p.name, p.m_name, w[1]));
                    if (chosen == null)
                    {
                        Say($"no {w[1]} in the hammer's menu");
                        return true;
                    }
                    // The piece goes 1 m along +x from the player, with no rotation.
                    Say(Player.PlacePiece(chosen, Player.transform.position + new Vector3(1f, 0f, 0f), Quaternion.identity)
                        ? $"placed the {Name(chosen.m_name)}" : $"the {Name(chosen.m_name)} can't be placed");
                    return true;
                case "destroy":
                    CraftingStation torn = FindStation(w[1]);
                    // The position is read before Remove, so the search for drops has a fixed
                    // centre whatever Remove does to the station.
                    Vector3 place = torn.transform.position;
                    torn.GetComponent<WearNTear>().Remove();
                    // Drops within 3 m are grouped by localized name and their stacks added up, so
                    // two wood drops of 5 print as "Wood 10".
                    var ground = ItemDrop.s_instances.Where(d => Vector3.Distance(d.transform.position, place) < 3f)
                        .GroupBy(d => Name(d.m_itemData.m_shared.m_name)).Select(g => $"{g.Key} {g.Sum(d => d.m_itemData.m_stack)}");
                    Say("on the ground: " + (ground.Any() ? string.Join(", ", ground) : "nothing"));
                    return true;
                case "die":
                case "respawn":
                    // Death is health 0 and coming back is health 25; nothing else about the
                    // player changes.
                    Player.SetHealth(w[0] == "die" ? 0f : 25f);
                    Say(w[0] == "die" ? "you died" : "you are back");
                    return true;
                case "screen":
                    Screen();
                    return true;
            }
            return false;
        }

        // What the screen shows: the crafting panel, the star, the windows added to it, bubbles,
        // messages and the inventory.
        private void Screen()
        {
            InventoryGui gui = InventoryGui.instance;
            // With the window closed, only this line comes from the panel; bubbles, messages and
            // the inventory still follow.
            if (!InventoryGui.IsVisible())
            {
                Say("inventory window: closed");
            }
            else
            {
                // The level is added only when its root is active in the hierarchy.
                Say($"crafting panel: {gui.m_craftingStationName.text}" + (gui.m_craftingStationLevelRoot.gameObject.activeInHierarchy ? ", level " + gui.m_craftingStationLevel.text : ""));
                // These are the direct children of the crafting panel that belong to the game's
                // snapshot and are visible.
                Say("crafting parts shown: " + string.Join(", ", Children(gui.m_crafting).Select(c => c.gameObject).Where(go => _gameUi.Contains(go) && Visible(go)).Select(go => go.name)));
                // The call without true skips inactive objects, and Visible also drops those
                // hidden by a CanvasGroup with alpha 0, so only added objects that can actually be
                // seen count.
                List<GameObject> added = gui.m_inventoryRoot.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(go => !_gameUi.Contains(go) && Visible(go)).ToList();
                if (UITooltip.m_current != null && UITooltip.m_current.isActiveAndEnabled)
                {
                    Say("star tip: " + Name(UITooltip.m_current.m_text));
                }
                // Added objects that sit directly under the inventory root are reported as tip
                // boxes, with all their texts.
                foreach (GameObject box in added.Where(go => go.transform.parent == gui.m_inventoryRoot))
                {
                    Say("tip: " + string.Join(" / ", Texts(box)));
                }
                // The glow is an added sibling of the level root with an Image whose alpha is
                // above 0; a fully transparent image counts as off.
                Image glow = added.Where(go => go.transform.parent == gui.m_craftingStationLevelRoot.parent).Select(go => go.GetComponent<Image>()).FirstOrDefault(i => i != null && i.color.a > 0f);
                Say("star glow: " + (glow != null ? "on" : "off"));
                // The first added ScrollRect counts as the plugin's window, and Click picks its
                // window the same way.
                ScrollRect window = added.Select(go => go.GetComponent<ScrollRect>()).FirstOrDefault(s => s != null);
                if (window != null)
                {
                    // The header takes the texts and buttons outside the viewport, such as a Back
                    // button.
                    Say("window: " + string.Join(" ", Texts(window.gameObject, window.viewport)) + " " + string.Join(" ", Buttons(window.gameObject, window.viewport)));
                    int row = 0;
                    // Rows are the active children of the content, numbered from 0 in sibling
                    // order. "click <row>" counts the same way, so the row numbers printed here
                    // are the ones it accepts.
                    foreach (Transform r in Children(window.content).Where(c => c.gameObject.activeSelf))
                    {
                        // A requirement slot is an active child with no text or button of its own
                        // but with a res_amount child.
                        string reqs = string.Join(", ", Children(r).Where(c => c.gameObject.activeSelf && c.GetComponent<TMP_Text>() == null && c.GetComponent<Button>() == null && c.Find("res_amount") != null)
                            .Select(Requirement));
                        Say($"  row {row++}: {string.Join(" | ", Children(r).Where(c => c.gameObject.activeSelf && c.GetComponent<TMP_Text>() != null).Select(c => Plain(c.GetComponent<TMP_Text>().text)).Where(t => t.Length > 0))} | needs {reqs} {string.Join(" ", Buttons(r.gameObject, null))}");
                    }
                    // Active texts placed directly under the viewport, outside any row, are
                    // printed as they are, for example a note that the list is empty.
                    foreach (TMP_Text empty in Children(window.viewport).Select(c => c.GetComponent<TMP_Text>()).Where(t => t != null && t.gameObject.activeSelf))
                    {
                        Say("  " + empty.text);
                    }
                }
            }
            foreach (Chat.NpcText bubble in Chat.instance.m_npcTexts)
            {
                // "(Clone)" is removed so the bubble names the object as it was built.
                Say($"bubble over the {bubble.m_go.name.Replace("(Clone)", "")}: {bubble.m_topic}: {Plain(bubble.m_text)}");
            }
            // These are the messages on screen now, unlike the log entries Frame prints as they
            // arrive.
            foreach (string message in MessageHud.instance.GetShownMessages())
            {
                Say("message on screen: " + message);
            }
            Say("inventory: " + Inventory());
        }

        private bool Click(string what)
        {
            if (what == "star")
            {
                // The pointer moves onto the star to click it.
                _hovering = true;
                Point();
                // _hovering stays true afterwards, so the pointer stays on the star after the
                // click. The click goes to the first object in the chain that has an enabled
                // handler.
                Say(_hovered.Count > 0 && Send<IPointerClickHandler>(_hovered, h => h.OnPointerClick(new PointerEventData(null)))
                    ? "click on the level star" : "nothing to click there");
                return true;
            }

            InventoryGui gui = InventoryGui.instance;
            // Inactive ScrollRects are skipped, and the rest must be added and visible. This finds
            // the same window as Screen.
            ScrollRect window = gui.m_inventoryRoot.GetComponentsInChildren<ScrollRect>().FirstOrDefault(s => !_gameUi.Contains(s.gameObject) && Visible(s.gameObject));
            Button button = null;
            if (window != null && what == "back")
            {
                // Back is the first button outside the viewport, which leaves out every row's
                // button.
                button = window.GetComponentsInChildren<Button>().FirstOrDefault(b => !Under(b.transform, window.viewport));
            }
            else if (window != null && int.TryParse(what, out int index))
            {
                // Only active rows are counted, as in Screen. An index that is out of range or
                // negative gives null, which leads to "no button there".
                Transform row = Children(window.content).Where(c => c.gameObject.activeSelf).ElementAtOrDefault(index);
                button = row != null ? row.GetComponentsInChildren<Button>().FirstOrDefault() : null;
            }
            else if (!int.TryParse(what, out _) && what != "back")
            {
                // A number or "back" with no window open still counts as read and falls through to
                // "no button there".
                return false;
            }

            if (button == null)
            {
                Say("no button there");
                return true;
            }
            // The label is the first text under the button.
            Say($"click on [{button.GetComponentInChildren<TMP_Text>().text}]");
            // The click starts at the button and goes up its parents until an object handles it.
            Send<IPointerClickHandler>(Chain(button.gameObject), h => h.OnPointerClick(new PointerEventData(null)));
            return true;
        }

        // One frame of the game; then the pointer follows what lies under it and new messages are printed.
        private void Frame()
        {
            // Point runs after the step, so a star the frame showed or hid gets its enter or exit
            // in the same frame.
            Frames.Step(FrameTime);
            Point();
            if (MessageHud.instance == null)
            {
                return;
            }
            // Only entries added since the last frame are printed. If the log gets shorter,
            // nothing is printed until it grows past the stored index again.
            for (; _messagesShown < MessageHud.instance.m_log.Count; _messagesShown++)
            {
                Say("message: " + MessageHud.instance.m_log[_messagesShown]);
            }
        }

        // Pointer enter and exit, as the UI sends them when what lies under the pointer changes:
        // to the object hit and each of its parents.
        private void Point()
        {
            InventoryGui gui = InventoryGui.instance;
            // The hit is empty unless the pointer is meant to hover, the window exists and the
            // level root is active. An empty chain makes every object hovered so far receive exit.
            GameObject hit = _hovering && gui != null && gui.m_craftingStationLevelRoot.gameObject.activeInHierarchy ? Hit(gui.m_craftingStationLevelRoot) : null;
            List<GameObject> now = hit != null ? Chain(hit) : new List<GameObject>();
            // Exit goes before enter, and to every object in the chain, unlike a click. Destroyed
            // objects are skipped by Unity's null check.
            Send<IPointerExitHandler>(_hovered.Where(go => go != null && !now.Contains(go)).ToList(), h => h.OnPointerExit(new PointerEventData(null)), all: true);
            Send<IPointerEnterHandler>(now.Where(go => !_hovered.Contains(go)).ToList(), h => h.OnPointerEnter(new PointerEventData(null)), all: true);
            _hovered = now;
        }

        // The topmost active graphic that takes raycasts: later siblings draw over earlier ones.
        private static GameObject Hit(Transform t)
        {
            // Children are checked last first and depth first, so a hit child wins over its parent
            // and a later sibling over an earlier one.
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                // Inactive children are skipped together with everything under them.
                GameObject found = t.GetChild(i).gameObject.activeInHierarchy ? Hit(t.GetChild(i)) : null;
                if (found != null)
                {
                    return found;
                }
            }
            Graphic graphic = t.GetComponent<Graphic>();
            // A graphic that is disabled or has raycastTarget off is never hit, though one of its
            // children may be.
            return graphic != null && graphic.enabled && graphic.raycastTarget ? t.gameObject : null;
        }

        private static List<GameObject> Chain(GameObject hit)
        {
            var chain = new List<GameObject>();
            // The list runs from the hit object up to the root, in the order UI events bubble.
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        // Sends the event to the handlers of the first object in the chain that has one (or of every object).
        private static bool Send<T>(List<GameObject> chain, Action<T> run, bool all = false) where T : class
        {
            foreach (GameObject go in chain)
            {
                // A handler that is a Behaviour counts only while active and enabled; a handler of
                // any other kind always counts.
                T[] handlers = go.GetComponents<T>().Where(h => h is not Behaviour b || b.isActiveAndEnabled).ToArray();
                foreach (T handler in handlers)
                {
                    run(handler);
                }
                // With all set the loop never returns early, so the result is always false and
                // only tells anything when all is false.
                if (handlers.Length > 0 && !all)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Visible(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                // activeInHierarchy already covers inactive ancestors; the walk up is needed for a
                // CanvasGroup anywhere above with alpha 0 or less.
                if (!t.gameObject.activeInHierarchy || (group != null && group.alpha <= 0f))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Under(Transform t, Transform ancestor)
        {
            // A transform counts as under itself.
            for (; t != null; t = t.parent)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only direct children, in sibling order.
        /// </summary>
        private static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

        // The visible texts under the object, leaving out buttons and the part given.
        private static IEnumerable<string> Texts(GameObject root, Transform except = null)
        {
            // Texts inside buttons are left out here, because Buttons lists them as labels.
            // Rich-text tags are removed and empty results dropped.
            return root.GetComponentsInChildren<TMP_Text>()
                .Where(t => (except == null || !Under(t.transform, except)) && t.GetComponentInParent<Button>() == null && Visible(t.gameObject))
                .Select(t => Plain(t.text)).Where(t => t.Length > 0);
        }

        private static IEnumerable<string> Buttons(GameObject root, Transform except)
        {
            // Buttons are listed whether visible or not; one that is not interactable is marked
            // "(dimmed)".
            return root.GetComponentsInChildren<Button>()
                .Where(b => except == null || !Under(b.transform, except))
                .Select(b => $"[{b.GetComponentInChildren<TMP_Text>().text}]" + (b.IsInteractable() ? "" : " (dimmed)"));
        }

        // A requirement slot: the item's name, have/need, and "(short)" when the amount is red.
        private static string Requirement(Transform slot)
        {
            // The slot must have a res_amount child with a TMP_Text; Screen picks only such slots.
            TMP_Text amount = slot.Find("res_amount").GetComponent<TMP_Text>();
            // "(short)" is added only when the colour equals Color.red exactly.
            return Texts(slot.gameObject).FirstOrDefault() + " " + amount.text + (amount.color == Color.red ? " (short)" : "");
        }

        /// <summary>
        /// Null becomes empty, tags like &lt;color=red&gt; are removed and line breaks become " /
        /// ", so "&lt;b&gt;Wood&lt;/b&gt;\n2/10" becomes "Wood / 2/10".
        /// </summary>
        private static string Plain(string text) => Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\n", " / ");

        private string Inventory()
        {
            List<ItemDrop.ItemData> items = Player.GetInventory().GetAllItems();
            // The result reads like "Wood 10, Stone 4", or "empty".
            return items.Count == 0 ? "empty" : string.Join(", ", items.Select(i => $"{Name(i.m_shared.m_name)} {i.m_stack}"));
        }

        private static CraftingStation FindStation(string name)
        {
            // First throws when no station matches, and Run catches it.
            return CraftingStation.m_allStations.First(s => Matches(s.name, s.m_name, name));
        }

        private static bool Matches(string prefab, string key, string typed)
        {
            // The typed name matches the prefab name without "(Clone)", the localized name, or the
            // localized name with spaces removed, all ignoring case. "forge" matches the prefab,
            // "Workbench" the name ("piece_workbench" is the prefab), and "choppingblock" matches
            // "Chopping block".
            return string.Equals(prefab.Replace("(Clone)", ""), typed, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Name(key), typed, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Name(key).Replace(" ", ""), typed, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Names come out in the current language, so after "lang" the typed names must match the
        /// new texts.
        /// </summary>
        private static string Name(string key) => Localization.instance.Localize(key);

        /// <summary>
        /// The invariant culture means a decimal point whatever the machine's locale.
        /// </summary>
        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Two spaces set output apart from the "&gt; " line of the command.
        /// </summary>
        private void Say(string text) => _out.WriteLine("  " + text);
    }
}
