// Stand-in for part of the Unity engine (Selectable, Button, Scrollbar), written for this project's
// tests and example host; no renderer, plain.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

/// <summary>A control the pointer can use.</summary>
public class Selectable : Behaviour
{
    public bool interactable { get; set; } = true;

    public Graphic targetGraphic { get; set; }

    /// <summary>
    /// Interactable itself, and no enabled CanvasGroup here or above says otherwise; a group with
    /// ignoreParentGroups ends the search.
    /// </summary>
    public bool IsInteractable()
    {
        if (!interactable) return false;
        for (Transform t = transform; t is not null; t = t.parent)
        {
            bool stop = false;
            foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
            {
                if (!group.enabled) continue;
                if (!group.interactable) return false;
                stop |= group.ignoreParentGroups;
            }
            if (stop) break;
        }
        return true;
    }

    public bool IsActive() => enabled && gameObject.activeInHierarchy;
}

/// <summary>A button: a left click runs onClick.</summary>
public class Button : Selectable, IPointerClickHandler
{
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; set; } = new();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
        onClick.Invoke();
    }
}

/// <summary>A scrollbar; nothing here moves it.</summary>
public class Scrollbar : Selectable
{
    public enum Direction { BottomToTop }

    public class ScrollEvent : UnityEvent<float> { }

    public Direction direction { get; set; }

    public RectTransform handleRect { get; set; }

    public ScrollEvent onValueChanged { get; set; } = new();
}
