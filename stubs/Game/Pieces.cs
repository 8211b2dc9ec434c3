// Stand-in for the game's build pieces, crafting stations and their extensions, written for this
// project's tests and example host. A station's level is 1 plus the kinds of extensions attached
// to it, recounted when its timer allows; a torn down piece drops its recoverable resources.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public string m_name = "";
    public string m_description = "";
    public Sprite m_icon;
    public Requirement[] m_resources = new Requirement[0];
    /// <summary>The station that must be in build range to place this piece.</summary>
    public CraftingStation m_craftingStation;

    /// <summary>Drops the recoverable resources as items on the ground where the piece stands.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DropResources()
    {
        foreach (Requirement req in m_resources)
        {
            if (req.m_resItem != null && req.m_recover)
            {
                ItemDrop.DropItem(req.m_resItem.m_itemData, req.GetAmount(0), transform.position + Vector3.up, Quaternion.identity);
            }
        }
    }

    [Serializable]
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1;
        public int m_amountPerLevel = 1;
        public bool m_recover = true;

        public int GetAmount(int qualityLevel) => qualityLevel <= 1 ? m_amount : (qualityLevel - 1) * m_amountPerLevel;
    }
}

/// <summary>A build tool's pieces, and the part of them its menu lists.</summary>
public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new List<GameObject>();
    public List<Piece> m_availablePieces = new List<Piece>();
}

/// <summary>Counts for the station of its kind nearest to it, within reach.</summary>
public class StationExtension : MonoBehaviour
{
    public static readonly List<StationExtension> m_allExtensions = new List<StationExtension>();

    public CraftingStation m_craftingStation;
    public float m_maxStationDistance = 5f;
    public Piece m_piece;

    private void Awake()
    {
        m_piece = GetComponent<Piece>();
        m_allExtensions.Add(this);
    }

    /// <summary>A newly placed extension attaches to its station at once.</summary>
    private void Start()
    {
        CraftingStation.Nearest(this)?.Attach(this);
    }

    private void OnDestroy()
    {
        m_allExtensions.Remove(this);
    }
}

public class CraftingStation : MonoBehaviour
{
    public static readonly List<CraftingStation> m_allStations = new List<CraftingStation>();

    public string m_name = "";
    public float m_rangeBuild = 20f;
    public float m_useDistance = 3f;
    public ZNetView m_nview;
    public List<StationExtension> m_attachedExtensions = new List<StationExtension>();
    public float m_updateExtensionTimer;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        m_allStations.Add(this);
    }

    private void OnDestroy()
    {
        m_allStations.Remove(this);
    }

    private void Update()
    {
        m_updateExtensionTimer += Time.deltaTime;
    }

    /// <summary>Recounts the attached extensions once the timer has run 2 seconds.</summary>
    public List<StationExtension> GetExtensions()
    {
        if (m_updateExtensionTimer >= 2f)
        {
            m_updateExtensionTimer = 0f;
            m_attachedExtensions.Clear();
            foreach (StationExtension extension in StationExtension.m_allExtensions)
            {
                if (Nearest(extension) == this)
                {
                    Attach(extension);
                }
            }
        }
        return m_attachedExtensions;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetLevel(bool checkExtensions = true)
    {
        if (checkExtensions)
        {
            GetExtensions();
        }
        return 1 + m_attachedExtensions.Count;
    }

    /// <summary>Uses the station: the inventory window opens at it.</summary>
    public bool Interact(Player user)
    {
        if (Vector3.Distance(user.transform.position, transform.position) > m_useDistance)
        {
            return false;
        }
        user.SetCraftingStation(this);
        InventoryGui.instance.Show();
        return true;
    }

    /// <summary>A station of that name whose build range reaches the point, or null.</summary>
    public static CraftingStation HaveBuildStationInRange(string name, Vector3 point)
    {
        return m_allStations.Find(s => s.m_name == name && Vector3.Distance(s.transform.position, point) <= s.m_rangeBuild);
    }

    /// <summary>Counts the extension unless one of its kind already counts.</summary>
    internal void Attach(StationExtension extension)
    {
        if (!m_attachedExtensions.Exists(e => e.m_piece.m_name == extension.m_piece.m_name))
        {
            m_attachedExtensions.Add(extension);
        }
    }

    /// <summary>The station of the extension's kind nearest to it within its reach, or null.</summary>
    internal static CraftingStation Nearest(StationExtension extension)
    {
        CraftingStation nearest = null;
        float best = extension.m_maxStationDistance;
        foreach (CraftingStation station in m_allStations)
        {
            float distance = Vector3.Distance(station.transform.position, extension.transform.position);
            if (station.m_name == extension.m_craftingStation.m_name && distance <= best)
            {
                nearest = station;
                best = distance;
            }
        }
        return nearest;
    }
}

/// <summary>A built piece's hold on the world: torn down, it drops its resources and is gone.</summary>
public class WearNTear : MonoBehaviour
{
    public void Remove()
    {
        GetComponent<Piece>().DropResources();
        Destroy(gameObject);
    }
}
