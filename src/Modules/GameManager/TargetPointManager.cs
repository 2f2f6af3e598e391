/*
 * Hero is the battle's player-side unit. It builds its HeroProperty from the battle's hero info
 * and definition. Init then loads its active, normal and passive skills, creates its state
 * machine, subscribes to wave starts and announces its spawn. Each frame Update counts the skill
 * cooldown down to zero, while ChangeLife passes every heal and every hit through protection,
 * shield and clamping before raising life-changed or game-over events. The road-sign methods only
 * toggle and place the Transforms handed in through SetRoadSign, so SetRoadSign must run before
 * SetRoadSignVisible.
 */
using System;
using table;
using UnityEngine;

/// <summary>
/// 英雄管理
/// </summary>
public class Hero : Unit
{
    /// <summary>
    /// 英雄属性
    /// </summary>
    public HeroProperty Prop;
    /// <summary>
    /// 范围
    /// </summary>
    private BattleRange battleRange;
    /// <summary>
    /// 路标
    /// </summary>
    public Transform RoadSign;
    /// <summary>
    /// 路标移动范围
    /// </summary>
    public Transform RoadRange;

    public Hero(Battle battle, HeroDefine heroDefine) : base(battle)
    {
        Prop = new HeroProperty(battle, this, battle.BattleInfo.hero, heroDefine);
        // Stores the same HeroProperty in the base-class Prop field, so code in Unit that reads
        // that field sees this hero's values.
        base.Prop = Prop;
    }

    /// <summary>
    /// 设置移动范围，可否拖曳
    /// </summary>
    /// <param name="visible"></param>
    public void SetRangeVisible(bool visible) 
    {
        // battleRange is only set by SetRoadSign; until then this call does nothing.
        if (battleRange == null)
            return;
        battleRange.gameObject.SetActive(visible);
    }

    /// <summary>
    /// 设置路标是否可见
    /// </summary>
    /// <param name="visible"></param>
    public void SetRoadSignVisible(bool visible)
    {
        // RoadSign has no null check, so SetRoadSign must have run first; the move range and the
        // battle UI's move-point tip are toggled together with the sign.
        RoadSign.gameObject.SetActive(visible);
        SetRangeVisible(visible);

        var battleUI = UIManager.GetUI<BattleController>(UIPanel.Battle);
        battleUI.MovePointTipsFollow.gameObject.SetActive(visible);
    }

    /// <summary>
    /// 设置路标移动范围
    /// </summary>
    /// <param name="pos"></param>
    public void SetRoadSignPosition(Vector3 pos) 
    {
        RoadRange.localPosition = pos;
    }

    /// <summary>
    /// 设置移动范围和路标
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="battleRange"></param>
    public void SetRoadSign(Transform tr, BattleRange battleRange) 
    {
        this.RoadRange = tr;
        // FindChild looks for a child named signpost under the given transform, so the sign
        // follows RoadRange when SetRoadSignPosition moves it.
        this.RoadSign = tr.FindChild("signpost");
        this.battleRange = battleRange;
    }

    public void Init()
    {
        //插入该英雄的技能
        for (int i = 0; i < Prop.HeroDefine.ActiveSkill.Count; ++i)
        {
            // Active skills take their level from the battle's hero info, the normal attack below
            // uses Prop.Level, and passives are always added at level 1.
            AddActiveSkill(Prop.HeroDefine.ActiveSkill[i], battle.BattleInfo.hero.Level);
        }
        //插入该英雄的普攻
        if (Prop.HeroDefine.NormalAttack != 0)
        {
            AddNormalAttack(Prop.HeroDefine.NormalAttack, Prop.Level);
        }
        //插入被动
        if (Prop.HeroDefine.PassiveSkill.Count > 0)
        {
            foreach (var passiveSkill in Prop.HeroDefine.PassiveSkill)
            {
                AddPassiveSkill(passiveSkill, 1);
            }
        }

        StateMachine.Trigger[] triggers = new[]
        {
            //1.变成--》当前状态 ---》条件
            new StateMachine.Trigger {name = "SkillComplete", from = HeroState.Skill, to = HeroState.Stand}, //技能施法完成
        };
        // The machine starts in Stand, and its only configured trigger returns it from Skill to
        // Stand when a skill finishes.
        Fsm = StateMachine.CreateWithInitState(typeof(HeroState), HeroState.Stand,this);
        Fsm.Configure(triggers);

        // Each call to Init adds another subscription, so OnWaveStart would run once per call.
        battle.BattleEvent.WaveStart += OnWaveStart;

        //记录该英雄拥有的Tags
        Tags.AddTags(Prop.HeroDefine.Tag);
        // Dispatched last, so listeners see the hero with its skills, state machine and tags
        // already set.
        battle.BattleEvent.DispatchHeroSpawn(this);

    }

    public override void Update()
    {
        base.Update();

        //技能冷却
        if (Prop.SkillCD > Fix64.Zero)
        {
            // Counts down one fixed frame length per update and clamps at zero, so the cooldown
            // never stays negative.
            Prop.SkillCD -= BattleDefine.FrameLen;
            if (Prop.SkillCD < Fix64.Zero)
            {
                Prop.SkillCD = Fix64.Zero;
            }
        }
    }
    /// <summary>
    /// 英雄的坐标
    /// </summary>
    /// <param name="pos"></param>
    public void MoveTo(BattleGrid pos)
    {
        // Grid x becomes world x and grid y becomes world z, while the current height is kept.
        Prop.Pos = new FixVector3((Fix64)pos.x,Prop.Pos.y,(Fix64)pos.y);
    }

    /// <summary>
    /// 复活
    /// </summary>
    public void Reborn()
    {
        // force bypasses the battle's no-recovery rule, and the clamp in ChangeLife caps the
        // result, so revival fills life to MaxLife.
        ChangeLife(Prop.MaxLife, true);
    }

    /// <summary>
    /// 血量变化
    /// </summary>
    /// <param name="life"></param>
    public bool ChangeLife(int life, bool force = false)
    {
        // Positive values heal and negative values damage; a heal that is blocked and not forced
        // returns true without any change.
        if (life > 0 && !battle.BattleProperty.CanLifeRecover && !force)
        {
            return true;
        }
        // Damage larger than ProtectionMin is reduced by Protection but never below ProtectionMin.
        // With Protection 20 and ProtectionMin 10, -50 becomes -30 and -15 becomes -10, while
        // damage of 10 or less passes unchanged.
        if (life < 0 && System.Math.Abs(life) > Prop.ProtectionMin)
        {
            int l = life + Prop.Protection;
            life = System.Math.Min(l, Prop.ProtectionMin*-1);
        }

        if (life < 0 && Prop.Shield > 0)
        {
            // The shield absorbs damage first. If it drops to zero or below, buff 100 is removed
            // and the overflow goes to Life; for example, shield 30 against -50 lowers Life by 20.
            Prop.Shield += life;
            if (Prop.Shield <= 0)
            {
                this.BuffManager.RemoveBuff(new int[] { 100 }, 1000);
                Prop.Life += Prop.Shield;
                Prop.Shield = 0;
            }
        }
        else
        {  
            Prop.Life += life;
            // Only this unshielded path blinks and plays either the hurt effect or, outside invade
            // battles, the death animation.
            if (life < 0)
            {
                View.BlinkColor();
                if (Prop.Life > 0)
                {
                    PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["Effect"];
                    pool.Spawn("godhurt", BattleFunc.ToVector3(Prop.Pos), Quaternion.identity);
                }
                else
                {
                    if (!battle.BattleInfo.IsInvade)
                    {
                        View.PlayState(AnimState.death);
                    }
                }
            }
        }

        // The clamp keeps Life within 0..MaxLife, so over-heals are cut off at MaxLife.
        Prop.Life = BattleFunc.Clamp(Prop.Life, 0, Prop.MaxLife);
        if (Prop.Life == 0)
        {
            Prop.Life = 0;
            // Life is passed by reference, so the handlers receive the field itself rather than a
            // copy.
            battle.BattleEvent.DispatchLifeChanged(ref Prop.Life, Prop.MaxLife);

            //死了
            if (!battle.BattleInfo.IsInvade)
            {
                // A hero death ends the game as a loss only outside invade battles; returning
                // false tells the caller the hero died.
                battle.BattleEvent.DispatchGameOver(false);
            }
            return false;
        }
        battle.BattleEvent.DispatchLifeChanged(ref Prop.Life, Prop.MaxLife);
        return true;
    }

    /// <summary>
    /// 波数开始
    /// </summary>
    /// <param name="wave"></param>
    private void OnWaveStart(int wave)
    {
        //每回合恢复
        if (wave > 0 && battle.BattleProperty.CanMovePointRecover)
        {
            // Recovery skips wave 0 and requires the battle to allow move-point recovery; the same
            // amount also raises OrigalMovePoint on the battle's hero.
            int mpRecover = GetMPRecover();
            Prop.MovePoint += mpRecover;
            battle.Hero.Prop.OrigalMovePoint += mpRecover;
        }

        //波数
        if (wave > 0)
        {
            // This is the ratio of the current wave's HpGrowUp to the first wave's; for example, 3
            // over 1.5 gives 2.
            Prop.WaveHPGrowUP = battle.SpawnManager.GetCurWaveDefine().HpGrowUp / battle.SpawnManager.WaveList[0].HpGrowUp;
        }
    }

    public int GetMPRecover() 
    {
        // -1 means the battle gives no override, so recovery falls back to the definition's base
        // value plus the hero's MPRecover bonus.
        return battle.BattleProperty.GetMovePoint != -1 ? battle.BattleProperty.GetMovePoint : Prop.HeroDefine.MovePointRecover + this.Prop.MPRecover;
    }

    public void KillSkillTime(Fix64 time)
    {
        foreach (var skill in this.ActiveSkills)
        {
            // Normal attacks and skills not triggered by cooldown are skipped, so only
            // CD-triggered active skills are shortened by time.
            if (skill is NormalAttack)
            {
                continue;
            }

            if (skill.SkillTriggerType != table.SkillTriggerType.CD)
            {
                continue;
            }
            skill.CD -= time;
        }
    }
}
