using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the queued radio messages in turn, each for its duration on game time.
/// </summary>
public class RadioMsgController : MonoBehaviour
{
    public Action<RadioMsg> DisplayMessageEvent;
    private readonly Queue<RadioMsg> _queue = new Queue<RadioMsg>();

    private RadioMsg _current;
    private float _remaning;

    public void EnqueueMsg(RadioMsg msg)
    {
        _queue.Enqueue(msg);
    }

    public void Clear()
    {
        _queue.Clear();
        _current = null;
    }

    private void Update()
    {
        if (_current != null && (_remaning -= GameTime.DeltaTime) > 0f)
        {
            return;
        }
        // A looping message goes back in the queue, so it repeats after whatever was queued meanwhile.
        if (_current != null && _current.Loop)
        {
            _queue.Enqueue(_current);
        }
        _current = _queue.Count > 0 ? _queue.Dequeue() : null;
        if (_current != null)
        {
            _remaning = _current.Duration;
            DisplayMessageEvent?.Invoke(_current);
        }
    }
}
