/*
 * Shows an idle-list worker's icon and a localized free or working label. Init stores the worker
 * id, and UpdateStatus can be called again to refresh the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkerListIdleIcon : MonoBehaviour
{
    public Image m_image_icon;
    public Text m_text_name;

    [HideInInspector]
    public int m_worker_id;

    void Start()
    {

    }

    public void Init(int worker_id)
    {
        m_worker_id = worker_id;
        m_image_icon.sprite = UIManager.GetSprite(ResManager.Config.GetWorkerByid(worker_id).Icon);
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        // A work value of 0 counts as free and shows the icon. Any other value hides the icon and
        // shows the working label.
        if (WorkerSysten.Instance.GetWorkForId(m_worker_id) == 0)
        {
            m_image_icon.gameObject.SetActive(true);
            m_text_name.text = Zalsatra.UILocalize.Get("Worker_Free");
        }
        else
        {
            m_image_icon.gameObject.SetActive(false);
            m_text_name.text = Zalsatra.UILocalize.Get("Worker_Working");
        }
    }
}
