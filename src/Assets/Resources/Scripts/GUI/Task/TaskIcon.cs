/*
 * One row in the task list. Init fills the name, description and progress, clones one reward icon
 * per reward from the hidden template, and subscribes to the task's value change so progress, the
 * finished marker, the claim button and the tips follow the model. Claiming passes this row to
 * TaskController.OnclickGet, and SetFirst keeps finished rows at the top.
 */
using System.Collections.Generic;
using DG.Tweening;
using table;
using UnityEngine;
using UnityEngine.UI;

public class TaskIcon : MonoBehaviour
{

    public Text m_text_name;
    public Text m_text_info;
    public Text m_text_value;
    public GameObject m_obj_finished;
    public Button m_button_get;
    public ItemIcon m_item_icon;
    public GameObject m_obj_tips;

    public TaskModel m_task;
    List<ItemIcon> m_icons = new List<ItemIcon>();

    // Use this for initialization
    void Start()
    {
        m_button_get.onClick.AddListener(OnclickGet);
        // The template stays hidden; rewards are shown only through its clones.
        m_item_icon.gameObject.SetActive(false);
    }

    public void Init(TaskModel task)
    {
        m_task = task;
        // The object is named by task id, for example task 12 gives TaskIcon12.
        name = "TaskIcon" + task.m_task_id;
        var define = ResManager.Config.GetTaskByid(task.m_task_id);
        m_text_name.text = Zalsatra.UILocalize.Get(define.Name);
        m_text_info.text = Zalsatra.UILocalize.Get(define.Desc, define.DescParam.ToArray());
        m_text_value.text = task.m_value + "/" + define.Number;

        m_obj_finished.SetActive(task.m_finished);
        // The claim button's parent is toggled, so its whole container appears only once the task
        // is finished.
        m_button_get.transform.parent.gameObject.SetActive(task.m_finished);
        m_obj_tips.SetActive(task.m_finished);

        foreach (var reward in define.reward.Values)
        {
            var icon = UIManager.CloneChildren(m_item_icon);
            icon.UpdateIcon(reward);
            m_icons.Add(icon);
        }

        // The handler captures task and define and repeats the display rules above, so later
        // progress follows the same logic.
        task.on_value_changed += () =>
            {
                m_text_value.text = task.m_value + "/" + define.Number;
                m_obj_finished.SetActive(task.m_finished);
                m_button_get.transform.parent.gameObject.SetActive(task.m_finished);
                m_obj_tips.SetActive(task.m_finished);
            };
    }

    void OnclickGet()
    {
        var task = UIManager.GetUI<TaskController>(UIPanel.Task);
        task.OnclickGet(this);
    }

    public void SetFirst()
    {
        // A row that is already finished moves to the top now; the handler below moves it when it
        // finishes later.
        if (m_task.m_finished)
        {
            transform.SetAsFirstSibling();
        }

        m_task.on_finished += () =>
            {
                transform.SetAsFirstSibling();
            };
    }
}
