/*
 * Drives a clickable overlay on the crafting station's level star in the inventory panel. Each
 * Tick shows it only while the panel is visible, the local player has a current crafting station,
 * and StationCatalog lists at least one entry for that station; otherwise Hide takes everything
 * down and re-enables the star's own tooltip. Build creates the click layer and the glow for one
 * InventoryGui instance. Tick polls UpgradeService on a timer, reads the shared Hovered flag that
 * StarHit sets to drive StarTip, and tints the star, number and glow. DestroyAll reverses Build
 * and restores the original tooltip text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALVATOR.StationUpgrade.UI
{
    // 工作台等级星标
    //
    // 挂在 InventoryGui 的 m_craftingStationLevelRoot 上：当前工作台有可升级项时，
    // 在星标图上盖一层透明点击层（LayoutElement 忽略布局，插到末尾），没有就收起。
    // 有升级已就绪时星标闪烁并透出光晕；悬停显示提示框。
    //
    // 点击即升级：打开升级窗口；窗口已开时再点则关闭。
    internal static class LevelStar
    {
        /// <summary>
        /// Seconds of unscaled time between HasReady polls, so the check runs at most four times a
        /// second while the station stays the same.
        /// </summary>
        const float ReadyCheckInterval = 0.25f;

        /// <summary>
        /// Glow image, texture and sprite are created in BuildGlow and destroyed together in
        /// DestroyAll.
        /// </summary>
        static Image _glow;
        static Texture2D _glowTexture;
        static Sprite _glowSprite;

        static TMPro.TMP_Text _number;
        /// <summary>
        /// Captured at Build so every lerp starts from the untinted colour, which keeps the pulse
        /// from drifting frame to frame.
        /// </summary>
        static Color _numberColor;

        static InventoryGui _gui;
        static GameObject _hit;
        static Image _star;
        static Color _starColor;
        // 星标图上原有的 UITooltip：显示期间停用，拆除时恢复
        static UITooltip _tooltip;
        static string _tooltipText;

        /// <summary>
        /// Set once Tick has written tinted colours, so RestoreColor writes the saved colours back
        /// only after they were actually changed.
        /// </summary>
        static bool _tinted;

        // 就绪状态按间隔重查，换了工作台立即重查
        static CraftingStation _checkedFor;
        static bool _ready;

        /// <summary>
        /// Deadline in unscaled time, so polling continues while the game's time scale is zero.
        /// </summary>
        static float _nextCheck;

        /// <summary>
        /// Written by StarHit's pointer events and cleared by Hide, DestroyAll and
        /// StarHit.OnDisable.
        /// </summary>
        internal static bool Hovered;

        static readonly Color Bright = new Color(1f, 1f, 0.9f, 1f);
        static readonly Color GlowColor = new Color(1f, 0.8f, 0.36f, 1f);
        const float GlowSize = 104f;
        const float GlowAlpha = 0.95f;
        /// <summary>
        /// At 5 rad/s one pulse takes 2π/5, about 1.26 seconds.
        /// </summary>
        const float TwinkleSpeed = 5f;   // rad/s

        internal static void Tick()
        {
            InventoryGui gui = InventoryGui.instance;
            Player player = Player.m_localPlayer;
            CraftingStation station = gui != null && player != null && InventoryGui.IsVisible()
                ? player.GetCurrentCraftingStation()
                : null;
            // station is non-null only when gui is, so gui can be dereferenced here.
            if (station == null || gui.m_craftingStationLevelRoot == null ||
                StationCatalog.For(station).Count == 0)
            {
                Hide();
                return;
            }
            // Rebuilds when a different InventoryGui instance appears or the hit layer has been
            // destroyed; Build first removes every object made for the previous one.
            if (_gui != gui || _hit == null)
            {
                if (!Build(gui)) return;
            }
            SetActive(_hit, true);
            // Keeps the star's own tooltip off while the hit layer is shown, so it does not
            // compete with StarTip.
            if (_tooltip != null && _tooltip.enabled) _tooltip.enabled = false;

            // A station change forces an immediate re-query; otherwise it waits for the 0.25 s
            // deadline.
            if (station != _checkedFor || Time.unscaledTime >= _nextCheck)
            {
                _checkedFor = station;
                _nextCheck = Time.unscaledTime + ReadyCheckInterval;
                _ready = UpgradeService.HasReady(station, player);
            }

            if (Hovered)
            {
                // The body is the "back" hint while the window is open; otherwise it is the start
                // hint, preceded by a green notice line when an upgrade is ready.
                StarTip.Show(gui, gui.m_craftingStationLevelRoot,
                    Translations.Text("$jalvator_su_levelword") + " " + station.GetLevel(false).ToString(),
                    UpgradeWindow.IsOpen ? Translations.Text("$jalvator_su_tipback")
                        : (_ready ? "<color=#7fd36a>" + Translations.Text("$jalvator_su_notice") + "</color>\n" : "")
                            + Translations.Text("$jalvator_su_startip"));
            }
            else StarTip.Hide();

            // Without an Image on the root there is nothing to tint, but the click layer and
            // tooltip still work.
            if (_star == null) return;
            float a;
            // The sine pulse keeps a between 0 and 1: for example, t = 0 gives 0.5 and t ≈ 0.314 s
            // gives 1. An open window or hover uses a fixed 0.6 instead.
            if (_ready && ModConfig.StarGlow.Value && !UpgradeWindow.IsOpen)
                a = 0.5f + 0.5f * Mathf.Sin(Time.unscaledTime * TwinkleSpeed);
            else if (UpgradeWindow.IsOpen || Hovered)
                a = 0.6f;
            else
            {
                RestoreColor();
                return;
            }
            // With a = 0.6 the star moves 60% of the way from its saved colour toward Bright.
            _star.color = Color.Lerp(_starColor, Bright, a);
            if (_number != null) _number.color = Color.Lerp(_numberColor, Color.white, a);
            if (_glow != null)
            {
                SetActive(_glow.gameObject, true);
                // Re-centred every frame so the glow follows the star if its rect changes.
                Center(gui.m_craftingStationLevelRoot, _glow.rectTransform);
                // Glow alpha is 0.95 × a; for example, a = 0.6 gives 0.57.
                Color gc = GlowColor; gc.a = GlowAlpha * a;
                _glow.color = gc;
            }
            _tinted = true;
        }

        // 恢复星标与数字的原色，熄灭光晕
        static void RestoreColor()
        {
            if (_tinted && _star != null) _star.color = _starColor;
            if (_tinted && _number != null) _number.color = _numberColor;
            // The glow is turned off even when nothing was tinted.
            SetActive(_glow != null ? _glow.gameObject : null, false);
            _tinted = false;
        }

        /// <summary>
        /// Only deactivates the built objects. Clearing _checkedFor makes the next visible Tick
        /// poll readiness at once.
        /// </summary>
        static void Hide()
        {
            SetActive(_hit, false);
            // The star's own tooltip works again while the hit layer is away.
            if (_tooltip != null) _tooltip.enabled = true;
            StarTip.Hide();
            RestoreColor();
            Hovered = false;
            _checkedFor = null;
        }

        /// <summary>
        /// Calls DestroyAll first, so any objects from an earlier InventoryGui are removed and its
        /// tooltip is restored before new state is captured.
        /// </summary>
        static bool Build(InventoryGui gui)
        {
            DestroyAll();
            RectTransform root = gui.m_craftingStationLevelRoot;
            _gui = gui;

            _star = root.GetComponent<Image>();
            if (_star != null) _starColor = _star.color;

            _number = gui.m_craftingStationLevel;
            if (_number != null) _numberColor = _number.color;

            BuildGlow(root);

            _tooltip = root.GetComponent<UITooltip>();
            _tooltipText = _tooltip != null ? _tooltip.m_text : null;

            // 覆盖星标图的透明点击层：忽略父级布局、撑满星标，插到末尾以先接住点击
            _hit = new GameObject("JALVATOR_StationUpgrade_StarHit", typeof(RectTransform));
            RectTransform hitRect = (RectTransform)_hit.transform;
            hitRect.SetParent(root, false);
            // As the last child of the root it is hit by raycasts before the root's other
            // children.
            hitRect.SetAsLastSibling();
            hitRect.anchorMin = Vector2.zero;
            hitRect.anchorMax = Vector2.one;
            hitRect.offsetMin = Vector2.zero;
            hitRect.offsetMax = Vector2.zero;
            // ignoreLayout stops a layout group on the root from moving it; the zero offsets with
            // full anchors stretch it exactly over the star.
            _hit.AddComponent<LayoutElement>().ignoreLayout = true;
            Image img = _hit.AddComponent<Image>();
            img.color = new Color(0f, 0f, 0f, 0f);
            img.raycastTarget = true;    // 透明图形照样吃射线
            _hit.AddComponent<StarHit>();
            return true;
        }

        // 星标后面透出的那点橙光（只亮才显示）
        static void BuildGlow(RectTransform root)
        {
            // The glow is placed as a sibling of the star, so it needs a parent. Without one,
            // _glow stays null and Tick skips the glow.
            if (root.parent == null) return;
            if (_glowSprite == null)
            {
                const int size = 128;
                _glowTexture = new Texture2D(size, size, TextureFormat.RGBA32, false);
                _glowTexture.wrapMode = TextureWrapMode.Clamp;
                _glowTexture.name = "JALVATOR_StationUpgrade_Glow";
                Color32[] px = new Color32[size * size];
                for (int y = 0; y < size; y++)
                    for (int x = 0; x < size; x++)
                    {
                        // Pixel centers map to about −0.99…0.99. r is clamped, so corners beyond
                        // the circle get alpha 0. The center has f ≈ 1, giving alpha ≈ 255.
                        float dx = (x + 0.5f) / size * 2f - 1f;
                        float dy = (y + 0.5f) / size * 2f - 1f;
                        float r = Mathf.Clamp01(Mathf.Sqrt(dx * dx + dy * dy));
                        // A smoothstep falloff with alpha = 255·f². For example, r = 0.5 gives f =
                        // 0.5 and alpha 63.
                        float f = 1f - Mathf.SmoothStep(0f, 1f, r);
                        px[y * size + x] = new Color32(255, 255, 255, (byte)(255f * f * f));
                    }
                _glowTexture.SetPixels32(px);
                // No mipmaps are generated, and the CPU-side pixel copy is released because it is
                // not read again.
                _glowTexture.Apply(false, true);
                _glowSprite = Sprite.Create(_glowTexture, new Rect(0f, 0f, size, size),
                    new Vector2(0.5f, 0.5f), 100f);
            }
            GameObject go = new GameObject("JALVATOR_StationUpgrade_StarLight", typeof(RectTransform));
            go.transform.SetParent(root.parent, false);
            // Inserting at the star's index pushes the star one slot later, so the glow draws
            // first, underneath it.
            go.transform.SetSiblingIndex(root.GetSiblingIndex());   // 衬在星标图后面
            go.AddComponent<LayoutElement>().ignoreLayout = true;
            _glow = go.AddComponent<Image>();
            _glow.sprite = _glowSprite;
            _glow.raycastTarget = false;             // 光晕不能挡星标图的射线
            Center(root, _glow.rectTransform);
            go.SetActive(false);                     // 显隐由 Tick 控制
        }

        /// <summary>
        /// Works out the star's centre in its anchor space. anchoredPosition marks the pivot, and
        /// adding (0.5 − pivot) × size moves it to the centre. For example, pivot (0, 1) with a
        /// 40×40 rect adds (20, −20). Sharing the star's anchors keeps both positions comparable.
        /// </summary>
        static void Center(RectTransform root, RectTransform glow)
        {
            glow.anchorMin = root.anchorMin;
            glow.anchorMax = root.anchorMax;
            glow.pivot = new Vector2(0.5f, 0.5f);
            Vector2 s = root.rect.size;
            glow.anchoredPosition = root.anchoredPosition + new Vector2((0.5f - root.pivot.x) * s.x, (0.5f - root.pivot.y) * s.y);
            glow.sizeDelta = new Vector2(GlowSize, GlowSize);
        }

        /// <summary>
        /// RestoreColor runs first, while _star and _number are still referenced.
        /// </summary>
        internal static void DestroyAll()
        {
            RestoreColor();
            if (_tooltip != null)
            {
                _tooltip.enabled = true;
                if (_tooltipText != null) _tooltip.m_text = _tooltipText;
            }
            StarTip.DestroyAll();
            if (_hit != null) Object.Destroy(_hit);
            if (_glow != null) Object.Destroy(_glow.gameObject);
            // The texture is destroyed only alongside an existing sprite.
            if (_glowSprite != null) { Object.Destroy(_glowSprite); Object.Destroy(_glowTexture); }
            _glow = null; _glowSprite = null; _glowTexture = null;
            _number = null; _hit = null; _star = null;
            _tooltip = null; _tooltipText = null; _gui = null;
            _checkedFor = null;
            Hovered = false;
        }

        // 只在状态真的变化时才调用 SetActive
        static void SetActive(GameObject go, bool active)
        {
            if (go != null && go.activeSelf != active) go.SetActive(active);
        }
    }

    /// <summary>
    /// Sits on the click layer and reports hover and left clicks back to LevelStar.
    /// </summary>
    internal sealed class StarHit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public void OnPointerEnter(PointerEventData eventData) { LevelStar.Hovered = true; }
        public void OnPointerExit(PointerEventData eventData) { LevelStar.Hovered = false; }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the left button acts.
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Player player = Player.m_localPlayer;
            CraftingStation station = player != null ? player.GetCurrentCraftingStation() : null;
            // While the window is open, any left click closes it, whatever the station. Otherwise
            // it opens for the current station, if there is one.
            if (UpgradeWindow.IsOpen)
            {
                UpgradeWindow.Close();
                return;
            }
            if (station != null) UpgradeWindow.Open(station);
        }

        /// <summary>
        /// Clears Hovered when the layer is deactivated, for example by Hide, so the tooltip does
        /// not stay on.
        /// </summary>
        void OnDisable() { LevelStar.Hovered = false; }
    }
}
