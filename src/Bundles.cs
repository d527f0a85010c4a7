// Stand-in for the bundle download server: a fixed wait instead of each download.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloadable airplane bundles: the manifest shortly after start, then each requested bundle.
/// </summary>
public class Bundles
{
    /// <summary>
    /// Seconds to wait before the manifest counts as loaded, and before each requested bundle
    /// counts as ready.
    /// </summary>
    private const float ManifestSeconds = 0.5f;
    private const float DownloadSeconds = 2f;

    public System.Action EventManifestSet;
    public System.Action<string> EventFinishedRequest;

    /// <summary>
    /// Holds the names of finished bundles. _requested also holds names still downloading, so each
    /// name starts at most one download.
    /// </summary>
    private readonly List<string> _ready = new List<string>();
    private readonly List<string> _requested = new List<string>();

    public bool ManifestLoaded { get; private set; }

    public IEnumerator LoadManifest()
    {
        yield return new WaitForSeconds(ManifestSeconds);
        ManifestLoaded = true;
        if (EventManifestSet != null)
        {
            EventManifestSet();
        }
    }

    public bool IsReady(string bundle)
    {
        return _ready.Contains(bundle);
    }

    public void Request(string bundle)
    {
        if (!_requested.Contains(bundle))
        {
            _requested.Add(bundle);
            // Bundles is a plain class, so the download coroutine runs on the App singleton, which
            // must already be registered.
            Framework.Singleton<App>.Instance.StartCoroutine(Download(bundle));
        }
    }

    private IEnumerator Download(string bundle)
    {
        Debug.Log("Bundles: downloading " + bundle);
        yield return new WaitForSeconds(DownloadSeconds);
        // A bundle becomes ready only after the wait, and listeners get its name through
        // EventFinishedRequest.
        _ready.Add(bundle);
        Debug.Log("Bundles: " + bundle + " ready");
        if (EventFinishedRequest != null)
        {
            EventFinishedRequest(bundle);
        }
    }
}
