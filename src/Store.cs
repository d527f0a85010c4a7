/*
 * Buy takes one of two paths. Coin items are checked against and charged to the user's coins at
 * once, while money items go through Iap.Purchase, whose callback reports the result. Both success
 * paths end in Deliver, which adds the item to the inventory and saves. RestorePurchases delivers
 * each store item whose id the store restores.
 */
using System;
using UnityEngine;

/// <summary>
/// Sells store items: coin items from the user's coins, money items through the app store. Bought items go into
/// the inventory and the game is saved.
/// </summary>
public class Store
{
    public enum BuyResult
    {
        Succeeded,
        Failed
    }

    public void Buy(StoreItem item, Action<BuyResult> callback)
    {
        if (item.IapId == null)
        {
            if (App.User.SoftCurrency < item.SoftCurrencyCost)
            {
                // Not enough coins: nothing is charged or delivered.
                callback(BuyResult.Failed);
                return;
            }
            App.User.SoftCurrency -= item.SoftCurrencyCost;
            Analytics.CurrencyVariation("Store", item.name, -item.SoftCurrencyCost);
            Deliver(item);
            callback(BuyResult.Succeeded);
            return;
        }
        // The caller's callback is run from the purchase's own callback, after payment succeeds or
        // fails.
        Iap.Purchase(item.IapId, paid =>
        {
            if (paid)
            {
                Deliver(item);
            }
            callback(paid ? BuyResult.Succeeded : BuyResult.Failed);
        });
    }

    public Iap.ProductInfo ProductInfo(StoreItem item, int quantity)
    {
        Iap.ProductInfo info = item.IapId == null ? null : Iap.GetProductInfo(item.IapId);
        // The price is scaled by quantity, so 0.99 for 3 gives 2.97; coin items and unknown
        // products give null.
        return info == null ? null : new Iap.ProductInfo { CurrencyCode = info.CurrencyCode, Price = info.Price * quantity };
    }

    public void RestorePurchases()
    {
        Iap.Restore(id =>
        {
            foreach (StoreItem item in Resources.LoadAll<StoreItem>("Store"))
            {
                // Every item with the restored id is delivered, once per restore callback.
                if (item.IapId == id)
                {
                    Deliver(item);
                }
            }
        });
    }

    private static void Deliver(StoreItem item)
    {
        App.User.Inventory.Add(item.Item);
        App.SaveGame();
    }
}
