using UnityEngine;

/// <summary>
/// Something the store sells: for coins when it has no IapId, otherwise for money through the app store.
/// </summary>
public abstract class StoreItem : ScriptableObject
{
    [SerializeField] private string _iapId;
    [SerializeField] private int _softCurrencyCost;

    public string IapId { get { return _iapId; } }
    public int SoftCurrencyCost { get { return _softCurrencyCost; } }

    public abstract InventoryItemData Item { get; }
}
