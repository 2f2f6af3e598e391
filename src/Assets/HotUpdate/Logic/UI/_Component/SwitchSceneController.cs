/*
 * Scene transition overlay driven by an Animator with "In" and "Out" triggers. PlayIn and PlayOut
 * store a callback; OnFinishIn and OnFinishOut run the stored callback once and clear it.
 * OnFinishOut also hides the object. A second PlayIn before its finish replaces the earlier
 * callback.
 */
using UnityEngine;

public class SwitchSceneController : MonoBehaviour
{

    private Animator m_animator;

    private System.Action on_finish_in;

    private System.Action on_finish_out;

	// Use this for initialization
    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    public void PlayIn(System.Action on_finish)
    {
        // The object must be active for its Animator to play, so it is shown before the trigger is
        // set.
        gameObject.SetActive(true);
        on_finish_in = on_finish;
        m_animator.SetTrigger("In");
    }

    public void PlayOut(System.Action on_finish)
    {
        on_finish_out = on_finish;
        m_animator.SetTrigger("Out");
    }

    public void OnFinishIn()
    {
        if (on_finish_in != null)
        {
            on_finish_in();
            on_finish_in = null;
        }
    }

    public void OnFinishOut()
    {
        // Hidden before the callback runs, so the callback sees the overlay already gone.
        gameObject.SetActive(false);
        if (on_finish_out != null)
        {
            on_finish_out();
            on_finish_out = null;
        }
    }

}
