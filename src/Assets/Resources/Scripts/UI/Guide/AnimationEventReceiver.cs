using System;
using UnityEngine;

// Receives the events of an animation clip on its object (the prologue, the world map's opening) and hands
// the clip's end to whoever listens (on_play_end).
public class AnimationEventReceiver : MonoBehaviour
{
    public Action on_play_end;

    // called by the clip's last event
    public void OnPlayEnd()
    {
        if (on_play_end != null)
        {
            on_play_end();
        }
    }
}
