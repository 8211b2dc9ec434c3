/*
 * Lazily builds one tooltip panel under the crafting panel's parent and positions it each Show so
 * its bottom-right corner sits just above the anchor's top-right. Layout is recomputed only when
 * the title or text changes. Hide just deactivates the panel. DestroyAll deletes it and clears the
 * cached strings, so the next Show rebuilds and re-measures.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALVATOR.StationUpgrade.UI
{
    // 星标的悬停提示框
    //
    // 挂在合成面板的父级下，借配方需求格的贴图画出黑底金边框，
    // 标题与正文用 TMP 文本。
    internal static class StarTip
    {
        const float PadX = 10f;
        const float PadY = 6f;
        const float Gap = 8f;
        const float MaxTextWidth = 380f;

        static readonly Color DefaultGold = new Color(1f, 0.713f, 0.361f, 1f);

        static GameObject _root;
        static TMP_Text _title;
        static TMP_Text _text;
        /// <summary>
        /// The last strings laid out; if a Show passes the same pair, measuring and resizing are
        /// skipped.
        /// </summary>
        static string _shownTitle;
        static string _shownText;

        internal static void Show(InventoryGui gui, RectTransform anchor, string title, string text)
        {
            // If Build fails, Show does nothing.
            if (_root == null && !Build(gui)) return;
            if (!_root.activeSelf) _root.SetActive(true);
            // Moved to the last sibling each call so it draws above the crafting panel and its
            // siblings.
            _root.transform.SetAsLastSibling();

            if (title != _shownTitle || text != _shownText)
            {
                _shownTitle = title;
                _shownText = text;
                _title.text = title;
                _text.text = text;
                // Measures the text unwrapped first. Anything wider than 380 is wrapped at 380 and
                // re-measured for height; for example, a 500-wide line becomes two lines at 380
                // width.
                _text.textWrappingMode = TextWrappingModes.NoWrap;
                Vector2 t = _text.GetPreferredValues(text);
                if (t.x > MaxTextWidth)
                {
                    _text.textWrappingMode = TextWrappingModes.Normal;
                    t = _text.GetPreferredValues(text, MaxTextWidth, 0f);
                    t.x = MaxTextWidth;
                }
                // The text rect is stretched horizontally, so −2·PadX insets it 10 on each side.
                // Its height is the measured height plus 4.
                _text.rectTransform.sizeDelta = new Vector2(-2f * PadX, t.y + 4f);

                // The box width is the wider of title and text plus 20; the height is both heights
                // plus 12, rounded up to whole units.
                float w = Mathf.Max(_title.preferredWidth, t.x) + 2f * PadX;
                float h = _title.preferredHeight + t.y + 2f * PadY;
                ((RectTransform)_root.transform).sizeDelta = new Vector2(Mathf.Ceil(w), Mathf.Ceil(h));
            }

            // 框的右边缘压在星标右边缘上，框底边上移到星标之上
            RectTransform root = (RectTransform)_root.transform;
            Rect star = anchor.rect;
            // The pivot is reset every call, so the computed point always lands on the box's
            // bottom-right corner.
            root.pivot = new Vector2(1f, 0f);
            Vector3 localBottomRight = new Vector3(star.xMax,  star.yMax + Gap, 0f);
            _root.transform.position = anchor.TransformPoint(localBottomRight);
        }

        internal static void Hide()
        {
            if (_root != null && _root.activeSelf) _root.SetActive(false);
        }

        internal static void DestroyAll()
        {
            if (_root != null) Object.Destroy(_root);
            _root = null;
            _shownTitle = null;
            _shownText = null;
        }

        static bool Build(InventoryGui gui)
        {
            // Needs the crafting panel and its parent to host the box; otherwise Show gives up.
            if (gui == null || gui.m_crafting == null) return false;
            Transform parent = gui.m_crafting.parent;
            if (parent == null) return false;
            // Removes a leftover box with the same name, immediately so it cannot linger beside
            // the new one.
            Transform stale = parent.Find("JALVATOR_StationUpgrade_Tip");
            if (stale != null) Object.DestroyImmediate(stale.gameObject);

            _root = new GameObject("JALVATOR_StationUpgrade_Tip", typeof(RectTransform));
            RectTransform rt = (RectTransform)_root.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.pivot = new Vector2(1f, 0f);

            // 边框与底色都借配方需求格的贴图
            GameObject req = gui.m_recipeRequirementList != null && gui.m_recipeRequirementList.Length > 0
                ? gui.m_recipeRequirementList[0] : null;
            // Without a requirement slot the sprite is null, and the frame becomes a plain
            // rectangle.
            Image src = req != null ? req.GetComponent<Image>() : null;

            Image border = _root.AddComponent<Image>();
            border.sprite = src != null ? src.sprite : null;
            border.type = Image.Type.Sliced;
            border.color = new Color(0.85f, 0.62f, 0.3f, 0.55f);
            border.raycastTarget = false;

            GameObject fillGo = new GameObject("Fill", typeof(RectTransform));
            RectTransform fill = (RectTransform)fillGo.transform;
            fill.SetParent(rt, false);
            fill.anchorMin = Vector2.zero;
            fill.anchorMax = Vector2.one;
            // The fill is inset one unit on every side, leaving a thin edge in the border colour.
            fill.offsetMin = new Vector2(1f, 1f);
            fill.offsetMax = new Vector2(-1f, -1f);
            Image fillImg = fillGo.AddComponent<Image>();
            fillImg.sprite = border.sprite;
            fillImg.type = Image.Type.Sliced;
            fillImg.color = new Color(0.07f, 0.055f, 0.04f, 0.94f);
            fillImg.raycastTarget = false;

            // Uses the font of the requirement slot's name label when found, and the container
            // name label otherwise.
            TMP_Text style = req != null
                ? req.transform.Find("res_name")?.GetComponent<TMP_Text>() : null;

            _title = Text("Title", rt, gui.m_containerName, 17f, PadY);
            // Copies the minimum station level icon's colour while it is visible (alpha above 0);
            // otherwise uses DefaultGold.
            _title.color = gui.m_minStationLevelIcon != null && gui.m_minStationLevelIcon.color.a > 0f
                ? gui.m_minStationLevelIcon.color : DefaultGold;
            _text = Text("Text", rt, style != null ? style : gui.m_containerName, 15f, PadY + 20f);
            _text.color = new Color(0.9f, 0.88f, 0.84f);
            // Hidden until the first Show.
            _root.SetActive(false);
            return true;
        }

        /// <summary>
        /// Creates a top-anchored, full-width label placed `top` units below the parent's top edge,
        /// with a height of size + 4. Only the font and material come from style.
        /// </summary>
        static TMP_Text Text(string name, RectTransform parent, TMP_Text style, float size, float top)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = new Vector2(0f, 1f);
            rt.anchorMax = new Vector2(1f, 1f);
            rt.pivot = new Vector2(0.5f, 1f);
            rt.sizeDelta = new Vector2(0f, size + 4f);
            rt.anchoredPosition = new Vector2(0f, -top);

            TextMeshProUGUI t = go.AddComponent<TextMeshProUGUI>();
            if (style != null)
            {
                t.font = style.font;
                t.fontSharedMaterial = style.fontSharedMaterial;
            }
            t.fontSize = size;
            t.richText = true;
            t.alignment = TextAlignmentOptions.Center;
            t.textWrappingMode = TextWrappingModes.NoWrap;
            t.overflowMode = TextOverflowModes.Overflow;
            t.raycastTarget = false;
            return t;
        }
    }
}
