/*
 * Lets scripted tutorial steps drive a battle. Each Tech/Wait method stores a completion callback
 * in the shared ActionDone field and subscribes a handler to a Battle event. That handler calls
 * the callback once its condition is met, and most handlers then unsubscribe themselves.
 * ActionDone holds only one callback, so starting a new wait replaces the old one, and overlapping
 * waits all report to the most recent callback; only the prop-use wait has its own. The remaining
 * methods make direct changes such as gold, buffs, spawn pausing, camera placement, build bans and
 * forced tower selection.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using table;
using DG.Tweening;
using PathologicalGames;


public class BattleGuide
{
    /// <summary>
    /// Single completion callback shared by the tower-build, hero-move, wave-end, skill and
    /// monster-spawn waits; every one of those setup calls overwrites it.
    /// </summary>
    private Action ActionDone;

    /// <summary>
    /// Optional callback that BuildInForbidPosition runs each time a build hits a banned cell;
    /// ClearForbidBuild clears it together with the list.
    /// </summary>
    private Action forbidBuildAction;
    // 禁止建塔的位置
    public List<Vector2> ForbidBuildPosition;

    private Battle battle;
    /// <summary>
    /// Wave number that OnWaveEnd compares against; set by WaitWaveEnd.
    /// </summary>
    private int waitWave = 0;
    /// <summary>
    /// Monster define id that OnMonsterSpawn waits for.
    /// </summary>
    private int waitMonsterID = 0;
    /// <summary>
    /// Kept apart from ActionDone so a prop-use wait can run alongside another step; it is set to
    /// null once it has fired.
    /// </summary>
    private Action PropUsedAction = null;
    public BattleGuide(Battle battle)
    {
        this.battle = battle;
    }

    #region 教学建塔

    public void TechBuildTower(Action techTowerDone)
    {
        ActionDone = techTowerDone;
        battle.BattleEvent.TowerBuild += OnTowerBuild;
    }

    /// <summary>
    /// Fires on the first TowerBuild event for any tower, then detaches, so later builds don't
    /// rerun the callback.
    /// </summary>
    private void OnTowerBuild(Tower tower)
    {
        ActionDone();
        battle.BattleEvent.TowerBuild -= OnTowerBuild;
    }

    private void OnTowerSpawn(Tower tower)
    {
        ActionDone();
        battle.BattleEvent.TowerSpawn -= OnTowerSpawn;
    }
    #endregion

    #region 禁止在某区域摆塔
    // 禁止在某区域摆塔
    public void ForbidBuild(List<Vector2> forbidBuildPosition, Action forbidBuild)
    {
        // The caller's list object is stored by reference, so later changes to that list affect
        // the check.
        ForbidBuildPosition = forbidBuildPosition;
        forbidBuildAction = forbidBuild;
    }

    // 是否禁止建塔
    public bool BuildInForbidPosition(int x, int y)
    {
        // A null list and an empty list both mean that no cell is banned.
        if (ForbidBuildPosition == null)
            return false;
        if (ForbidBuildPosition.Count == 0)
            return false;
        // A cell matches only when the float coordinates equal the integer ones exactly, e.g.
        // (3,5) matches Vector2(3,5) but not Vector2(3.4,5). The first match runs the callback,
        // makes the battle UI nodes visible again and returns true.
        foreach (var forbid in ForbidBuildPosition)
        {
            if (forbid.x == x && forbid.y == y)
            {
                if (forbidBuildAction != null)
                    forbidBuildAction();
                BattleController bUI = UIManager.GetUI<BattleController>(UIPanel.Battle);
				bUI.SetUINodeVisible (true);
                return true;
            }
        }
        return false;
    }

    // 清空禁止建塔区域
    public void ClearForbidBuild()
    {
        ForbidBuildPosition = null;
        forbidBuildAction = null;
    }

    #endregion

    #region 教学玩家移动

    public void TechMoveHero(Action techMoveHeroDone)
    {
        battle.BattleEvent.MovePointChanged += MovePointChanged;
        ActionDone = techMoveHeroDone;
    }

    private void MovePointChanged(int mp)
    {
        // Only a move point total of exactly 0 completes the step; every other value is ignored
        // and the handler stays attached.
        if (mp == 0)
        {
            ActionDone();
            battle.BattleEvent.MovePointChanged -= MovePointChanged;
        }
    }

    #endregion

    #region 教学等待某波怪死亡
    public void WaitWaveEnd(int waitWave, Action actionDone)
    {
        ActionDone = actionDone;
        this.waitWave = waitWave;
        battle.BattleEvent.WaveEnd += OnWaveEnd;
    }

    private void OnWaveEnd(int wave)
    {
        // The ends of other waves are ignored and leave the handler attached, so it can wait
        // through several waves.
        if (waitWave == wave)
        {
            ActionDone();
            battle.BattleEvent.WaveEnd -= OnWaveEnd;
        }
    }

    #endregion

    #region 技能教学

    public void TechSkill1(Action actionDone)
    {
        ActionDone = actionDone;
        battle.BattleEvent.HeroUseSkillEvent += OnHeroUseSkill1;
    }

    /// <summary>
    /// Sets interrupt on every hero skill use and does not detach itself, so ActionDone runs again
    /// on each use until StopTechSkill removes this handler.
    /// </summary>
    private void OnHeroUseSkill1(ActiveSkill activeSkill, ref bool interrupt)
    {
		ActionDone();
	    interrupt = true;
      
    }

    // 战斗开始时CD大于10的技能教学时把CD重置
    public void ResetSkillCD()
    {
        // Zeroes the current cooldown of each CD or CDRandom active skill, while skills with other
        // trigger types keep theirs; the hero's Prop.SkillCD is then zeroed as well.
        for (int i = 0; i < battle.Hero.ActiveSkills.Count; i++)
        {
            ActiveSkill skill = battle.Hero.ActiveSkills[i];
            if (skill.SkillTriggerType == SkillTriggerType.CD ||
                skill.SkillTriggerType == SkillTriggerType.CDRandom)
            {
                skill.CD = Fix64.Zero;
            }
        }
        battle.Hero.Prop.SkillCD = Fix64.Zero;
    }

	//Done教学节点主动结束技能教学，防止造成全屏蔽所有技能输入
	public void StopTechSkill()
	{
		battle.BattleEvent.HeroUseSkillEvent -= OnHeroUseSkill1;
	}

    public void TechSkill2(Action actionDone)
    {
        ActionDone = actionDone;
		battle.BattleEvent.HeroUseSkillEvent += OnHeroUseSkill2;
    }

    /// <summary>
    /// Unlike OnHeroUseSkill1, this handler leaves interrupt untouched, so the skill goes through,
    /// and it detaches after the first use.
    /// </summary>
    private void OnHeroUseSkill2(ActiveSkill activeSkill, ref bool interrupt)
    {
        ActionDone();
		battle.BattleEvent.HeroUseSkillEvent -= OnHeroUseSkill2;

    }

    #endregion

    #region 等待敌人刷出
    public void WaitMonsterSpawn(int monsterID, Action action)
    {
        ActionDone = action;
        waitMonsterID = monsterID;
        battle.BattleEvent.MonsterSpawn += OnMonsterSpawn;
    }

    private void OnMonsterSpawn(Monster monster)
    {
        // Spawns with other monster ids are ignored and the handler stays attached; when the
        // wanted id appears, its enemy info page is shown.
        if (waitMonsterID != monster.Prop.MonsterDefine.id)
        {
            return;
        }
        ActionDone();
        BattleController bUI = UIManager.GetUI<BattleController>(UIPanel.Battle);
        bUI.m_battle_info_page.ShowEnemy(monster);
        battle.BattleEvent.MonsterSpawn -= OnMonsterSpawn;
    }

    #endregion

    #region 战斗操作

    // 增加金币
    public void AddGold(int gold)
    {
        battle.Gold += gold;
    }

    // 增加英雄BUFF
    public void AddHeroBuff(int buffId)
    {
        battle.Hero.BuffManager.AddBuff(null, buffId, Fix64.Zero, 1, Fix64.Zero);
    }

    // 移除英雄BUFF
    public void RemoveHeroBuff(int buffId)
    {
        battle.Hero.BuffManager.RemoveBuffByID(buffId);
    }

    // 设置英雄是否可移动
    public void SetHeroMovable(bool movable)
    {
        battle.Hero.Prop.Moveable = movable;
    }

    // 暂停计时器修改玩家战斗逻辑
    // 脚本控制怪物出现时的暂停
    public void PauseTimer(bool pause)
    {
        // The pause also applies to the opponent's battle when one exists, so spawning on both
        // sides stops and resumes together.
        battle.SpawnManager.PauseSpawn = pause;
        if(battle.BattleInfo.OpponentBattle != null)
        {
            battle.BattleInfo.OpponentBattle.SpawnManager.PauseSpawn = pause;
        }
    }

    // 关闭信息栏
    public void HideInfoPage()
    {
        BattleController bUI = UIManager.GetUI<BattleController>(UIPanel.Battle);
        bUI.OnclickGround();
    }

    // 直接出陷阱
    public void CreatPropImmediately(int propId)
    {
        battle.PropController.CreatPropImmediately(propId);
        // Creating a prop here also clears the defense AI's prop stop; this is the reverse of
        // PropStopWork.
        if(battle.DefenseAI != null)
        {
            battle.DefenseAI.StopPropAi = false;
        }
    }

    //陷阱停止刷出
    public void PropStopWork()
    {
        battle.PropController.StopProp();
        if(battle.DefenseAI != null)
        {
            battle.DefenseAI.StopPropAi = true;
        }
    }

    // 等待陷阱被使用
    public void WaitPropUsed(Action action)
    {
        PropUsedAction = action;
        battle.PropController.PlayerUsePropAction += OnWaitPropUsed;
    }

    private void OnWaitPropUsed()
    {
        // The null check makes any further PlayerUsePropAction events do nothing once the callback
        // has run and been cleared.
        if(PropUsedAction != null)
        {
            PropUsedAction();
            PropUsedAction = null;
            battle.PropController.PlayerUsePropAction -= OnWaitPropUsed;
        }
    }

    public void SetCameraPos(float x, float y, float dist)
    {
        var cam = battle.GameCamera.GetComponent<RtsCamera>();
        // The 2D x,y pair maps to world X and Z at height 0.
        cam.JumpTo(new Vector3(x,0f,y), false);
        cam.Distance = dist;
    }

    public void LockCamera()
    {
        battle.BattleInput.CanControlCamera = false;
    }

    public void UnlockCamera()
    {
        battle.BattleInput.CanControlCamera = true;
    }

    public void ResetBattleState()
    {
        // Backs out of whichever of SelectTower, SelectHero or DragSkill is current, using the
        // same calls those states use; any other state is left as it is.
        // SelectTowerState.On_SimpleTap is called with no gesture, which its default null
        // parameter allows.
        if(battle.BattleInput.CurrentState == InputState.SelectTower)
        {
            var state = battle.BattleInput.Fsm.GetState(InputState.SelectTower) as SelectTowerState;
            state.On_SimpleTap();
        }
        else if(battle.BattleInput.CurrentState == InputState.SelectHero)
        {
            var ui = UIManager.GetUI<BattleController>(UIPanel.Battle);
            ui.CancelMove();
        }
        else if(battle.BattleInput.CurrentState == InputState.DragSkill)
        {
            // Ends the skill drag by passing screen position (0,0) to OnEndDragSkill.
            battle.BattleInput.OnEndDragSkill(Vector2.zero);
        }
    }

    public void SelectTower(int x, int y)
    {
        // Clears the current selection or drag first, so the state change below starts from the
        // idle handling.
        ResetBattleState();
        BattleGrid grid = new BattleGrid(x, y);
        for (int i = 0; i < battle.Towers.Count; i++)
        {
            Unit unit = battle.Towers[i];
            // A tower matches when GetGridPos of its position equals the cell (x,y); only the
            // first match is handled.
            if (BattleFunc.GetGridPos(BattleFunc.ToFixVector2(unit.Prop.Pos)) == grid)
            {
                Tower tower = (Tower)unit;
                // A tower that has not started working can't be selected, and the method returns
                // without checking further towers.
                if(!tower.IsStartWork)
                {
                    return;
                }
                battle.BattleInput.Fsm.ChangeState(InputState.SelectTower, unit);
                BattleController bUI = UIManager.GetUI<BattleController>(UIPanel.Battle);
                bUI.SelectTower(unit.View.transform);
                bUI.OnclickGround();
                return;
            }
        }
    }
    #endregion
}
