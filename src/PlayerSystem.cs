/*
 * Keeps the local player model and the server exchanges around it: loading, medals and experience,
 * renaming, purchase counts, pokedex unlocks, visiting other players, friend binding and its
 * rewards, the monthly card, intro gift and guide progress. Outgoing requests go through
 * NetManager with a numeric message code, and the matching response handler (OnLoadPlayer,
 * SCGetPokedex, SC_BindRewardResult and so on) updates m_player or opens UI. Most members read
 * m_player, so they require a loaded player first. Rename and visit requests park their callback
 * and argument in fields until the response arrives, so only one of each can be pending at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using SprotoType;
using Sproto;
using table;
using System;
using Object = UnityEngine.Object;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using Zalsatra;

public class PlayerSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other systems reach this component through it.
    /// </summary>
    public static PlayerSystem Instance;
    /// <summary>
    /// Null until OnLoadPlayer or TestLoad builds a new model, which replaces the whole object
    /// instead of updating it.
    /// </summary>
    public PlayerModel m_player;

    public UnityEvent m_action_medal_changed = new UnityEvent();
    public UnityEvent m_on_player_loaded = new UnityEvent();
    public UnityEvent on_player_exp_change = new UnityEvent();
    public UnityEvent on_player_level_change = new UnityEvent();
    public UnityEvent on_monthly_card_change= new UnityEvent(); 
    public UnityEvent on_package_change= new UnityEvent();
    public void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 本地增加奖杯
    /// </summary>   
    public void AddMedal(int medal)
    {
        // Zero is a no-op, so no event or platform score update fires for it.
        if (medal == 0)
        {
            return;
        }
        Debug.Log("AddMedal:" + medal);
        // Example: 50 medals plus -80 gives -30, which the clamp below turns into 0; the grade is
        // then recomputed from the clamped total.
        m_player.m_medal += medal;
        if (m_player.m_medal < 0)
        {
            m_player.m_medal = 0;
        }
        m_player.m_grade = BattleFunc.GetGrade(m_player.m_medal).Level;
        m_action_medal_changed.Invoke();
        PlatformServiceManager.Ins.SetScore(m_player.m_medal);

    }
    /// <summary>
    /// 增加经验
    /// </summary>    
    public void AddExp(int exp)
    {
        // Stops if the current level has no config row, so the threshold lookup below always finds
        // one.
        if (!ResManager.Config._player_levels.ContainsKey(m_player.m_level))
        {
            return;
        }
        if (exp != 0)
        {
            // The popup receives the gain together with the level and experience from before it is
            // applied.
            UIManager.Open(UIPanel.ShowPlayerExp, exp, m_player.m_level, m_player.m_exp);
        }
        m_player.m_exp += exp;  
        table.PlayerLevelDefine cur_player_level = ResManager.Config.GetPlayerLevelBylevel(m_player.m_level);  
        // On a level-up the threshold is subtracted and the leftover is rechecked by the AddExp(0)
        // call against the next level's threshold, so one large gain can cross several levels.
        // Example: threshold 100, exp 80, gain 150 gives 230, then 130 at the next level, then
        // that level's threshold is tested. If no next level exists, the subtraction still happens
        // but the level stays.
        if (m_player.m_exp >= cur_player_level.Exp)
        {
            m_player.m_exp -= cur_player_level.Exp;
            if (ResManager.Config._player_levels.ContainsKey(m_player.m_level + 1))
            {
                m_player.m_level++;
                // The items granted are those of the level just completed, read before the
                // increment.
                ItemSystem.Instance.AddItems(cur_player_level.items, true);
                on_player_level_change.Invoke();
                // Passing zero skips the popup and the level guard already holds, so this call
                // only re-tests the threshold.
                AddExp(0);
            }
        }
        // Fires once per recursion level, so a multi-level gain raises this event several times.
        on_player_exp_change.Invoke();
    }
    /// <summary>
    /// 加载游戏玩家
    /// </summary>    
    public void LoadPlayer()
    {      
            // The reply comes back through OnLoadPlayer.
            SprotoType.LoadPlayer.request request = new SprotoType.LoadPlayer.request();
            request.uid = AccountSystem.Instance.m_user_id;
            NetManager.Instance.SendToServer(request, 100);   
    }
    /// <summary>
    /// Builds a fresh model from the server data, then announces the load to listeners and
    /// AccountSystem before running OnLoadOver, which needs m_player in place.
    /// </summary>
    public void OnLoadPlayer(SprotoTypeBase body)
    {
        if (body == null)
        {
            return;
        }
        SprotoType.LoadPlayer.response response = (SprotoType.LoadPlayer.response)body;
        m_player = new PlayerModel();
        m_player.Init(response.player);
        m_on_player_loaded.Invoke();
        AccountSystem.Instance.OnLoadFinish();
        OnLoadOver();
       
    }
    void OnLoadOver()
    {
        PlatformServiceManager.Ins.Login();
        FBManager.Ins.OnPlayerLoad();
        GPManager.Ins.OnPlayerLoad();  
        // Reads m_player.m_player_id, so it must run after the model is created.
        CS_GetBindFriendInfo();     
    }
    Action<int> m_action_rename;
    string m_new_name;
    /// <summary>
    /// The callback and the name are kept until OnUseItemReName; a second call before the reply
    /// overwrites both.
    /// </summary>
    public void ReName(string name, Action<int> on_response)
    {
        m_action_rename = on_response;
        m_new_name = name;
        UseItemRename.request request = new UseItemRename.request();
        request.name = name;
        request.item_id = 1;
        NetManager.Instance.SendToServer(request, 107);
    }

    public void OnUseItemReName(SprotoTypeBase body)
    {
        UseItemRename.response response = (UseItemRename.response)body;
        // Code 0 is success here: the cost comes from the Lua config "RenameCost" for the current
        // rename count as a pair of longs (item type, count), that amount is consumed and the
        // stored name applied. The callback receives the code whether or not the rename succeeded.
        if (response.code == 0)
        {
            object[] ret = LuaManager.Instance.ConfigCall("RenameCost", Instance.m_player.m_rename_count);
            long type = (long)ret[0];
            long count = (long)ret[1];
            ItemSystem.Instance.UseItem((int)type, (int)count);
            m_player.m_name = m_new_name;
        }
        if (m_action_rename != null)
        {
            m_action_rename((int)response.code);
        }
    }
    public void OnOopsNotify(SprotoTypeBase body)
    {
        Debug.LogError("oopNotify");
        OopsNotify.request request = (OopsNotify.request)body;
        // The window receives the server code and a callback that reloads the level.
        UIManager.Open(UIPanel.WinOops, request.code, new Action(()=>{
            GameApp.ReloadLevel();
        }));
    }
    /// <summary>
    /// 通知商品购买
    /// </summary>    
    public event Action<int> on_goods_purched;
    /// <summary>
    /// 购买次数
    /// </summary>    
    public int GetPurchasedCount(int goodsID)
    {
        // Goods never bought have no entry and report 0.
        if (!m_player.m_purchaseRecords.ContainsKey(goodsID))
        {
            return 0;
        }
        return m_player.m_purchaseRecords[goodsID];
    }
    /// <summary>
    /// 购买商品
    /// </summary>    
    public void PurchaseGoods(int goodsID)
    {
        // First purchase creates the entry at 1; later ones increment it, then subscribers are
        // told the goods id.
        if (!m_player.m_purchaseRecords.ContainsKey(goodsID))
        {
            m_player.m_purchaseRecords.Add(goodsID, 1);
        }
        else
        {
            m_player.m_purchaseRecords[goodsID] += 1;
        }
        if (on_goods_purched != null)
        {
            on_goods_purched(goodsID);
        }
    }

    #region 测试用
    /// <summary>
    /// 测试用
    /// </summary>    
    public void TestLoad()
    {
        GameTime.GameSystemTime = 1493284518;

        System.Random r = new System.Random();

        m_player = new PlayerModel();
        m_player.m_player_id = 92432;
        m_player.m_name = "帮凶";
        m_player.m_country = 156;
        m_player.m_flag = 156;
        m_player.m_level = 15;
        m_player.m_exp = 0;
        m_player.m_heart_ts = GameTime.GameSystemTime;
        m_player.m_items.Add(1, new ItemModel(1, 5000));
        m_player.m_items.Add(2, new ItemModel(2, 500));
        m_player.m_items.Add(1002, new ItemModel(1002, 100));//英雄碎片
        m_player.m_items.Add(3003, new ItemModel(3003, 1));//腐木
        m_player.m_items.Add(9001, new ItemModel(9001, 100));//黑铁
        // System.Random.Next(1, 5) excludes its upper bound, so each checkpoint's second argument
        // is 1 to 4.
        m_player.m_check_points.Add(101, new CheckPointModel(101, r.Next(1, 5), 10));
        m_player.m_check_points.Add(102, new CheckPointModel(102, r.Next(1, 5), 10));
        m_player.m_check_points.Add(103, new CheckPointModel(103, r.Next(1, 5), 10));
        m_player.m_check_points.Add(104, new CheckPointModel(104, r.Next(1, 5), 10));
        m_player.m_check_points.Add(105, new CheckPointModel(105, r.Next(1, 5), 10));
        m_player.m_check_points.Add(106, new CheckPointModel(106, r.Next(1, 5), 10));
        m_player.m_check_points.Add(201, new CheckPointModel(201, r.Next(1, 5), 10));
        m_player.m_check_points.Add(202, new CheckPointModel(202, r.Next(1, 5), 10));
        m_player.m_check_points.Add(203, new CheckPointModel(203, r.Next(1, 5), 10));
        m_player.m_check_points.Add(204, new CheckPointModel(204, r.Next(1, 5), 10));
        m_player.m_check_points.Add(205, new CheckPointModel(205, r.Next(1, 5), 10));
        m_player.m_check_points.Add(206, new CheckPointModel(206, r.Next(1, 5), 10));
        m_player.m_check_points.Add(207, new CheckPointModel(207, r.Next(1, 5), 10));
        m_player.m_check_points.Add(208, new CheckPointModel(208, r.Next(1, 5), 10));
        m_player.m_check_points.Add(301, new CheckPointModel(301, r.Next(1, 5), 10));
        m_player.m_check_points.Add(302, new CheckPointModel(302, r.Next(1, 5), 10));
        m_player.m_check_points.Add(303, new CheckPointModel(303, r.Next(1, 5), 10));
        m_player.m_check_points.Add(304, new CheckPointModel(304, r.Next(1, 5), 10));
        m_player.m_check_points.Add(305, new CheckPointModel(305, r.Next(1, 5), 10));
        m_player.m_check_points.Add(306, new CheckPointModel(306, r.Next(1, 5), 10));
        m_player.m_check_points.Add(307, new CheckPointModel(307, r.Next(1, 5), 10));
        m_player.m_check_points.Add(308, new CheckPointModel(308, r.Next(1, 5), 10));
        m_player.m_check_points.Add(309, new CheckPointModel(309, r.Next(1, 5), 10));
        m_player.m_check_points.Add(310, new CheckPointModel(310, r.Next(1, 5), 10));
        m_player.m_check_points.Add(401, new CheckPointModel(401, r.Next(1, 5), 10));
        m_player.m_check_points.Add(402, new CheckPointModel(402, r.Next(1, 5), 10));
        m_player.m_check_points.Add(403, new CheckPointModel(403, r.Next(1, 5), 10));
        m_player.m_check_points.Add(404, new CheckPointModel(404, r.Next(1, 5), 10));
        m_player.m_check_points.Add(405, new CheckPointModel(405, r.Next(1, 5), 10));
        m_player.m_check_points.Add(406, new CheckPointModel(406, r.Next(1, 5), 10));
        m_player.m_check_points.Add(407, new CheckPointModel(407, r.Next(1, 5), 10));
        m_player.m_check_points.Add(408, new CheckPointModel(408, r.Next(1, 5), 10));
        m_player.m_check_points.Add(409, new CheckPointModel(409, r.Next(1, 5), 10));
        m_player.m_check_points.Add(410, new CheckPointModel(410, r.Next(1, 5), 10));
        m_player.m_check_points.Add(411, new CheckPointModel(411, r.Next(1, 5), 10));
        m_player.m_check_points.Add(412, new CheckPointModel(412, r.Next(1, 5), 10));
        m_player.m_medal = 3000;
        m_player.m_prop_info.Add(2000100, new PropItemInfo(2000100, 1));
        m_player.m_prop_info.Add(2000200, new PropItemInfo(2000200, 1));
        m_player.m_prop_info.Add(2000300, new PropItemInfo(2000300, 1));
        m_player.m_heroes.Add(1, new HeroModel(1, 30, 0, 3));
        m_player.m_heroes[1].UpdateSkillInfo();
        m_player.m_heroes.Add(3, new HeroModel(3, 30, 0, 3));
        m_player.m_heroes[3].UpdateSkillInfo();
        m_player.m_heroes.Add(2, new HeroModel(2, 30, 0, 3));
        m_player.m_heroes[2].UpdateSkillInfo();       
        m_player.m_heroes.Add(4, new HeroModel(4, 30, 0, 3));
        m_player.m_heroes[4].UpdateSkillInfo();     
        m_player.m_heroes.Add(5, new HeroModel(5, 30, 0, 3));
        m_player.m_heroes[5].UpdateSkillInfo();
        CardSetModel cardset = new CardSetModel(1, 1, new List<int>() { 101, 201});
        m_player.m_card_set = cardset;
        m_player.m_techs.Add(10100, new TechModel(10100, 12));
        m_player.m_techs.Add(10200, new TechModel(10200, 12));
        m_player.m_techs.Add(10300, new TechModel(10300, 12));
        m_player.m_techs.Add(10400, new TechModel(10400, 12));
        m_player.m_techs.Add(210110, new TechModel(210110, 5));
        m_player.m_techs.Add(210210, new TechModel(210210, 5));
        m_player.m_techs.Add(210310, new TechModel(210310, 5));
        m_player.m_techs.Add(210410, new TechModel(210410, 5));
        m_player.m_techs.Add(20100, new TechModel(20100, 12));
        m_player.m_techs.Add(20200, new TechModel(20200, 12));
        m_player.m_techs.Add(20300, new TechModel(20300, 12));
        m_player.m_techs.Add(20400, new TechModel(20400, 12));
        m_player.m_techs.Add(220110, new TechModel(220110, 5));
        m_player.m_techs.Add(220210, new TechModel(220210, 5));
        m_player.m_techs.Add(220310, new TechModel(220310, 5));
        m_player.m_techs.Add(220410, new TechModel(220410, 5));
        m_player.m_techs.Add(30100, new TechModel(30100, 12));
        m_player.m_techs.Add(30200, new TechModel(30200, 12));
        m_player.m_techs.Add(30300, new TechModel(30300, 12));
        m_player.m_techs.Add(30400, new TechModel(30400, 12));
        m_player.m_techs.Add(230110, new TechModel(230110, 5));
        m_player.m_techs.Add(230210, new TechModel(230210, 5));
        m_player.m_techs.Add(230310, new TechModel(230310, 5));
        m_player.m_techs.Add(230410, new TechModel(230410, 5));
        m_player.m_techs.Add(40100, new TechModel(40100, 12));
        m_player.m_techs.Add(40200, new TechModel(40200, 12));
        m_player.m_techs.Add(40300, new TechModel(40300, 12));
        m_player.m_techs.Add(40400, new TechModel(40400, 12));
        m_player.m_techs.Add(240110, new TechModel(240110, 5));
        m_player.m_techs.Add(240210, new TechModel(240210, 5));
        m_player.m_techs.Add(240310, new TechModel(240310, 5));
        m_player.m_techs.Add(240410, new TechModel(240410, 5));
        m_player.m_worker_list.AddRange(new List<int>() { 1, 2, 3 });        
        // Must run on an empty PokedexDic because InitAllPokedex uses Add, which throws on a key
        // already present.
        InitAllPokedex();
        m_on_player_loaded.Invoke();
        AccountSystem.Instance.OnLoadFinish();
    }
    #endregion

    #region 图鉴系统
    public void CSGetPokedex()
    {
        GetPokedex.request req = new GetPokedex.request();
        req.uid = AccountSystem.Instance.m_user_id;
        NetManager.Instance.SendToServer(req, 122);
    }
    public void CSUnlockPokedex(int pokedexid)
    {
        UnlockPokedex.request req = new UnlockPokedex.request();
        req.pokedexId = pokedexid;
        NetManager.Instance.SendToServer(req, 123);
    }
    public Dictionary<int, int> PokedexDic = new Dictionary<int, int>();
    /// <summary>
    /// Upserts each id with its status, so repeated responses overwrite instead of duplicating.
    /// </summary>
    public void SCGetPokedex(SprotoTypeBase body)
    {
        GetPokedex.response resp = (GetPokedex.response)body;
        foreach (var pokedexInfo in resp.pokedex_info)
        {
            if(PokedexDic.ContainsKey((int)pokedexInfo.id) == false)
            {
                PokedexDic.Add((int)pokedexInfo.id,(int)pokedexInfo.status);
            }
            else
            {
                PokedexDic[(int)pokedexInfo.id] = (int)pokedexInfo.status;
            }           
        }
    }
    /// <summary>
    /// With an empty dictionary this returns true; otherwise the first pass of the loop returns at
    /// once, false when the given id has status 0 and true otherwise. A non-empty dictionary must
    /// contain pokedexId, or the indexer throws.
    /// </summary>
    public bool IsPokedexFirstAppear(int pokedexId)
    {
        foreach (var pair in PokedexDic)
        {
            if (PokedexDic[pokedexId] == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }
    //登录初始化
    public void InitAllPokedex()
    {
        foreach(var item in ResManager.Config.Pokedex)
        {
            PokedexDic.Add(item.Id,0);
        }
    }
    /// <summary>
    /// When the entry is not an Enemy, a new default MonsterDefine is returned instead of null.
    /// </summary>
    public MonsterDefine GetMonsterInfo(int pokedexId)
    {
        PokedexDefine pokedex = ResManager.Config.GetPokedexById(pokedexId);
        MonsterDefine monster = new MonsterDefine();
        int pokedexType = pokedex.Type;
        int type_id = pokedex.Typeid;
        if (pokedexType == (int)EnumPokedex.Enemy)
        {
            monster = ResManager.Config.GetMonsterByid(type_id);
        }
        return monster;
    }
    /// <summary>
    /// When the entry is not a Tower, a new default TowerDefine is returned instead of null.
    /// </summary>
    public TowerDefine GetTowerInfo(int pokedexId)
    {
        PokedexDefine pokedex = ResManager.Config.GetPokedexById(pokedexId);
        TowerDefine tower = new TowerDefine();
        int pokedexType = pokedex.Type;
        int type_id = pokedex.Typeid;
        if (pokedexType == (int)EnumPokedex.Tower)
        {
            tower = ResManager.Config.GetTowerByid(type_id);
        }     
        return tower;
    }
    public void ShowNewTips(EnumPokedex type,List<int> typeIDList)
    {
        // Tips are raised only in online PvE battles; other battle types or offline mode do
        // nothing.
        if(BattleSystem.Instance.m_battle_type == BattleType.Pve && Setting.OffLine == false)
        {
            for (int i = 0; i < typeIDList.Count; i++)
            {
                switch (type)
                {
                    case EnumPokedex.Enemy:
                        ChooseToAddTips(typeIDList[i], EnumPokedex.Enemy);
                        break;
                    case EnumPokedex.Terrain:
                        ChooseToAddTips(typeIDList[i], EnumPokedex.Terrain);
                        break;
                    case EnumPokedex.Tower:
                        ChooseToAddTips(typeIDList[i], EnumPokedex.Tower);
                        break;
                    // Any other pokedex type is ignored for each id in the list.
                    default:
                        break;
                }
            }
        } 
    }
    /// <summary>
    /// For each configured entry of this type and type id that still has status 0, the whole config
    /// list is scanned again and every matching entry gets a battle tip, an unlock request (123)
    /// and status 1. Because status becomes 1 at once, later outer-loop matches fail the status
    /// test and are not repeated.
    /// </summary>
    void ChooseToAddTips(int typeId,EnumPokedex pokedexType)
    {
        foreach (var pokedex in ResManager.Config.Pokedex)
        {
            // PokedexDic must already hold every configured id (see InitAllPokedex), or this
            // indexer throws.
            if (pokedex.Type == (int)pokedexType && pokedex.Typeid == typeId && PokedexDic[pokedex.Id] == 0)
            {
                BattleController battle = UIManager.GetUI<BattleController>(UIPanel.Battle);                                               
                for (int i = 0; i < ResManager.Config.Pokedex.Count; i++)
                {
                    if (ResManager.Config.Pokedex[i].Typeid == typeId && ResManager.Config.Pokedex[i].Type == (int)pokedexType)
                    {
                        battle.AddTips(ResManager.Config.Pokedex[i].Id);//add tips                           
                        CSUnlockPokedex(ResManager.Config.Pokedex[i].Id);//send command to server                          
                        PokedexDic[ResManager.Config.Pokedex[i].Id] = 1;//change local dic                                                
                        MainController main = UIManager.GetUI<MainController>(UIPanel.Main);
                        PokedexController pokedexCtrl = UIManager.GetUI<PokedexController>(UIPanel.Pokedex);
                        main.m_obj_pokedex_new.SetActive(true);
                        if (pokedexType == EnumPokedex.Enemy)
                        {                            
                            pokedexCtrl.Obj_EnemyNew.SetActive(true);
                            pokedexCtrl.MonsterPokedexDic[ResManager.Config.Pokedex[i].Typeid].Obj_new.SetActive(true);
                        }
                        else
                        {                          
                            pokedexCtrl.Obj_TerrainNew.SetActive(true);
                            pokedexCtrl.TerrainPokedexDic[ResManager.Config.Pokedex[i].Typeid].Obj_new.SetActive(true);
                        }
                       
                    }
                }
            }
        }
    }
    #endregion

    #region 玩家信息
    int m_visit_player_id;
    /// <summary>
    /// The id and callback are stored for SCGetPlayerInfo; the request asks for this single uid
    /// (129).
    /// </summary>
    public void VisitPlayer(int player_id, Action<SprotoType.player.VisiPlayer> action)
    {
        m_visit_player_id = player_id;
        on_visit_receive = action;
        GetPlayerInfo.request req = new GetPlayerInfo.request();
        req.uids = new List<long>();
        req.uids.Add(player_id); 
        NetManager.Instance.SendToServer(req, 129);
    }
    Action<SprotoType.player.VisiPlayer> on_visit_receive;
    /// <summary>
    /// Acts only while a callback is pending and the response holds the stored id; the callback is
    /// then cleared, so later responses are ignored until the next VisitPlayer.
    /// </summary>
    public void SCGetPlayerInfo(SprotoTypeBase body)
    {
        GetPlayerInfo.response resp = (GetPlayerInfo.response)body;
        if (on_visit_receive != null)
        {
            if (resp.players.ContainsKey(m_visit_player_id))
            {
                UIManager.Open(UIPanel.InfoPlayer, resp.players[m_visit_player_id]);
                on_visit_receive(resp.players[m_visit_player_id]);
                on_visit_receive = null;
            }
        }
    }     
    public void CS_BindFriend(string inputCode)
    {
        BindFriend.request req = new BindFriend.request();
        req.playerId = Instance.m_player.m_player_id;
        req.bindCode = inputCode;
        NetManager.Instance.SendToServer(req, 133);
    }
    public void SC_BindFriendResult(SprotoTypeBase body)
    {
        if (body == null)
        {
            Debug.LogError("SC_BindFriendResult返回为null");
            return;
        }
        BindFriend.response resp = (BindFriend.response)body;
        // Unlike the rename response, code 0 is treated as failure here; any other code marks the
        // player bound and grants the returned items.
        if(resp.code == 0)
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Activity_Recruit_Error_Tip"));
        }
        else
        {
            m_player.m_BindStatus = true;
            ItemSystem.Instance.AddItems(resp.items);
        }
    }
    public void CS_GetBindReward(int gradeId,EnumRewardType ert)
    {
        GetBindReward.request req = new GetBindReward.request();
        req.rewardGrade = gradeId;
        req.rewardType = (int)ert;
        NetManager.Instance.SendToServer(req, 134);
    }
    public Action RewardGetCallBack;
    public void SC_BindRewardResult(SprotoTypeBase body)
    {
        GetBindReward.response resp = (GetBindReward.response)body;
        // Code 0 fails and code 1 succeeds; any other code does nothing, not even the callback.
        if(resp.code == 0)
        {
            UIManager.Instance.Tips.TipsRed("领取失败");
            return;
        }
        else if(resp.code == 1)
        {
            //抽一个箱子
            bool haschest = false;
            int chestid = 0;
            
            // If several chest items are returned, the last one scanned wins.
            foreach(var item in resp.items)
            {
                var data = ResManager.Config.GetItemByid((int)item.id);
                if(data.item_type == (int)ItemType.Chest)
                {
                    haschest = true;
                    chestid = (int)item.id;
                }
            }
            // With a chest, the remaining items are packed into that one chest and shown through
            // the chest panel instead of being added here; without one they are added directly.
            if(haschest)
            {                
                Chest chest = new Chest();
                List<Chest> chests = new List<Chest>();
                chest.id = chestid;
                List<ItemModel> items = new List<ItemModel>();
                for(int i = 0; i < resp.items.Count; i++)
                {
                    if((int)resp.items[i].id != chestid)
                    {
                        ItemModel item = new ItemModel();
                        item.m_id = (int)resp.items[i].id;
                        item.m_count = (int)resp.items[i].count;
                        items.Add(item);
                    }
                }

                chest.items = items;
                chests.Add(chest);
                XTable tabContent = new XTable();
                tabContent["chests"] = chests;
                UIManager.Open(UIPanel.Chest, tabContent);
            }
            else
            {
                ItemSystem.Instance.AddItems(resp.items);
            }
            // Runs after either success path.
            if(RewardGetCallBack != null)
            {
                RewardGetCallBack();
            }
        }
    }
    public void CS_GetBindFriendInfo()
    {
        GetBindFriendInfo.request req = new GetBindFriendInfo.request();
        req.playerId = m_player.m_player_id;
        NetManager.Instance.SendToServer(req, 135);
    }
    /// <summary>
    /// Add throws if a key is already in m_InviteInfos, so this expects to fill it once per loaded
    /// player.
    /// </summary>
    public void SC_FriendInfo(SprotoTypeBase body)
    {
        GetBindFriendInfo.response resp = (GetBindFriendInfo.response)body;
        if (resp.HasBindFriend_info)
        {
            foreach (var item in resp.bindFriend_info)
            {
                m_player.m_InviteInfos.Add((int)item.Key, item.Value);
            }
        }        
    }

    

    #region 月卡
    public void SC_ReceiveMonthlyCard(SprotoTypeBase body)
    {
        SprotoType.ReceiveMonthlyCard.response resp = (SprotoType.ReceiveMonthlyCard.response) body;
        // Code 0 is success: the card state is refreshed, a ChestHelper is attached to this
        // GameObject if missing, non-chest items are used and the chests opened.
        if (resp.code == 0)
        {
            m_player.InitMonthlyCard(resp.monthly_card_info);
            var helper = XUtility.AddMissingComponent<ChestHelper>(this.gameObject);
            helper.SetItems(Common.ConvertToItemModels(resp.items), Common.ConverToChestList(resp.chests));
            helper.UseNotInChestItems();
            helper.OpenChest(true);     
        }
    }
    #endregion
    #region 试炼礼包首次进入推送
    public void SC_IntroduceGiftNotify(SprotoTypeBase body)
    {
        SprotoType.IntroduceGiftNotify.request req = (SprotoType.IntroduceGiftNotify.request) body;
       
        // The single info is wrapped in a one-element array for InitIntroduceGift.
        m_player.InitIntroduceGift(new []{req.introduce_info});
    }
    #endregion
    public void CSGuideUpdate()
    {
        GuideUpdate.request req = new GuideUpdate.request();
        // Sends the locally held guide progress as is (138).
        req.guide_progress = m_player.m_guide_progress;
        NetManager.Instance.SendToServer(req, 138);
    }
    #endregion
}
