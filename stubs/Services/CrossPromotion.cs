// Stand-in for the cross-promotion plugin, on the App object: the host reports the advertised game played (send App OnGamePlayed).
using System;
using UnityEngine;

public class CrossPromotion : MonoBehaviour
{
    public Action<string> EventGamePlayed;
    private string _advertised;

    public void AdvertiseApp(string game)
    {
        Debug.Log("CrossPromotion: advertising " + game);
        _advertised = game;
    }

    private void OnGamePlayed()
    {
        if (_advertised != null && EventGamePlayed != null)
        {
            EventGamePlayed(_advertised);
        }
    }
}
