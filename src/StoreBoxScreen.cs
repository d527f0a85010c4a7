/*
 * Switches the store box between its coin packs and its packages. OnBack raises an action for the
 * owner, while Back returns to the screen shown before.
 */
using UnityEngine;

/// <summary>
/// Store box showing either the coin packs or the airplane packages.
/// </summary>
public class StoreBoxScreen : UIScreen
{
    [SerializeField]
    private GameObject _coinPacks;

    [SerializeField]
    private GameObject _packages;

    public System.Action EventBackPressed;

    public void ShowCoins()
    {
        _coinPacks.SetActive(true);
        _packages.SetActive(false);
    }

    public void ShowPackages()
    {
        _coinPacks.SetActive(false);
        _packages.SetActive(true);
    }

    public void OnBack()
    {
        if (EventBackPressed != null)
        {
            EventBackPressed();
        }
    }

    public void Back()
    {
        FindObjectOfType<ScreenController>().Back();
    }
}
