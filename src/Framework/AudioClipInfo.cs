/*
 * Pairs a clip with its playback volume and lets an AudioSource play it as a one-shot at that
 * volume.
 */
using System;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class AudioClipInfo
    {
        public AudioClip Clip;

        public float Volume = 1f;
    }

    public static class AudioClipInfoExtensions
    {
        public static void PlayOneShot(this AudioSource source, AudioClipInfo info)
        {
            source.PlayOneShot(info.Clip, info.Volume);
        }
    }
}
