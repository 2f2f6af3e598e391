/*
 * Shows one localized line of guide dialogue and can play a named animation that then queues a
 * return to "stand". It keeps a one-shot callback that the next button fires, and each Say call
 * replaces any callback that has not fired yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideDialogue : MonoBehaviour
{

    public Animation m_anima; 
    public Text m_text_content;
    public Button m_button_next; 
    private System.Action on_click_next;

    void Awake()
    {
        gameObject.SetActive(false);
        m_button_next.onClick.AddListener(OclickNext);
    }

    public void Say(string anima_name, string content, System.Action on_finish)
    {
        // An empty animation name skips the animation and leaves the current clip playing.
        if (anima_name.Length > 0)
        {
            m_anima.PlayQueued(anima_name, QueueMode.PlayNow);
            m_anima.PlayQueued("stand", QueueMode.CompleteOthers);
        }
        m_text_content.text = Zalsatra.UILocalize.Get(content);
        on_click_next = on_finish;
    }

    void OclickNext()
    {
        if (on_click_next != null)
        {
            on_click_next();
            // The callback is cleared after it runs, so a second click does not run it again.
            on_click_next = null;
        }
    }

    public void OnFinishOut()
    {
        this.gameObject.SetActive(false);
    }
}
