/*
 * Shows one running job in the worker list: an icon and label for the tech or prop being worked
 * on, an icon for each assigned worker, and the remaining time, progress slider and crystal cost
 * to finish now, refreshed about once a second. The finish-now button asks WorkerSysten to finish
 * the job. For tech, a result of 2 opens a two-button prompt that can lead to the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zalsatra;

public class WorkerListIcon : MonoBehaviour
{
    public Image m_image_icon;
    public Slider m_slider_work_time_left;
    public Text m_text_work_time_left;
    public Text m_text_work_target;
    public Image m_image_worker_model;
    public Button m_button_finish_now;
    public Text m_text_finish_now_cost;

    [HideInInspector]
    public WorkingModel m_working_model;

    /// <summary>
    /// Starts at 1 so the first Update refreshes right away.
    /// </summary>
    private float m_refresh_time_left = 1.0f;

    void Start()
    {
        m_button_finish_now.onClick.AddListener(OnclickFinishNow);
        m_image_worker_model.gameObject.SetActive(false);
    }

    void Update()
    {
        m_refresh_time_left += Time.deltaTime;
        // Frame time builds up and the view refreshes once it reaches one second. Example: frames
        // of 0.3 s refresh after four frames (1.2 s), and the extra 0.2 s is dropped when the
        // timer resets.
        if (m_refresh_time_left >= 1.0f && m_working_model != null)
        {
            m_refresh_time_left = 0.0f;
            m_slider_work_time_left.value = m_working_model.LeftUpgradeTimePercent;
            m_text_work_time_left.text = Common.TimeShow(m_working_model.LeftUpgradeTime);
            m_text_finish_now_cost.text = Common.TimeToCrystal(m_working_model.LeftUpgradeTime, 1) + "";
        }
    }

    public void InitIcon(WorkingModel working_model)
    {
        m_working_model = working_model;
        // Tech jobs take their icon and name from the tech type table, and prop jobs from the prop
        // table. Both fill the same "Worker_Tech_Upgrading" text with the localized name.
        if (m_working_model.IsTech)
        {
            var tech_define = ResManager.Config._tech_types[m_working_model.m_tech_prop_type];
            m_image_icon.sprite = UIManager.GetSprite(tech_define.Icon);
            m_text_work_target.text = UILocalize.Get("Worker_Tech_Upgrading", Zalsatra.UILocalize.Get(tech_define.Name));
        }
        else
        {
            var prop_define = ResManager.Config.GetPropById(m_working_model.m_tech_prop_type);
            m_image_icon.sprite = UIManager.GetSprite(prop_define.Icon);
            m_text_work_target.text = UILocalize.Get("Worker_Tech_Upgrading", Zalsatra.UILocalize.Get(prop_define.Name));
        }

        foreach (var item in m_working_model.m_workers)
        {
            // Adds one worker icon clone for each worker id in the job.
            Image clone = UIManager.CloneChildren<Image>(m_image_worker_model);
            clone.sprite = UIManager.GetSprite(ResManager.Config.GetWorkerByid(item).Icon);
        }
        // Fills the time fields at once instead of after up to a second.
        Update();
	}

    void OnclickFinishNow()
    {
        if (m_working_model.IsTech)
        {
            int resul = WorkerSysten.Instance.FinishNowTech(m_working_model.m_tech_prop_type);
            // The prompt uses the "Common_Need_Crystal" text, and its ok action opens the shop
            // panel with argument 3.
            if (resul == 2)
            {
                XTable pare = new XTable();
                pare["type"] = 1;
                pare["info"] = "Common_Need_Crystal";
                pare["ok"] = (System.Action)(() =>
                    {
                        UIManager.Open(UIPanel.Shop, 3);
                    });
                UIManager.Open(UIPanel.WinTwoButton, pare);
            }
        }
        else
        {
            // The result of finishing a prop job is not checked.
            WorkerSysten.Instance.FinishNowProp(m_working_model.m_tech_prop_type);
        }
    }
}
