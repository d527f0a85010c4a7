/*
 * Fills its children with one label per airplane asset, adding missing children on demand and
 * rewriting the text each time the object is enabled.
 */
using UnityEngine;

/// <summary>
/// Lists every airplane, owned or locked, one label each.
/// </summary>
public class AirplaneSelectUIController : MonoBehaviour
{
    private void OnEnable()
    {
        RefreshItems();
    }

    public void RefreshItems()
    {
        AirplaneData[] airplanes = Resources.LoadAll<AirplaneData>("Airplanes");
        for (int i = 0; i < airplanes.Length; i++)
        {
            // Children are reused by index and added only when too few exist; surplus children
            // keep their old text.
            if (transform.childCount <= i)
            {
                new GameObject(airplanes[i].name).AddComponent<UILabel>().transform.SetParent(transform, false);
            }
            bool owned = App.User.Inventory.Contains(airplanes[i]);
            transform.GetChild(i).GetComponent<UILabel>().text = airplanes[i].Name + " " + Localization.Get(owned ? "AirplaneSelectOwned" : "AirplaneSelectLocked");
        }
    }
}
