/*
 * On wake, always shows the Android variant of the hangar content and hides the iOS variant.
 */
using UnityEngine;

public class HangarScreen : UIScreen
{
    [SerializeField]
    private GameObject _ios;

    [SerializeField]
    private GameObject _android;

    private void Awake()
    {
        _android.SetActive(true);
        _ios.SetActive(false);
    }
}
