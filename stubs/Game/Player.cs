// Stand-in for the game's local player and its on-screen messages, written for this project's
// tests and example host: inventory, known materials, the no-cost mode, the station in use, the
// hammer's menu and placing pieces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;

    /// <summary>The build table of the tool in hand (the hammer's).</summary>
    public PieceTable m_buildPieces;

    private readonly HashSet<string> m_knownMaterial = new HashSet<string>();
    private readonly Inventory m_inventory = new Inventory();
    private CraftingStation m_currentStation;
    private bool m_noPlacementCost;
    private float m_health = 25f;

    private void Awake()
    {
        m_localPlayer = this;
    }

    private void Start()
    {
        UpdateAvailablePiecesList();
    }

    private void OnDestroy()
    {
        if (m_localPlayer == this)
        {
            m_localPlayer = null;
        }
    }

    public Inventory GetInventory() => m_inventory;

    public bool IsDead() => m_health <= 0f;

    public void SetHealth(float health)
    {
        m_health = health;
    }

    public CraftingStation GetCurrentCraftingStation() => m_currentStation;

    public void SetCraftingStation(CraftingStation station)
    {
        m_currentStation = station;
    }

    public bool NoCostCheat() => m_noPlacementCost;

    public void SetNoPlacementCost(bool value)
    {
        m_noPlacementCost = value;
        UpdateAvailablePiecesList();
    }

    public bool IsMaterialKnown(string name) => m_knownMaterial.Contains(name);

    /// <summary>A newly seen material can make new pieces known, so the menu is rebuilt.</summary>
    public void AddKnownItem(ItemDrop.ItemData item)
    {
        if (m_knownMaterial.Add(item.m_shared.m_name))
        {
            UpdateAvailablePiecesList();
        }
    }

    /// <summary>Whether the inventory holds the piece's materials; always in the no-cost mode.</summary>
    public bool HaveRequirements(Piece piece)
    {
        return m_noPlacementCost || piece.m_resources.All(req => req.m_resItem == null
            || m_inventory.CountItems(req.m_resItem.m_itemData.m_shared.m_name) >= req.GetAmount(0));
    }

    public void ConsumeResources(Piece.Requirement[] requirements, int qualityLevel)
    {
        foreach (Piece.Requirement req in requirements)
        {
            if (req.m_resItem != null)
            {
                m_inventory.RemoveItem(req.m_resItem.m_itemData.m_shared.m_name, req.GetAmount(qualityLevel));
            }
        }
    }

    /// <summary>The hammer's menu: the pieces whose materials are all known (all of them in the no-cost mode).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAvailablePiecesList()
    {
        if (m_buildPieces == null)
        {
            return;
        }

        m_buildPieces.m_availablePieces.Clear();
        foreach (GameObject prefab in m_buildPieces.m_pieces)
        {
            Piece piece = prefab.GetComponent<Piece>();
            if (m_noPlacementCost || piece.m_resources.All(req => req.m_resItem == null || IsMaterialKnown(req.m_resItem.m_itemData.m_shared.m_name)))
            {
                m_buildPieces.m_availablePieces.Add(piece);
            }
        }
    }

    /// <summary>Places a piece with the hammer: its station must be in range and its materials at hand.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool PlacePiece(Piece piece, Vector3 position, Quaternion rotation)
    {
        if (piece.m_craftingStation != null && CraftingStation.HaveBuildStationInRange(piece.m_craftingStation.m_name, transform.position) == null)
        {
            Message(MessageHud.MessageType.Center, "$msg_missingstation");
            return false;
        }
        if (!HaveRequirements(piece))
        {
            Message(MessageHud.MessageType.Center, "$msg_missingrequirement");
            return false;
        }
        if (!m_noPlacementCost)
        {
            ConsumeResources(piece.m_resources, 0);
        }
        Instantiate(piece.gameObject, position, rotation);
        return true;
    }

    public void Message(MessageHud.MessageType type, string msg)
    {
        if (MessageHud.instance != null)
        {
            MessageHud.instance.ShowMessage(type, msg);
        }
    }
}

/// <summary>The messages shown to the player, each on screen for a few seconds.</summary>
public class MessageHud : MonoBehaviour
{
    public enum MessageType
    {
        Center = 2
    }

    public const float ShowTime = 4f;

    public static MessageHud instance;

    /// <summary>Every message shown, in order.</summary>
    public readonly List<string> m_log = new List<string>();
    private readonly List<float> m_times = new List<float>();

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

    public void ShowMessage(MessageType type, string text)
    {
        m_log.Add(Localization.instance != null ? Localization.instance.Localize(text) : text);
        m_times.Add(Time.time);
    }

    /// <summary>The messages still on screen.</summary>
    public IEnumerable<string> GetShownMessages() => m_log.Where((_, i) => Time.time - m_times[i] < ShowTime);
}
