// Stand-in for the ad network behind App.Ads, on the App object: a shown video's answer comes from the host (send App OnVideoFinished 1|0).
using System;
using UnityEngine;

public class Ads : MonoBehaviour
{
    public bool CanShowIncentivizedVideo = true;
    public int AvailableVideos = 3;
    public float VideoBonusPercentage = 0.5f;
    private Action<bool> _watched;

    public bool HasAvailableIncentivizedVideos() { return AvailableVideos > 0; }

    public void ShowIncentivizedVideo(Action<bool> watched)
    {
        Debug.Log("Ads: incentivized video playing");
        _watched = watched;
    }

    private void OnVideoFinished(bool watched)
    {
        Action<bool> answer = _watched;
        _watched = null;
        AvailableVideos -= watched ? 1 : 0;
        if (answer != null)
        {
            answer(watched);
        }
    }
}
