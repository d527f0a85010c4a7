using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the user owns, kept by item name.
/// </summary>
[Serializable]
public class Inventory
{
    [SerializeField] private List<string> _items = new List<string>();

    public bool Contains(InventoryItemData item)
    {
        return item != null && _items.Contains(item.name);
    }

    public void Add(InventoryItemData item)
    {
        if (item != null && !Contains(item))
        {
            _items.Add(item.name);
        }
    }
}
