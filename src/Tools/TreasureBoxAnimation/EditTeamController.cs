/*
 * Builds and runs the pre-battle team editor, where the player picks one hero and a set of towers
 * to fill the card slots before starting a fight. Open reads the battle type, checkpoint id and
 * map info from Contexts and sorts the map's limits into three fields. It then sets the slot
 * count, builds the slot row and prepares the branch card set, and RefreshIcons rebuilds every
 * list. When a UseConfig limit is present, the heroes and towers come from that limit's
 * BattleConfig and edits go to CardSetSystem's branch card set. Otherwise they come from the
 * player's own data and the enabled card set. The fight button checks for locks and empty slots,
 * and SureFight then starts the battle that fits the battle type.
 */
using System.Collections.Generic;
using Zalsatra;
using UnityEngine;
using UnityEngine.UI;
using table;
/// <summary>
/// 表示是pve战斗编队选择的界面
/// </summary>
public class EditTeamController : UIController
{
    /// <summary>
    /// 返回的按钮, 更新英雄队伍到我自己的战斗数据. 之后关闭编队界面
    /// </summary>
    public Button m_button_back;
    /// <summary>
    /// 加载英雄界面
    /// </summary>
    public EditTeamHero m_hero_model;
    /// <summary>
    /// 加载防御卡片
    /// </summary>
    public EditTeamTower m_tower_model;
    /// <summary>
    /// 我自己的英雄卡片
    /// </summary>
    public EditTeamHero m_hero_team;
    /// <summary>
    /// 加载防御卡片
    /// </summary>
    public EditTeamTower m_hero_team_model;
    /// <summary>
    /// Template for one card slot; LoadGrid clones it once per slot, and Awake hides the template
    /// itself.
    /// </summary>
    public EditTeamGrid m_grid_model;
    public GameObject m_obj_condition;
    /// <summary>
    /// 开战按钮
    /// </summary>
    private Image m_image_fight;
    /// <summary>
    /// Its Image is cached in Awake as m_image_fight so RefreshFightButton can gray it out, and its
    /// clicks go to OnclickFinght.
    /// </summary>
    public Button m_button_fight;
    /// <summary>
    /// 表示当前的战斗类型
    /// </summary>
    private BattleType m_battle_type;
    /// <summary>
    /// 表示当前对战的情况
    /// </summary>
    private CheckPointDefine m_check_point;
    /// <summary>
    /// Set only when a Pve battle is opened, from Contexts[2]; SureFight reads its Invade flag to
    /// choose the invade path.
    /// </summary>
    private MapInfo m_map_info;
    /// <summary>
    /// 表示当前卡槽上限
    /// </summary>
    private int m_grid_count;

    /// <summary>
    /// 防御塔禁用的限制
    /// </summary>
    private MapLimitDefine m_limit_TowerFrobidde;
    /// <summary>
    /// 英雄和战场的裁剪
    /// </summary>
    private MapLimitDefine m_limit_UseDisposeData;
    /// <summary>
    /// 表示的卡槽的限制
    /// </summary>
    private MapLimitDefine m_limit_CardSlotLimit;
    /// <summary>
    /// 有未解锁的棋子
    /// </summary>
    private bool m_tower_lock;

    /// <summary>
    /// 英雄的所有节点
    /// </summary>
    private Dictionary<HeroType, EditTeamHero> m_heroes = new Dictionary<HeroType, EditTeamHero>();
    /// <summary>
    /// 当前的炮塔界面
    /// </summary>
    private Dictionary<int, EditTeamTower> m_towers = new Dictionary<int, EditTeamTower>();
    /// <summary>
    /// 卡组中拥有的炮塔
    /// </summary>
    private Dictionary<int, EditTeamTower> m_card_set_towers = new Dictionary<int, EditTeamTower>();
    /// <summary>
    /// 卡组的节点
    /// </summary>
    private List<EditTeamGrid> m_grids = new List<EditTeamGrid>();

    /// <summary>
    /// 开始的时候给一些预设事件注册
    /// </summary>
    private void Awake()
    {
        // Both buttons are wired once here, so repeated Open calls do not add duplicate listeners.
        m_button_back.onClick.AddListener(OnclickBack);
        m_button_fight.onClick.AddListener(OnclickFinght);
        // The templates are hidden so they never show as list entries themselves; visible entries
        // are clones made by UIManager.CloneChildren.
        this.m_hero_model.gameObject.SetActive(false);
        this.m_tower_model.gameObject.SetActive(false);
        this.m_grid_model.gameObject.SetActive(false);
        this.m_hero_team_model.gameObject.SetActive(false);
        // Both system events redraw the lists through RefreshIcons, so changes to card sets or
        // heroes made elsewhere are reflected while the panel exists.
        CardSetSystem.Instance.on_card_set_changed.AddListener(this.RefreshIcons);
        HeroSystem.Instance.on_hero_change.AddListener(this.RefreshIcons);
        this.m_image_fight = this.m_button_fight.GetComponent<Image>();
        this.m_obj_condition.SetActive(false);
    }
    /// <summary>
    /// 表示打开界面
    /// </summary>
    public override void Open()
    {
        base.Open();
        int _check_Point;
        //当前的战斗类型
        this.m_battle_type = (BattleType)this.Contexts[0];
        //清除当前的战斗限制类型
        this.m_limit_TowerFrobidde = null;
        this.m_limit_UseDisposeData = null;
        this.m_limit_CardSlotLimit = null;
        if (this.m_battle_type == BattleType.Pve)
        {
            //第二个参数是战斗id
            _check_Point = (int)this.Contexts[1];
            //这个是第三个参数是关卡对战信息
            this.m_map_info = (MapInfo)this.Contexts[2];

            //表示根据战斗id得到当前的所有的信息
            this.m_check_point = ResManager.Config.GetCheckPointByid(_check_Point);

            // Only a ConfigTableLimit entry is read; each float in LimitPara is truncated to an
            // int and used as a limit id. Each limit fills the field for its type, so if two ids
            // share a type, the later one wins, and other types are ignored.
            if (this.m_map_info.MapLimitInfos.LimitDataDic.ContainsKey(EnumLimitType.ConfigTableLimit))
            {
                LimitInfo limit_info = m_map_info.MapLimitInfos.LimitDataDic[EnumLimitType.ConfigTableLimit];
                foreach (float para in limit_info.LimitPara)
                {
                    int limit_id = (int)para;
                    MapLimitDefine limit_define = ResManager.Config.GetMapLimitByID(limit_id);
                    if (limit_define.MapLimitType == MapLimitType.BanTower)
                        this.m_limit_TowerFrobidde = limit_define;
                    else if (limit_define.MapLimitType == MapLimitType.UseConfig)
                        this.m_limit_UseDisposeData = limit_define;
                    else if (limit_define.MapLimitType == MapLimitType.SlotCountLimit)
                        this.m_limit_CardSlotLimit = limit_define;
                }
            }
        }
        else if (this.m_battle_type == BattleType.Pvp)
        {
            string _target_id;
            //第二个参数是战斗的玩家信息
            _target_id = (string)this.Contexts[1];
        }

        // Slot count rule: without a slot limit it is the full CardSetCount, otherwise it is the
        // limit's count. For example, CardSetCount 8 with a limit of 5 gives m_grid_count 5.
        if (this.m_limit_CardSlotLimit == null)
            this.m_grid_count = CardSetSystem.Instance.CardSetCount;
        else
        {
            int slotCount = this.m_limit_CardSlotLimit.GetSlotCount();
            this.m_grid_count = slotCount;
        }

        // The order matters: LoadGrid needs m_grid_count, and SetBranchCardSet must fill
        // m_card_set_branch before RefreshIcons, because LoadCardSet reads it whenever a UseConfig
        // limit is present.
        LoadGrid();
        //分支战斗
        this.SetBranchCardSet();
        this.RefreshIcons();
    }
    public override void Close()
    {
        base.Close();
    }
    /// <summary>
    /// Escape behaves exactly like the back button.
    /// </summary>
    public override void OnClickEscape()
    {
        this.OnclickBack();
    }
    /// <summary>
    /// 设置分支当前卡组
    /// </summary>
    private void SetBranchCardSet()
    {
        // Runs only with a UseConfig limit. It prepares CardSetSystem.m_card_set_branch so that it
        // holds only the hero and towers the limit's BattleConfig allows.
        if (m_limit_UseDisposeData != null)
        {

            //声明具体的卡组模型
            CardSetModel _branch_card_model = null;
            if (this.m_check_point != null && this.m_check_point.Difficult == 0)
            {
                // For a checkpoint with Difficult 0, a card set saved earlier by SureFight under
                // this checkpoint id is reused as is; the early return skips the filtering below.
                _branch_card_model = SaveManager.Instance.GetEndlessCardSet(this.m_check_point.id);
                if (_branch_card_model != null)
                {
                    CardSetSystem.Instance.m_card_set_branch = _branch_card_model;
                    return;
                }
            }
            if (_branch_card_model == null)
            {
                //在这里复制对应的卡组
                _branch_card_model = CardSetSystem.Instance.CopyCardSetBranch();
            }
            BattleConfig _battle_config = m_limit_UseDisposeData.GetBattleConfig();
            // If the branch hero is not in the config, it is replaced by the config's FirstHero.
            if (!_battle_config.m_heroes.ContainsKey(_branch_card_model.m_hero))
            {
                _branch_card_model.m_hero = _battle_config.FirstHero;
            }
            List<int> _saves = new List<int>();
            // Keeps only towers the config lists, in their original order. For example, towers
            // [3,7,9] with config towers {3,9} become [3,9].
            foreach (int tower in _branch_card_model.m_towers)
            {
                if (_battle_config.m_towers.Contains(tower))
                {
                    _saves.Add(tower);
                }
            }
            _branch_card_model.m_towers = _saves;
        }
    }
    /// <summary>
    /// 刷新加载图片 卡组  炮塔
    /// </summary>
    public void RefreshIcons()
    {
        // LoadHero and LoadTower run before LoadCardSet because LoadCardSet sets the using and
        // lock state on their entries. RefreshFightButton runs last because it reads the lock
        // state of the card-set entries that LoadCardSet just rebuilt.
        this.LoadHero();
        this.LoadTower();
        this.LoadCardSet();
        this.RefreshFightButton();
    }
    /// <summary>
    /// 做具体的替换英雄的作用
    /// </summary>
    private void LoadHero()
    {
        // Reconciles m_heroes with the config's hero ids: missing ids get a new entry, and entries
        // whose id is gone are destroyed. Entries that are already present keep the values from
        // their earlier Init.
        if (this.m_limit_UseDisposeData != null)
        {
            foreach (int _hero_id in this.m_limit_UseDisposeData.BattleConfig.m_heroes.Keys)
            {
                if (!m_heroes.ContainsKey((HeroType)_hero_id))
                {                  //使用特定的卡组信息
                    EditTeamHero _edit_hero = UIManager.CloneChildren<EditTeamHero>(m_hero_model);
                    _edit_hero.Init(_hero_id, this.m_limit_UseDisposeData.BattleConfig.m_heroes[_hero_id].m_star, this.OnclickUseHero, this.OnclickHeroInfo);
                    m_heroes.Add((HeroType)_hero_id, _edit_hero);
                }
            }
            // Removals are collected first and applied in a second loop, because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            List<HeroType> _damages = new List<HeroType>();
            foreach (HeroType _hero_type in m_heroes.Keys)
            {
                if (!this.m_limit_UseDisposeData.BattleConfig.m_heroes.ContainsKey((int)_hero_type))
                {
                    _damages.Add(_hero_type);
                    GameObject.Destroy(m_heroes[_hero_type].gameObject);
                }
            }
            foreach (HeroType _hero_type in _damages)
            {
                m_heroes.Remove(_hero_type);
            }
        }
        else
        {
            // Same reconciliation, using the player's own hero collection and stars.
            foreach (int _hero_id in PlayerSystem.Instance.m_player.m_heroes.Keys)
            {
                if (!m_heroes.ContainsKey((HeroType)_hero_id))
                {
                    EditTeamHero _edit_hero = UIManager.CloneChildren<EditTeamHero>(m_hero_model);
                    _edit_hero.Init(_hero_id, PlayerSystem.Instance.m_player.m_heroes[_hero_id].m_star,
                        this.OnclickUseHero, this.OnclickHeroInfo);
                    m_heroes.Add((HeroType)_hero_id, _edit_hero);
                }
            }
            List<HeroType> _damages = new List<HeroType>();
            foreach (HeroType _hero_type in m_heroes.Keys)
            {
                if (!PlayerSystem.Instance.m_player.m_heroes.ContainsKey((int)_hero_type))
                {
                    _damages.Add(_hero_type);
                    GameObject.Destroy(m_heroes[_hero_type].gameObject);
                }
            }
            foreach (HeroType _hero_type in _damages)
            {
                m_heroes.Remove(_hero_type);
            }
        }
    }
    /// <summary>
    /// 加载防御塔
    /// </summary>
    private void LoadTower()
    {
        // Same reconciliation as LoadHero, but every listed tower is re-initialized on each
        // refresh, including entries that already existed.
        if (this.m_limit_UseDisposeData != null)
        {
            foreach (int _tower_type in this.m_limit_UseDisposeData.BattleConfig.m_towers)
            {
                if (!m_towers.ContainsKey(_tower_type))
                {
                    EditTeamTower _edit_tower = UIManager.CloneChildren<EditTeamTower>(m_tower_model);
                    this.m_towers.Add(_tower_type, _edit_tower);
                }
                this.m_towers[_tower_type].Init(_tower_type, this.OnclickUseTower, this.OnclickTowerInfo);
            }
            // Two-pass removal for the same enumeration reason as in LoadHero.
            List<int> _damages = new List<int>();
            foreach (int _tower_type in m_towers.Keys)
            {
                if (!this.m_limit_UseDisposeData.BattleConfig.m_towers.Contains(_tower_type))
                {
                    _damages.Add(_tower_type);
                    GameObject.Destroy(m_towers[_tower_type].gameObject);
                }
            }
            foreach (int _tower_type in _damages)
            {
                m_towers.Remove(_tower_type);
            }
        }
        else
        {
            foreach (int _tower_type in PlayerSystem.Instance.m_player.m_tower.m_towers.Keys)
            {
                if (!m_towers.ContainsKey(_tower_type))
                {
                    EditTeamTower _edit_tower = UIManager.CloneChildren<EditTeamTower>(m_tower_model);
                    this.m_towers.Add(_tower_type, _edit_tower);
                }
                this.m_towers[_tower_type].Init(_tower_type, this.OnclickUseTower, this.OnclickTowerInfo);
            }
            List<int> _damages = new List<int>();
            foreach (int _tower_type in m_towers.Keys)
            {
                if (!PlayerSystem.Instance.m_player.m_tower.m_towers.ContainsKey(_tower_type))
                {
                    _damages.Add(_tower_type);
                    GameObject.Destroy(m_towers[_tower_type].gameObject);
                }
            }
            foreach (int _tower_type in _damages)
            {
                m_towers.Remove(_tower_type);
            }
        }
    }
    /// <summary>
    /// 加载我自己的卡组
    /// </summary>
    private void LoadCardSet()
    {
        // The enabled card set is the default; with a UseConfig limit the branch set is used
        // instead. The card set's hero must be a key in the chosen hero dictionary, or the indexer
        // throws KeyNotFoundException.
        CardSetModel _card_set = CardSetSystem.Instance.GetCardSetEnable();
        int _star = 0;
        if (this.m_limit_UseDisposeData != null)
        {
            _card_set = CardSetSystem.Instance.m_card_set_branch;
            _star = this.m_limit_UseDisposeData.BattleConfig.m_heroes[_card_set.m_hero].m_star;
        }
        else
        {
            _star = PlayerSystem.Instance.m_player.m_heroes[_card_set.m_hero].m_star;
        }
        //加载英雄
        this.m_hero_team.Init(_card_set.m_hero, _star, this.OnclickUseHero, this.OnclickHeroInfo);

        //表示卡包因为卡槽的限制数量发生的变化
        if (this.m_limit_CardSlotLimit != null)
        {
            int _slot_count = this.m_limit_CardSlotLimit.GetSlotCount();
            // Trims the card set in place by dropping towers from the end. For example, 7 towers
            // with a slot count of 5 gives _remove 2, so the last two towers are removed from the
            // model itself.
            if (_card_set.m_towers.Count > _slot_count)
            {
                int _remove = _card_set.m_towers.Count - _slot_count;
                for (int i = 0; i < _remove; i++)
                {
                    _card_set.m_towers.RemoveAt(_card_set.m_towers.Count - 1);
                }
            }
        }

        // The previous card-set entries are cleared before rebuilding. A tower type that appears
        // twice in the card set would make the Add below throw on the duplicate key.
        UIManager.ClearChildren(m_card_set_towers);
        //加载this.m_hero_team_model
        foreach (int _tower_type in _card_set.m_towers)
        {
            //表示的最小的等级
            EditTeamTower _edit_tower = UIManager.CloneChildren<EditTeamTower>(m_hero_team_model);
            _edit_tower.Init(_tower_type, this.OnclickUseTower, this.OnclickTowerInfo);
            // The level-1 definition is used only for its TowerStyle; the entry is locked when the
            // ban limit's list contains that style.
            TowerDefine tower_temp = ResManager.Config.GetTowerByTypeAndLevel(_tower_type, 1);

            _edit_tower.RefreshLevelLock(this.m_limit_TowerFrobidde != null && 
                (this.m_limit_TowerFrobidde.GetBanTowers().Contains((int)tower_temp.TowerStyle)));
            this.m_card_set_towers.Add(_tower_type, _edit_tower);
        }
        //判断是否已经使用了该英雄
        foreach (EditTeamHero _edit_hero in m_heroes.Values)
        {
            // Marks exactly the entries whose id equals the card set's hero as in use.
            _edit_hero.RefreshUsing(_card_set.m_hero == _edit_hero.m_hero_id);
        }

        //判断是否已经使用该防御塔
        foreach (EditTeamTower _edit_tower in m_towers.Values)
        {
            // Marks towers that are already in the card set as in use. The ban lock is applied
            // only when a ban limit exists; otherwise the entry's lock state is left as it was.
            _edit_tower.RefreshUsing(_card_set.m_towers.Contains(_edit_tower.m_tower_type));

            TowerDefine tower_temp = ResManager.Config.GetTowerByTypeAndLevel(_edit_tower.m_tower_type, 1);

            if (this.m_limit_TowerFrobidde != null)
            {
                _edit_tower.RefreshLevelLock(this.m_limit_TowerFrobidde != null && (this.m_limit_TowerFrobidde.GetBanTowers().Contains((int)tower_temp.TowerStyle)));
            }
        }
    }
    /// <summary>
    /// 加载卡槽
    /// </summary>
    private void LoadGrid()
    {
        // Always clones CardSetCount slots and enables the first m_grid_count of them. For
        // example, 8 slots with m_grid_count 5 gives slots 1–5 enabled and 6–8 disabled; a limit
        // above CardSetCount simply enables all of them.
        UIManager.ClearChildren(m_grids);
        int _count = CardSetSystem.Instance.CardSetCount;
        for (int i = 1; i <= _count; i++)
        {
            EditTeamGrid _edit_grid = UIManager.CloneChildren<EditTeamGrid>(m_grid_model);
            _edit_grid.SetEnable(m_grid_count >= i);
            m_grids.Add(_edit_grid);
        }
    }
    /// <summary>
    /// 刷新开始游戏按钮
    /// </summary>
    private void RefreshFightButton()
    {
        // A single locked tower in the card set grays the button and sets m_tower_lock, and the
        // early return leaves the button's visibility untouched.
        foreach (EditTeamTower _edit_tower in this.m_card_set_towers.Values)
        {
            if (_edit_tower.m_locked)
            {
                UIManager.GrayTo(this.m_image_fight);
                this.m_tower_lock = true;
                return;
            }
        }
        // With no locks, the button is restored, and it is shown for every battle type except
        // Test.
        UIManager.GrayBack(this.m_image_fight);
        this.m_tower_lock = false;
        this.m_button_fight.gameObject.SetActive(true);
        this.m_button_fight.gameObject.SetActive(this.m_battle_type != BattleType.Test);
    }
    /// <summary>
    /// 点击背景关闭
    /// </summary>
    private void OnclickBackGround()
    {
        UIManager.Close(UIPanel.EditTeam);
    }
    /// <summary>
    /// 点击返回关闭
    /// </summary>
    private void OnclickBack()
    {
        UIManager.Close(UIPanel.EditTeam);
    }
    /// <summary>
    /// 这个是点击英雄节点, 就更换我自己的英雄节点
    /// </summary>
    /// <param name="hero"></param>
    public void OnclickUseHero(EditTeamHero hero)
    {
        // The flag tells CardSetSystem whether to edit the branch set or the player's own set.
        CardSetSystem.Instance.ReplaceHero(hero.m_hero_id, this.m_limit_UseDisposeData != null);
    }
    /// <summary>
    /// 使用指定的塔详细信息
    /// </summary>
    /// <param name="tower"></param>
    public void OnclickUseTower(EditTeamTower tower)
    {
        // Clicking a tower toggles it: a tower already in the set is removed; otherwise it is
        // added only while the set holds fewer than m_grid_count towers. For example, with 5 slots
        // and 5 towers, the red tip is shown instead.
        CardSetModel _card_set_model = null;
        if (this.m_limit_UseDisposeData != null)
            _card_set_model = CardSetSystem.Instance.m_card_set_branch;
        else
            _card_set_model = CardSetSystem.Instance.GetCardSetEnable();

        if (_card_set_model.m_towers.Contains(tower.m_tower_type))
        {
            CardSetSystem.Instance.RemoveTower(tower.m_tower_type, this.m_limit_UseDisposeData != null);
            RefreshIcons();
        }
        else if (_card_set_model.m_towers.Count < m_grid_count)
        {
            CardSetSystem.Instance.SetTower(tower.m_tower_type, this.m_limit_UseDisposeData != null);
            RefreshIcons();
        }
        else
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Battle_Not_Enough"));
        }
    }

    /// <summary>
    /// 显示英雄的具体信息
    /// </summary>
    /// <param name="hero"></param>
    public void OnclickHeroInfo(EditTeamHero hero)
    {
        // The info panel receives the limit's BattleConfig when there is one, or null otherwise.
        UIManager.Open(UIPanel.InfoHero, hero.m_hero_id,
            this.m_limit_UseDisposeData != null ? this.m_limit_UseDisposeData.BattleConfig : null
            );
    }
    /// <summary>
    /// 显示指定的炮塔信息
    /// </summary>
    /// <param name="tower"></param>
    public void OnclickTowerInfo(EditTeamTower tower)
    {
        if (this.m_limit_UseDisposeData != null)
        {
            UIManager.Open(UIPanel.InfoTower, tower.m_tower_type, this.m_limit_UseDisposeData.BattleConfig);
        }
        else
            UIManager.Open(UIPanel.InfoTower, tower.m_tower_type);

    }
    /// <summary>
    /// 点击进入战斗, 根据不同的战斗模式会有不同的方式进入战斗
    /// </summary>
    private void OnclickFinght()
    {
        // A banned tower in the card set blocks the fight entirely.
        if (m_tower_lock)
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("ML_Tip_Disable_Tower"));
            return;
        }
        // Counts the enabled slots, which equals m_grid_count capped at CardSetCount.
        int _grid_useing = 0;
        foreach (EditTeamGrid _edit_grid in m_grids)
        {
            if (_edit_grid.m_enable)
            {
                _grid_useing++;
            }
        }
        // If slots are left empty while some tower entry is neither in use nor locked, a confirm
        // dialog asks first, with SureFight as its ok callback. For example, 5 enabled slots, 3
        // chosen towers and one free tower open the dialog; if no tower is free, the fight starts
        // directly.
        if (this.m_card_set_towers.Count < _grid_useing)
        {
            int _check_unlock_count = 0;
            foreach (EditTeamTower _edit_tower in this.m_towers.Values)
            {
                if (!_edit_tower.m_unit_using && !_edit_tower.m_locked)
                {
                    _check_unlock_count++;
                }
            }
            if (_check_unlock_count > 0)
            {
                XTable _table = new XTable();
                _table["type"] = 1;
                _table["info"] = "Battle_NeedTower";
                _table["ok"] = (System.Action)this.SureFight;
                UIManager.Open(UIPanel.WinTwoButton, _table);
                return;
            }
        }
        this.SureFight();
    }
    /// <summary>
    /// 根据不同的战斗类型, 向战斗服务器发送参数的不同
    /// </summary>
    private void SureFight()
    {
        // Pve branches: invade maps start an invade battle; with Setting.SkipPve the result is
        // computed locally; otherwise a normal Pve battle starts, with or without the limit's
        // config.
        if (this.m_battle_type == BattleType.Pve)
        {
            if (this.m_map_info.Invade)
            {
                BattleSystem.Instance.StartBattleInvade(this.m_check_point, this.m_limit_UseDisposeData != null ? this.m_limit_UseDisposeData.GetBattleConfig() : null);
            }
            else
            {
                //程序自动演示
                if (Setting.SkipPve)
                {
                    //记录当前的战斗信息
                    BattleSystem.Instance.m_check_point_battle = this.m_check_point;
                    //告诉服务器关卡起始时间
                    PveSystem.Instance.CSPveBattleStart(this.m_check_point.id, GameTime.GameSystemTime, m_limit_UseDisposeData != null ? this.m_limit_UseDisposeData.GetBattleConfig() : null);
                    //这里要自己本地计算下战斗结果
                    Battle _battle = new Battle(BattleSystem.Instance.GetPlayerBattleInfo());
                    // The local battle is built from the player's battle info and tagged with this
                    // checkpoint id before it is shown on the end panel.
                    _battle.BattleInfo.PveID = this.m_check_point.id;
                    //弹出自动演示界面到这里结束
                    UIManager.Close(UIPanel.Pve);
                    UIManager.Close(this);
                    XTable _table2 = new XTable();
                    _table2["battle"] = _battle;
                    // The result type is 2 for a Difficult 0 checkpoint and 1 for all others.
                    int _type = ResManager.Config.GetCheckPointByid(this.m_check_point.id).Difficult == 0 ? 2 : 1;
                    _table2["type"] = _type;
                    UIManager.Open(UIPanel.BattleEnd, _table2);
                }
                else
                {
                //这是借鉴的无底, 预留要制定限制的界面
                    if (this.m_limit_UseDisposeData == null)
                    {
                        BattleSystem.Instance.StartBattlePve(this.m_check_point, null);
                    }
                    else
                    {
                        if (this.m_check_point != null && this.m_check_point.Difficult == 0)
                        {
                            // Saves the branch set under the checkpoint id so that
                            // SetBranchCardSet reuses it the next time this Difficult 0 checkpoint
                            // is opened.
                            SaveManager.Instance.SetEndlessCardSet(this.m_check_point.id, CardSetSystem.Instance.m_card_set_branch);
                        }
                        BattleSystem.Instance.StartBattlePve(this.m_check_point, m_limit_UseDisposeData.GetBattleConfig());
                    }
                }//程序自动演示结束
            }
        }
        else if (this.m_battle_type == BattleType.Pvp)
        {

        }
    }

}
