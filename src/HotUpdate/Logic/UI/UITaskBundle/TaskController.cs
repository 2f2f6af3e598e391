/*
 * Task list panel. It creates one TaskIcon per task across all of the player's task groups,
 * recording which task ids are shown per group, then orders the icons by each task's config
 * SortOder. Claiming a task grants the reward, removes its bookkeeping and icon, then reruns
 * UpdateTask so the rest are reordered and any task ids not yet shown get icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskController : UIController
{
    public Button m_button_close;

    public TaskIcon m_icon_model;

    /// <summary>
    /// m_groups maps group id to shown task ids; m_tasks maps task id to its icon. The two are kept
    /// in step, and an emptied group entry is removed.
    /// </summary>
    private Dictionary<int, List<int>> m_groups = new Dictionary<int, List<int>>();
    private Dictionary<int, TaskIcon> m_tasks = new Dictionary<int, TaskIcon>();

	// Use this for initialization
    private void Start()
    {
        m_button_close.onClick.AddListener(OnclickClose);

        m_icon_model.gameObject.SetActive(false);
    }
	
    public override void Open()
    {
        base.Open();

        UpdateTask();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    #region update
    private void UpdateTask()
    {
        foreach (TaskGroupModel group in PlayerSystem.Instance.m_player.m_task_groups.Values)
        {
            if (!m_groups.ContainsKey(group.m_group_id))
            {
                m_groups.Add(group.m_group_id, new List<int>());
            }

            foreach (TaskModel task in group.m_tasks.Values)
            {
                if (!m_groups[group.m_group_id].Contains(task.m_task_id))
                {
                    TaskIcon icon = UIManager.CloneChildren<TaskIcon>(m_icon_model);
                    icon.Init(task);

                    m_groups[group.m_group_id].Add(task.m_task_id);
                    m_tasks.Add(task.m_task_id, icon);
                }
            }
        }

        Dictionary<int, int> temp = new Dictionary<int, int>();
        foreach (int taskId in m_tasks.Keys)
        {
            table.TaskDefine taskDefine = ResManager.Config.GetTaskByid(taskId, null);
            temp.Add(taskId, taskDefine.SortOder);
        }

        // Each id is moved to last sibling in the order Common.Sort returns. Example: [7, 3, 9]
        // leaves the icons ordered 7, 3, 9 at the end of their parent.
        List<int> sortList = Common.Sort(temp, false);
        foreach (int id in sortList)
        {
            TaskIcon icon = m_tasks[id];
            icon.transform.SetAsLastSibling();
        }

        foreach (var item in m_tasks.Values)
        {
            item.SetFirst();
        }

    }
	#endregion

    #region on click
    private void OnclickClose()
    {
        UIManager.Close(this);
    }

    public void OnclickGet(TaskIcon icon)
    {
        TaskSystem.Instance.GetReward(icon.m_task);

        // The group entry exists because UpdateTask created it. Once emptied it is removed, and it
        // is rebuilt if the group still has tasks.
        m_groups[icon.m_task.m_group.m_group_id].Remove(icon.m_task.m_task_id);
        if (m_groups[icon.m_task.m_group.m_group_id].Count == 0)
        {
            m_groups.Remove(icon.m_task.m_group.m_group_id);
        }
        m_tasks.Remove(icon.m_task.m_task_id);
        Destroy(icon.gameObject);

        // Any task still in the player's groups without an icon gets a new one here.
        UpdateTask();
    }
    #endregion
}
