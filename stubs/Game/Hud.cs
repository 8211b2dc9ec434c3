// Stand-in for the game's chat bubbles, localization and small UI helpers, written for this
// project's tests and example host.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Bubbles of text above objects in the world, the way NPCs talk.</summary>
public class Chat : MonoBehaviour
{
    public sealed class NpcText
    {
        public GameObject m_go;
        public Vector3 m_offset;
        public float m_cullDistance;
        public float m_ttl;
        public string m_topic;
        public string m_text;
        public float m_timeShown;
    }

    public static Chat instance;

    public readonly List<NpcText> m_npcTexts = new List<NpcText>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>A ttl of 0 keeps the bubble until it is cleared.</summary>
    public void SetNpcText(GameObject talker, Vector3 offset, float cullDistance, float ttl, string topic, string text, bool large)
    {
        ClearNpcText(talker);
        m_npcTexts.Add(new NpcText { m_go = talker, m_offset = offset, m_cullDistance = cullDistance, m_ttl = ttl, m_topic = topic, m_text = text, m_timeShown = Time.time });
    }

    public void ClearNpcText(GameObject talker)
    {
        m_npcTexts.RemoveAll(t => t.m_go == talker);
    }

    private void Update()
    {
        m_npcTexts.RemoveAll(t => t.m_go == null || (t.m_ttl > 0f && Time.time - t.m_timeShown > t.m_ttl));
    }
}

/// <summary>The game's texts: `$` words looked up in the selected language, else in English.</summary>
public class Localization
{
    public static Localization instance;

    private readonly Dictionary<string, Dictionary<string, string>> m_words = new Dictionary<string, Dictionary<string, string>>();
    private string m_language = "English";

    public string GetSelectedLanguage() => m_language;

    public void SetLanguage(string language)
    {
        m_language = language;
    }

    public void AddWord(string language, string key, string text)
    {
        if (!m_words.TryGetValue(language, out Dictionary<string, string> words))
        {
            m_words[language] = words = new Dictionary<string, string>();
        }
        words[key] = text;
    }

    public string Localize(string text)
    {
        if (text == null)
        {
            return null;
        }
        return Regex.Replace(text, @"\$[\w]+", match => Word(m_language, match.Value.Substring(1)) ?? Word("English", match.Value.Substring(1)) ?? match.Value);
    }

    private string Word(string language, string key)
    {
        return m_words.TryGetValue(language, out Dictionary<string, string> words) && words.TryGetValue(key, out string text) ? text : null;
    }
}

/// <summary>A hover text: shown while the pointer is over its object.</summary>
public class UITooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>The tooltip on screen, or null.</summary>
    public static UITooltip m_current;

    public string m_text = "";

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_current = this;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_current == this)
        {
            m_current = null;
        }
    }

    private void OnDisable()
    {
        OnPointerExit(null);
    }
}

/// <summary>A gamepad binding of a button, with its on-screen hint.</summary>
public class UIGamePad : MonoBehaviour
{
    public GameObject m_hint;
}

public class UIInputHint : MonoBehaviour
{
}

/// <summary>Writes its TMP text's `$` words in the selected language whenever it is enabled.</summary>
public class Localize : MonoBehaviour
{
    private string m_key;

    private void OnEnable()
    {
        TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
        m_key ??= text.text;
        text.text = Localization.instance != null ? Localization.instance.Localize(m_key) : m_key;
    }
}
