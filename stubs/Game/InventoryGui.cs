// Stand-in for the game's inventory window, written for this project's tests and example host:
// its crafting panel is built plainly with the parts that its fields name, and shows the name and
// level of the station in use.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake builds the window's whole object tree in code under a 1920 by 1080 root that starts
/// hidden, keeping each part in the public field that names it. IsVisible reads that root's active
/// flag, and Show and Hide switch it, with Hide also clearing the local player's crafting station.
/// While the window is open, Update hides it again once the player is dead or farther from the
/// station than its m_useDistance.
/// </summary>
public class InventoryGui : MonoBehaviour
{
    public static InventoryGui instance;

    public RectTransform m_inventoryRoot;
    public RectTransform m_crafting;
    public RectTransform m_craftingStationLevelRoot;
    public TMP_Text m_craftingStationLevel;
    public TMP_Text m_craftingStationName;
    public TMP_Text m_containerName;
    public TMP_Text m_recipeDecription;
    public RectTransform m_recipeListRoot;
    public GameObject[] m_recipeRequirementList;
    public Image m_minStationLevelIcon;
    public Button m_tabCraft;
    public Button m_takeAllButton;

    private void Awake()
    {
        instance = this;
        m_inventoryRoot = Part("root", transform, 1920f, 1080f);

        RectTransform container = Part("Container", m_inventoryRoot, 560f, 300f);
        m_containerName = Label("container_name", container, "$piece_chest");
        m_takeAllButton = NewButton("TakeAll", container, "$inventory_takeall");
        UIGamePad pad = m_takeAllButton.gameObject.AddComponent<UIGamePad>();
        pad.m_hint = Part("gamepad_hint", m_takeAllButton.transform, 30f, 30f).gameObject;
        pad.m_hint.AddComponent<UIInputHint>();

        m_crafting = Part("Crafting", m_inventoryRoot, 560f, 700f);
        Part("Bkg", m_crafting, 560f, 700f).gameObject.AddComponent<Image>();
        m_craftingStationName = Label("StationName", Part("TitlePanel", m_crafting, 400f, 40f), "");
        m_craftingStationLevelRoot = Part("LevelRoot", m_crafting, 40f, 40f);
        m_craftingStationLevelRoot.gameObject.AddComponent<Image>().color = new Color(1f, 0.8f, 0.3f);
        m_craftingStationLevelRoot.gameObject.AddComponent<UITooltip>().m_text = "$inventory_stationlevel";
        m_craftingStationLevel = Label("Level", m_craftingStationLevelRoot, "");

        RectTransform tabs = Part("Tabs", m_crafting, 560f, 34f);
        m_tabCraft = NewButton("TabCraft", tabs, "$inventory_craftingtab");
        Part("Selected", m_tabCraft.transform, 110f, 4f).gameObject.AddComponent<Image>();
        Part("TabBorder", tabs, 560f, 2f).gameObject.AddComponent<Image>();

        RectTransform list = Part("RecipeList", m_crafting, 200f, 500f);
        ScrollRect scroll = list.gameObject.AddComponent<ScrollRect>();
        scroll.viewport = Part("Viewport", list, 190f, 500f);
        scroll.content = m_recipeListRoot = Part("Content", scroll.viewport, 190f, 0f);
        RectTransform bar = Part("Scrollbar", list, 10f, 500f);
        scroll.verticalScrollbar = bar.gameObject.AddComponent<Scrollbar>();
        scroll.verticalScrollbar.handleRect = Part("Handle", bar, 10f, 40f);

        RectTransform description = Part("Description", m_crafting, 330f, 200f);
        description.gameObject.AddComponent<Image>();
        m_recipeDecription = Label("Text", description, "");

        RectTransform requirements = Part("Requirements", m_crafting, 330f, 70f);
        m_recipeRequirementList = new GameObject[4];
        for (int i = 0; i < m_recipeRequirementList.Length; i++)
        {
            RectTransform slot = Part("res_" + i, requirements, 64f, 64f);
            slot.gameObject.AddComponent<Image>();
            Part("res_icon", slot, 40f, 40f).gameObject.AddComponent<Image>();
            Label("res_name", slot, "");
            Label("res_amount", slot, "");
            m_recipeRequirementList[i] = slot.gameObject;
        }
        m_minStationLevelIcon = Part("MinLevel", requirements, 20f, 20f).gameObject.AddComponent<Image>();
        NewButton("CraftButton", m_crafting, "$inventory_craftbutton");

        m_inventoryRoot.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static bool IsVisible() => instance != null && instance.m_inventoryRoot.gameObject.activeSelf;

    public void Show()
    {
        m_inventoryRoot.gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_inventoryRoot.gameObject.SetActive(false);
        Player.m_localPlayer?.SetCraftingStation(null);
    }

    /// <summary>Closes when the player dies or walks away from the station; else shows its name and level.</summary>
    private void Update()
    {
        if (!IsVisible())
        {
            return;
        }

        Player player = Player.m_localPlayer;
        CraftingStation station = player != null ? player.GetCurrentCraftingStation() : null;
        if (player == null || player.IsDead() || (station != null && Vector3.Distance(player.transform.position, station.transform.position) > station.m_useDistance))
        {
            Hide();
            return;
        }

        m_craftingStationLevelRoot.gameObject.SetActive(station != null);
        m_craftingStationName.text = station != null ? Localization.instance.Localize(station.m_name) : "";
        m_craftingStationLevel.text = station != null ? station.GetLevel().ToString() : "";
    }

    /// <summary>Fills a requirement slot: icon, name, and have/need, red when short.</summary>
    public static bool SetupRequirement(Transform elementRoot, Piece.Requirement req, Player player, bool craft, int quality, int craftMultiplier)
    {
        Image icon = elementRoot.Find("res_icon").GetComponent<Image>();
        TMP_Text name = elementRoot.Find("res_name").GetComponent<TMP_Text>();
        TMP_Text amount = elementRoot.Find("res_amount").GetComponent<TMP_Text>();
        if (req == null || req.m_resItem == null)
        {
            icon.gameObject.SetActive(false);
            name.text = amount.text = "";
            return false;
        }

        ItemDrop.ItemData item = req.m_resItem.m_itemData;
        int need = req.GetAmount(quality) * craftMultiplier;
        int have = player.GetInventory().CountItems(item.m_shared.m_name);
        icon.gameObject.SetActive(true);
        icon.sprite = item.GetIcon();
        name.text = Localization.instance.Localize(item.m_shared.m_name);
        amount.text = have + "/" + need;
        amount.color = have < need && !player.NoCostCheat() ? Color.red : Color.white;
        return true;
    }

    private static RectTransform Part(string name, Transform parent, float width, float height)
    {
        RectTransform part = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        part.SetParent(parent, false);
        part.sizeDelta = new Vector2(width, height);
        return part;
    }

    private static TMP_Text Label(string name, Transform parent, string text)
    {
        TMP_Text label = Part(name, parent, 200f, 30f).gameObject.AddComponent<TextMeshProUGUI>();
        label.fontSize = 18f;
        label.text = text;
        return label;
    }

    private static Button NewButton(string name, Transform parent, string label)
    {
        RectTransform rect = Part(name, parent, 150f, 40f);
        Image image = rect.gameObject.AddComponent<Image>();
        Button button = rect.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        Label("Text", rect, label).gameObject.AddComponent<Localize>();
        return button;
    }
}
