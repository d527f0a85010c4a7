/*
 * Describes one airplane asset: flight figures and flags come from serialized fields, while the
 * hangar and flight prefabs are loaded from Resources by the asset's name on every access. A
 * bundled airplane depends on the bundle of the same name, and Request starts its download through
 * App.Bundles only while that bundle is not ready.
 */
using UnityEngine;

/// <summary>
/// An airplane: its prefabs, flight numbers and kind. A bundled plane is ready once its bundle is downloaded.
/// </summary>
public class AirplaneData : InventoryItemData
{
    [SerializeField] private bool _bundled;
    [SerializeField] private int _cruiseSpeedStart;
    [SerializeField] private int _cruiseSpeedEnd;
    [SerializeField] private bool _isGlider;
    [SerializeField] private bool _isWater;
    [SerializeField] private bool _isAmphibius;
    [SerializeField] private bool _fixedLandingGear;
    [SerializeField] private PowerupData _powerupData;
    [SerializeField] private int _passengersCapacity;

    public GameObject AirplaneHangar { get { return Resources.Load("Prefabs/Hangar/" + name) as GameObject; } }
    public GameObject Prefab { get { return Resources.Load("Prefabs/Airplanes/" + name) as GameObject; } }
    /// <summary>
    /// A non-bundled airplane is always ready; a bundled one is ready only after App.Bundles lists
    /// its name as downloaded.
    /// </summary>
    public bool IsReady { get { return !_bundled || App.Bundles.IsReady(name); } }
    public int CruiseSpeedStart { get { return _cruiseSpeedStart; } }
    public int CruiseSpeedEnd { get { return _cruiseSpeedEnd; } }
    public bool IsGlider { get { return _isGlider; } }
    public bool IsWater { get { return _isWater; } }
    public bool IsAmphibius { get { return _isAmphibius; } }
    public bool FixedLandingGear { get { return _fixedLandingGear; } }
    public PowerupData PowerupData { get { return _powerupData; } }
    public int PassengersCapacity { get { return _passengersCapacity; } }

    public void Request()
    {
        if (!IsReady)
        {
            App.Bundles.Request(name);
        }
    }
}
