/*
 * Tracks achievement progress on the shared player record. Point updates raise on_changed, and
 * Receive grants the next level's reward once enough points are held. Two senders report progress
 * and claims to the server. Entries are created on first access through Get, so every method works
 * even for an achievement the player has never touched.
 */
using System;
using System.Collections.Generic;
using SprotoType;
using table;
using UnityEngine;

public class AchievementSystem : MonoBehaviour
{
    public static AchievementSystem Instance;

    public Action<AchType> on_changed;

    public void Awake()
    {        
        Instance = this;        
    }

    /// <summary>
    /// Returns the player's live dictionary, so entries added by Get stay on the player record.
    /// </summary>
    public Dictionary<AchType, player.Ach> m_achs
    {
        get
        {
            return PlayerSystem.Instance.m_player.m_achs;
        }
    }

    public player.Ach Get(AchType ach_type)
    {
        if (!m_achs.ContainsKey(ach_type))
        {
            m_achs.Add(ach_type, new player.Ach());
        }
        return m_achs[ach_type];
    }

    public void AddPoint(AchType ach_type, int point)
    {
        var ach = Get(ach_type);
        // PassPve accumulates points, so 3 then 2 gives 5. CollectCrystal keeps the highest value,
        // so 5 after 8 leaves 8 and raises no event. Other types change nothing, though Get may
        // already have added an empty entry.
        switch (ach_type)
        {
            case AchType.PassPve:
                ach.point += point;
                if (on_changed != null)
                {
                    on_changed(ach_type);
                }                
                break;
            case AchType.CollectCrystal:
                if (point > ach.point)
                {
                    ach.point = point;

                    if (on_changed != null)
                    {
                        on_changed(ach_type);
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Claims one level per call. With get_level 2, points are checked against level 3's condition,
    /// level 3's reward is granted, and get_level becomes 3. At MaxLevel or with too few points, it
    /// only logs.
    /// </summary>
    public void Receive(AchType ach_type)
    {
        var ach = Get(ach_type);
        var achDefine = ResManager.Config.GetAchievementByid((int)ach_type);

        if (ach.get_level < achDefine.MaxLevel)
        {
            if (ach.point >= achDefine.GetConditionByLevel((int)ach.get_level + 1))
            {
                ItemSystem.Instance.AddItems(achDefine.GetReward((int)ach.get_level + 1));
                ach.get_level += 1;
                if (on_changed != null)
                {
                    on_changed(ach_type);
                }
            }
            else
            {
                Debug.Log("点数不足");
            }
        }
        else
        {
            Debug.Log("已经领取");
        }
    }

    // update
    public void CSAchUpdate(AchType ach_type)  
    {
        var ach = Get(ach_type);

        AchUpdate.request request = new AchUpdate.request();
        request.ach_id = ach.ach_id;
        request.point = ach.point;

        NetManager.Instance.SendToServer(request, 120);
    }    

    // receive
    public void CSAchReceive(AchType ach_type, int level)
    {
        var ach = Get(ach_type);

        AchReceive.request request = new AchReceive.request();
        request.ach_id = ach.ach_id;
        // Sends the level already recorded locally, so calling this after Receive reports the
        // raised value.
        request.get_level = ach.get_level;
        NetManager.Instance.SendToServer(request, (int)MessageId.AchReceive);
    }

}
