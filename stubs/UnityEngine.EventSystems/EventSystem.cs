// Stand-in for part of the Unity engine (UnityEngine.EventSystems), written for this project's
// tests and example host; no renderer, plain. The host sends pointer events itself.
namespace UnityEngine.EventSystems;

public interface IEventSystemHandler { }

public interface IPointerEnterHandler : IEventSystemHandler
{
    void OnPointerEnter(PointerEventData eventData);
}

public interface IPointerExitHandler : IEventSystemHandler
{
    void OnPointerExit(PointerEventData eventData);
}

public interface IPointerClickHandler : IEventSystemHandler
{
    void OnPointerClick(PointerEventData eventData);
}

public class BaseEventData { }

/// <summary>The scene's event system; the host sends the events itself.</summary>
public class EventSystem : MonoBehaviour { }

/// <summary>What a pointer event is about.</summary>
public class PointerEventData : BaseEventData
{
    public enum InputButton { Left }

    /// <summary>The event system is not kept; it only matches the engine's signature.</summary>
    public PointerEventData(EventSystem eventSystem) { }

    public InputButton button { get; set; }
}
