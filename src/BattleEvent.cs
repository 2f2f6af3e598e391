/*
 * Acts as a central hub for battle notifications. Game systems subscribe to the events here, and
 * the code that changes battle state calls the matching Dispatch method, which invokes the
 * subscribed handlers in subscription order. A C# event can only be raised inside its declaring
 * class, so these Dispatch methods are the only way for other code to fire them. Most events only
 * report a change, but four delegates pass a ref argument: handlers share one variable and can
 * alter the caller's value before the Dispatch call returns.
 */
using System;


public class BattleEvent
{
    /// <summary>
    /// Raised with no arguments by DispatchMapInit. The order it fires in relative to BattleInited
    /// and GameStart is decided by the callers, not by this class.
    /// </summary>
    public event Action MapInit;
    /// <summary>
    /// 开始战斗
    /// </summary>
    public event Action GameStart;

    /// <summary>
    ///战斗结束（玩家死亡或者打败最后一波怪物）
    /// </summary>
    public event Action<bool> GameOver;

    /// <summary>
    /// Carries an integer result code to subscribers through DispatchGameResult. It is separate
    /// from GameOver, so raising one does not raise the other.
    /// </summary>
    public event Action<int> GameResult;

    /// <summary>
    /// 金币改变
    /// </summary>
    public event Action<Fix64> GoldChanged;
    /// <summary>
    /// 行动点改变
    /// </summary>
    public event Action<int> MovePointChanged;
    /// <summary>
    /// 生命值改变
    /// </summary>
    public delegate void LifeChanged(ref int life, int maxLife);
    /// <summary>
    /// Handlers receive life by reference, so each one may rewrite it. With several subscribers,
    /// each sees the value left by the one before, and the caller of DispatchLifeChanged reads the
    /// final value once the call returns.
    /// </summary>
    public event LifeChanged LifeChangedEvent;

    /// <summary>
    /// 怪物属性改变
    /// </summary>
    public delegate void DamageAction(Unit source, Unit target, ref Fix64 damageValue, table.DamageType damageType);
    /// <summary>
    /// The damage value travels by reference through all handlers in subscription order. For
    /// example, if the caller passes 100, one handler halves it and a later one adds 10, then the
    /// caller's variable holds 60 after DispatchDamage returns.
    /// </summary>
    public event DamageAction DamageEvent;

    /// <summary>
    /// 波次数开始
    /// </summary>
    public event Action<int> WaveStart;
    /// <summary>
    /// 波次数结束
    /// </summary>
    public event Action<int> WaveEnd;
    /// <summary>
    /// 波次数开始前 (从ACTIVE 状态准备开始) */
    /// </summary>
    public event Action<int> WavePreStart;
    /// <summary>
    /// 正常的怪物生成
    /// </summary>
    public event Action<int, int, int> WaveSpawnMonster;
    /// <summary>
    /// 怪物组重复生成
    /// </summary>
    public event Action<int, int> GroupSpawn;
    /// <summary>
    /// 塔初始化
    /// </summary>
    public event Action<Tower> TowerSpawn;
    /// <summary>
    /// 防御塔建造
    /// </summary>
    public event Action<Tower> TowerBuild;
    /// <summary>
    /// 生成防御塔的预建造物体
    /// </summary>
    public event Action<Tower> TowerPrebuild;
    /// <summary>
    /// 防御塔被移除
    /// </summary>
    public event Action<Tower> TowerDespawn;
    /// <summary>
    /// interruptMove is shared by reference among all handlers, so the last handler to write it
    /// decides the value the caller sees. One handler setting it to true can be undone by a later
    /// handler setting it to false.
    /// </summary>
    public delegate void HeroMove(BattleGrid pos, ref bool interruptMove);
    public event HeroMove HeroMoveEvent;
    /// <summary>
    /// Works like HeroMove: interrupteUse is a single ref flag that every handler can read and
    /// overwrite before DispatchHeroUseSkill returns.
    /// </summary>
    public delegate void HeroUseSkill(ActiveSkill activeSkill, ref bool interrupteUse);
    public event HeroUseSkill HeroUseSkillEvent;
    /// <summary>
    /// 主动技能初始化
    /// </summary>
    public event Action<ActiveSkill> ActiveSkillInited;
    /// <summary>
    /// 被动技能初始化
    /// </summary>
    public event Action<PassiveSkill> PassiveSkillInited;
    /// <summary>
    /// 英雄生成
    /// </summary>
    public event Action<Hero> HeroSpawn;
    /// <summary>
    /// 技能动作模块初始化
    /// </summary>
    public event Action<BaseSkillAction> SkillActionInited;
    /// <summary>
    /// // 怪物生成
    /// </summary>
    public event Action<Monster> MonsterSpawn;
    // 使用道具
    public event Action<PropItemData> UseItem;

    // 战斗初始化
    public event Action BattleInited;
    /// <summary>
    /// 变羊
    /// </summary>
    public event Action<Monster, bool> ShapeChanged;


    /// <summary>
    /// Each Dispatch method checks for null first because an event with no subscribers holds a null
    /// delegate, and invoking it would throw NullReferenceException. With no subscribers the call
    /// does nothing.
    /// </summary>
    public void DispatchGameStart()
    {
        if (GameStart != null)
        {
            GameStart();
        }
    }
    public void DispatchMapInit()
    {
        if (MapInit != null)
        {
            MapInit();
        }
    }
    public void DispatchGoldChanged(Fix64 gold)
    {
        if (GoldChanged != null)
        {
            GoldChanged(gold);
        }
    }

    /// <summary>
    /// When nobody subscribes, life is left untouched and the caller keeps the value it passed in.
    /// </summary>
    public void DispatchLifeChanged(ref int life,int maxLife)
    {
        if(LifeChangedEvent!=null)
        {
            LifeChangedEvent(ref life, maxLife);
        }
    }

    public void DispatchGameOver(bool bWin)
    {
        if (GameOver != null)
        {
            GameOver(bWin);
        }
    }

    public void DispatchGameResult(int result)
    {
        if(this.GameResult != null)
        {
            this.GameResult(result);
        }
    }

    public void DispatchWaveStart(int wave)
    {
        if (WaveStart != null)
        {
            WaveStart(wave);
        }
    }

    public void DispatchWaveEnd(int wave)
    {
        if (WaveEnd != null)
        {
            WaveEnd(wave);
        }
    }

    public void DispatchWavePreStart(int wave)
    {
        if(WavePreStart!=null)
        {
            WavePreStart(wave);
        }
    }

    public void DispatchWaveSpawnMonster(int waveID, int groupID, int monsterID)
    {
        if (WaveSpawnMonster != null)
        {
            WaveSpawnMonster(waveID, groupID, monsterID);
        }
    }

    /// <summary>
    /// The second argument is forwarded exactly as received and reaches GroupSpawn handlers as
    /// their second int.
    /// </summary>
    public void DispatchGroupSpawn(int waveID, int monsterID)
    {
        if (GroupSpawn != null)
        {
            GroupSpawn(waveID, monsterID);
        }
    }

    public void DispatchTowerSpawn(Tower tower)
    {
        if (TowerSpawn != null)
        {
            TowerSpawn(tower);
        }
    }

    public void DispatchTowerBuild(Tower tower)
    {
        if (TowerBuild != null)
        {
            TowerBuild(tower);
        }
    }

    public void DispatchTowerDespawn(Tower tower)
    {
        if (TowerDespawn != null)
        {
            TowerDespawn(tower);
        }
    }

    public void DispatchTowerPrebuild(Tower tower)
    {
        if (TowerPrebuild != null)
        {
            TowerPrebuild(tower);
        }
    }

    public void DispatchMovePointChanged(int movepoint)
    {
        if (MovePointChanged != null)
        {
            MovePointChanged(movepoint);
        }
    }

    /// <summary>
    /// With no subscribers, damageValue comes back unchanged. An exception in any handler
    /// propagates to the caller and stops the remaining handlers from running.
    /// </summary>
    public void DispatchDamage(Unit source, Unit target, ref Fix64 damageValue, table.DamageType damageType)
    {
        if (DamageEvent != null)
        {
            DamageEvent(source, target, ref damageValue, damageType);
        }
    }

    /// <summary>
    /// A ref argument must be assigned before the call, so the caller's starting value stands
    /// unless some handler writes to it. With no subscribers, it is returned as passed.
    /// </summary>
    public void DispatchHeroMove(BattleGrid pos, ref bool interruptMove)
    {
        if (HeroMoveEvent != null)
        {
            HeroMoveEvent(pos, ref interruptMove);
        }
    }

    /// <summary>
    /// Same contract as DispatchHeroMove: the flag passes through every handler by reference, and
    /// the caller reads whatever value the last writer left.
    /// </summary>
    public void DispatchHeroUseSkill(ActiveSkill activeSkill, ref bool interrupte)
    {
        if (HeroUseSkillEvent != null)
        {
            HeroUseSkillEvent(activeSkill, ref interrupte);
        }
    }

    public void DispatchActiveSkillInit(ActiveSkill activeSkill)
    {
        if (ActiveSkillInited != null)
        {
            ActiveSkillInited(activeSkill);
        }
    }

    public void DispatchPassiveSkillInit(PassiveSkill passiveSkill)
    {
        if (PassiveSkillInited != null)
        {
            PassiveSkillInited(passiveSkill);
        }
    }

    public void DispatchHeroSpawn(Hero hero)
    {
        if (HeroSpawn != null)
        {
            HeroSpawn(hero);
        }
    }

    public void DispatchSkillActonInited(BaseSkillAction skillAction)
    {
        if (SkillActionInited != null)
        {
            SkillActionInited(skillAction);
        }
    }

    public void DispatchMonsterSpawn(Monster monster)
    {
        if (MonsterSpawn != null)
        {
            MonsterSpawn(monster);
        }
    }

    public void DispatchUseItem(PropItemData propItem)
    {
        if (UseItem != null)
        {
            UseItem(propItem);
        }
    }

    public void DispatchBattleInited()
    {
        if (BattleInited != null)
        {
            BattleInited();
        }
    }

    /// <summary>
    /// Forwards the monster and the flag unchanged to every ShapeChanged handler.
    /// </summary>
    public void DispatchShapeChanged(Monster monster, bool beSheep)
    {
        if (ShapeChanged != null)
        {
            ShapeChanged(monster, beSheep);
        }
    }
}
