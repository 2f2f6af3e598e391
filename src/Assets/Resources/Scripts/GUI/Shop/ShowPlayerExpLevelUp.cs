/*
 * Level-up popup: Init shows the new level and toggles the added-worker marker, and OnPlayEnd
 * destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPlayerExpLevelUp : MonoBehaviour
{
    public Animation m_anim;
    public Text m_text_level;
    public GameObject m_obj_add_worker;
    public void Init(int level, bool add_worker)
    {
        m_text_level.text = level + string.Empty;
        m_obj_add_worker.SetActive(add_worker);
    }
    public void OnPlayEnd()
    {
        Destroy(gameObject);
    }
}
