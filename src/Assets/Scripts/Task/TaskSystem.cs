/*
 * Keeps the player's task progress in step with game state and tracks whether any finished task
 * still awaits its reward. Awake subscribes to player, PVE, tech, hero, medal and prop events.
 * Each handler passes the task types that event can affect to AddPoint. AddPoint walks every task
 * in every group the player holds. For unfinished tasks of the requested type it either recomputes
 * the value from current state with UpdateValue or increments it with AddValue. GetReward grants
 * items, notifies the server and, when a group empties, replaces it with its follow-up groups.
 * AddPoint, GetReward and the load handler end by refreshing m_has_unreceived through
 * CheckUnReceived.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
using SprotoType;
using Zalsatra;


public class TaskSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this component, so other systems reach task tracking through the static
    /// field.
    /// </summary>
    public static TaskSystem Instance;
    /// <summary>
    /// True when at least one task in any held group has m_finished set, meaning a reward can be
    /// claimed; recomputed by CheckUnReceived.
    /// </summary>
    public bool m_has_unreceived;

    public void Awake()
    {
        Instance = this;
        // Awake reads the PlayerSystem, PveSystem, TechSystem, HeroSystem and PropSystem
        // singletons, so each of them must already be assigned when this Awake runs.
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
        PlayerSystem.Instance.on_player_level_change.AddListener(OnPlayerLevelUp);
        // A PVE change can alter cleared level, star, cup and branch totals, so all four are
        // recomputed; the level argument is not read.
        PveSystem.Instance.on_pve_changed += (level) =>
        {
            AddPoint(TaskType.PassBigLevel);
            AddPoint(TaskType.GetPveStar);
            AddPoint(TaskType.GetPveCup);
            AddPoint(TaskType.GetPveBranch);
        };
        // TechSystem raises this both when an upgrade starts and when it finishes, and it affects
        // level thresholds and owned counts for towers and weapons alike.
        TechSystem.Instance.on_tech_change.AddListener(() =>
        {
            AddPoint(TaskType.LevelUpTower);
            AddPoint(TaskType.LevelUpWeapon);
            AddPoint(TaskType.CountTower);
            AddPoint(TaskType.CountWeapon);
        });
        HeroSystem.Instance.on_hero_level_change.AddListener( () =>
        {
            AddPoint(TaskType.LevelUpHero);
            AddPoint(TaskType.CountHero);
        });
        PlayerSystem.Instance.m_action_medal_changed.AddListener( () =>
        {
            AddPoint(TaskType.Arena);
        });
        PropSystem.Instance.EventPropChange.AddListener(() =>
        {
            AddPoint(TaskType.LevelUpItem);
            AddPoint(TaskType.CountItem);
        });

    }

    /// <summary>
    /// After the player's data loads, recompute every state-derived task type, then refresh the
    /// unclaimed flag.
    /// </summary>
    void OnPlayerLoad()
    {
        CheckProcess();
        CheckUnReceived();
    }

    /// <summary>
    /// Updates every unfinished task whose configured Type equals type. State-derived types rebuild
    /// a total from current data and pass it to UpdateValue, so repeated calls with unchanged state
    /// pass the same value. WinPvp, CountInvade, WinInvadeNormal and WinInvadeBoss call AddValue(1)
    /// instead, so each call counts one more occurrence and must be made once per event. A type
    /// with no case here is matched but left unchanged.
    /// </summary>
    public void AddPoint(TaskType type, int unit=0,int number = 0)
    {
        foreach (var tg in PlayerSystem.Instance.m_player.m_task_groups.Values)
        {
            foreach (var t in tg.m_tasks.Values)
            {
                // The task's config also supplies Condition, which serves as the level threshold
                // in the LevelUp cases and as a rank key in GetPveBranch.
                TaskDefine define = ResManager.Config.GetTaskByid(t.m_task_id);
                if (define.Type == (int)type)
                {
                    // Finished tasks keep their value; only unfinished ones are updated.
                    if (t.m_finished == false)
                    {
                        switch (type)
                        {
                            case TaskType.PassBigLevel:
                                // Progress is the highest fully cleared big level. A boss check
                                // point counts its own big level, and any other counts the one
                                // before it. Example: last check point in big level 5 gives 5 if
                                // it is a boss and 4 if not; no last check point gives 0.
                                if (PveSystem.Instance.m_last_check_point == null)
                                {
                                    t.UpdateValue(0);
                                }
                                else
                                {
                                    if (PveSystem.Instance.m_last_check_point.m_is_boss_level)
                                    {
                                        t.UpdateValue(PveSystem.Instance.m_last_check_point.m_big_level);
                                    }
                                    else
                                    {
                                        t.UpdateValue(PveSystem.Instance.m_last_check_point.m_big_level - 1);
                                    }
                                }
                                
                                break;
                            case TaskType.GetPveStar:
                                int pve_stars = 0;
                                foreach (var c in PveSystem.Instance.m_check_points.Values)
                                {
                                    // Only check points with positive Difficult and big_level
                                    // count. Each contributes at most 3 stars, so m_star 5 adds 3.
                                    if(c.Define.Difficult > 0 && c.Define.big_level > 0)
                                    {
                                        pve_stars += c.m_star > 3 ? 3 : c.m_star;
                                    }
                                }
                                t.UpdateValue(pve_stars);
                                break;
                            case TaskType.GetPveCup:
                                int pve_cups = 0;
                                foreach (var c in PveSystem.Instance.m_check_points.Values)
                                {
                                    if(c.Define.Difficult > 0 && c.Define.big_level > 0)
                                    {
                                        // Stars beyond 3 are counted as cups: m_star 5 adds 2, and
                                        // m_star 3 or less adds 0. Stars and cups thus split one
                                        // m_star value.
                                        pve_cups += c.m_star > 3 ? c.m_star - 3: 0;
                                    }
                                }
                                t.UpdateValue(pve_cups);
                                break;
                            case TaskType.LevelUpTower:
                                int up_tower_num = 0;
                                // Counts tower techs (UpgradeTowerLevel) whose level reaches
                                // Condition. Example: Condition 3 with tower techs at levels 2, 3
                                // and 5 gives 2.
                                foreach (var tech in PlayerSystem.Instance.m_player.m_techs.Values)
                                {
                                    TechDefine td = ResManager.Config.GetTechByTechType(tech.m_tech_type);
                                    if (td.TechActionType == TechActionType.UpgradeTowerLevel)
                                    {
                                        if (tech.m_tech_level >= define.Condition)
                                        {
                                            up_tower_num++;
                                        }
                                    }
                                }
                                t.UpdateValue(up_tower_num);
                                break;
                            case TaskType.LevelUpItem:
                                int up_item_num = 0;
                                // Counts props in PropSystem's lock list whose level reaches
                                // Condition; ids that resolve to no prop are skipped.
                                foreach(var p in PropSystem.Instance.PropLockList)
                                {

                                    var prop = PropSystem.Instance.GetPropById(p);
                                    if(prop != null)
                                    {
                                        if(prop.Level >= define.Condition)
                                        {
                                            up_item_num++;
                                        }
                                    }
                              
                                }
                                 t.UpdateValue(up_item_num);
                                break;
                            case TaskType.LevelUpWeapon:
                                int up_weapon_num = 0;
                                // Same count as LevelUpTower, but over weapon techs
                                // (UpgradeTowerSkillLevel).
                                foreach (var tech in PlayerSystem.Instance.m_player.m_techs.Values)
                                {
                                    TechDefine td = ResManager.Config.GetTechByTechType(tech.m_tech_type);
                                    if (td.TechActionType == TechActionType.UpgradeTowerSkillLevel)
                                    {
                                        if (tech.m_tech_level >= define.Condition)
                                        {
                                            up_weapon_num++;
                                        }
                                    }
                                }
                                t.UpdateValue(up_weapon_num);
                                break;
                            case TaskType.LevelUpHero:
                                int up_hero_num = 0;
                                // Counts heroes whose level is at least Condition.
                                foreach (var hero in PlayerSystem.Instance.m_player.m_heroes.Values)
                                {
                                    if (hero.m_level >= define.Condition)
                                    {
                                        up_hero_num++;
                                    }
                                }
                                t.UpdateValue(up_hero_num);
                                break;
                            case TaskType.CountTower:
                                int tower_num = 0;
                                // Any tower tech above level 0 counts as owned, whatever Condition
                                // says.
                                foreach (var tech in PlayerSystem.Instance.m_player.m_techs.Values)
                                {
                                    TechDefine td = ResManager.Config.GetTechByTechType(tech.m_tech_type);
                                    if (td.TechActionType == TechActionType.UpgradeTowerLevel)
                                    {
                                        if (tech.m_tech_level > 0)
                                        {
                                            tower_num++;
                                        }
                                    }
                                }
                                t.UpdateValue(tower_num);
                                break;
                            case TaskType.CountItem:
                                int item_num = 0;
                                 // Counts each lock-list id that resolves to a prop with a
                                 // non-negative level.
                                 foreach(var p in PropSystem.Instance.PropLockList)
                                {
                                    var prop = PropSystem.Instance.GetPropById(p);
                                    if(prop != null)
                                    {
                                        if(prop.Level >= 0)
                                        {
                                             item_num ++;
                                        }
                                    }
                                }
                                t.UpdateValue(item_num);
                                break;
                            case TaskType.CountWeapon:
                                int weapon_num = 0;
                                // Any weapon tech above level 0 counts as owned.
                                foreach (var tech in PlayerSystem.Instance.m_player.m_techs.Values)
                                {
                                    TechDefine td = ResManager.Config.GetTechByTechType(tech.m_tech_type);
                                    if (td.TechActionType == TechActionType.UpgradeTowerSkillLevel)
                                    {
                                        if (tech.m_tech_level > 0)
                                        {
                                            weapon_num++;
                                        }
                                    }
                                }
                                t.UpdateValue(weapon_num);
                                break;
                            case TaskType.CountHero:
                                // Progress is simply the number of heroes the player holds.
                                t.UpdateValue(PlayerSystem.Instance.m_player.m_heroes.Count);
                                break;
                            case TaskType.Arena:
                                // Progress is the arena Level that PvpController maps the player's
                                // current medal count to.
                                t.UpdateValue(PvpController.GetArenaDefine(PlayerSystem.Instance.m_player.m_medal).Level);
                                break;
                            case TaskType.GetPveBranch:
                                // Here Condition is a key into m_rank_level, not a threshold. The
                                // task gets value 1 once that check point's stars reach the
                                // largest key of reward_branch in the first define for its level.
                                // Example: keys 1, 3 and 5 require 5 stars. An absent key or too
                                // few stars leaves the value untouched.
                                if (PveSystem.Instance.m_rank_level.ContainsKey(define.Condition))
                                {
                                    CheckPointModel sc = PveSystem.Instance.m_rank_level[define.Condition];
                                    CheckPointDefine cd = ResManager.Config._check_point_levels[sc.m_level][0];
                                    int temp = 0;
                                    foreach(var s in cd.reward_branch.Keys)
                                    {
                                        if(s > temp)
                                        {
                                            temp = s;
                                        }
                                    }
                                    if(sc.m_star >= temp)
                                    {
                                        t.UpdateValue(1);
                                    }
                                }
                                break;
                            case TaskType.WinPvp:
                                // Event counter: each call adds one, independent of current state.
                                t.AddValue(1);
                                break;
                            case TaskType.CountInvade:
                                t.AddValue(1);
                                break;
                            case TaskType.WinInvadeNormal:
                                t.AddValue(1);
                                break;
                            case TaskType.WinInvadeBoss:
                                t.AddValue(1);
                                break;
                            case TaskType.JoinFB:
                                // The call itself is the completion, so any AddPoint(JoinFB) sets
                                // the value to 1.
                                t.UpdateValue(1);
                                break;
                            case TaskType.BindFB:
                                // Completes only when the saved LoginFB setting equals 1;
                                // otherwise the value is left as is.
                                if (SaveManager.Instance.m_setting.LoginFB == 1)
                                {
                                    t.UpdateValue(1);
                                }
                                break;
                            case TaskType.BindGP:
                                if (SaveManager.Instance.m_setting.LoginGP == 1)
                                {
                                    t.UpdateValue(1);
                                }
                                break;
                        }
                    }
                }
            }
        }
        // Runs even when no task matched, so the flag always reflects the current groups after
        // this call.
        CheckUnReceived();
    }

    /// <summary>
    /// Claims a task: grants its configured reward items, tells the server and removes the task
    /// from its group. When RemoveTask returns true, the group is dropped from the player. Each id
    /// in the group's AfterGroup list is then added as a fresh group, and CheckProcess brings the
    /// new groups' state-derived tasks up to date.
    /// </summary>
    public void GetReward(TaskModel task)
    {
        TaskGroupModel group = task == null ? null : task.m_group;
        TaskDefine define = ResManager.Config.GetTaskByid(task.m_task_id);
        TaskGroupDefine group_define = ResManager.Config.GetTaskGroupByid(group.m_group_id);
        // Items are granted and the server is notified before the task leaves its group, so
        // m_group is still set for CSTaskReceive.
        ItemSystem.Instance.AddItems(define.reward);
        CSTaskReceive(task);

        if (group.RemoveTask(task.m_task_id))
        {
            PlayerSystem.Instance.m_player.m_task_groups.Remove(task.m_group.m_group_id);
            foreach (var id in group_define.AfterGroup)
            {
                TaskGroupModel temp = new TaskGroupModel(id);
                // Dictionary.Add throws ArgumentException if the player already holds a group with
                // this id; OnPlayerLevelUp checks ContainsKey first instead.
                PlayerSystem.Instance.m_player.m_task_groups.Add(id, temp);
            }
            CheckProcess();
        }
        CheckUnReceived();
    }

    /// <summary>
    /// Adds each task group whose TriggerType is 2 and whose TriggerValue equals the new player
    /// level exactly. A level jumped over without its own event triggers nothing. Groups already
    /// held are not added again.
    /// </summary>
    void OnPlayerLevelUp()
    {
        int level = PlayerSystem.Instance.m_player.m_level;
        foreach (var define in ResManager.Config.TaskGroup)
        {
            if (define.TriggerType == 2)
            {
                if (level == define.TriggerValue)
                {
                    TaskGroupModel temp = new TaskGroupModel(define.id);
                    if (!PlayerSystem.Instance.m_player.m_task_groups.ContainsKey(define.id))
                    {
                        PlayerSystem.Instance.m_player.m_task_groups.Add(define.id, temp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes every state-derived task type in one pass. The event-counted types and JoinFB are
    /// not listed, because AddPoint would add one to the counters and complete JoinFB outright.
    /// </summary>
    void CheckProcess()
    {
        AddPoint(TaskType.PassBigLevel);
        AddPoint(TaskType.GetPveStar);
        AddPoint(TaskType.GetPveCup);
        AddPoint(TaskType.LevelUpTower);
        AddPoint(TaskType.LevelUpItem);
        AddPoint(TaskType.LevelUpWeapon);
        AddPoint(TaskType.CountTower);
        AddPoint(TaskType.CountItem);
        AddPoint(TaskType.CountWeapon);
        AddPoint(TaskType.LevelUpHero);
        AddPoint(TaskType.CountHero);
        AddPoint(TaskType.GetPveBranch);
        AddPoint(TaskType.Arena);
        AddPoint(TaskType.BindFB);
        AddPoint(TaskType.BindGP);
    }

    /// <summary>
    /// Stops at the first finished task found; with no groups or no finished tasks the flag stays
    /// false.
    /// </summary>
    void CheckUnReceived()
    {
        m_has_unreceived = false;
        foreach (var tg in PlayerSystem.Instance.m_player.m_task_groups.Values)
        {
            foreach (var t in tg.m_tasks.Values)
            {
                if (t.m_finished)
                {
                    m_has_unreceived = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reports a task's current m_value to the server as its point, keyed by group id and task id;
    /// task.m_group must be set.
    /// </summary>
    public void CSTaskUpdate(TaskModel task)
    {
        TaskUpdate.request request = new TaskUpdate.request();
        request.group_id = task.m_group.m_group_id;
        request.task_id = task.m_task_id;
        request.point = task.m_value;
        NetManager.Instance.SendToServer(request, (int)Proto.TaskUpdate);
    }

    /// <summary>
    /// Tells the server a task's reward was claimed, keyed by group id and task id.
    /// </summary>
    public void CSTaskReceive(TaskModel task)
    {
        TaskReceive.request request = new TaskReceive.request();
        request.group_id = task.m_group.m_group_id;
        request.task_id = task.m_task_id;
        NetManager.Instance.SendToServer(request, (int)Proto.TaskReceive);
    }
}
