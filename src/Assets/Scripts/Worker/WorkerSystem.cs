/*
 * Manages the worker pool and the timed jobs that upgrade techs and props. A WorkingModel job
 * records its start time, duration, target type and the worker ids taken from the free pool. The
 * player's m_wokers holds running jobs, and m_worker_list holds every owned worker. While loading
 * is finished and no battle runs, Update finishes at most one due job per frame, removing it and
 * calling the tech or prop finish handler. Jobs can be shortened by paying crystals or by watching
 * an ad, and each change is sent to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SprotoType;
using table;

public class WorkerSysten : MonoBehaviour
{
    public UnityEvent on_worker_change = new UnityEvent();

    public static WorkerSysten Instance;

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        // Jobs that come due during battle or loading wait until both checks pass.
        if (LoadingController.m_current_stage == LoadingStage.Finished)
        {
            if (BattleSystem.Instance.m_stage == BattleSystem.BattleStage.UnBattle)
            {
                UpdateWorker();

            }
        }
    }

    /// <summary>
    /// 工作中的成员数量
    /// </summary>
    public int m_working_worker
    {
        get
        {
            // Sums worker ids across all running jobs, so an id listed in two jobs counts twice.
            int total = 0;
            foreach (var e in PlayerSystem.Instance.m_player.m_wokers)
            {
                total += e.m_workers.Count;
            }
            return total;
        }
    }

    /// <summary>
    /// 拥有的全部的工人
    /// </summary>
    public int m_total_worker
    {
        get
        {
            return PlayerSystem.Instance.m_player.m_worker_list.Count;
        }
    }

    /// <summary>
    /// 是否有空闲的工人
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool HasFreeWorkers(int count)
    {
        // Free count is owned minus busy. Example: with 5 owned and 3 busy, a request for 2 passes
        // and a request for 3 fails.
        return (m_total_worker - m_working_worker) >= count;
    }

    /// <summary>
    /// 根据工人的id来获取正在工作的科技
    /// </summary>
    /// <param name="worker_id"></param>
    /// <returns></returns>
    public int GetWorkForId(int worker_id)
    {
        // Returns the target type of the first job using this worker, or 0 when none does.
        foreach(var w in PlayerSystem.Instance.m_player.m_wokers)
        {
            if (w.m_workers.Contains(worker_id))
                return w.m_tech_prop_type;
        }
        return 0;
    }
    /// <summary>
    /// 获取一定数量的空闲的工人
    /// </summary>
    /// <param name="count">获取的工人的数量</param>
    /// <returns></returns>
    public List<int> GetFreeWorkers(int count)
    {
        // Returns owned workers that no running job uses, in m_worker_list order, stopping once
        // count are found. It returns fewer when not enough are free. A count of 0 or less never
        // matches the stop check, so it returns every free worker.
        int current_count = 0;
        List<int> free_working = new List<int>();
       
        List<int> working_workers = new List<int>();
        foreach (var w in PlayerSystem.Instance.m_player.m_wokers)
        {
            foreach(int id in w.m_workers)
            {
                if(!working_workers.Contains(id))
                {
                    working_workers.Add(id);
                }else
                {
                    Debug.Log("有重复的工人在工作:"+id);
                }
            }
        }

        foreach(int id in PlayerSystem.Instance.m_player.m_worker_list)
        {
            if(!working_workers.Contains(id))
            {
                free_working.Add(id);
                current_count++;
                if(current_count == count)
                {
                    break;
                }
            }
        }

        return free_working;
    }

    /// <summary>
    /// Finishes only the first due job, then breaks, so the loop does not continue over m_wokers
    /// after it was modified. Any other due jobs finish on later frames. The job is removed before
    /// the finish handler runs, so the handler's UpdateTechTips no longer sees it as running.
    /// </summary>
    void UpdateWorker()
    {
        foreach (var w in PlayerSystem.Instance.m_player.m_wokers)
        {
            // Jobs whose target type is not positive are left in place.
            if (w.IsFinishUpgrade && w.m_tech_prop_type > 0)
            {
                OnWorkerFinishWork(w);
                if (w.IsTech)
                {
                    TechSystem.Instance.OnFinishUpgradeTech(w.m_tech_prop_type);
                }
                else
                {
                    PropSystem.Instance.OnFinishUpgradeProp(w.m_tech_prop_type);
                }
                break;

            }
        }
    }

    /// <summary>
    /// 启动工作
    /// </summary>
    /// <param name="worker"></param>
    public void OnWorkerStartWork(WorkingModel worker)
    {
        PlayerSystem.Instance.m_player.m_wokers.Add(worker);
        on_worker_change.Invoke();
    }

    /// <summary>
    /// 工人完成工作
    /// </summary>
    /// <param name="worker"></param>
    void OnWorkerFinishWork(WorkingModel worker)
    {
        PlayerSystem.Instance.m_player.m_wokers.Remove(worker);
        on_worker_change.Invoke();
    }

    public void AddWorker(int count)
    {
        // Each iteration adds the first configured worker id the player lacks. Once all configured
        // workers are owned, further iterations add nothing.
        for(int i = 0;i < count;++i)
        {
            foreach (var w in ResManager.Config.Worker)
            {
                if (!PlayerSystem.Instance.m_player.m_worker_list.Contains(w.id))
                {
                    PlayerSystem.Instance.m_player.m_worker_list.Add(w.id);
                    on_worker_change.Invoke();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 尝试发送协议开始研发科技
    /// </summary>
    public void StartWorkByTech(int tech_type, int upgrade_time, int worker_count)
    {
        // Callers must check HasFreeWorkers first; otherwise GetFreeWorkers supplies fewer workers
        // than worker_count.
        WorkingModel newWork = new WorkingModel();
        newWork.m_start_time = GameTime.GameSystemTime;
        newWork.m_upgrade_time = upgrade_time;
        newWork.m_tech_prop_type = tech_type;

        newWork.m_workers = GetFreeWorkers(worker_count);
        OnWorkerStartWork(newWork);

        TechSystem.Instance.CSUpgradeTech(tech_type, newWork.m_start_time);
    }

    /// <summary>
    /// 尝试发送协议开始立即完成科技研究,发送协议
    /// </summary>
    /// <param name="tech_type"></param>
    /// <returns></returns>
    public int FinishNowTech(int tech_type)
    {
        // Returns occupy when no job exists for the tech, and not_enough when the crystal price of
        // the remaining time cannot be paid. Otherwise it returns ok, and the job stays in the
        // list with its duration set to 0.
        WorkingModel workModel = GetWorkingTech(tech_type);
        if (workModel != null)
        {
            int cost = Common.TimeToCrystal(workModel.LeftUpgradeTime);
            if (ItemSystem.Instance.UseItem((int)ShopType.Diamond, cost, false))
            {
                workModel.m_upgrade_time = 0;
                TechSystem.Instance.CSUpgradeTechNow(tech_type);
                return (int)Ret_type.ok;
            }
            return (int)Ret_type.not_enough;
        }
        return (int)Ret_type.occupy;
    }

    /// <summary>
    /// Returns the first job whose target equals tech_type. Tech types and prop ids share
    /// m_tech_prop_type, so GetWorkingProp performs the same search.
    /// </summary>
    public WorkingModel GetWorkingTech(int tech_type)
    {
        foreach (var wi in PlayerSystem.Instance.m_player.m_wokers)
        {
            if (wi.m_tech_prop_type == tech_type)
            {
                return wi;
            }
        }
        return null;
    }

    /// <summary>
    /// 开始道具升级
    /// </summary>
    public WorkingModel StartWorkByProp(int propid, int upgrade_time, int worker_count)
    {
        WorkingModel newWork = new WorkingModel();
        newWork.m_start_time = GameTime.GameSystemTime;
        newWork.m_upgrade_time = upgrade_time;
        newWork.m_tech_prop_type = propid;

        newWork.m_workers = Instance.GetFreeWorkers(worker_count);
        Instance.OnWorkerStartWork(newWork);

        // For props, the server message goes through PropSystem and carries no start time.
        PropSystem.Instance.CSPvpPropUpgrade(propid);

        return newWork;
    }

    /// <summary>
    /// 尝试发送协议开始立即完成道具升级,发送协议
    /// </summary>
    /// <param name="prodId"></param>
    /// <returns></returns>
    public bool FinishNowProp(int prodId)
    {
        // Returns true only when a job exists and the crystals were spent. A failed payment shows
        // a tip, while a missing job returns false with no tip.
        WorkingModel workModel = GetWorkingProp(prodId);
        if (workModel != null)
        {
            
            int cost = Common.TimeToCrystal(workModel.LeftUpgradeTime);
            if (ItemSystem.Instance.UseItem((int)ShopType.Diamond, cost, false))
            {
                workModel.m_upgrade_time = 0;
                PropSystem.Instance.CSPvpPropFinishNow(prodId);
                return true;
            }
            else
            {
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Common_Need_Crystal"));
            }
        }
        return false;
    }

    /// <summary>
    /// 根据道具类型获取正在升级的道具
    /// </summary>
    /// <param name="prop_id"></param>
    /// <returns></returns>
    public WorkingModel GetWorkingProp(int prop_id)
    {
        foreach (var wi in PlayerSystem.Instance.m_player.m_wokers)
        {
            if (wi.m_tech_prop_type == prop_id)
            {
                return wi;
            }
        }
        return null;
    }

    /// <summary>
    /// Shortens a running prop or tech job by the configured ADReduceTime and reports the type and
    /// id to the server. It also adds one to m_ads_limit. A job for id must exist, because the
    /// lookup result is used without a null check. The none case changes and sends nothing.
    /// </summary>
    public void CS_ReduceWorkerCD(int id, EnumAdsCdDownType type)
    {
        Debug.Log("typeid"+ id + "type" + type + "配置减少时间为"+ ResManager.Config.GetCommon().ADReduceTime);
        AdsReduceTime.request request = new AdsReduceTime.request();
        switch (type)
        {
            case EnumAdsCdDownType.none:
                break;
            case EnumAdsCdDownType.prop:
                Debug.Log(GetWorkingProp(id).LeftUpgradeTime);
                this.GetWorkingProp(id).m_upgrade_time -= ResManager.Config.GetCommon().ADReduceTime;
                Debug.Log(GetWorkingProp(id).LeftUpgradeTime);
                request.typeid = (int)type;
                request.id = id;
                NetManager.Instance.SendToServer(request, (int)Proto.AdsReduceTime);
                PlayerSystem.Instance.m_player.m_ads_limit += 1;
                break;
            case EnumAdsCdDownType.tech:
                this.GetWorkingTech(id).m_upgrade_time -= ResManager.Config.GetCommon().ADReduceTime;
                request.typeid = (int)type;
                request.id = id;
                NetManager.Instance.SendToServer(request, (int)Proto.AdsReduceTime);
                PlayerSystem.Instance.m_player.m_ads_limit += 1;
                break;
            default:
                break;
        }
    }
}
