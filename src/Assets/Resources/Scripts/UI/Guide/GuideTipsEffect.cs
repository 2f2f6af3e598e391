/*
 * Makes active copies of a hidden click-circle template and can swap in a named sprite. The caller
 * gets the copy and handles where it is parented.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTipsEffect : MonoBehaviour
{

    public static GuideTipsEffect Ins;

    public GameObject m_click_circle;

    void Awake()
    {
        Ins = this;
        m_click_circle.SetActive(false);
    }

    public GameObject ExcuteEffect(string name)
    {
        GameObject to_copy = (GameObject)Instantiate(m_click_circle);
        // An empty name keeps the template's own sprite.
        if (name.Length > 0)
        {
            Image img = to_copy.GetComponent<Image>();
            img.sprite = UIManager.GetSprite(name);
        }
        to_copy.gameObject.SetActive(true);
        return to_copy;
    }
}
