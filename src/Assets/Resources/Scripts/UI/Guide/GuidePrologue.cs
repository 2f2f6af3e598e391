/*
 * Plays the "PrologueIn" animation on a prologue object that starts hidden. When the attached
 * AnimationEventReceiver reports the end of play, it calls a one-shot callback.
 */
using UnityEngine;

public class GuidePrologue : MonoBehaviour
{

    public static GuidePrologue Ins;

    private AnimationEventReceiver m_receiver;

    private System.Action on_play_end;

    void Awake()
    {
        Ins = this;
        gameObject.SetActive(false);
        m_receiver = GetComponent<AnimationEventReceiver>();
        
        // The handler clears the callback after calling it, so a later end event does not rerun
        // it.
        m_receiver.on_play_end= ()=> 
        {
            if (on_play_end != null)
            {
                on_play_end();
                on_play_end = null;
            }
        };
    }

    public void Play(System.Action on_finish)
    {
        // Replaces any callback that has not fired yet.
        on_play_end = on_finish;
        gameObject.SetActive(true);
        gameObject.GetComponent<Animation>().Play("PrologueIn");
    }

}
