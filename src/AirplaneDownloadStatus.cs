using UnityEngine;

/// <summary>
/// Shows the download of the selected airplane's bundle until it is ready; nothing when none is set.
/// </summary>
public class AirplaneDownloadStatus : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    public AirplaneData SelectedAirplane { get; set; }

    private void Update()
    {
        bool downloading = SelectedAirplane != null && !SelectedAirplane.IsReady;
        _label.gameObject.SetActive(downloading);
        if (downloading)
        {
            _label.text = string.Format(Localization.Get("AirplaneDownloading"), SelectedAirplane.Name);
        }
    }
}
