/*
 * A store entry that sells the airplane set in the inspector.
 */
using UnityEngine;

public class AirplaneStoreItem : StoreItem
{
    [SerializeField] private AirplaneData _airplane;

    public override InventoryItemData Item { get { return _airplane; } }
}
