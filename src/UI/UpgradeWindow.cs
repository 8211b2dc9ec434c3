/*
 * Replaces the contents of the game's crafting panel with a scrollable list of upgrades for the
 * current crafting station. The list is built once from pieces cloned out of an InventoryGui and
 * reused for as long as that GUI instance lives. Open builds the page if needed, hides the vanilla
 * children of the crafting panel through CanvasGroups, and refreshes the list. Tick closes the
 * page when the GUI, player or station stop matching, re-evaluates at most every 0.2 seconds of
 * unscaled time, and redraws requirement slots on every call. Rows, state lists and hidden-part
 * records are static and shared by all methods, so Close and DestroyAll must run RestoreVanilla to
 * hand the panel back.
 */
namespace JALVATOR.StationUpgrade.UI;

using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal static class UpgradeWindow
{
    /// <summary>
    /// Widgets of one list entry. Def is the upgrade currently shown; FillRow sets it, and the
    /// button callbacks read it, because those delegates capture the Row rather than a definition.
    /// Reqs holds requirement slots cloned from the recipe requirement template. ReqAt grows it and
    /// nothing shrinks it; FillRequirements deactivates the slots it does not use.
    /// </summary>
    private sealed class Row
    {
        internal GameObject Root;
        internal Image Icon;
        internal TMP_Text Name;
        internal TMP_Text Status;
        internal Button Buy;
        internal Button Remove;
        internal ExtensionDef Def;
        internal readonly List<Transform> Reqs = new List<Transform>();
    }

    /// <summary>
    /// Record of one vanilla child hidden by HideVanilla. Added marks a CanvasGroup this code
    /// attached itself, which RestoreVanilla destroys. Otherwise Alpha, Blocks and Interactable
    /// hold the group's earlier values to write back.
    /// </summary>
    private sealed class Hidden
    {
        internal CanvasGroup Group;
        internal bool Added;
        internal float Alpha;
        internal bool Blocks;
        internal bool Interactable;
    }

    /// <summary>
    /// Layout sizes in UI units. HeaderHeight is the strip left free at the top of the crafting
    /// panel for the kept header parts. TopBarHeight plus the 2-unit line and a small gap make up
    /// the 40-unit top inset used by the viewport and scrollbar.
    /// </summary>
    private const float HeaderHeight = 66f;
    private const float Side = 10f;
    private const float TopBarHeight = 34f;
    private const float RowHeight = 96f;
    private const float RowGap = 6f;
    private const float IconSize = 60f;
    private const float ReqHeight = 56f;
    private const float ReqGap = 4f;
    private const float ButtonWidth = 150f;
    private const float ButtonHeight = 40f;
    private const float BackWidth = 110f;
    private const float BarWidth = 10f;
    private const float BarGap = 4f;
    private const float EvaluateInterval = 0.2f;
    private const string ValueColor = "#ffcb6b";
    /// <summary>
    /// Status colours: Done for installed upgrades, Short for missing resources or a missing
    /// station, and Note for pending, free and empty-list text. Note also tints the requirement
    /// amounts of installed upgrades.
    /// </summary>
    private static readonly Color Done = new Color(0.55f, 0.85f, 0.45f);
    private static readonly Color Short = new Color(1f, 0.32f, 0.27f);
    private static readonly Color Note = new Color(0.8f, 0.68f, 0.5f);
    /// <summary>
    /// Crafting-panel children that HideVanilla leaves visible, matched exactly by GameObject name.
    /// </summary>
    private static readonly HashSet<string> Keep = new HashSet<string> { "Darken", "selected_frame", "Bkg", "topic", "TitlePanel", "station_icon" };

    /// <summary>
    /// Rows is the pool of built row widgets, kept index-aligned with States. Each Refresh passes
    /// States and StatePool to UpgradeService.Evaluate to be filled. HiddenParts lists what
    /// HideVanilla hid until RestoreVanilla runs.
    /// </summary>
    private static readonly List<Row> Rows = new List<Row>();
    private static readonly List<UpgradeRow> States = new List<UpgradeRow>();
    private static readonly List<UpgradeRow> StatePool = new List<UpgradeRow>();
    private static readonly List<Hidden> HiddenParts = new List<Hidden>();

    /// <summary>
    /// The InventoryGui the page was built under. If the instance changes, Open rebuilds the page
    /// and Tick closes it. The font and style fields below are captured from this instance in
    /// Build.
    /// </summary>
    private static InventoryGui _gui;
    private static GameObject _page;
    private static TMP_Text _caption;
    private static Button _back;
    private static TMP_Text _empty;
    private static RectTransform _content;
    private static ScrollRect _scroll;
    private static TMP_Text _bodyFont;
    private static TMP_Text _titleFont;
    private static Image _rowStyle;
    private static GameObject _reqTemplate;
    private static Vector2 _reqSize;
    /// <summary>
    /// _station is null whenever the page is closed. _nextEvaluate is the unscaled time at which
    /// Tick next calls Refresh; setting it to 0 forces a refresh on the next Tick.
    /// </summary>
    private static CraftingStation _station;
    private static float _nextEvaluate;

    /// <summary>
    /// Checks activeSelf rather than activeInHierarchy, so the page still counts as open while its
    /// parent panel is hidden. Tick then closes it through its activeInHierarchy check.
    /// </summary>
    internal static bool IsOpen
    {
        get { return _page != null && _page.activeSelf; }
    }

    /// <summary>
    /// Does nothing without a GUI or station. It rebuilds when the GUI instance changed or the page
    /// object was destroyed, and returns without showing anything if Build fails.
    /// </summary>
    internal static void Open(CraftingStation station)
    {
        InventoryGui gui = InventoryGui.instance;
        if (gui == null || station == null)
        {
            return;
        }
        if (_gui != gui || _page == null)
        {
            if (!Build(gui))
            {
                return;
            }
        }
        _station = station;
        HideVanilla();
        _page.SetActive(true);
        // Moving the page to last sibling draws it above every other child of the crafting panel.
        _page.transform.SetAsLastSibling();
        _nextEvaluate = 0f;
        // Refresh sets the content height first, so the scroll reset that follows lands at the top
        // of a correctly sized list.
        Refresh(Player.m_localPlayer);
        _scroll.StopMovement();
        _content.anchoredPosition = Vector2.zero;
    }

    internal static void Close()
    {
        SetActive(_page, false);
        RestoreVanilla();
        _station = null;
    }

    /// <summary>
    /// Per-call update while open. A full Refresh happens only once the evaluation interval has
    /// passed or a button zeroed _nextEvaluate. Requirement slots are redrawn on every call.
    /// </summary>
    internal static void Tick()
    {
        if (!IsOpen)
        {
            return;
        }
        InventoryGui gui = InventoryGui.instance;
        Player player = Player.m_localPlayer;
        // The page closes when the GUI instance changed, the player is gone, the inventory is
        // hidden, the player left this station, or the crafting panel is no longer active in the
        // hierarchy.
        if (gui == null || gui != _gui || player == null || !InventoryGui.IsVisible() || _station == null || player.GetCurrentCraftingStation() != _station || !gui.m_crafting.gameObject.activeInHierarchy)
        {
            Close();
            return;
        }
        if (Time.unscaledTime >= _nextEvaluate)
        {
            // Running HideVanilla again also hides children added to the crafting panel after the
            // page opened. IsHidden keeps already-recorded children from being processed twice.
            HideVanilla();
            Refresh(player);
        }
        // Redrawing requirements between refreshes lets the inventory counts follow the player's
        // items. The loop is bounded by both lists in case they differ in length.
        for (int i = 0; i < States.Count && i < Rows.Count; i++)
        {
            FillRequirements(Rows[i], States[i], player);
        }
    }

    /// <summary>
    /// Each child stays active and only becomes invisible and non-interactive. Kept header parts,
    /// the station level root and this code's own objects, recognised by name prefix, are skipped.
    /// </summary>
    private static void HideVanilla()
    {
        RectTransform craft = _gui.m_crafting;
        for (int i = 0; i < craft.childCount; i++)
        {
            Transform child = craft.GetChild(i);
            if (Keep.Contains(child.name) || child == _gui.m_craftingStationLevelRoot || child.name.StartsWith("JALVATOR_StationUpgrade") || IsHidden(child))
            {
                continue;
            }
            CanvasGroup group = child.GetComponent<CanvasGroup>();
            // Added records whether the group was created here. For a group that already existed,
            // its current values are stored before being overwritten.
            Hidden record = new Hidden { Group = group, Added = group == null };
            if (group == null)
            {
                record.Group = group = child.gameObject.AddComponent<CanvasGroup>();
            }
            else
            {
                record.Alpha = group.alpha;
                record.Blocks = group.blocksRaycasts;
                record.Interactable = group.interactable;
            }
            group.alpha = 0f;
            group.blocksRaycasts = false;
            group.interactable = false;
            HiddenParts.Add(record);
        }
    }

    /// <summary>
    /// Linear scan of the records. Without it, a second record for the same child would capture the
    /// zeroed values, and RestoreVanilla, walking the list in order, would end by writing those
    /// zeros back.
    /// </summary>
    private static bool IsHidden(Transform child)
    {
        foreach (Hidden record in HiddenParts)
        {
            if (record.Group != null && record.Group.transform == child)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Groups that Unity has already destroyed compare equal to null and are skipped. Added groups
    /// are removed with Destroy, which takes effect at the end of the frame. The record list is
    /// then emptied.
    /// </summary>
    private static void RestoreVanilla()
    {
        foreach (Hidden record in HiddenParts)
        {
            if (record.Group == null)
            {
                continue;
            }
            if (record.Added)
            {
                UnityEngine.Object.Destroy(record.Group);
            }
            else
            {
                record.Group.alpha = record.Alpha;
                record.Group.blocksRaycasts = record.Blocks;
                record.Group.interactable = record.Interactable;
            }
        }
        HiddenParts.Clear();
    }

    /// <summary>
    /// Re-evaluates states, updates labels and fills one row per state, creating rows on demand. It
    /// then deactivates surplus rows, shows the empty notice only for zero states, and stacks rows
    /// from the top. For example, 3 states give a content height of 3*96 + 2*6 = 300, with rows at
    /// y 0, -102 and -204.
    /// </summary>
    private static void Refresh(Player player)
    {
        if (player == null || _station == null)
        {
            return;
        }
        _nextEvaluate = Time.unscaledTime + EvaluateInterval;
        UpgradeService.Evaluate(_station, player, States, StatePool);
        if (_back != null)
        {
            SetLabel(_back, Translations.Text("$jalvator_su_back"));
        }
        // The level comes from GetLevel(false) and is wrapped in a colour tag. BuildTopBar turns
        // rich text on for the caption.
        _caption.text = Translations.Text("$jalvator_su_title") + "   " + Translations.Text("$jalvator_su_levelword") + " <color=#ffcb6b>" + _station.GetLevel(false).ToString() + "</color>";
        for (int i = 0; i < States.Count; i++)
        {
            FillRow(RowAt(i), States[i], player);
        }
        for (int i = 0; i < Rows.Count; i++)
        {
            SetActive(Rows[i].Root, i < States.Count);
        }
        _empty.text = Translations.Text("$jalvator_su_none");
        SetActive(_empty.gameObject, States.Count == 0);
        float height = States.Count == 0 ? 0f : States.Count * RowHeight + (States.Count - 1) * RowGap;
        _content.sizeDelta = new Vector2(0f, height);
        for (int i = 0; i < States.Count; i++)
        {
            ((RectTransform)Rows[i].Root.transform).anchoredPosition = new Vector2(0f, -i * (RowHeight + RowGap));
        }
    }

    /// <summary>
    /// Button rules: an upgrade that is not installed shows Buy, which is clickable only in the
    /// Ready state and dimmed to 45% alpha otherwise. An installed and bought upgrade shows Remove.
    /// An installed upgrade that was not bought shows no button.
    /// </summary>
    private static void FillRow(Row row, UpgradeRow state, Player player)
    {
        row.Def = state.Def;
        Piece piece = state.Def.Piece;
        row.Icon.sprite = piece.m_icon;
        row.Name.text = Translations.Text(piece.m_name);
        bool installed = state.State == UpgradeState.Installed;
        bool removable = installed && state.Bought;
        bool hasButton = !installed || removable;
        SetActive(row.Buy.gameObject, !installed);
        SetActive(row.Remove.gameObject, removable);
        row.Buy.interactable = state.State == UpgradeState.Ready;
        // A CanvasGroup is added on the first fill and reused afterwards; it only drives the
        // dimming.
        CanvasGroup group = row.Buy.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = row.Buy.gameObject.AddComponent<CanvasGroup>();
        }
        group.alpha = row.Buy.interactable ? 1f : 0.45f;
        SetLabel(row.Buy, Translations.Text("$jalvator_su_upgrade"));
        SetLabel(row.Remove, Translations.Text("$jalvator_su_remove"));
        switch (state.State)
        {
            case UpgradeState.Installed:
                // Installed upgrades read "installed" when bought and "attached" otherwise.
                row.Status.text = "✓ " + Translations.Text(state.Bought ? "$jalvator_su_installed" : "$jalvator_su_attached");
                row.Status.color = Done;
                break;
            case UpgradeState.Pending:
                row.Status.text = Translations.Text("$jalvator_su_pending");
                row.Status.color = Note;
                break;
            case UpgradeState.Short:
                // The station-specific message, formatted with the station's translated name, is
                // used only when the station is missing and the piece names one. Every other
                // shortage gets the generic text.
                if (state.StationMissing && piece.m_craftingStation != null)
                {
                    row.Status.text = string.Format(Translations.Text("$jalvator_su_needstation"), Translations.Text(piece.m_craftingStation.m_name));
                    row.Status.color = Short;
                }
                else
                {
                    row.Status.text = Translations.Text("$jalvator_su_short");
                    row.Status.color = Short;
                }
                break;
            // Covers every other state, including Ready. The status is left empty unless the
            // upgrade is free.
            default:
                row.Status.text = state.Free ? Translations.Text("$jalvator_su_free") : "";
                row.Status.color = Note;
                break;
        }
        RectTransform status = row.Status.rectTransform;
        // With a button shown, the status hangs from 24 units below the row's middle, under the
        // button. Without one, it is centred vertically at the row's right edge.
        status.anchoredPosition = new Vector2(-Side, hasButton ? -(RowHeight - 72f) : 0f);
        status.pivot = new Vector2(1f, hasButton ? 1f : 0.5f);
        FillRequirements(row, state, player);
    }

    /// <summary>
    /// Skips entries with no item or with an amount of 0 or less at quality 0, so the visible slots
    /// are packed left with no gaps. Slots beyond the used count are deactivated.
    /// </summary>
    private static void FillRequirements(Row row, UpgradeRow state, Player player)
    {
        Piece.Requirement[] resources = state.Def.Piece.m_resources;
        bool installed = state.State == UpgradeState.Installed;
        int used = 0;
        for (int r = 0; r < resources.Length; r++)
        {
            if (resources[r].m_resItem == null || resources[r].GetAmount(0) <= 0)
            {
                continue;
            }
            Transform req = ReqAt(row, used++);
            SetActive(req.gameObject, true);
            InventoryGui.SetupRequirement(req, resources[r], player, false, 0, 1);
            // For installed upgrades, the amount text is recoloured after SetupRequirement,
            // replacing whatever colour that call set.
            if (installed)
            {
                Transform amount = req.Find("res_amount");
                TMP_Text text = amount != null ? amount.GetComponent<TMP_Text>() : null;
                if (text != null)
                {
                    text.color = Note;
                }
            }
        }
        for (int i = used; i < row.Reqs.Count; i++)
        {
            SetActive(row.Reqs[i].gameObject, false);
        }
    }

    /// <summary>
    /// Acts on the row's current Def. Zeroing _nextEvaluate makes the next Tick re-evaluate at once
    /// instead of waiting out the interval.
    /// </summary>
    private static void OnBuy(Row row)
    {
        Player player = Player.m_localPlayer;
        if (row.Def != null && _station != null)
        {
            UpgradeService.TryBuy(_station, row.Def, player);
            _nextEvaluate = 0f;
        }
    }

    private static void OnRemove(Row row)
    {
        Player player = Player.m_localPlayer;
        if (row.Def != null && _station != null)
        {
            UpgradeService.TryRemove(_station, row.Def, player);
            _nextEvaluate = 0f;
        }
    }

    /// <summary>
    /// Returns false without touching any state when a needed vanilla piece is absent. Otherwise
    /// DestroyAll discards any earlier page and pools before the new page is built under this GUI.
    /// </summary>
    private static bool Build(InventoryGui gui)
    {
        if (gui.m_crafting == null || gui.m_recipeRequirementList == null || gui.m_recipeRequirementList.Length == 0 || gui.m_tabCraft == null || gui.m_takeAllButton == null)
        {
            return false;
        }
        DestroyAll();
        _gui = gui;
        _reqTemplate = gui.m_recipeRequirementList[0];
        Rect rect = ((RectTransform)_reqTemplate.transform).rect;
        // Falls back to 64x64 when the template's rect height is 1 or less, because ReqAt divides
        // by this height.
        _reqSize = rect.height > 1f ? rect.size : new Vector2(64f, 64f);
        // The body font comes from the requirement name label, or else the station name. The title
        // font uses the station name, or else the body font. Either can stay null, and Text then
        // keeps TextMeshPro defaults.
        _bodyFont = _reqTemplate.transform.Find("res_name")?.GetComponent<TMP_Text>() ?? gui.m_craftingStationName;
        _titleFont = gui.m_craftingStationName != null ? gui.m_craftingStationName : _bodyFont;
        _rowStyle = gui.m_recipeDecription != null ? gui.m_recipeDecription.transform.parent.GetComponent<Image>() : null;
        _page = new GameObject("JALVATOR_StationUpgrade_Page", typeof(RectTransform));
        RectTransform page = (RectTransform)_page.transform;
        page.SetParent(gui.m_crafting, false);
        page.anchorMin = Vector2.zero;
        page.anchorMax = Vector2.one;
        // The page fills the crafting panel, inset by Side on the left, right and bottom and by
        // HeaderHeight from the top.
        page.offsetMin = new Vector2(Side, Side);
        page.offsetMax = new Vector2(-Side, -HeaderHeight);
        BuildTopBar(gui, page);
        GameObject viewport = new GameObject("Viewport", typeof(RectTransform));
        RectTransform view = (RectTransform)viewport.transform;
        view.SetParent(page, false);
        view.anchorMin = Vector2.zero;
        view.anchorMax = Vector2.one;
        view.offsetMin = Vector2.zero;
        // The viewport leaves 14 units on the right for the scrollbar (10 bar + 4 gap) and 40 at
        // the top for the top bar.
        view.offsetMax = new Vector2(-(BarWidth + BarGap), -40f);
        viewport.AddComponent<RectMask2D>();
        // The fully transparent Image gives the viewport a raycast target, so dragging and the
        // mouse wheel over empty space reach the ScrollRect.
        viewport.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        GameObject contentObject = new GameObject("Content", typeof(RectTransform));
        _content = (RectTransform)contentObject.transform;
        _content.SetParent(view, false);
        // Content is anchored to the top and stretches to full width. Refresh sets its height, and
        // the top pivot makes a taller list grow downward.
        _content.anchorMin = new Vector2(0f, 1f);
        _content.anchorMax = new Vector2(1f, 1f);
        _content.pivot = new Vector2(0.5f, 1f);
        _content.anchoredPosition = Vector2.zero;
        _scroll = _page.AddComponent<ScrollRect>();
        _scroll.viewport = view;
        _scroll.content = _content;
        _scroll.horizontal = false;
        _scroll.vertical = true;
        _scroll.movementType = ScrollRect.MovementType.Clamped;
        // One notch of the wheel moves the list by one row.
        _scroll.scrollSensitivity = RowHeight + RowGap;
        // Together with Clamped movement, this makes the list stop exactly where dragging or the
        // wheel leaves it.
        _scroll.inertia = false;
        _scroll.verticalScrollbar = CloneScrollbar(gui, page);
        _scroll.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
        // The empty notice covers the viewport with 30 units of side padding and, unlike other
        // labels, wraps.
        _empty = Text("Empty", view, _bodyFont, 18f, TextAlignmentOptions.Center, 12f);
        _empty.textWrappingMode = TextWrappingModes.Normal;
        _empty.color = Note;
        RectTransform emptyRect = _empty.rectTransform;
        emptyRect.anchorMin = Vector2.zero;
        emptyRect.anchorMax = Vector2.one;
        emptyRect.offsetMin = new Vector2(30f, 0f);
        emptyRect.offsetMax = new Vector2(-30f, 0f);
        // The page is built inactive; Open is what shows it.
        _page.SetActive(false);
        return true;
    }

    /// <summary>
    /// Clones the recipe list's scrollbar when one is found, replacing its onValueChanged event so
    /// listeners bound to the recipe list are dropped. Otherwise it builds a plain track and
    /// handle. In both cases the bar is pinned to the page's right edge, 10 wide, with the same
    /// 40-unit top inset as the viewport.
    /// </summary>
    private static Scrollbar CloneScrollbar(InventoryGui gui, RectTransform page)
    {
        ScrollRect template = gui.m_recipeListRoot != null ? gui.m_recipeListRoot.GetComponentInParent<ScrollRect>(true) : null;
        Scrollbar source = template != null ? template.verticalScrollbar : null;
        Scrollbar bar;
        if (source != null)
        {
            bar = GameObject.Instantiate(source, page, false);
            bar.name = "JALVATOR_StationUpgrade_Scroll";
            bar.onValueChanged = new Scrollbar.ScrollEvent();
        }
        else
        {
            GameObject track = new GameObject("JALVATOR_StationUpgrade_Scroll", typeof(RectTransform));
            track.transform.SetParent(page, false);
            track.AddComponent<Image>().color = new Color(0.19f, 0.13f, 0.08f, 1f);
            GameObject handleObject = new GameObject("Handle", typeof(RectTransform));
            handleObject.transform.SetParent(track.transform, false);
            RectTransform handleRect = (RectTransform)handleObject.transform;
            // Zero offsets only; the Scrollbar positions the handle itself by setting its anchors.
            handleRect.offsetMin = handleRect.offsetMax = Vector2.zero;
            Image handle = handleObject.AddComponent<Image>();
            handle.color = new Color(0.8f, 0.68f, 0.5f, 1f);
            bar = track.AddComponent<Scrollbar>();
            bar.handleRect = handleRect;
            bar.targetGraphic = handle;
        }
        bar.direction = Scrollbar.Direction.BottomToTop;
        RectTransform rect = (RectTransform)bar.transform;
        rect.anchorMin = new Vector2(1f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.pivot = new Vector2(1f, 0.5f);
        rect.offsetMin = new Vector2(-BarWidth, 0f);
        rect.offsetMax = new Vector2(0f, -40f);
        bar.gameObject.SetActive(true);
        return bar;
    }

    /// <summary>
    /// The Back button is cloned from the craft tab and wired to Close, and the clone's "Selected"
    /// child is hidden. The caption spans from 122 units in (past the 110-wide button) to 6 from
    /// the right. A 2-unit line at y -34 separates the bar from the list, using the tab border's
    /// sprite and colour when that border exists.
    /// </summary>
    private static void BuildTopBar(InventoryGui gui, RectTransform page)
    {
        Button back = CloneButton(gui.m_tabCraft, page, "Back", Translations.Text("$jalvator_su_back"), Close);
        _back = back;
        Transform selected = back.transform.Find("Selected");
        if (selected != null)
        {
            selected.gameObject.SetActive(false);
        }
        RectTransform backRect = (RectTransform)back.transform;
        backRect.anchorMin = backRect.anchorMax = new Vector2(0f, 1f);
        backRect.pivot = new Vector2(0f, 1f);
        backRect.sizeDelta = new Vector2(BackWidth, TopBarHeight - 2f);
        backRect.anchoredPosition = new Vector2(0f, -1f);
        _caption = Text("Caption", page, _bodyFont, 20f, TextAlignmentOptions.Right, 13f);
        _caption.richText = true;
        _caption.color = gui.m_craftingStationName != null ? gui.m_craftingStationName.color : Note;
        RectTransform caption = _caption.rectTransform;
        caption.anchorMin = new Vector2(0f, 1f);
        caption.anchorMax = new Vector2(1f, 1f);
        caption.pivot = new Vector2(0.5f, 1f);
        caption.offsetMin = new Vector2(122f, -TopBarHeight);
        caption.offsetMax = new Vector2(-6f, 0f);
        Image divider = gui.m_tabCraft.transform.parent != null ? gui.m_tabCraft.transform.parent.Find("TabBorder")?.GetComponent<Image>() : null;
        GameObject lineObject = new GameObject("Line", typeof(RectTransform));
        RectTransform line = (RectTransform)lineObject.transform;
        line.SetParent(page, false);
        line.anchorMin = new Vector2(0f, 1f);
        line.anchorMax = new Vector2(1f, 1f);
        line.pivot = new Vector2(0.5f, 0.5f);
        line.sizeDelta = new Vector2(0f, 2f);
        line.anchoredPosition = new Vector2(0f, -TopBarHeight);
        Image lineImage = lineObject.AddComponent<Image>();
        if (divider != null)
        {
            lineImage.sprite = divider.sprite;
            lineImage.color = divider.color;
        }
        else
        {
            lineImage.color = new Color(0.3f, 0.2f, 0.12f, 1f);
        }
        lineImage.raycastTarget = false;
    }

    /// <summary>
    /// Grows the pool by appending until the index exists. Rows are named by creation order and are
    /// not removed until DestroyAll.
    /// </summary>
    private static Row RowAt(int index)
    {
        while (Rows.Count <= index)
        {
            Rows.Add(NewRow(Rows.Count));
        }
        return Rows[index];
    }

    /// <summary>
    /// Icon at the left, centred vertically. The name runs from x 86 (10 + 60 + 16) to 170 from the
    /// right edge, within the top 4 to 30 units. Buy and Remove occupy the same 150x40 spot,
    /// centred 8 above the row's middle, and FillRow shows at most one of them.
    /// </summary>
    private static Row NewRow(int index)
    {
        Row row = new Row();
        row.Root = new GameObject("Row" + index.ToString(), typeof(RectTransform));
        RectTransform rect = (RectTransform)row.Root.transform;
        rect.SetParent(_content, false);
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.pivot = new Vector2(0.5f, 1f);
        rect.sizeDelta = new Vector2(0f, RowHeight);
        Image back = row.Root.AddComponent<Image>();
        if (_rowStyle != null && _rowStyle.sprite != null)
        {
            back.sprite = _rowStyle.sprite;
            back.type = _rowStyle.type;
            back.color = _rowStyle.color;
            back.pixelsPerUnitMultiplier = _rowStyle.pixelsPerUnitMultiplier;
        }
        else
        {
            back.color = new Color(0f, 0f, 0f, 0.56f);
        }
        back.raycastTarget = true;
        GameObject iconObject = new GameObject("Icon", typeof(RectTransform));
        RectTransform iconRect = (RectTransform)iconObject.transform;
        iconRect.SetParent(rect, false);
        iconRect.anchorMin = iconRect.anchorMax = new Vector2(0f, 0.5f);
        iconRect.pivot = new Vector2(0f, 0.5f);
        iconRect.sizeDelta = new Vector2(IconSize, IconSize);
        iconRect.anchoredPosition = new Vector2(Side + 2f, 0f);
        row.Icon = iconObject.AddComponent<Image>();
        row.Icon.preserveAspect = true;
        row.Icon.raycastTarget = false;
        float left = Side + IconSize + 16f;
        row.Name = Text("Name", rect, _titleFont, 20f, TextAlignmentOptions.Left, 13f);
        RectTransform name = row.Name.rectTransform;
        name.anchorMin = new Vector2(0f, 1f);
        name.anchorMax = new Vector2(1f, 1f);
        name.pivot = new Vector2(0f, 1f);
        name.offsetMin = new Vector2(left, -30f);
        name.offsetMax = new Vector2(-(ButtonWidth + 20f), -4f);
        row.Buy = CloneButton(_gui.m_takeAllButton, rect, "Buy", Translations.Text("$jalvator_su_upgrade"), delegate { OnBuy(row); });
        RectTransform buy = (RectTransform)row.Buy.transform;
        buy.anchorMin = buy.anchorMax = new Vector2(1f, 0.5f);
        buy.pivot = new Vector2(1f, 0.5f);
        buy.sizeDelta = new Vector2(ButtonWidth, ButtonHeight);
        buy.anchoredPosition = new Vector2(-Side, 8f);
        row.Remove = CloneButton(_gui.m_takeAllButton, rect, "Remove", Translations.Text("$jalvator_su_remove"), delegate { OnRemove(row); });
        RectTransform remove = (RectTransform)row.Remove.transform;
        remove.anchorMin = remove.anchorMax = new Vector2(1f, 0.5f);
        remove.pivot = new Vector2(1f, 0.5f);
        remove.sizeDelta = new Vector2(ButtonWidth, ButtonHeight);
        remove.anchoredPosition = new Vector2(-Side, 8f);
        // FillRow overwrites this status position and pivot on every fill; only the 190x22 size
        // stays.
        row.Status = Text("Status", rect, _bodyFont, 15f, TextAlignmentOptions.Right, 10f);
        RectTransform status = row.Status.rectTransform;
        status.anchorMin = status.anchorMax = new Vector2(1f, 0.5f);
        status.pivot = new Vector2(1f, 1f);
        status.sizeDelta = new Vector2(190f, 22f);
        status.anchoredPosition = new Vector2(-Side, -24f);
        return row;
    }

    /// <summary>
    /// Creates missing slots in order. Each is scaled so its height is ReqHeight and is placed left
    /// to right from x 86, 6 above the row bottom. For example, a 64-high template gives a scale of
    /// 0.875 and a step of 64*0.875 + 4 = 60, putting slots at x 86, 146 and 206.
    /// </summary>
    private static Transform ReqAt(Row row, int index)
    {
        while (row.Reqs.Count <= index)
        {
            GameObject req = GameObject.Instantiate(_reqTemplate, row.Root.transform, false);
            req.name = "Req" + row.Reqs.Count.ToString();
            RectTransform rect = (RectTransform)req.transform;
            float scale = ReqHeight / _reqSize.y;
            rect.anchorMin = rect.anchorMax = new Vector2(0f, 0f);
            rect.pivot = new Vector2(0f, 0f);
            rect.sizeDelta = _reqSize;
            rect.localScale = new Vector3(scale, scale, 1f);
            rect.anchoredPosition = new Vector2(86f + row.Reqs.Count * (_reqSize.x * scale + ReqGap), 6f);
            row.Reqs.Add(req.transform);
        }
        return row.Reqs[index];
    }

    /// <summary>
    /// Copies the font, material and colour from style when given. A positive minSize turns on
    /// auto-sizing between minSize and size. Labels never wrap, end with an ellipsis, and ignore
    /// raycasts.
    /// </summary>
    private static TMP_Text Text(string name, Transform parent, TMP_Text style, float size, TextAlignmentOptions alignment, float minSize = 0f)
    {
        GameObject label = new GameObject(name, typeof(RectTransform));
        label.transform.SetParent(parent, false);
        TextMeshProUGUI text = label.AddComponent<TextMeshProUGUI>();
        if (style != null)
        {
            text.font = style.font;
            text.fontSharedMaterial = style.fontSharedMaterial;
            text.color = style.color;
        }
        text.fontSize = size;
        if (minSize > 0f)
        {
            text.enableAutoSizing = true;
            text.fontSizeMax = size;
            text.fontSizeMin = minSize;
        }
        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.overflowMode = TextOverflowModes.Ellipsis;
        text.alignment = alignment;
        text.raycastTarget = false;
        return text;
    }

    /// <summary>
    /// The template's UIGamePad is disabled around Instantiate and then set back to its earlier
    /// state. Gamepad hints, input hints, Localize and UITooltip components are then removed from
    /// the clone with DestroyImmediate, so they are gone before the label is written.
    /// </summary>
    private static Button CloneButton(Button template, Transform parent, string name, string label, UnityAction onClick)
    {
        UIGamePad gamepad = template.GetComponent<UIGamePad>();
        bool wasEnabled = gamepad != null && gamepad.enabled;
        if (gamepad != null)
        {
            gamepad.enabled = false;
        }
        Button button = GameObject.Instantiate(template, parent, false);
        if (gamepad != null)
        {
            gamepad.enabled = wasEnabled;
        }
        button.name = "JALVATOR_StationUpgrade_" + name;
        foreach (UIGamePad pad in button.GetComponentsInChildren<UIGamePad>(true))
        {
            if (pad.m_hint != null)
            {
                UnityEngine.Object.DestroyImmediate(pad.m_hint.gameObject);
            }
            UnityEngine.Object.DestroyImmediate(pad);
        }
        foreach (UIInputHint hint in button.GetComponentsInChildren<UIInputHint>(true))
        {
            UnityEngine.Object.DestroyImmediate(hint.gameObject);
        }
        foreach (Localize localize in button.GetComponentsInChildren<Localize>(true))
        {
            UnityEngine.Object.DestroyImmediate(localize);
        }
        foreach (UITooltip tooltip in button.GetComponentsInChildren<UITooltip>(true))
        {
            UnityEngine.Object.DestroyImmediate(tooltip);
        }
        TMP_Text text = button.GetComponentInChildren<TMP_Text>(true);
        if (text != null && label != null)
        {
            // The existing font size becomes the auto-size maximum unless auto-sizing was already
            // on. The minimum is capped at 10 and never exceeds that maximum.
            if (!text.enableAutoSizing)
            {
                text.fontSizeMax = text.fontSize;
            }
            text.enableAutoSizing = true;
            text.fontSizeMin = Mathf.Min(10f, text.fontSizeMax);
            text.textWrappingMode = TextWrappingModes.NoWrap;
            text.text = label;
        }
        // A fresh event replaces the cloned one, so only onClick is wired and none of the
        // template's listeners carry over.
        button.onClick = new Button.ButtonClickedEvent();
        button.onClick.AddListener(onClick);
        button.interactable = true;
        button.gameObject.SetActive(true);
        return button;
    }

    /// <summary>
    /// Skips the write when the label already matches, so an unchanged text is not reassigned on
    /// every refresh.
    /// </summary>
    private static void SetLabel(Button button, string label)
    {
        TMP_Text text = button.GetComponentInChildren<TMP_Text>(true);
        if (text != null && text.text != label)
        {
            text.text = label;
        }
    }

    /// <summary>
    /// Accepts null and calls SetActive only when the state would change.
    /// </summary>
    private static void SetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Restores the vanilla panel, then destroys the page together with every row, slot and
    /// scrollbar under it. Rows is cleared because its objects lived under that page. Destroy is
    /// deferred, so the old objects remain until the end of the frame.
    /// </summary>
    internal static void DestroyAll()
    {
        RestoreVanilla();
        if (_page != null)
        {
            UnityEngine.Object.Destroy(_page);
        }
        _page = null;
        _gui = null;
        _station = null;
        Rows.Clear();
        States.Clear();
        StatePool.Clear();
    }
}
