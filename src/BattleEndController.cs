/*
 * Builds the result screen shown after a battle ends. Open reads a type code and the Battle from
 * the first context table and hides every result widget. It then runs one of four initializers (1
 * pve, 2 endless, 3 invade, 4 pvp), which turns on the matching widgets, fills the ChestHelper
 * with rewards and may set heroExp. Open then starts the Run coroutine, which plays the rewards in
 * order: grade-up panels, hero experience, items outside chests, then the first chest's contents.
 * BlockGo stays active for the whole sequence and is cleared only at its end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalsatra;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake fetches ChestHelper from this same object, so the attribute guarantees the component is
/// there.
/// </summary>
[RequireComponent(typeof(ChestHelper))]
public class BattleEndController : UIController
{
    public GameObject WinGo;
    public GameObject LoseGo;
    public GameObject WinCupGo;
    public GameObject LoseCupGo;
    public GameObject StarGo;
    public List<GameObject> WinStarGo;
    public GameObject LoseStarGo;
    public GameObject EndlessGo;
    public Text EndlessWaveText;
    public Text EndlessScoreText;
    public GameObject EndlessScoreGo;
    public BattleEndHeroExp BattleEndHeroExp;

    public GameObject PvpMedalTips;
    public Text PvpMedalText;
    public GameObject PvpMedalGo;
    public Text HasGetExpToday;

    public Button ShareButton;
    public Button ReplayButton;
    public Button ReportButton;
    public Button RestartButton;
    public Button QuitButton;

    public RectTransform RewardsTr;
    public GameObject LootGo;
    public Transform ItemParent;
    public ItemIcon ItemPrefab;
    public GameObject ChestContentGo;
    public Transform ChestContentParent;
    public ItemIcon ChestContentPrefab;

    public GameObject BlockGo;

    /// <summary>
    /// Vertical anchored position for RewardsTr: the pve value applies only to type 1, and the
    /// other value to every other type.
    /// </summary>
    public float PveRewardsPosY = -380;
    public float PvpRewardsPosY = -260;

    private ChestHelper chestHelper;
    /// <summary>
    /// The battle whose result is shown; it is set in Open and is also used by the share and replay
    /// buttons.
    /// </summary>
    private Battle battle;
    /// <summary>
    /// Experience for Run to animate. Open resets it to 0, and only the initializers set it, so it
    /// stays 0 unless one of them finds experience to grant.
    /// </summary>
    private int heroExp;
    /// <summary>
    /// Battle kind code taken from the context. The initializer each value triggers gives the
    /// meaning: 1 pve, 2 endless, 3 invade, 4 pvp. The buttons branch on it too.
    /// </summary>
    private int type;

    private void Awake()
    {
        // Listeners are added once here rather than in Open, so reopening the panel does not stack
        // duplicate handlers.
        chestHelper = GetComponent<ChestHelper>();
        ShareButton.onClick.AddListener(OnclickShare);
        ReplayButton.onClick.AddListener(OnclickReplay);
        RestartButton.onClick.AddListener(OnclickRestart);
        QuitButton.onClick.AddListener(OnclickQuit);
    }

    #region UI function
    public override void Open()
    {
        base.Open();

        // Restores normal speed, because Run waits with scaled WaitForSeconds and would stall at a
        // time scale of 0.
        Time.timeScale = 1;

        // Contexts[0] must be an XTable holding "type" and "battle"; the initializers and Run read
        // more keys from this same table.
        XTable msg = Contexts[0] as XTable;
        type = (int)msg["type"];
        battle = msg["battle"] as Battle;
        GuideManager.Instance.InvokeAction(GuideAction.OnBattleEnd);

        // Every result widget starts hidden so nothing from an earlier opening remains; the
        // initializer below re-enables only what its battle kind needs.
        WinGo.SetActive(false);
        LoseGo.SetActive(false);
        StarGo.SetActive(false);
        EndlessGo.SetActive(false);
        EndlessScoreGo.SetActive(false);
        PvpMedalTips.SetActive(false);
        PvpMedalGo.SetActive(false);
        HasGetExpToday.gameObject.SetActive(false);
        ChestContentGo.SetActive(false);

        LootGo.SetActive(false);

        WinStarGo.ForEach(go => go.SetActive(false));
        LoseStarGo.SetActive(false);

        WinCupGo.SetActive(false);
        LoseCupGo.SetActive(false);

        // Invade results (type 3) offer no share or replay. Report exists only for pvp, and
        // restart only for pve and endless.
        ShareButton.gameObject.SetActive(type != 3); //不显示分享录像按钮
        ReplayButton.gameObject.SetActive(type != 3);
        ReportButton.gameObject.SetActive(type == 4);
        RestartButton.gameObject.SetActive(type == 1 || type == 2);

        heroExp = 0;
        // Clearing the helper with an empty list keeps an earlier opening's rewards out of Run's
        // HasChest and HasNotInChestItem checks.
        chestHelper.SetItems(new List<ItemModel>());
        RewardsTr.anchoredPosition = new Vector2(RewardsTr.anchoredPosition.x, type == 1 ? PveRewardsPosY : PvpRewardsPosY);

        // At most one initializer runs; an unknown type leaves every widget hidden and heroExp at
        // 0.
        if(type == 1) InitPve();
        else if (type == 2) InitEndless();
        else if (type == 3) InitInvade();
        else if (type == 4) InitPvp();

        if (heroExp > 0)
        {
            // The hero shown is the one on the currently enabled card set.
            int heroId = CardSetSystem.Instance.GetCardSetEnable().m_hero;
            HeroModel hmd = HeroSystem.Instance.GetHero(heroId);
            BattleEndHeroExp.SetHero(hmd);
            BattleEndHeroExp.SetHeroVisible(true);
        }
        else
        {
            BattleEndHeroExp.SetHeroVisible(false);
        }

        // Run is started last because it reads chestHelper and heroExp as the initializer left
        // them.
        StartCoroutine(Run());
    }
    public override void Close()
    {
        base.Close();

        BattleSystem.Instance.OnResultEnd();
    }
    #endregion

    #region Battle result
    private void InitPve()
    {
        int star = battle.BattleResult.Star;
        // Any star count above zero is a win, and zero stars is a loss.
        bool win = star > 0;
        WinGo.SetActive(win);
        LoseGo.SetActive(!win);

        var checkpoint = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID);
        int difficult = checkpoint.Difficult;
        StarGo.SetActive(difficult == 1); //难度简单的关卡，显示星级

        Dictionary<int, ItemModel> itemDict = null;
        // Progress, analytics and rewards change only for a live battle; a replay leaves itemDict
        // null, so no loot appears.
        if (!battle.BattleInfo.IsReplay)
        {
            int battleScore = battle.BattleResult.PveCampaignScore();
            DataAnalytics.Instance.OnBattleEnd(battle.BattleResult);

            itemDict = PveSystem.Instance.UpdatePveProgress(checkpoint, star, battleScore, battle.BattleInfo.Result);
        }

        if (win)
        {
            WinStarGo.ForEach(go => go.SetActive(false));
            WinCupGo.SetActive(difficult > 1); //难度非简单关卡，显示奖杯
            if (difficult == 1)
            {
                // Lights one slot per star from the start; for example, star 2 turns on
                // WinStarGo[0] and WinStarGo[1].
                for (int i = 0; i < star; i++)
                {
                    WinStarGo[i].SetActive(true);
                }
            }

            if (!battle.BattleInfo.IsReplay && itemDict != null && itemDict.Count > 0)
            {
                var items = new List<ItemModel>();
                // Item id 3 is split off, and the count of the first such entry becomes heroExp
                // for the hero bar. Every other item goes to the chest display.
                items.AddRange(itemDict.Values.Where(item => item.m_id != 3));
                var heroExpItems = itemDict.Values.Where(item => item.m_id == 3);
                if (heroExpItems.Count() > 0)
                {
                    heroExp = heroExpItems.First().m_count;
                }

                SetChest(items);
            }
        }
        else
        {
            bool isCup = difficult > 1; //难度非简单的关卡，显示奖杯
            LoseStarGo.SetActive(!isCup);
            LoseCupGo.SetActive(isCup);
        }
    }

    private void SetChest(List<ItemModel> rewards)
    {
        // Sorts in place. Items whose config type is 5 or 6 go after all others, and each group is
        // ordered by ascending type. For example, types [6, 2, 5, 1] become [1, 2, 5, 6], and [5,
        // 3] becomes [3, 5]. Entries of equal type have no guaranteed order, because List.Sort is
        // unstable.
        rewards.Sort((a, b) =>
        {
            int type_a = ResManager.Config.GetItemByid(a.m_id).item_type;
            int type_b = ResManager.Config.GetItemByid(b.m_id).item_type;
            bool last_a = type_a == 5 || type_a == 6, last_b = type_b == 5 || type_b == 6;
            if (last_a != last_b) return last_a ? 1 : -1;
            return type_a.CompareTo(type_b);
        });

        LootGo.SetActive(true);
        chestHelper.SetItems(rewards);
        chestHelper.InitAllItemNodes(ItemParent, ItemPrefab);
    }

    private void InitPvp()
    {
        XTable msg = Contexts[0] as XTable;

        // Win or loss comes from the message's game_state here, while pve and invade derive it
        // from stars.
        GameState gamestate = (GameState)(int)msg["game_state"];
        WinGo.SetActive(gamestate == GameState.Win);
        LoseGo.SetActive(!(gamestate == GameState.Win));
        MailTo mail = ReportButton.GetComponent<MailTo>(); //举报
        mail.Type = MailTo.MailType.ReportPvp;
        // The report mail carries the opponent's name and uid and this battle's log id, so a
        // report points at this match.
        mail.SetAttribute(battle.BattleInfo.OpponentBattle.BattleInfo.Playerinfo.name,
                          battle.BattleInfo.OpponentBattle.BattleInfo.Playerinfo.uid,
                          battle.BattleInfo.LogID);

        int guide_id = GuideManager.Instance.pvp_guide_id;
        // A nonzero pvp guide id means a guide reward is due, so it is requested from the server
        // and also built locally as a chest.
        if (guide_id != 0)
        {
            ReceiveGuideReward.request req = new ReceiveGuideReward.request();
            req.guide_id = guide_id;
            NetManager.Instance.SendToServer(req, 127);

            List<ItemModel> itemlist = new List<ItemModel>();
            var rwd_guide = ResManager.Config.GetGuideByid(guide_id);
            // The guide's reward list alternates item id and count; [10, 5, 20, 1] yields 5 of
            // item 10 and 1 of item 20, and an odd trailing entry is skipped by the Count - 1
            // bound.
            for (int i = 0; i < rwd_guide.Rewards.Count - 1; i += 2)
            {
                itemlist.Add(new ItemModel(rwd_guide.Rewards[i], rwd_guide.Rewards[i + 1]));
            }
            int id = itemlist.Count == 0 ? 0 : 6913;//产生待领取的大宝箱
            Chest chest = new Chest { id = id, items = itemlist };
            // Writing the chest into msg lets the win branch below show it, replacing any chest
            // the message already held.
            msg["chest"] = chest;
        }

        if (gamestate == GameState.Win)
        {
            int daily_victory_count = (int)msg["daily_victory_count"];
            // The shown daily count is capped at the configured limit and turns red once exceeded;
            // with a limit of 10 and 12 wins it shows 10 of 10 in red.
            if (daily_victory_count > ResManager.Config.GetCommon().PvpDailyRewardTime)
            {
                daily_victory_count = ResManager.Config.GetCommon().PvpDailyRewardTime;
                HasGetExpToday.color = Color.red;
            }
            HasGetExpToday.text = UILocalize.Get("PVP_Tip_Exp_limit", daily_victory_count, ResManager.Config.GetCommon().PvpDailyRewardTime);
            HasGetExpToday.gameObject.SetActive(true);

            heroExp = (int)msg["hero_exp"];

            int hero_medal = (int)msg["hero_medal"]; //奖励 pvp 勋章
            PvpMedalGo.SetActive(true);
            // Non-negative medal changes get a plus sign, and negatives keep their own minus: 5
            // shows "+5", and -3 shows "-3".
            if (hero_medal >= 0)
                PvpMedalText.text = "+" + hero_medal.ToString();
            else
                PvpMedalText.text = hero_medal.ToString();

            if (msg["chest"] != null)
            {
                Chest chest= msg["chest"] as Chest;
                // Only a chest is passed, with no loose items, so Run will open it at the end of
                // the sequence.
                chestHelper.SetItems(new List<ItemModel>(), new List<Chest> { chest });
                chestHelper.InitAllItemNodes(ItemParent, ItemPrefab);
                LootGo.SetActive(true);
            }
            
        }
        else
        {
            LootGo.SetActive(true);
            // On a loss the loot area stays active but its Loot child is hidden.
            LootGo.transform.FindChild("Loot").gameObject.SetActive(false);
            HasGetExpToday.gameObject.SetActive(false);
            PvpMedalGo.SetActive(true);
            int hero_medal = (int)msg["hero_medal"]; //奖励 pvp 勋章
            if (hero_medal >= 0)
                PvpMedalText.text = "+" + hero_medal.ToString();
            else
                PvpMedalText.text = hero_medal.ToString();
        }
    }

    private void InitEndless()
    {
        EndlessGo.SetActive(true);
        EndlessScoreGo.SetActive(true);

        var checkpoint = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID);
        // The wave shown is one-based, so CurWave 4 shows wave 5; without a spawn manager it falls
        // back to 1.
        int wave = battle.SpawnManager == null ? 1 : battle.SpawnManager.CurWave + 1;
        EndlessWaveText.text = UILocalize.Get("Pve_Endless_Tips_Wave", wave);
        int totalScore = battle.BattleResult.PveEndlessScore();
        EndlessScoreText.text = totalScore.ToString();

        if (!battle.BattleInfo.IsReplay)
        {
            // For live runs, the wave and score update branch progress. The reward dictionary it
            // returns is split as in pve, with id 3 giving heroExp.
            Dictionary<int, ItemModel> itemDict = PveSystem.Instance.UpdatePveBranchProgress(checkpoint, wave, totalScore, battle.BattleInfo.Result);
            if (itemDict != null && itemDict.Count > 0)
            {
                List<ItemModel> items = new List<ItemModel>();
                items.AddRange(itemDict.Values.Where(item => item.m_id != 3));
                SetChest(items);

                ItemModel heroExpItem = itemDict.Values.Where(item => item.m_id == 3).FirstOrDefault();
                if (heroExpItem != null)
                {
                    heroExp = heroExpItem.m_count;
                }
            }
        }
    }

    private void InitInvade()
    {
        int star = battle.BattleResult.Star;
        bool win = star > 0;
        WinGo.SetActive(win);
        LoseGo.SetActive(!win);

        // Rewards appear only for a live win. A chest list in the message is shown as chests;
        // otherwise the items PveSystem holds for the current invasion are shown directly.
        if (!battle.BattleInfo.IsReplay && win)
        {
            var msg = Contexts[0] as XTable;
            if (msg["chest"] != null)
            {
                chestHelper.SetItems(new List<ItemModel>(), msg["chest"] as List<Chest>);
                LootGo.SetActive(true);
                chestHelper.InitAllItemNodes(ItemParent, ItemPrefab);
            }
            else
            {
                var items = PveSystem.Instance.m_cur_invade_reward;

                SetChest(items);
            }

            heroExp = PveSystem.Instance.m_cur_invade_heroexp;
        }
    }
    #endregion

    #region button function
    private void OnclickShare()
    {
        ShareButton.gameObject.SetActive(false); //回放没有保存录像id，只能点一次分享，点击以后就不能再分享了
        // Both the battle system and the share manager get the log id; ShareRecord's flag is true
        // only for pvp.
        BattleSystem.Instance.ShareReplay(battle.BattleInfo.LogID, true);

        ShareManager.Ins.ShareRecord(battle.BattleInfo.LogID, type == 4);
    }

    private void OnclickRestart()
    {
        UIManager.GetUI<BattleController>(UIPanel.Battle).Restart();
    }
    private void OnclickQuit()
    {
        // This panel closes first. With SkipPve set after a pve battle, all panels but main are
        // closed and main reopens, instead of exiting through the battle panel.
        UIManager.Close(this);
        if (Setting.SkipPve && type == 1)
        {
            UIManager.CloseAllButMain();
            UIManager.Open(UIPanel.Main);
        }
        else
            UIManager.GetUI<BattleController>(UIPanel.Battle).Exit();
    }
    private void OnclickReplay()
    {
        // The local named battle is the battle panel, which is why this controller's own battle is
        // reached as this.battle below.
        BattleController battle = UIManager.GetUI<BattleController>(UIPanel.Battle);
        // Pvp replays close every UI and fetch the log from the server by id, while pve replays
        // close only this panel and restart locally from the stored battle info.
        if (type == 4)
        {
            BattleSystem.Instance.m_battle_type = BattleType.ReplayPvp;
            battle.CleanBattle(true);
            UIManager.CloseAll();
            var msg = new GetPvpBattleLog.request();
            msg.log_id = battle.battle.BattleInfo.LogID;
            NetManager.Instance.SendToServer(msg, (int)SPName.CGetpvpbattlelog);
        }
        else
        {
            BattleSystem.Instance.m_battle_type = BattleType.ReplayPve;
            UIManager.Close(this);
            battle.CleanBattle(true);
            battle.Replay(this.battle.BattleInfo);
        }
    }
    #endregion

    private IEnumerator Run()
    {

        // Blocks input for the whole sequence. Both endings below clear it, and the chest path
        // clears it only when the chest callback runs.
        BlockGo.SetActive(true);

        // Shows the count on every icon, then hides it on the first child when a chest exists,
        // since that child is treated as the chest.
        for (int i = 0; i < ItemParent.childCount; i++)
        {
            ItemIcon icon = ItemParent.GetChild(i).GetComponent<ItemIcon>();
            icon.m_text_count.gameObject.SetActive(true);
        }
        if (chestHelper.HasChest)
        {
            ItemIcon icon = ItemParent.GetChild(0).GetComponent<ItemIcon>();
            icon.m_text_count.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(2.5f);

        XTable msg = Contexts[0] as XTable;
        // A grade-up opens its panel, then polls once a second until it and any new-item panel
        // that follows are closed.
        if (msg["grade_up"] != null && (bool)msg["grade_up"])
        {
            UIManager.Open(UIPanel.PvpGradeUp, msg["grade_up_item"]);
            while (UIManager.Instance.IsOpened(UIPanel.PvpGradeUp)) yield return new WaitForSeconds(1f);
            while (UIManager.Instance.IsOpened(UIPanel.ShowNewPvpItem)) yield return new WaitForSeconds(1f);
        }

        if (heroExp > 0)
        {
            // The experience animation is awaited. The wait on the hero level-up panel that
            // follows runs even when no experience was granted.
            yield return BattleEndHeroExp.AddHeroExp(heroExp);
        }
        while (UIManager.Instance.IsOpened(UIPanel.ShowHeroUp)) yield return new WaitForSeconds(1f);

        if (chestHelper.HasNotInChestItem)
        {
            // Items outside chests are used first, and the loop waits until the tips queue is
            // empty.
            chestHelper.UseNotInChestItems();
            while (UIManager.Instance.m_tips_panels.Count > 0) yield return new WaitForSeconds(1f);
        }

        if (chestHelper.HasChest)
        {
            // Only the first chest's contents are listed; icons are cloned into ChestContentParent
            // once OpenChest's callback fires.
            chestHelper.OpenChest(true, () =>
            {
                List<ItemModel> contents = chestHelper.GetFirstChestContent();
                ChestContentGo.SetActive(true);
                UIManager.ClonePrefab(ChestContentParent, ChestContentPrefab.gameObject, contents.Count);
                for (int i = 0; i < contents.Count; i++)
                {
                    ItemIcon item = ChestContentParent.GetChild(i).GetComponent<ItemIcon>();
                    item.UpdateIcon(contents[i]);
                }
                BlockGo.SetActive(false);
            });
        }
        else
        {
            BlockGo.SetActive(false);
        }
    }
}
