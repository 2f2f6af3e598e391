/*
 * Sorts configured props into owned and not-owned lists, raises a flag when any owned prop can be
 * upgraded now, and drives upgrades through the worker system and server messages. UpgradeProp
 * spends pieces and starts a worker job; OnFinishUpgradeProp later raises the level, grants player
 * experience and reports completion, which refreshes the lists. All state lives in PlayerSystem's
 * m_player, so nothing here works before the player loads.
 */
using UnityEngine;
using System.Collections.Generic;
using table;
using UnityEngine.Events;
using SprotoType;
using Sproto;

public class PropSystem : MonoBehaviour
{
    public static PropSystem Instance;

    /// <summary>
    /// Holds ids of props the player owns.
    /// </summary>
    public List<int> PropLockList = new List<int>();
    /// <summary>
    /// Holds ids of props the player does not own.
    /// </summary>
    public List<int> PropUnlockList = new List<int>();

    /// <summary>
    /// Recomputed by UpdatePropTips; true when at least one owned prop can be upgraded now.
    /// </summary>
    public bool IsPropUpgrade = false;

    public UnityEvent EventPropChange = new UnityEvent();

    public void Awake()
    {
        Instance = this;
        // Needs PlayerSystem.Instance to be set already, so PlayerSystem's Awake must run first.
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    public void Update()
    {
      
    }

    void OnPlayerLoad()
    {
        UpdateProps();
    }

    /// <summary>
    /// An owned prop is added to the owned list and removed from the other; a missing prop is added
    /// to the not-owned list but not removed from the owned one.
    /// </summary>
    public void UpdateProps(int propId = 0)
    {
        foreach (PropDefine prop in ResManager.Config.Prop)
        {
            if (PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(prop.Id))
            {
                if (!PropLockList.Contains(prop.Id))
                {
                    PropLockList.Add(prop.Id);
                }
                if (PropUnlockList.Contains(prop.Id))
                {
                    PropUnlockList.Remove(prop.Id);
                }
            }
            else
            {
                if (!PropUnlockList.Contains(prop.Id))
                {
                    PropUnlockList.Add(prop.Id);
                }
            }
        }
        // The lists above are built before this prop is added, so a newly granted prop stays in
        // the not-owned list until the next call. Zero means no grant.
        if (!PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(propId) && propId != 0)
        {
            PlayerSystem.Instance.m_player.m_prop_info.Add(propId, new PropItemInfo(propId, 1));
            UIManager.Instance.AddTipsPanel(UIPanel.ShowNewPvpItem, propId);
        }
        UpdatePropTips();
    }

    public void UpdatePropTips()
    {
        IsPropUpgrade = false;
        // Stops at the first owned prop with no running worker job that is below max level, has
        // enough pieces and meets the player-level requirement.
        foreach (PropDefine prop in ResManager.Config.Prop)
        {
            if (PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(prop.Id))
            {
                var working = WorkerSysten.Instance.GetWorkingProp(prop.Id);
                if (working == null)
                {
                    PropDefine prop_info = ResManager.Config.GetPropById(prop.Id);
                    int level = PlayerSystem.Instance.m_player.m_prop_info[prop.Id].Level;
                    if (!prop.IsMaxLevel(level) && ItemSystem.Instance.GetItemCount(prop.ItemId) >= prop.GetCostPiece(level) && PlayerSystem.Instance.m_player.m_level >= prop_info.GetPlayerLevel(prop.Id))
                    {
                        IsPropUpgrade = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The prop must already be owned, or the indexer throws. Pieces are spent at once, while the
    /// level rises only when OnFinishUpgradeProp runs.
    /// </summary>
    public void UpgradeProp(int prop_id)
    {
        PropDefine prop = ResManager.Config.GetPropById(prop_id);

        int level = PlayerSystem.Instance.m_player.m_prop_info[prop_id].Level;
        ItemSystem.Instance.UseItem(prop.ItemId, prop.GetCostPiece(level));
        WorkerSysten.Instance.StartWorkByProp(prop_id, prop.GetCostTime(level), prop.GetCostWorker(level));
        EventPropChange.Invoke();
        UpdatePropTips();
        
    }
    public PropItemInfo GetPropById(int prop_id)
    {
        // Returns null for id 0 or a prop the player does not own.
        if (PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(prop_id) && prop_id != 0)
        {           
            return PlayerSystem.Instance.m_player.m_prop_info[prop_id];
        }
        return null;
    }

    #region 网络协议
    public void CSPvpPropUpgrade(int propid)
    {
        PvpPropUpgrade.request req = new PvpPropUpgrade.request();
        req.uid = AccountSystem.Instance.m_user_id;
        req.propid = propid;
        NetManager.Instance.SendToServer(req, 222);
    }

    public void SCPvpPropUpgrade(SprotoTypeBase body)
    {
        PvpPropUpgrade.response resp = (PvpPropUpgrade.response)body;
    }

    public void CsPvpPropFinish(int propid)
    {
        PvpPropFinish.request req = new PvpPropFinish.request();
        req.uid = AccountSystem.Instance.m_user_id;
        req.propid = propid;
        NetManager.Instance.SendToServer(req, 223);
        // The lists refresh right after sending, without waiting for a reply.
        UpdateProps();
    }

    public void CSPvpPropFinishNow(int propid)
    {
        PvpPropFinishNow.request req = new PvpPropFinishNow.request();
        req.uid = AccountSystem.Instance.m_user_id;
        req.propid = propid;
        NetManager.Instance.SendToServer(req, 221);
        UpdateProps();
    }
    public void SCPvpPropFinishNow(SprotoTypeBase body)
    {
        PvpPropFinishNow.response resp = (PvpPropFinishNow.response)body;
    }

    public void OnFinishUpgradeProp(int propid)
    {
        if (!PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(propid))
        {
            // A newly gained prop grants the level-1 experience and starts at level 1.
            AddPlayerExp(propid, 1);
            PlayerSystem.Instance.m_player.m_prop_info.Add(propid, new PropItemInfo(propid, 1));
        }
        else
        {
            PlayerSystem.Instance.m_player.m_prop_info[propid].Level++;
            UIManager.Instance.AddTipsPanel(UIPanel.ShowPvpItemUp, propid, PlayerSystem.Instance.m_player.m_prop_info[propid].Level);
            // Experience is for the level just completed: going from 3 to 4 grants
            // GetPlayerExp(3).
            AddPlayerExp(propid, PlayerSystem.Instance.m_player.m_prop_info[propid].Level - 1);
        }
        CsPvpPropFinish(propid);

        EventPropChange.Invoke();
    }

    void AddPlayerExp(int propid, int level)
    {
        PropDefine prop = ResManager.Config.GetPropById(propid);

        // This may level the player up, which can unlock further prop upgrades.
        PlayerSystem.Instance.AddExp(prop.GetPlayerExp(level));
    }

    #endregion
}
