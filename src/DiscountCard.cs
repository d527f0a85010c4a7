/*
 * Fills one discounted-airplane offer card and handles the player pressing it. SetAirplane must
 * run first: it stores the store item, marks the card owned if the user's inventory already holds
 * the airplane, and chooses the price text. Buy then either shows an already-owned popup or starts
 * a store purchase. A successful purchase raises EventBoughtItem and refreshes the owned label.
 */
using UnityEngine;

public class DiscountCard : MonoBehaviour
{
    [SerializeField]
    private AirplaneStoreItem _airplane;

    [SerializeField]
    private UILabel _realPrice;

    [SerializeField]
    private UILabel _oldPrice;

    [SerializeField]
    private UILabel _aiplaneName;

    [SerializeField]
    private UILabel _discountLabel;

    [SerializeField]
    private UITexture _textures;

    /// <summary>
    /// Raised after a successful purchase, before the inventory is rechecked; DiscountStoreScreen
    /// subscribes to it to close the offer.
    /// </summary>
    public System.Action EventBoughtItem;

    /// <summary>
    /// Set to true by SetAirplane or by a successful purchase; nothing in this class sets it back
    /// to false.
    /// </summary>
    private bool _owned;

    /// <summary>
    /// Fraction of the price taken off, so 0.4 means 40 percent; here it only feeds the discount
    /// label.
    /// </summary>
    private float _discount = 0.1f;

    public float Discount
    {
        get
        {
            return _discount;
        }

        set
        {
            _discount = value;
        }
    }

    public void SetAirplane(AirplaneStoreItem item, float discount, Texture texture)
    {
        // Activates the card first, so a card that starts hidden appears once it has an airplane.
        gameObject.SetActive(true);
        Discount = discount;
        _airplane = item;
        _textures.mainTexture = texture;

        _aiplaneName.text = _airplane.Item.Name;
        // The fraction is shown as a percentage, so a discount of 0.5 shows as "50%".
        _discountLabel.text = string.Empty + (_discount * 100) + "%";
        if (App.User.Inventory.Contains(_airplane.Item))
        {
            _owned = true;
        }

        if (_owned)
        {
            _realPrice.text = Localization.Get("AirplaneSelectOwned");
            _oldPrice.text = string.Empty;
        }
        else
        {
            // Price of the discounted product; null means the store has no price info, and the
            // card falls back to the "get it" text.
            Iap.ProductInfo price = App.Store.ProductInfo(_airplane, 1);
            if (price != null)
            {
                _realPrice.text = string.Empty + price.CurrencyCode + " " + price.Price;
                // The regular price comes from the item's own store entry and is wrapped in NGUI
                // [s] tags so it shows struck through next to the discounted price.
                Iap.ProductInfo previousPrice = App.Store.ProductInfo(_airplane.Item.StoreItem, 1);
                if (previousPrice != null)
                {
                    _oldPrice.text = "[s]" + previousPrice.CurrencyCode + " " + previousPrice.Price + "[/s]";
                }
                else
                {
                    _oldPrice.text = string.Empty;
                }
            }
            else
            {
                _oldPrice.text = string.Empty;
                _realPrice.text = Localization.Get("PopupButtonGetIt");
            }
        }
    }

    /// <summary>
    /// An owned card never starts a purchase; it only shows an informational popup with an OK
    /// button.
    /// </summary>
    public void Buy()
    {
        if (_owned)
        {
            InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
            screen.Show();
            screen.Setup(
                Localization.Get("PopupTitleOwned"),
                Localization.Get("PopupAllPackItensOwned"),
                InfoPopupScreen.PopupButtonOK
            );
        }
        else
        {
            RealBuy();
        }
    }

    private void RealBuy()
    {
        // Detaches this card's RealBuy and Unregister handlers from the shared info popup, so any
        // that were attached do not fire again on a later popup press.
        Unregister();
        App.Store.Buy(_airplane, (Store.BuyResult result) =>
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // the callback stops before touching labels that no longer exist.
            if (this == null)
            {
                // Controller destroyed
                return;
            }

            if (result == Store.BuyResult.Succeeded)
            {
                if (EventBoughtItem != null)
                {
                    EventBoughtItem();
                }

                // Ownership is read back from the inventory rather than assumed from the success
                // result.
                if (App.User.Inventory.Contains(_airplane.Item))
                {
                    _owned = true;
                }

                if (_owned)
                {
                    _realPrice.text = Localization.Get("AirplaneSelectOwned");
                }
            }
        });
    }

    private void Unregister()
    {
        InfoPopupScreen screen = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        screen.EventButtonPressed -= RealBuy;
        screen.EventCancelPressed -= Unregister;
    }
}
