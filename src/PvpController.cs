/*
 * Runs the PVP arena lobby panel. Start wires the buttons and subscribes to crystal-count and
 * medal-change events. Open fills the player card, works out the arena tier from the medal count,
 * rebuilds the treasure-box slots and requests rank data. Lists of rank, friend-rank, last-season
 * and replay rows are rebuilt by the public Init methods: each destroys the clones it made before
 * and instantiates copies of a hidden template row. Crystal spending for box refresh and slot
 * unlock gets its price from a Lua config call and confirms through a two-button dialog. Update
 * rewrites the box cooldown and season timers about once per second.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using table;
using Zalsatra;
using SprotoType;

public class PvpController : UIController
{
    public Button m_button_help;

    public Text CrystalNumber;
    public RawImage PlayerIcon;
    public Text PlayerName;
    public Text MedalNumber;
    public Image PlayBoardBackGround;
    public Text ChapterLevel;
    public Text ChapterName;
    public Text MedalLimitJoinIn;
    public Text RefreshTime;
    public Text SeasonTimeShow;

    public Button Button_Chapter;
    public Button Button_Rank;
    public Button Button_Replay;
    public Button Button_Pair;
    public Button Button_AddCrystal;
    public Button Button_Refresh;
    public Button Button_Close;
    public Button Button_ArenaViewClose;
    public Button Button_Reward;
    public Button Button_More;
    public Button Button_CloseRank;
    public Button Button_CloseReward;
    public Button Button_CloseSeason;
    public Button Button_CloseRule;
    public Button Button_CloseReplay;

    public ArenaInfoIcon ModelArena;
    public PvpBuyIcon DailyBuyView;

    public GameObject ArenaView;//大段位界面
    public GameObject RankView;//排行榜界面
    public GameObject ReplayView;//回放界面
    public GameObject RewardView;//奖励界面
    public GameObject RuleView;//规则界面
    public GameObject LastSeasonView;//上个赛季排行界面
    public GameObject NoneReplayInfoTip;//回放提示框
    /// <summary>
    /// Filled on the first OnClickChapter, after which later calls only update the existing icons.
    /// </summary>
    public List<ArenaInfoIcon> ArenaInfoList = new List<ArenaInfoIcon>();

    public PvpMapRank RankModel;
    public PvpMapRank RankFriendModel;
    public PvpMapRank RankSeasonModel;//上个赛季排行
    public PvpBattleLog PvpReplayModel;
    public TreasureBoxStatus ModelBoxStatus;

    /// <summary>
    /// These lists hold the live clones so that the next rebuild can destroy them before creating
    /// new ones.
    /// </summary>
    private List<PvpMapRank> RankList = new List<PvpMapRank>();
    private List<PvpMapRank> RankFriendList = new List<PvpMapRank>();
    private List<PvpMapRank> RankLastSeasonList = new List<PvpMapRank>();
    private List<PvpBattleLog> PvpReplayList = new List<PvpBattleLog>();
    private List<TreasureBoxStatus> BoxStatusList = new List<TreasureBoxStatus>();

    public Button Button_AddSlot;

    /// <summary>
    /// Starts at 1 so that the first Update already passes the one-second check.
    /// </summary>
    private float SecondTime = 1f;

    //前3排名
    public PvpMapRank Rank1;
    public PvpMapRank Rank2;
    public PvpMapRank Rank3;

    public PvpMapRank FriendSelf;
    public Text Text_SelfRank;
    public Text Text_SelfMedal;

    // Use this for initialization
    void Start()
    {
        m_button_help.onClick.AddListener(() =>
        {
            UIManager.Instance.OpenHelp("HelpLink");
        });
        ItemSystem.Instance.GetChangeEvent(ItemId.Crystal).AddListener(() =>
        {
            // Keeps the crystal count text current whenever the crystal count changes, even while
            // the panel stays open.
            CrystalNumber.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + "";
        });
        // Updates medal and tier visuals when the medal count changes.
        PlayerSystem.Instance.m_action_medal_changed.AddListener(OnMedalChanged);
        Button_Chapter.onClick.AddListener(OnClickChapter);
        Button_Rank.onClick.AddListener(OnClickRank);
        Button_Replay.onClick.AddListener(OnClickReplay);
        Button_Pair.onClick.AddListener(OnClickPair);
        Button_AddCrystal.onClick.AddListener(() =>
        {
			UIManager.Open(UIPanel.Shop, 3);
        });
        Button_ArenaViewClose.onClick.AddListener(OnClickCloseArenaView);
        Button_Refresh.onClick.AddListener(OnClickRefresh);

        Button_Reward.onClick.AddListener(OnClickReward);
        Button_More.onClick.AddListener(OnClickMore);
        Button_AddSlot.onClick.AddListener(OnClickUnlock);

        Button_Close.onClick.AddListener(OnClickClose);
        Button_CloseRank.onClick.AddListener(OnClickCloseRank);
        Button_CloseReward.onClick.AddListener(OnClickCloseReward);
        Button_CloseSeason.onClick.AddListener(OnClickCloseSeason);
        Button_CloseRule.onClick.AddListener(OnClickCloseRule);
        Button_CloseReplay.onClick.AddListener(OnClickCloseReplay);

        // Hidden because it only serves as the template that InitFriendRank clones.
        RankFriendModel.gameObject.SetActive(false);

    }

    void Update()
    {
        // Adds up frame time. Once it reaches 1 the timers are redrawn and it goes back to 0, so
        // extra time is dropped: 1.03 becomes 0, not 0.03.
        SecondTime = SecondTime + Time.deltaTime;
        if (SecondTime >= 1f)
        {
            // Remaining box cooldown is TreasureBoxCdTime minus the current game time, formatted
            // by Common.TimeShow.
            RefreshTime.text = Common.TimeShow(PvpSystem.Instance.TreasureBoxCdTime - GameTime.GameSystemTime, false);
            SeasonTimeShow.text = Common.TimeShow(PvpSystem.Instance.SeasonTimeLeft, false);
            SecondTime = 0f;
        }
    }

    public override void Open()
    {
        base.Open();

        RefreshTime.text = Common.TimeShow(PvpSystem.Instance.TreasureBoxCdTime - GameTime.GameSystemTime, false);
        SeasonTimeShow.text = Common.TimeShow(PvpSystem.Instance.SeasonTimeLeft, false);
        CrystalNumber.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + ("");
        PlayerName.text = PlayerSystem.Instance.m_player.m_name;
        FriendSystem.Instance.SetFriendIcon(PlayerIcon, PlayerSystem.Instance.m_player.m_player_id);
        MedalNumber.text = PlayerSystem.Instance.m_player.m_medal.ToString();
        // The tier comes from BattleFunc.GetGrade by way of GetArenaDefine.
        ArenaDefine nowDefine = GetArenaDefine(PlayerSystem.Instance.m_player.m_medal);
        PlayBoardBackGround.sprite = UIManager.GetSprite(nowDefine.ArenaIcon);
        ChapterLevel.text = UILocalize.Get(nowDefine.Des, nowDefine.Level);
        ChapterName.text = UILocalize.Get(nowDefine.Name);
        // A next tier is taken to exist while the arena table has more rows than this tier's id,
        // and it is looked up as id + 1. For example, tier 2 with limit 400 and tier 3 with limit
        // 800 show "400~799". The last tier shows "400+".
        if (ResManager.Config.Arena.Count > nowDefine.id)
        {
            MedalLimitJoinIn.text = nowDefine.LimitMedalNumber.ToString() + "~" + (ResManager.Config.GetArenaByid(nowDefine.id + 1).LimitMedalNumber - 1);
        }
        else
        {
            MedalLimitJoinIn.text = nowDefine.LimitMedalNumber.ToString() + "+";
        }

        // ShowTreasureBoxStatus rebuilds BoxStatusList first, because RefreshTreasureBox reads
        // that list.
        ShowTreasureBoxStatus();
        RefreshTreasureBox();
        // Rank data is requested again on every Open.
        OnClickRank();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    public void RefreshTreasureBox()
    {
        // The refresh button hides when any slot has Status 0. For example, statuses 1, 2, 0 hide
        // it, and an empty slot list leaves it visible.
        bool isClose = false;
        for (int i = 1; i <= BoxStatusList.Count; i++)
        {
            if (BoxStatusList[i - 1].Status == 0)
            {
                isClose = true;
            }
        }

        Button_Refresh.gameObject.SetActive(!isClose);
    }

    private void OnMedalChanged()
    {
        // Matches the tier part of Open, but the MedalLimitJoinIn range text is not recomputed
        // here.
        ArenaDefine cal = BattleFunc.GetGrade(PlayerSystem.Instance.m_player.m_medal);
        MedalNumber.text = PlayerSystem.Instance.m_player.m_medal.ToString();
        PlayBoardBackGround.sprite = UIManager.GetSprite(cal.ArenaIcon);
        ChapterLevel.text = UILocalize.Get(cal.Des, cal.Level);
        ChapterName.text = UILocalize.Get(cal.Name);
    }

    void OnClickClose()
    {
        // Leaving the arena reopens Main and shows the PVE map again.
        UIManager.Close(UIPanel.Pvp);
        UIManager.Open(UIPanel.Main);

        PveSystem.Instance.SetMapVisible(true);
    }

    void OnClickCloseRank()
    {
        RankView.gameObject.SetActive(false);
    }

    void OnClickCloseReward()
    {
        RewardView.gameObject.SetActive(false);
    }

    void OnClickCloseSeason()
    {
        LastSeasonView.gameObject.SetActive(false);
    }

    void OnClickCloseRule()
    {
        RuleView.gameObject.SetActive(false);
    }

    void OnClickCloseReplay()
    {
        ReplayView.gameObject.SetActive(false);
    }

    void OnClickCloseArenaView()
    {
        ArenaView.gameObject.SetActive(false);
    }
    //段位
    void OnClickChapter()
    {

        ArenaView.SetActive(true);
        // Icons already exist after the first call, so only each tier's PlayerLevel is pushed
        // again.
        if (ArenaInfoList.Count > 0)
        {
            for (int i = 0; i < ArenaInfoList.Count; i++)
            {
                int id = ArenaInfoList[i].ArenaId;
                ArenaInfoList[i].UpdateInfo(ResManager.Config.GetArenaByid(id).PlayerLevel);
            }
        }
        else
        {
            // The template is hidden, and one clone is made per Arena config row in table order,
            // taking the template's parent, scale and position.
            ModelArena.gameObject.SetActive(false);
            for (int i = 0; i < ResManager.Config.Arena.Count; i++)
            {
                GameObject NewInfo = GameObject.Instantiate(ModelArena.gameObject);
                NewInfo.SetActive(true);
                NewInfo.transform.SetParent(ModelArena.transform.parent);
                NewInfo.transform.localScale = ModelArena.transform.localScale;
                NewInfo.transform.localPosition = ModelArena.transform.localPosition;

                ArenaInfoIcon NewIcon = NewInfo.GetComponent<ArenaInfoIcon>();
                table.ArenaDefine arenaDefine = ResManager.Config.Arena[i];
                NewIcon.Init(arenaDefine.id, arenaDefine.ArenaIcon, arenaDefine.Level, arenaDefine.Name, arenaDefine.LimitMedalNumber, arenaDefine.PlayerLevel, arenaDefine.MonsterID, arenaDefine.PropID, arenaDefine.HeroID);
                ArenaInfoList.Add(NewIcon);
            }
        }

    }

    void OnClickRank()
    {
        // The country rank is requested at once. The friend-rank request goes to
        // FriendSystem.OnFriendLoaded as a callback.
        PvpSystem.Instance.CSGetPvpRank();
        FriendSystem.Instance.OnFriendLoaded(PvpSystem.Instance.CSGetPvpRankFriend);
    }

    void OnClickReplay()
    {
        PvpSystem.Instance.CSGetPvpReplay();
    }

    void OnClickPair()
    {
        // While a PVP guide step is active, matching is played out locally by a coroutine and no
        // match request is sent.
        if (GuideManager.Instance.pvp_guide_id > 0)
        {
            StartCoroutine(StartGuideMatch());
            return;
        }

        //弹出一个窗口，匹配中。。。
        //给GM要送一个匹配请求，用UIManager开一个页面，匹配中',
        UIManager.Open(UIPanel.Matching);
        // On success the PvpPrepare panel opens, then this panel and the Matching panel close. On
        // failure a one-button dialog opens, and its action closes Matching.
        PvpSystem.Instance.CSPvpMatch((bool result) =>
        {
            //如果匹配失败，也要给他提示
            if (result)
            {
                //接受 打开pvp准备界面
                UIManager.Open(UIPanel.PvpPrepare);

                //关闭竞技界面
                UIManager.Close(UIPanel.Pvp);
                //关闭匹配中界面
                UIManager.Close(UIPanel.Matching);
            }
            else
            {
                //未收到回复， 显示未匹配成功
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Pvp_MatchFailure"), (Action)(() =>
                {
                    UIManager.Close(UIPanel.Matching);
                }));
            }
        });
    }

    IEnumerator StartGuideMatch()
    {
        //开启竞技场匹配的假界面
        UIManager.Open(UIPanel.Matching);
        // Keeps the Matching panel up for 4 seconds before the local battlefield is built.
        yield return new WaitForSeconds(4);
        //提前准备好通知消息
        PvpMatchNotify.request req = new PvpMatchNotify.request();
        // The battlefield gets id "0" and the map from the guide config. It holds two users: the
        // player, keyed by their own id, and a second user with uid 0, the localized newbie name,
        // the player's flag and medal 0.
        req.battlefield = new pvp.BattleField();
        req.battlefield.bf_id = "0";
        req.battlefield.map_id = ResManager.Config.GetGuideByid(GuideManager.Instance.pvp_guide_id).MapID;
        req.battlefield.user_info = new System.Collections.Generic.Dictionary<long, pvp.PvpUserInfo>();
        var self = PlayerSystem.Instance.m_player;
        req.battlefield.user_info.Add(self.m_player_id, new pvp.PvpUserInfo() { uid = self.m_player_id, name = self.m_name, flag = self.m_flag, medal = self.m_medal });
        req.battlefield.user_info.Add(0, new pvp.PvpUserInfo() { uid = 0, name = UILocalize.Get("Newbie_Name"), flag = self.m_flag, medal = 0 });
        // The request is passed to SCPvpMatchNotify before PvpPrepare opens, and the panels close
        // in the same order as on a successful real match.
        PvpSystem.Instance.SCPvpMatchNotify(req);
        //开启竞技场的准备界面
        UIManager.Open(UIPanel.PvpPrepare);
        //关闭竞技场界面
        UIManager.Close(UIPanel.Pvp);
        //关闭竞技场匹配的假界面
        UIManager.Close(UIPanel.Matching);
    }

    void OnClickRefresh()
    {
        // With no refreshes left the player sees a red tip and nothing is charged.
        if (PlayerSystem.Instance.m_player.m_refresh_count <= 0)
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("刷新次数已达到每日上限 缺少KEY"));
            return;
        }
        // The Lua argument is the number of the refresh about to be made: max minus remaining plus
        // 1. With max 3, remaining 3 gives 1 and remaining 1 gives 3. The price is ret[1], cast
        // through long to int.
        object[] ret = LuaManager.Instance.ConfigCall("SplashTreasureSlot", (ResManager.Config.GetCommon().PvpSplashTresasureMaxCount - PlayerSystem.Instance.m_player.m_refresh_count + 1));
        int needCrystalNumber = (int)(long)ret[1];
        // Only when the player holds enough crystals does a type 3 confirm dialog open, listing
        // the crystal cost, with OK leading to SplashTreasurePay. Otherwise only a log line is
        // written.
        if (ItemSystem.Instance.GetItemCount(ItemId.Crystal) >= needCrystalNumber)
        {
            //当前水晶的数量超过了 攒一个宝箱需要的数量
            XTable t = new XTable();
            t["type"] = 3;
            t["title"] = UILocalize.Get("PVP_Tip_DayBox");
            List<ItemModel> item = new List<ItemModel>();
            ItemModel model = new ItemModel();
            model.m_id = (int)ItemId.Crystal;
            model.m_count = needCrystalNumber;
            item.Add(model);
            t["items"] = item;
            t["ok"] = (Action)(() =>
                {
                    SplashTreasurePay(needCrystalNumber);
                });
            UIManager.Open(UIPanel.WinTwoButton, t);
        }
        else
        {
            Debug.Log("水晶数量不够需要弹出购买水晶的界面");
        }
    }

    /// <summary>
    /// 刷新宝箱付费
    /// </summary>
    private void SplashTreasurePay(int needCrystalNumber)
    {
        //隐藏刷新宝箱按钮
        Button_Refresh.gameObject.SetActive(false);
        // The refresh button is hidden first, the reset request is sent, and the crystals are then
        // deducted through UseItem with false as its last argument.
        PvpSystem.Instance.CSGetPvpResetTreasurebox();
        ItemSystem.Instance.UseItem(ItemId.Crystal, needCrystalNumber, false);
    }

    void OnClickReward()
    {
        // Reward, rule and last-season views share one area, so each of these handlers shows one
        // and hides the other two.
        RewardView.SetActive(true);
        RuleView.SetActive(false);
        LastSeasonView.SetActive(false);
    }

    void OnClickRule()
    {
        RewardView.SetActive(false);
        RuleView.SetActive(true);
        LastSeasonView.SetActive(false);
    }

    void OnClickMore()
    {
        RewardView.SetActive(false);
        RuleView.SetActive(false);
        LastSeasonView.SetActive(true);
    }

    /// <summary>
    /// Thin wrapper over BattleFunc.GetGrade, so Open and callers elsewhere share one medal-to-tier
    /// lookup.
    /// </summary>
    public static ArenaDefine GetArenaDefine(int medel)
    {
        ArenaDefine define = null;
        define = BattleFunc.GetGrade(medel);
        return define;
    }

    public void UpdateSelfInfo(pvp.PvpCountryRank rankInfo)
    {
        // Opens RankView, and shows the rank and medal after casting each to int.
        RankView.SetActive(true);
        Text_SelfRank.text = ((int)rankInfo.rank).ToString();
        Text_SelfMedal.text = ((int)rankInfo.player.medal).ToString();

        var r = new pvp.PvpMapRank();
        r.player = rankInfo.player;
        r.rank = rankInfo.rank;
        r.score = rankInfo.player.medal;
        // The second argument is true only while no friend-rank rows exist yet.
        FriendSelf.Init(rankInfo, RankFriendList.Count == 0);
    }

    public void InitRank(List<pvp.PvpCountryRank> rankList)
    {
        // Hides the template, destroys the old clones, then adds one clone per entry. Entries with
        // rank 1, 2 or 3 also fill the Rank1..Rank3 widgets and switch them on.
        RankModel.gameObject.SetActive(false);
        if (RankList.Count > 0)
        {
            for (int i = 0; i < RankList.Count; i++)
            {
                Destroy(RankList[i].gameObject);
            }
            RankList.Clear();
        }
        for (int i = 0; i < rankList.Count; i++)
        {

            GameObject newRank = (GameObject)Instantiate(RankModel.gameObject);
            newRank.transform.SetParent(RankModel.transform.parent);
            newRank.transform.localScale = RankModel.transform.localScale;
            newRank.transform.localPosition = RankModel.transform.localPosition;
            PvpMapRank newPvpRank = newRank.GetComponent<PvpMapRank>();
            newPvpRank.Init(rankList[i], false);

            if (rankList[i].rank == 1)
            {
                Rank1.gameObject.SetActive(true);
                Rank1.Init(rankList[i], false);
            }
            else if (rankList[i].rank == 2)
            {
                Rank2.gameObject.SetActive(true);
                Rank2.Init(rankList[i], false);
            }
            else if (rankList[i].rank == 3)
            {
                Rank3.gameObject.SetActive(true);
                Rank3.Init(rankList[i], false);
            }

            RankList.Add(newPvpRank);
            newRank.SetActive(true);
        }

    }

    public void InitFriendRank(List<pvp.PvpCountryRank> rankList)
    {

        if (RankFriendList.Count > 0)
        {
            for (int i = 0; i < RankFriendList.Count; i++)
            {
                Destroy(RankFriendList[i].gameObject);
            }
            RankFriendList.Clear();
        }

        for (int i = 0; i < rankList.Count; i++)
        {
            // Each friend row is made from RankFriendModel through UIManager.CloneChildren, not by
            // the manual Instantiate pattern used elsewhere in this class.
            PvpMapRank newRank = UIManager.CloneChildren<PvpMapRank>(RankFriendModel);
            newRank.Init(rankList[i], false);
            RankFriendList.Add(newRank);
        }
    }

    public void InitSeasonRank(List<pvp.PvpCountryRank> rankList)
    {
        // Same rebuild pattern as InitRank, but for last-season rows and without the top-three
        // widgets.
        RankSeasonModel.gameObject.SetActive(false);
        if (RankLastSeasonList.Count > 0)
        {
            for (int i = 0; i < RankLastSeasonList.Count; i++)
            {
                Destroy(RankLastSeasonList[i].gameObject);
            }
            RankLastSeasonList.Clear();
        }
        for (int i = 0; i < rankList.Count; i++)
        {

            GameObject newRankInfo = (GameObject)Instantiate(RankSeasonModel.gameObject);
            newRankInfo.transform.SetParent(RankSeasonModel.transform.parent);
            newRankInfo.transform.localScale = RankSeasonModel.transform.localScale;
            newRankInfo.transform.localPosition = RankSeasonModel.transform.localPosition;
            PvpMapRank Rank = newRankInfo.GetComponent<PvpMapRank>();
            Rank.Init(rankList[i], false);
            RankLastSeasonList.Add(Rank);
            newRankInfo.SetActive(true);
        }
    }

    public void InitReplayList(List<pvp.BattleField> replayInfo)
    {
        // The replay view opens even when replayInfo is null, and in that case it shows no rows.
        ReplayView.gameObject.SetActive(true);
        PvpReplayModel.gameObject.SetActive(false);
        if (PvpReplayList.Count > 0)
        {
            for (int i = 0; i < PvpReplayList.Count; i++)
            {
                Destroy(PvpReplayList[i].gameObject);
            }
            PvpReplayList.Clear();
        }
        if (replayInfo != null)
        {
            for (int i = 0; i < replayInfo.Count; i++)
            {
                GameObject newReplayInfo = (GameObject)Instantiate(PvpReplayModel.gameObject);
                newReplayInfo.transform.SetParent(PvpReplayModel.transform.parent);
                newReplayInfo.transform.localScale = PvpReplayModel.transform.localScale;
                newReplayInfo.transform.localPosition = PvpReplayModel.transform.localPosition;
                PvpBattleLog battleLog = newReplayInfo.GetComponent<PvpBattleLog>();
                battleLog.Init(replayInfo[i]);

                PvpReplayList.Add(battleLog);
                newReplayInfo.SetActive(true);
            }
        }

    }

    public void ShowTreasureBoxStatus()
    {
        if (BoxStatusList.Count > 0)
        {
            for (int i = 0; i < BoxStatusList.Count; i++)
            {
                Destroy(BoxStatusList[i].gameObject);
            }
        }
        // The list is emptied in every case so the count below starts from fresh clones.
        BoxStatusList.Clear();
        int count = 0;
        // Reads keys 1..Count of TreasureBoxDic and counts boxes with status 0 or 1. For example,
        // statuses {1:0, 2:1, 3:2} give a count of 2.
        for (int i = 1; i <= PvpSystem.Instance.TreasureBoxDic.Count; i++)
        {
            if (PvpSystem.Instance.TreasureBoxDic[i].status == 0 || PvpSystem.Instance.TreasureBoxDic[i].status == 1)
            {
                count++;
            }
        }
        ModelBoxStatus.gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            GameObject newBoxStatus = (GameObject)Instantiate(ModelBoxStatus.gameObject);
            newBoxStatus.transform.SetParent(ModelBoxStatus.transform.parent);
            newBoxStatus.transform.localScale = ModelBoxStatus.transform.localScale;
            newBoxStatus.transform.localPosition = ModelBoxStatus.transform.localPosition;
            // Each new slot moves to first sibling, so later slots sit before earlier ones. With 3
            // slots the hierarchy order is 3, 2, 1, and the template stays last.
            newBoxStatus.transform.SetAsFirstSibling();
            newBoxStatus.SetActive(true);
            TreasureBoxStatus v = newBoxStatus.GetComponent<TreasureBoxStatus>();
            v.Init(i + 1);
            BoxStatusList.Add(v);
        }
        // Six counted slots hide the unlock-slot button.
        if (count == 6)
        {
            Button_AddSlot.gameObject.SetActive(false);
        }
    }

    public void ShowArenaLvUp()
    {
    }

    void OnClickUnlock()
    {
        // The slot to buy is one past the current slot count: with 4 slots the index is 5. The Lua
        // BuyTreasureSlot call returns the crystal price in ret[1].
        int index = BoxStatusList.Count + 1;
        object[] ret = LuaManager.Instance.ConfigCall("BuyTreasureSlot", index);
        int needCrystalNumber = (int)(long)ret[1];
        DailyBuyView.Init(needCrystalNumber);
        // The index and price are captured when this handler runs, so OK pays for the slot shown
        // at that moment.
        DailyBuyView.Action_OnclickOk = () =>
        {
            PayCrystalForSlot(needCrystalNumber, index);
        };
    }

    private void PayCrystalForSlot(int needCrystalNumber, int index)
    {
        //跟GM确认解锁新的宝箱
        if (ItemSystem.Instance.GetItemCount(ItemId.Crystal) >= needCrystalNumber)
        {
            PvpSystem.Instance.CSGetPvpBuySlot(index);
            ItemSystem.Instance.UseItem(ItemId.Crystal, needCrystalNumber, false);
        }
        else
        {
            //弹出提示框
            //水晶不足,是否购买水晶？
            XTable t = new XTable();
            t["type"] = 1;
            t["info"] = "Common_Need_Crystal";
            t["ok"] = (Action)(() =>
                {
                    UIManager.Open(UIPanel.Shop, 3);
                });
            UIManager.Open(UIPanel.WinTwoButton, t);
        }
    }
}
