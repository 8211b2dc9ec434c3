// Stand-in for the game's items, inventory and item database, written for this project's tests
// and example host: items counted, taken and given by name, and dropped on the ground as copies
// of their prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    /// <summary>The items lying in the world.</summary>
    public static readonly List<ItemDrop> s_instances = new List<ItemDrop>();

    public ItemData m_itemData = new ItemData();

    private void Awake()
    {
        s_instances.Add(this);
    }

    private void OnDestroy()
    {
        s_instances.Remove(this);
    }

    /// <summary>Puts `amount` of the item on the ground at the position.</summary>
    public static ItemDrop DropItem(ItemData item, int amount, Vector3 position, Quaternion rotation)
    {
        ItemDrop drop = Instantiate(item.m_dropPrefab, position, rotation).GetComponent<ItemDrop>();
        drop.m_itemData.m_stack = amount;
        return drop;
    }

    [Serializable]
    public class ItemData
    {
        public int m_stack = 1;
        public GameObject m_dropPrefab;
        public SharedData m_shared = new SharedData();

        public Sprite GetIcon() => m_shared.m_icons.Length > 0 ? m_shared.m_icons[0] : null;
    }

    [Serializable]
    public class SharedData
    {
        public string m_name = "";
        public Sprite[] m_icons = new Sprite[0];
        public PieceTable m_buildPieces;
    }
}

/// <summary>The player's items, as stacks by item name.</summary>
public class Inventory
{
    private readonly List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();

    public List<ItemDrop.ItemData> GetAllItems() => m_inventory;

    public bool AddItem(GameObject prefab, int amount)
    {
        ItemDrop.ItemData source = prefab.GetComponent<ItemDrop>().m_itemData;
        ItemDrop.ItemData stack = m_inventory.Find(item => item.m_shared.m_name == source.m_shared.m_name);
        if (stack == null)
        {
            stack = new ItemDrop.ItemData { m_stack = 0, m_dropPrefab = prefab, m_shared = source.m_shared };
            m_inventory.Add(stack);
        }
        stack.m_stack += amount;
        return true;
    }

    public int CountItems(string name)
    {
        int count = 0;
        foreach (ItemDrop.ItemData item in m_inventory)
        {
            if (item.m_shared.m_name == name)
            {
                count += item.m_stack;
            }
        }
        return count;
    }

    public void RemoveItem(string name, int amount)
    {
        foreach (ItemDrop.ItemData item in m_inventory)
        {
            if (item.m_shared.m_name == name)
            {
                int taken = Math.Min(item.m_stack, amount);
                item.m_stack -= taken;
                amount -= taken;
            }
        }
        m_inventory.RemoveAll(item => item.m_stack <= 0);
    }
}

/// <summary>Every item prefab of the game, the build tools' piece tables among them.</summary>
public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();

    private void Awake()
    {
        instance = this;
        foreach (GameObject item in m_items)
        {
            item.GetComponent<ItemDrop>().m_itemData.m_dropPrefab = item;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
