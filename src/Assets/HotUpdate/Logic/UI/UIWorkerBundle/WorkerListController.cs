/*
 * Worker list panel. It shows idle-worker icons keyed by worker and working icons keyed by
 * tech/prop type, plus a hint naming the next player level whose rewards include item id 4000.
 * Open only creates icons for entries not yet shown, so repeated opens reuse existing icons.
 * OnWorkerChanged refreshes idle icons and destroys working icons whose model has left the
 * player's working list. New working entries get icons only on the next Open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkerListController : UIController
{
    public Button m_button_close;

    public Button m_button_background;
    public Button m_button_hire;
    public Button m_button_event;

    public Text m_text_unlock_tips;
   
    public WorkerListIdleIcon IdleModel;

    public WorkerListIcon WokerModel;

    // key: worker
    private Dictionary<int, WorkerListIdleIcon> m_idle_list = new Dictionary<int, WorkerListIdleIcon>();

    // key: tech_prop_type
    private Dictionary<int, WorkerListIcon> m_icon_list = new Dictionary<int, WorkerListIcon>();

    // Use this for initialization
    private void Start()
    {
        m_button_close.onClick.AddListener(OnclickClose);
        m_button_background.onClick.AddListener(OnclickClose);
        m_button_hire.onClick.AddListener(OnclickHire);
        m_button_event.onClick.AddListener(OnclickEvent);

        IdleModel.gameObject.SetActive(false);
        WokerModel.gameObject.SetActive(false);

        WorkerSysten.Instance.on_worker_change.AddListener(OnWorkerChanged);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Open()
    {
        base.Open();

        // The event button is hidden once the first recharge is paid.
        m_button_event.gameObject.SetActive(!PlayerSystem.Instance.m_player.payedFirstRecharge);

        int unlock_level = 0;
        // Scans level entries upward from the current level for the first whose items contain id
        // 4000. unlock_level stays 0 if none is found, which leaves the hint empty. The text shows
        // unlock_level + 1; for example, a match at entry 7 shows 8.
        for (int i = PlayerSystem.Instance.m_player.m_level; i <= ResManager.Config._player_levels.Count; i++)
        {
            table.PlayerLevelDefine levelDefine = ResManager.Config._player_levels[i];

            foreach (ItemModel item in levelDefine.items.Values)
            {
                if(item.m_id == 4000)
                {
                    unlock_level = i;
                    // Exits only the inner foreach; the check below leaves the for loop.
                    break;
                }
            }

            if(unlock_level > 0)
            {
                break;
            }
        }
        m_text_unlock_tips.text = unlock_level > 0 ? Zalsatra.UILocalize.Get("UI_Get_Free_Worker", unlock_level + 1) : string.Empty;


        // Existing idle icons are kept and updated through UpdateStatus when workers change.
        foreach (int worker in PlayerSystem.Instance.m_player.m_worker_list)
        {
            if (!m_idle_list.ContainsKey(worker))
            {
                WorkerListIdleIcon icon = UIManager.CloneChildren<WorkerListIdleIcon>(IdleModel);
                icon.Init(worker);
                
                m_idle_list.Add(worker, icon);
            }
        }

        foreach (WorkingModel working in PlayerSystem.Instance.m_player.m_wokers)
        {
            if (!m_icon_list.ContainsKey(working.m_tech_prop_type))
            {
                WorkerListIcon icon = UIManager.CloneChildren<WorkerListIcon>(WokerModel);
                icon.InitIcon(working);

                m_icon_list.Add(working.m_tech_prop_type, icon);
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    private void UpdateHeroIdle()
    {
        foreach (WorkerListIdleIcon icon in m_idle_list.Values)
        {
            icon.UpdateStatus();
        }
    }

    private void OnWorkerChanged()
    {
       

        UpdateHeroIdle();

        // 移除已索引
        List<int> remove_list = new List<int>();
        foreach (int tech_prop_type in m_icon_list.Keys)
        {
            if(!PlayerSystem.Instance.m_player.m_wokers.Contains(m_icon_list[tech_prop_type].m_working_model))
            {
                remove_list.Add(tech_prop_type);
            }
        }
        foreach (int tech_prop_type in remove_list)
        {
            Destroy(m_icon_list[tech_prop_type].gameObject);

            m_icon_list.Remove(tech_prop_type);
        }
    }

    private void OnclickClose()
    {
        UIManager.Close(this);
    }

    private void OnclickEvent()
    {
        UIManager.Open(UIPanel.Event, 2);
    }

    private void OnclickHire()
    {
        // Closes this panel before opening the shop with argument 1.
        OnclickClose();
        UIManager.Open(UIPanel.Shop, 1);
    }

}
