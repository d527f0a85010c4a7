using UnityEngine;

/// <summary>
/// Something the user can own; sold by its store item.
/// </summary>
public class InventoryItemData : ScriptableObject
{
    [SerializeField] private StoreItem _storeItem;

    public string Name { get { return name; } }
    public StoreItem StoreItem { get { return _storeItem; } }
}
