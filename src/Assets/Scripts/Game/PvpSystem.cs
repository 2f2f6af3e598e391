/*
 * Runs the client side of PvP play. Each CS method builds a Sproto request and sends it through
 * NetManager, and the matching SC method casts the reply body and updates shared state or the PvP
 * UI. Matching and cancelling keep a callback that a reply fires once and then clears. A
 * battlefield notify starts a coroutine that either opens the preparation panel while anyone is
 * unready, or builds the two BattleInfo objects, waits for loading and opens the battle load
 * screen. Frame update notifies then add each frame's inputs to those two records, while Update
 * counts SeasonTimeLeft down once per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zalsatra;
using System.Linq;

public class PvpSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever PvpSystem wakes last is the one the rest of the game
    /// reaches.
    /// </summary>
    public static PvpSystem Instance;

    /// <summary>
    /// Collects frame time so Update can tick SeasonTimeLeft in whole seconds.
    /// </summary>
    private float SecondTime = 0f;

    /// <summary>
    /// Set by a code 0 match reply, by a code 0 match notify, and by a battlefield notify in which
    /// some player is not yet ready.
    /// </summary>
    public SprotoType.pvp.BattleField m_battle_field;

    /// <summary>
    /// Both are set when a live battle or a replay starts. SCPvpBattleUpdateNotify routes inputs by
    /// their uids, and the result handler reads GameState from the self side, so these must be
    /// filled before those messages arrive.
    /// </summary>
    private BattleInfo selfBattleInfo;
    private BattleInfo opponentBattleInfo;

    /// <summary>
    /// Chest slots keyed by the server's idx. CSPvpBattleResult looks up keys 1 to Count, so it
    /// expects the indexes to run from 1 without gaps.
    /// </summary>
    public Dictionary<int, SprotoType.player.PvpChestGroove> TreasureBoxDic = new Dictionary<int, SprotoType.player.PvpChestGroove>();

    /// <summary>
    /// Holds the raw service_cdtime from the last cooldown reply; nothing here counts it down.
    /// </summary>
    public int TreasureBoxCdTime = 0;
    /// <summary>
    /// Seconds left in the season. SCPvpRank sets it, and Update lowers it by one each second until
    /// it reaches 0.
    /// </summary>
    public int SeasonTimeLeft = 0;


    /// <summary>
    /// Callbacks are stored by the CS call, fired once by the reply and then set to null, so a
    /// later reply cannot call the same callback again.
    /// </summary>
    private System.Action<bool> on_pvp_match;
    /// <summary>
    /// While a non-null cancel callback is pending, CSCancelPvpMatch sends nothing. A call with no
    /// callback does not block later cancels.
    /// </summary>
    private System.Action<bool> on_cancel_match;
    /// <summary>
    /// Public and never cleared, so it fires for every ready notify while a listener is attached.
    /// </summary>
    public System.Action<SprotoType.PvpReadyNotify.request> on_ready_match;

    public System.Action<int> OnEmojiNotify;
    public System.Action OnPvpBattleStart;
    public void Awake()
    {
        PvpSystem.Instance = this;
    }

    public void Update()
    {
        // With a deltaTime of 0.016, SecondTime passes 1 after about 63 frames. The part above 1
        // is dropped, not carried over to the next second.
        SecondTime += Time.deltaTime;
        if (SecondTime >= 1)
        {
            if (SeasonTimeLeft > 0)
            {
                SeasonTimeLeft--;
            }
            SecondTime = 0;
        }
    }
    public int m_medal
    {
        // Reads through to the player model on each access; no copy is kept here.
        get { return PlayerSystem.Instance.m_player.m_medal; }
    }


    public void CSPvpMatch(System.Action<bool> action)
    {
        // Replaces any pending match callback. SCPvpMatch or SCPvpMatchNotify later completes it.
        this.on_pvp_match = action;

        SprotoType.PvpMatch.request send = new SprotoType.PvpMatch.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;

        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpMatch.tag);
        // Analytics gets the medal count at the moment the request is sent.
        DataAnalytics.Instance.OnMatchStart(PlayerSystem.Instance.m_player.m_medal);
    }

    /// <summary>
    /// Code 0 stores the battlefield, fires the callback with true and logs end result 1. Code 1
    /// fires it with false and logs 0. Code 2 does nothing and leaves the callback pending, so a
    /// later SCPvpMatchNotify can still fire it.
    /// </summary>
    public void SCPvpMatch(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpMatch.response response = (SprotoType.PvpMatch.response)body;
        if (response.code == 0)
        {
            m_battle_field = response.battlefield;

            if (this.on_pvp_match != null)
            {
                this.on_pvp_match.Invoke(true);
                this.on_pvp_match = null;
            }
            DataAnalytics.Instance.OnMatchEnd(1);
        }
        else if (response.code == 1)
        {
            if (this.on_pvp_match != null)
            {
                this.on_pvp_match.Invoke(false);
                this.on_pvp_match = null;
            }
            DataAnalytics.Instance.OnMatchEnd(0);
        }
        else if (response.code == 2)
        {

        }
    }

    /// <summary>
    /// Handles codes 0 and 1 like SCPvpMatch for a result the server pushes, but sends no
    /// analytics.
    /// </summary>
    public void SCPvpMatchNotify(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpMatchNotify.request response = (SprotoType.PvpMatchNotify.request)body;
        if (response.code == 0)
        {
            m_battle_field = response.battlefield;
            if (this.on_pvp_match != null)
            {
                this.on_pvp_match.Invoke(true);
                this.on_pvp_match = null;
            }
        }
        else if (response.code == 1)
        {
            if (this.on_pvp_match != null)
            {
                this.on_pvp_match.Invoke(false);
                this.on_pvp_match = null;
            }
        }
    }

    public void CSCancelPvpMatch(System.Action<bool> action = null)
    {
        // Also returns early when no player model is loaded, because the request needs the player
        // id.
        if (this.on_cancel_match != null || PlayerSystem.Instance.m_player == null)
            return;

        this.on_cancel_match = action;

        SprotoType.CancelPvpMatch.request send = new SprotoType.CancelPvpMatch.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.CancelPvpMatch.tag);

        // End result 2 is logged as soon as the cancel is sent, before the server answers.
        DataAnalytics.Instance.OnMatchEnd(2);
    }

    public void SCCancelPvpMatch(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.CancelPvpMatch.response response = (SprotoType.CancelPvpMatch.response)body;
        if (this.on_cancel_match != null)
        {
            // Only code 0 counts as a successful cancel. Clearing the callback lets the next
            // CSCancelPvpMatch send again.
            this.on_cancel_match.Invoke(response.code == 0);
            this.on_cancel_match = null;
        }
    }

    /// <summary>
    /// Sends the loadout of the enabled card set. The tower ids are widened to long, and the
    /// message also carries the card set hero's rep, every buff tech as a type and level pair, and
    /// every prop in the player's prop info.
    /// </summary>
    public void CSReadyForBattle()
    {
        SprotoType.ReadyForBattle.request send = new SprotoType.ReadyForBattle.request();

        send.towers = new List<long>();
        CardSetModel card_set = CardSetSystem.Instance.GetCardSetEnable();
        send.towers = card_set.m_towers.Select(x => (long)x).ToList<long>();
        send.hero = HeroSystem.Instance.GetHero(card_set.m_hero).GetRepHero();
        send.techs = new List<SprotoType.rep.Tech>();
        foreach (var item in TechSystem.Instance.GetBuffTech())
        {
            SprotoType.rep.Tech tech = new SprotoType.rep.Tech();
            tech.type = item.m_tech_type;
            tech.level = item.m_tech_level;

            send.techs.Add(tech);
        }

        send.props = new List<SprotoType.rep.Prop>();
        foreach (var item in PlayerSystem.Instance.m_player.m_prop_info.Values)
        {
            SprotoType.rep.Prop prop = new SprotoType.rep.Prop();

            prop.id = item.PropID;
            prop.level = item.Level;

            send.props.Add(prop);
        }

        NetManager.Instance.SendToServer(send, (int)SprotoType.ReadyForBattle.tag);
    }

    public void SCPvpReadyNotify(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpReadyNotify.request response = (SprotoType.PvpReadyNotify.request)body;

        if (this.on_ready_match != null)
        {
            // Passes the whole notify to the listener; nothing is stored here.
            this.on_ready_match(response);
        }
    }

    public void CSPvpLoadUpdate()
    {
        SprotoType.PvpLoadUpdate.request send = new SprotoType.PvpLoadUpdate.request();
    }

    public void SCPvpBattleFieldNotify(Sproto.SprotoTypeBase body)
    {
        if (body == null)
        {
            return;
        }

        // The work runs in a coroutine because the start may have to wait for loading to finish.
        StartCoroutine(StartPvpGame(body));
        
    }

    IEnumerator StartPvpGame(Sproto.SprotoTypeBase body)
    {
        // A battlefield notify that arrives mid-battle is logged and ignored. StartPvp sets the
        // stage to Battling, so this also blocks repeat notifies.
        if (BattleSystem.Instance.m_stage == BattleSystem.BattleStage.Battling)
        {
            Debug.LogError("Battling.........");
            yield break;
        }

        SprotoType.PvpBattleFieldNotify.request response = (SprotoType.PvpBattleFieldNotify.request)body;

        bool ready = true;
        // A single user with ready 0 is enough; for example, ready values 1 and 0 give false.
        foreach (var item in response.battlefield.user_info.Values)
        {
            if (item.ready == 0)
            {
                ready = false;
            }
        }

        if (!ready)
        {
            // An unready battlefield replaces m_battle_field, and all panels except the main one
            // close before the prepare panel opens.
            Instance.m_battle_field = response.battlefield;
            
            UIManager.CloseAllButMain();
            UIManager.Open(UIPanel.PvpPrepare);
            yield break;
        }

        BattleSystem.Instance.m_battle_type = BattleType.Pvp;

        BattleInfo self, opponent;
        // The own player id tells the converter which side is self.
        BattleFunc.ConverToBattleInfo(response.battlefield, out self, out opponent, PlayerSystem.Instance.m_player.m_player_id);

        selfBattleInfo = self;
        opponentBattleInfo = opponent;

        // Checks once per second, so the battle can start up to a second after loading reaches
        // Finished.
        while (LoadingController.m_current_stage != LoadingStage.Finished)
        {
            yield return new WaitForSeconds(1f);
        }
        StartPvp(self, opponent);
    }

    public void CSGetBattleLog(string log_id, BattleType battle_type)
    {
        SprotoType.GetBattleLog.request send = new SprotoType.GetBattleLog.request();
        send.log_id = log_id;
        send.battle_type = (int)battle_type;
        NetManager.Instance.SendToServer(send, (int)SprotoType.GetBattleLog.tag);
        // Shows the waiting overlay; SCGetBattleLog hides it when the reply arrives.
        UIManager.Instance.SetActiveWaiting(true);
    }

    public void SCGetBattleLog(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;
        UIManager.Instance.SetActiveWaiting(false);
        SprotoType.GetBattleLog.response response = (SprotoType.GetBattleLog.response)body;

        // The whole reply goes to BattleSystem to replay.
        BattleSystem.Instance.ReplayBattle(response);
    }

    /// <summary>
    /// Plays back a PvP log fetched by CSGetPvpBattleLog. The converter is given 0 instead of the
    /// player id, and both sides are marked as replays before going through the same StartPvp path
    /// as a live match.
    /// </summary>
    public void SCGetPvpBattleLog(Sproto.SprotoTypeBase body)
    {
        SprotoType.GetPvpBattleLog.response response = (SprotoType.GetPvpBattleLog.response)body;

        BattleSystem.Instance.m_battle_type = BattleType.ReplayPvp;

        BattleInfo self, opponent;
        BattleFunc.ConverToBattleInfo(response.battlefield, out self, out opponent, 0);

        selfBattleInfo = self;
        opponentBattleInfo = opponent;

        self.IsReplay = opponent.IsReplay = true;

        StartPvp(self, opponent);
    }

    public void SCEmojiNotify(Sproto.SprotoTypeBase body)
    {
        if (OnEmojiNotify != null)
        {
            // The body is cast only when a listener is attached, and the emoji value is narrowed
            // to int.
            SprotoType.EmojiNotify.request response = (SprotoType.EmojiNotify.request)body;
            OnEmojiNotify((int)response.emoji);
        }
    }

    public void SCPvpBattleStartNotify(Sproto.SprotoTypeBase body)
    {
        if (OnPvpBattleStart != null)
        {
            OnPvpBattleStart();
        }
    }

    /// <summary>
    /// Turns one server frame into input lists for each player. Inputs whose uid matches neither
    /// side are dropped, and both records get an entry for the frame even when a list is empty.
    /// </summary>
    public void SCPvpBattleUpdateNotify(Sproto.SprotoTypeBase body)
    {
        if (body == null)
        {
            return;
        }

        SprotoType.PvpBattleUpdateNotify.request response = (SprotoType.PvpBattleUpdateNotify.request)body;

        SprotoType.rep.PvpInput inputs = response.inputs;

        // The server frame number is scaled by BattleDefine.NetFrame; for example, if NetFrame
        // were 3, server frame 5 would be stored under key 15.
        int frame_id = (int)inputs.frame_id * BattleDefine.NetFrame;

        // Sorting by index in place makes the inputs within one frame play in a fixed order,
        // whatever order they came in.
        inputs.one_input.Sort((SprotoType.rep.PvpOneInput a, SprotoType.rep.PvpOneInput b) =>
        {
             return a.index.CompareTo(b.index);
        });

        List<BattleRecord.Input> self_inputs = new List<BattleRecord.Input>();
        List<BattleRecord.Input> opponent_inputs = new List<BattleRecord.Input>();
        for (int i = 0; i < inputs.one_input.Count; ++i)
        {
            SprotoType.rep.PvpOneInput in_one = inputs.one_input[i];
            BattleRecord.Input input = new BattleRecord.Input();
            input.type = (InputType)(int)in_one.type;
            input.args = new List<int>();
            // Missing args become an empty list, never null.
            if (in_one.args != null)
            {
                for (int j = 0; j < in_one.args.Count; ++j)
                {
                    input.args.Add((int)in_one.args[j]);
                }
            }

            if (in_one.uid == selfBattleInfo.Playerinfo.uid)
            {
                self_inputs.Add(input);
            }
            else if (in_one.uid == opponentBattleInfo.Playerinfo.uid)
            {
                opponent_inputs.Add(input);
            }
        }

        // Both sides record the same latest frame confirmed by the server.
        selfBattleInfo.LastFrameID = opponentBattleInfo.LastFrameID = frame_id;

        selfBattleInfo.BattleRecord.Inputs.Add(frame_id, self_inputs);
        opponentBattleInfo.BattleRecord.Inputs.Add(frame_id, opponent_inputs);
    }

    public void CSPvpBattleResult(int uid,string result)
    {
        SprotoType.PvpBattleResult.request send = new SprotoType.PvpBattleResult.request();

        send.winner = uid;
        send.result = result;

        // When this player wins, the first locked slot found by scanning keys 1 to Count turns to
        // Wait before the request is sent. For example, slots 1 Wait, 2 Lock and 3 Lock leave slot
        // 2 as Wait. A key missing from that range throws KeyNotFoundException.
        if (uid == PlayerSystem.Instance.m_player.m_player_id)
        {
            for (var i = 1; i <= TreasureBoxDic.Count; i++)
            {
                if (TreasureBoxDic[i].status == (int)TreasureboxStatus.Lock)
                {
                    TreasureBoxDic[i].status = (int)TreasureboxStatus.Wait;
                    break;
                }
            }
        }

        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpBattleResult.tag);
    }

    public void SCGetPvpBattleResult(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpBattleResult.response response = (SprotoType.PvpBattleResult.response)body;

        List<ItemModel> item_models = new List<ItemModel>();
        if (response.HasItems)
        {
            for (int i = 0; i < response.items.Count; i++)
            {
                ItemModel model = new ItemModel();
                model.m_id = (int)response.items[i].id;
                model.m_count = (int)response.items[i].count;
                item_models.Add(model);
            }
        }
        // On code 0, medals are added and the BattleEnd panel opens with the rewards; it also
        // refreshes the PvP panel's chest view and the medal maximum. Any other code only logs an
        // error.
        if (response.code == 0)
        {
            PlayerSystem.Instance.AddMedal((int)response.medal);

            List<ItemModel> grade_up_item = new List<ItemModel>();
            // Grade-up rewards are collected only when grade_level_up is 1 and the list is
            // present.
            if ((int)response.grade_level_up == 1 && response.HasGrade_level_up_items)
            {
                for (int i = 0; i < response.grade_level_up_items.Count; i++)
                {
                    ItemModel model = new ItemModel();
                    model.m_id = (int)response.grade_level_up_items[i].id;
                    model.m_count = (int)response.grade_level_up_items[i].count;
                    grade_up_item.Add(model);
                }
            }

            XTable win = new XTable();
            // A chest entry is added only for a positive chest_id with at least one item.
            if (response.chest_id > 0 && response.items != null && response.items.Count > 0 )
            {
                Chest chest = new Chest
                {
                    id = (int)response.chest_id,
                    items = Common.ConvertToItemModels(response.items)
                };
                win["chest"] = chest;
            }

            win["hero_exp"] = (int)response.hero_exp;
            win["hero_medal"] = (int)response.medal;
            // Relies on selfBattleInfo having been set when this battle started.
            win["game_state"] = (int)selfBattleInfo.GameState;
            win["daily_victory_count"] = (int)response.daily_victory_count;
            win["battle"] = BattleSystem.Instance.m_battle;
            win["grade_up_item"] = grade_up_item;
            win["grade_up"] = response.grade_level_up == 1 ? true : false;
            win["type"] = (int)UIBattleEndView.BattleEndType.PvP;

            UIManager.Open(UIPanel.BattleEnd, win);

            var controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
            controller.ShowTreasureBoxStatus();
            RefreshPvpCount();
        }
        else
        {
            BattleLog.LogError("服务器数据返回为不成功");
        }
    }

    /// <summary>
    /// Keeps m_medal_max as the highest medal count seen: medal 1200 over a max of 1150 sets the
    /// max to 1200, and a lower count leaves it alone.
    /// </summary>
    private void RefreshPvpCount()
    {
        var player = PlayerSystem.Instance.m_player;

        if (player.m_medal > player.m_medal_max)
            player.m_medal_max = player.m_medal;
        
    }

    public void CSGetPvpRank()
    {
        SprotoType.PvpRank.request send = new SprotoType.PvpRank.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpRank.tag);
    }

    public void SCPvpRank(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpRank.response response = (SprotoType.PvpRank.response)body;

        // Overwrites the countdown that Update then lowers each second.
        SeasonTimeLeft = (int)response.current_season_timeleft;

        PvpController controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        controller.UpdateSelfInfo(response.self_rankinfo);
        // The same all_rankinfo list fills both the normal and the season ranking.
        controller.InitRank(response.all_rankinfo);
        controller.InitSeasonRank(response.all_rankinfo);
    }

    public void CSGetPvpRankFriend()
    {
        SprotoType.PvpRankFriend.request send = new SprotoType.PvpRankFriend.request();
        // Friend ranking is looked up by account type plus the friends' account ids, not by uid.
        send.account_type = (int)AccountSystem.Instance.m_account_type;
        send.account_ids = FriendSystem.Instance.GetFriendAccountIds();
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpRankFriend.tag);
    }

    public void SCPvpRankFriend(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;
        SprotoType.PvpRankFriend.response response = (SprotoType.PvpRankFriend.response)body;
        PvpController controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        controller.InitFriendRank(response.all_rankinfo);
        controller.UpdateSelfInfo(response.self_rankinfo);
    }

    public void CSGetPvpResetTreasurebox()
    {
        SprotoType.PvpResetTreasurebox.request send = new SprotoType.PvpResetTreasurebox.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpResetTreasurebox.tag);
    }

    public void SCPvpResetTreasurebox(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;
        SprotoType.PvpResetTreasurebox.response response = (SprotoType.PvpResetTreasurebox.response)body;
        // Merges the reply into TreasureBoxDic by idx. Matching slots are replaced, new ones are
        // added, and slots missing from the reply stay as they were.
        foreach (var item in response.pvp_chest_groove)
        {
            TreasureBoxDic[(int)item.idx] = item;
        }
        // The player model now points at this same dictionary, so later changes here show up there
        // too.
        PlayerSystem.Instance.m_player.m_treasurebox_index = TreasureBoxDic;

        PvpController controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        controller.ShowTreasureBoxStatus();
    }

    public void CSGetPvpReplay()
    {
        SprotoType.PvpReplay.request send = new SprotoType.PvpReplay.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpReplay.tag);
    }

    public void SCPvpReplay(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;
        SprotoType.PvpReplay.response response = (SprotoType.PvpReplay.response)body;

        PvpController controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        // The empty-list tip is toggled by count, and the list is always passed on, even when
        // empty.
        if (response.replayinfo.Count == 0)
        {
            controller.NoneReplayInfoTip.gameObject.SetActive(true);
        }
        else 
        {
            controller.NoneReplayInfoTip.gameObject.SetActive(false);
        }
        controller.InitReplayList(response.replayinfo);
    }

    public void CSGetPvpTreasureboxCdTime()
    {
        SprotoType.PvpTreasureboxCdtime.request send = new SprotoType.PvpTreasureboxCdtime.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpTreasureboxCdtime.tag);
    }

    public void SCTreasureboxCdTime(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;

        SprotoType.PvpTreasureboxCdtime.response response = (SprotoType.PvpTreasureboxCdtime.response)body;
        // Stored as received.
        TreasureBoxCdTime = (int)response.service_cdtime;
    }

    public void CSGetPvpBuySlot(int index)
    {
        SprotoType.PvpBuySlot.request send = new SprotoType.PvpBuySlot.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;  
        send.index = index;
        NetManager.Instance.SendToServer(send, (int)SprotoType.PvpBuySlot.tag);
    }

    public void SCGetPvpBuySlot(Sproto.SprotoTypeBase body)
    {
        if (body == null)
            return;
        SprotoType.PvpBuySlot.response response = (SprotoType.PvpBuySlot.response)body;
        // Same merge by idx as SCPvpResetTreasurebox, followed by a refresh of the chest view as
        // well as its status.
        foreach (var item in response.pvp_chest_groove)
        {
            TreasureBoxDic[(int)item.idx] = item;
        }
        PlayerSystem.Instance.m_player.m_treasurebox_index = TreasureBoxDic;

        PvpController controller = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        controller.ShowTreasureBoxStatus();
        controller.RefreshTreasureBox();
    }

    public void CSGetPvpBattleLog(string logid)
    {
        SprotoType.GetPvpBattleLog.request send = new SprotoType.GetPvpBattleLog.request();
        send.log_id = logid;
        // The reply is handled by SCGetPvpBattleLog.
        NetManager.Instance.SendToServer(send, (int)SprotoType.GetPvpBattleLog.tag);
    }

    /// <summary>
    /// Hides the PVE map, closes every panel and opens the battle load screen with both sides. It
    /// reports Pvp to analytics and sets the stage to Battling, which makes StartPvpGame ignore
    /// further battlefield notifies.
    /// </summary>
    public void StartPvp(BattleInfo self, BattleInfo opponent)
    {
        PveSystem.Instance.SetMapVisible(false);
        UIManager.CloseAll();

        XTable load = new XTable();
        load["self"] = self;
        load["opponent"] = opponent;
        UIManager.Open(UIPanel.BattleLoad, load);
        DataAnalytics.Instance.OnBattleStart(BattleType.Pvp);
        BattleSystem.Instance.SetBattleStage(BattleSystem.BattleStage.Battling);
    }

    public string GetTimeString(int leftTime)
    {
        // Negative input is clamped to 0. Days, hours and minutes are added only when non-zero,
        // while seconds always appear. For example, 90061 gives 1 day, 1 hour, 1 minute and 1
        // second, and 3605 gives 1 hour and 5 seconds with the minutes left out.
        if (leftTime < 0)
            leftTime = 0;
        string timeString = string.Empty;
        int day = leftTime / 86400;
        int hour = (leftTime - day * 86400) / 3600;
        int min = (leftTime - day * 86400 - hour * 3600) / 60;
        int sec = leftTime - day * 86400 - hour * 3600 - min * 60;
        if (day > 0)
        {
            timeString += (day + Zalsatra.UILocalize.Get("Day"));
        }
        if (hour > 0)
        {
            timeString += (hour + Zalsatra.UILocalize.Get("Hour"));
        }
        if (min > 0)
        {
            timeString += (min + Zalsatra.UILocalize.Get("Min"));
        }

        timeString += (sec + Zalsatra.UILocalize.Get("Sec"));
        return timeString;
    }

    class Input
    {
        private Dictionary<int, Dictionary<int, List<BattleRecord.Input>>> m_inputs;
    }
}
