/*
 * Implements timed status effects on battle units. BuffManager, one per unit, looks up a buff
 * definition and scales its duration by the unit's buff or debuff time rate. It then checks
 * immunity tags and, by the definition's replace rule, either replaces, stacks onto or re-times a
 * live buff of the same Type, or creates a new Buff. Each Buff turns its definition's arguments
 * into BuffAction objects whose create, overlay and destroy callbacks change the unit's
 * properties, and arms a battle timer that destroys it. Destroyed buffs are only flagged IsDead;
 * BuffManager.Update drops them later and rebuilds the merged visual effects.
 */
using System;
using System.Collections.Generic;

public class Buff
{
	/// <summary>
	/// Every action built in InitBuffAction, in build order; Update, overlay changes and Destroy
	/// are forwarded to each of them.
	/// </summary>
	public List<BuffAction> buffActions = new List<BuffAction>();
	protected Battle battle;
	protected Unit unit;
	protected BuffManager buffManager;
	public table.BuffDefine buffDefine;
	/// <summary>
	/// Duration after BuffManager's time-rate scaling, kept so ResetTime can re-arm the timer with
	/// the same length on every stack or refresh.
	/// </summary>
	private Fix64 initDuration;
	public bool IsDead;
	/// <summary>
	/// Battle timer that calls Destroy on expiry; ResetTime swaps it, and SetOverlay and
	/// ReduceOverlay cancel it before destroying early.
	/// </summary>
	private TimerNode destroyTimer;
	/// <summary>
	/// Set by AddOverlay when the new stack count should be shown on the effect's overlay node;
	/// BuffManager.RefreshEffect reads it and clears it.
	/// </summary>
	public bool overlayEffectDirty;
	/// <summary>
	/// Stack count, from 1 up to the definition's MaxOverlayCount. The stat callbacks' OnDestroy
	/// multiplies by it to undo every stack at once.
	/// </summary>
	protected int overlayCount = 1;
	public int OverlayCount
	{
		get
		{
			return overlayCount;
		}
	}
	private int level ;
    /// <summary>
    /// Percent bonus applied to each level-based value through AdditionValue; 0 leaves the values
    /// unchanged.
    /// </summary>
    private Fix64 rate;
	public Unit Source;
	/// <summary>
	/// Stores the context, starts the expiry timer and builds the actions. Actions are created
	/// during this call, so their effects begin as soon as Init runs.
	/// </summary>
	public virtual void Init(Battle battle, Unit source, Unit unit, table.BuffDefine buffDefine, Fix64 duration, int level, Fix64 rate)
	{
		this.battle = battle;
		this.unit = unit;
		this.Source = source;
		this.buffDefine = buffDefine;
		this.level = level;
		this.rate = rate;
		this.initDuration = duration;
		this.destroyTimer = this.battle.BattleTimer.TimeOut(duration, new OnTimeOut(this.Destroy));
		this.overlayCount = 1;
		this.InitBuffAction();
	}
	/// <summary>
	/// Scales a value by rate as a percent. Example: value 10 with rate 50 gives 10 * (1 + 50 /
	/// 100) = 15; rate 0 returns 10.
	/// </summary>
	private Fix64 AdditionValue(Fix64 value)
    {
        return value * (1 + rate / 100);
    }
	/// <summary>
	/// Checks each argument group of the definition on its own, so a single buff can build several
	/// actions. Stat groups share one scheme: OnCreate adds one amount and each OnAddOverlay adds
	/// another. Each OnReduceOverlay removes one, and OnDestroy removes overlayCount amounts.
	/// Example: amount 5 at three stacks adds 15, and destroy subtracts 3 * 5.
	/// </summary>
	private void InitBuffAction()
	{
		table.BuffArgs buffArgs = this.buffDefine.BuffArgs;
		if (buffArgs.PoisonDamageList.Count > 0)
		{
			Fix64 damage = buffArgs.GetPoisonDamageByLevel(this.level);
            damage = AdditionValue(damage);
			PoisonBuff buffAction = new PoisonBuff();
			buffAction.InitArgs(damage, buffArgs.PoisonType);
			this.AddAndInitBuffAction(buffAction);
		}
		if (buffArgs.AttackPoisonDamageList.Count > 0)
		{
			// The table value is a percent of the source's attack. Example: 20 with rate 0 gives
			// 0.2, and an attack of 100 gives 20 damage per tick. Attack is read once here, not
			// when the poison ticks.
			Fix64 num = buffArgs.GetAttackPoisonDamageByLevel(this.level) / 100;
            num = AdditionValue(num);
			PoisonBuff buffAction2 = new PoisonBuff();
			Fix64 damage2 = this.Source.Prop.Attack * num;
			buffAction2.InitArgs(damage2, buffArgs.PoisonType);
			this.AddAndInitBuffAction(buffAction2);
		}
		if (buffArgs.SpeedList.Count > 0)
		{
			Fix64 speed = buffArgs.GetSpeedByLevel(this.level);
            speed = AdditionValue(speed);
			SpeedBuff buffAction3 = new SpeedBuff();
			buffAction3.InitArgs(speed);
			this.AddAndInitBuffAction(buffAction3);
		}
		if (buffArgs.Stun)
		{
			BuffAction buffAction4 = new BuffAction();
			buffAction4.OnCreate = delegate
			{
				// Stun is a counter, so overlapping stuns from several buffs nest; the state
				// machine is told to enter the stun state on each new stun.
				this.unit.Prop.Stun++;
				if (this.unit is Tower)
				{
					this.unit.Fsm.ChangeState(TowerState.Stun, false, new object[0]);
				}
				else if (this.unit is Monster)
				{
					this.unit.Fsm.ChangeState(MonsterState.Stun, false, new object[0]);
				}
			};
			buffAction4.OnDestroy = delegate
			{
				this.unit.Prop.Stun--;
				// StunComplete fires only when the last stun on the unit ends, not when each stun
				// buff ends.
				if (this.unit.Prop.Stun <= 0)
				{
					this.unit.Fsm.Fire("StunComplete", new object[0]);
				}
			};
			this.AddAndInitBuffAction(buffAction4);
		}
		if (buffArgs.Goback)
		{
			// The unit is used through its Monster cast here, so these delegates need the unit to
			// be a Monster when they run.
			Monster monster = this.unit as Monster;
			BuffAction buffAction5 = new BuffAction();
			buffAction5.OnCreate = delegate
			{
				monster.Prop.goingBack++;
			};
			buffAction5.OnDestroy = delegate
			{
				monster.Prop.goingBack--;
			};
			this.AddAndInitBuffAction(buffAction5);
		}
		if (buffArgs.Silence)
		{
			BuffAction buffAction6 = new BuffAction();
			buffAction6.OnCreate = delegate
			{
				this.unit.Prop.Silence++;
			};
			buffAction6.OnDestroy = delegate
			{
				this.unit.Prop.Silence--;
			};
			this.AddAndInitBuffAction(buffAction6);
		}
		if (buffArgs.NoMiss)
		{
			BuffAction buffAction7 = new BuffAction();
			buffAction7.OnCreate = delegate
			{
				this.unit.Prop.NoMiss++;
			};
			buffAction7.OnDestroy = delegate
			{
				this.unit.Prop.NoMiss--;
			};
			this.AddAndInitBuffAction(buffAction7);
		}
		if (buffArgs.RangeList.Count > 0)
		{
			Fix64 changeValue = buffArgs.GetRangeByLevel(this.level);
            changeValue = AdditionValue(changeValue);
			BuffAction buffAction8 = new BuffAction();
			buffAction8.OnCreate = delegate
			{
				this.unit.Prop.RangeBuff += changeValue;
			};
			buffAction8.OnDestroy = delegate
			{
				// Multiplies by overlayCount to take off every stacked amount at once, because
				// ReduceOverlay never runs for the final stack.
				this.unit.Prop.RangeBuff -= this.overlayCount * changeValue;
			};
			buffAction8.OnAddOverlay = delegate
			{
				this.unit.Prop.RangeBuff += changeValue;
			};
			buffAction8.OnReduceOverlay = delegate
			{
				this.unit.Prop.RangeBuff -= changeValue;
			};
			this.AddAndInitBuffAction(buffAction8);
		}
		if (buffArgs.SkillTriggerProbList.Count > 0)
		{
			Fix64 changeValue2 = buffArgs.GetSkillTriggerProbByLevel(this.level);
            changeValue2 = AdditionValue(changeValue2);
			BuffAction buffAction9 = new BuffAction();
			buffAction9.OnCreate = delegate
			{
				this.unit.Prop.SkillTriggerProbBuff += changeValue2;
			};
			buffAction9.OnDestroy = delegate
			{
				this.unit.Prop.SkillTriggerProbBuff -= this.overlayCount * changeValue2;
			};
			buffAction9.OnAddOverlay = delegate
			{
				this.unit.Prop.SkillTriggerProbBuff += changeValue2;
			};
			buffAction9.OnReduceOverlay = delegate
			{
				this.unit.Prop.SkillTriggerProbBuff -= changeValue2;
			};
			this.AddAndInitBuffAction(buffAction9);
		}
		if (buffArgs.CritRateList.Count > 0)
		{
			Fix64 changeValue3 = buffArgs.GetCritRateByLevel(this.level);
            changeValue3 = AdditionValue(changeValue3);
			BuffAction buffAction10 = new BuffAction();
			buffAction10.OnCreate = delegate
			{
				this.unit.Prop.CritRateBuff += changeValue3;
			};
			buffAction10.OnDestroy = delegate
			{
				this.unit.Prop.CritRateBuff -= this.overlayCount * changeValue3;
			};
			buffAction10.OnAddOverlay = delegate
			{
				this.unit.Prop.CritRateBuff += changeValue3;
			};
			buffAction10.OnReduceOverlay = delegate
			{
				this.unit.Prop.CritRateBuff -= changeValue3;
			};
			this.AddAndInitBuffAction(buffAction10);
		}
		if (buffArgs.CritDamageRateList.Count > 0)
		{
			Fix64 changeValue4 = buffArgs.GetCritDamageRateByLevel(this.level);
            changeValue4 = AdditionValue(changeValue4);
			BuffAction buffAction11 = new BuffAction();
			buffAction11.OnCreate = delegate
			{
				this.unit.Prop.CritDamageRateBuff += changeValue4;
			};
			buffAction11.OnDestroy = delegate
			{
				this.unit.Prop.CritDamageRateBuff -= this.overlayCount * changeValue4;
			};
			buffAction11.OnAddOverlay = delegate
			{
				this.unit.Prop.CritDamageRateBuff += changeValue4;
			};
			buffAction11.OnReduceOverlay = delegate
			{
				this.unit.Prop.CritDamageRateBuff -= changeValue4;
			};
			this.AddAndInitBuffAction(buffAction11);
		}
		if (buffArgs.AttackRateList.Count > 0)
		{
			Fix64 changeValue5 = buffArgs.GetAttackRateByLevel(this.level);
            changeValue5 = AdditionValue(changeValue5);
			BuffAction buffAction12 = new BuffAction();
			buffAction12.OnCreate = delegate
			{
				this.unit.Prop.AttackRateBuff += changeValue5;
			};
			buffAction12.OnDestroy = delegate
			{
				this.unit.Prop.AttackRateBuff -= this.overlayCount * changeValue5;
			};
			buffAction12.OnAddOverlay = delegate
			{
				this.unit.Prop.AttackRateBuff += changeValue5;
			};
			buffAction12.OnReduceOverlay = delegate
			{
				this.unit.Prop.AttackRateBuff -= changeValue5;
			};
			this.AddAndInitBuffAction(buffAction12);
		}
		if (buffArgs.AttackValueList.Count > 0)
		{
			Fix64 changeValue6 = buffArgs.GetAttackValueByLevel(this.level);
            changeValue6 = AdditionValue(changeValue6);
			BuffAction buffAction13 = new BuffAction();
			buffAction13.OnCreate = delegate
			{
				this.unit.Prop.AttackValueBuff += changeValue6;
			};
			buffAction13.OnDestroy = delegate
			{
				this.unit.Prop.AttackValueBuff -= this.overlayCount * changeValue6;
			};
			buffAction13.OnAddOverlay = delegate
			{
				this.unit.Prop.AttackValueBuff += changeValue6;
			};
			buffAction13.OnReduceOverlay = delegate
			{
				this.unit.Prop.AttackValueBuff -= changeValue6;
			};
			this.AddAndInitBuffAction(buffAction13);
		}
		if (buffArgs.SkillCDRateList.Count > 0)
		{
			Fix64 changeValue7 = buffArgs.GetSkillCDRateByLevel(this.level);
            changeValue7 = AdditionValue(changeValue7);
			BuffAction buffAction14 = new BuffAction();
			buffAction14.OnCreate = delegate
			{
				this.unit.Prop.SkillCDRateBuff += changeValue7;
			};
			buffAction14.OnDestroy = delegate
			{
				this.unit.Prop.SkillCDRateBuff -= this.overlayCount * changeValue7;
			};
			buffAction14.OnAddOverlay = delegate
			{
				this.unit.Prop.SkillCDRateBuff += changeValue7;
			};
			buffAction14.OnReduceOverlay = delegate
			{
				this.unit.Prop.SkillCDRateBuff -= changeValue7;
			};
			this.AddAndInitBuffAction(buffAction14);
		}
		if (buffArgs.NoramlAttackCDRateList.Count > 0)
		{
			Fix64 changeValue8 = buffArgs.GetNormalAttackCDRateByLevel(this.level);
            changeValue8 = AdditionValue(changeValue8);
			BuffAction buffAction15 = new BuffAction();
			buffAction15.OnCreate = delegate
			{
				this.unit.Prop.normalAttackCDRateBuff += changeValue8;
				// Each change is followed by a dispatch so anything that caches the unit's normal
				// attack cooldown can recompute it.
				this.unit.DispathNormalAttackCDChanged();
			};
			buffAction15.OnDestroy = delegate
			{
				this.unit.Prop.normalAttackCDRateBuff -= this.overlayCount * changeValue8;
				this.unit.DispathNormalAttackCDChanged();
			};
			buffAction15.OnAddOverlay = delegate
			{
				this.unit.Prop.normalAttackCDRateBuff += changeValue8;
				this.unit.DispathNormalAttackCDChanged();
			};
			buffAction15.OnReduceOverlay = delegate
			{
				this.unit.Prop.normalAttackCDRateBuff -= changeValue8;
				this.unit.DispathNormalAttackCDChanged();
			};
			this.AddAndInitBuffAction(buffAction15);
		}
		if (buffArgs.BuffTimeRateList.Count > 0)
		{
			Fix64 changeValue9 = buffArgs.GetBuffTimeRateByLevel(this.level);
            changeValue9 = AdditionValue(changeValue9);
			BuffAction buffAction16 = new BuffAction();
			buffAction16.OnCreate = delegate
			{
				this.unit.Prop.buffTimeRate += changeValue9;
			};
			buffAction16.OnDestroy = delegate
			{
				this.unit.Prop.buffTimeRate -= this.overlayCount * changeValue9;
			};
			buffAction16.OnAddOverlay = delegate
			{
				this.unit.Prop.buffTimeRate += changeValue9;
			};
			buffAction16.OnReduceOverlay = delegate
			{
				this.unit.Prop.buffTimeRate -= changeValue9;
			};
			this.AddAndInitBuffAction(buffAction16);
		}
		if (buffArgs.DebuffTimeRateList.Count > 0)
		{
			Fix64 changeValue10 = buffArgs.GetDebuffTimeRateByLevel(this.level);
            changeValue10 = AdditionValue(changeValue10);
			BuffAction buffAction17 = new BuffAction();
			buffAction17.OnCreate = delegate
			{
				this.unit.Prop.debuffTimeRate += changeValue10;
			};
			buffAction17.OnDestroy = delegate
			{
				this.unit.Prop.debuffTimeRate -= this.overlayCount * changeValue10;
			};
			buffAction17.OnAddOverlay = delegate
			{
				this.unit.Prop.debuffTimeRate += changeValue10;
			};
			buffAction17.OnReduceOverlay = delegate
			{
				this.unit.Prop.debuffTimeRate -= changeValue10;
			};
			this.AddAndInitBuffAction(buffAction17);
		}
		if (buffArgs.HealRateList.Count > 0)
		{
			Fix64 changeValue11 = buffArgs.GetHealRateByLevel(this.level);
            changeValue11 = AdditionValue(changeValue11);
			// Heal, physical and magic defence, miss rate and speed-limit adjustments go through
			// the Monster cast of the unit.
			Monster monster2 = this.unit as Monster;
			BuffAction buffAction18 = new BuffAction();
			buffAction18.OnCreate = delegate
			{
				monster2.Prop.HealRateBuff += changeValue11;
			};
			buffAction18.OnDestroy = delegate
			{
				monster2.Prop.HealRateBuff -= this.overlayCount * changeValue11;
			};
			buffAction18.OnAddOverlay = delegate
			{
				monster2.Prop.HealRateBuff += changeValue11;
			};
			buffAction18.OnReduceOverlay = delegate
			{
				monster2.Prop.HealRateBuff -= changeValue11;
			};
			this.AddAndInitBuffAction(buffAction18);
		}
		if (buffArgs.PDEFRateList.Count > 0)
		{
			Fix64 changeValue12 = buffArgs.GetPDEFRateByLevel(this.level);
            changeValue12 = AdditionValue(changeValue12);
			Monster monster3 = this.unit as Monster;
			BuffAction buffAction19 = new BuffAction();
			buffAction19.OnCreate = delegate
			{
				monster3.Prop.PDEFRateBuff += changeValue12;
			};
			buffAction19.OnDestroy = delegate
			{
				monster3.Prop.PDEFRateBuff -= this.overlayCount * changeValue12;
			};
			buffAction19.OnAddOverlay = delegate
			{
				monster3.Prop.PDEFRateBuff += changeValue12;
			};
			buffAction19.OnReduceOverlay = delegate
			{
				monster3.Prop.PDEFRateBuff -= changeValue12;
			};
			this.AddAndInitBuffAction(buffAction19);
		}
		if (buffArgs.MDEFRateList.Count > 0)
		{
			Fix64 changeValue13 = buffArgs.GetMDEFRateByLevel(this.level);
            changeValue13 = AdditionValue(changeValue13);
			Monster monster4 = this.unit as Monster;
			BuffAction buffAction20 = new BuffAction();
			buffAction20.OnCreate = delegate
			{
				monster4.Prop.MDEFRateBuff += changeValue13;
			};
			buffAction20.OnDestroy = delegate
			{
				monster4.Prop.MDEFRateBuff -= this.overlayCount * changeValue13;
			};
			buffAction20.OnAddOverlay = delegate
			{
				monster4.Prop.MDEFRateBuff += changeValue13;
			};
			buffAction20.OnReduceOverlay = delegate
			{
				monster4.Prop.MDEFRateBuff -= changeValue13;
			};
			this.AddAndInitBuffAction(buffAction20);
		}
		if (buffArgs.PassiveSkill > 0)
		{
			BuffAction buffAction21 = new BuffAction();
			buffAction21.OnCreate = delegate
			{
				// Grants the passive skill at level 1 while the buff lasts and removes it by the
				// same id on destroy.
				this.unit.AddPassiveSkill((int)buffArgs.PassiveSkill, 1);
			};
			buffAction21.OnDestroy = delegate
			{
				this.unit.RemovePassiveSkill((int)buffArgs.PassiveSkill);
			};
			this.AddAndInitBuffAction(buffAction21);
		}
		if (buffArgs.MinAttackValueRateList.Count > 0)
		{
			Fix64 changeValue14 = buffArgs.GetMinAttackValueRateByLevel(this.level);
            changeValue14 = AdditionValue(changeValue14);
			// The scaled value is cast to int before use, so it is truncated; for example 7.9
			// becomes 7.
			int _value = (int)changeValue14;
			BuffAction buffAction22 = new BuffAction();
			buffAction22.OnCreate = delegate
			{
				this.unit.Prop.MinAttackRateBuff += _value;
			};
			buffAction22.OnDestroy = delegate
			{
				this.unit.Prop.MinAttackRateBuff -= this.overlayCount * _value;
			};
			buffAction22.OnAddOverlay = delegate
			{
				this.unit.Prop.MinAttackRateBuff += _value;
			};
			buffAction22.OnReduceOverlay = delegate
			{
				this.unit.Prop.MinAttackRateBuff -= _value;
			};
			this.AddAndInitBuffAction(buffAction22);
		}
		if (buffArgs.MaxAttackPropRateList.Count > 0)
		{
			Fix64 changeValue15 = buffArgs.GetMaxAttackPropRateByLevel(this.level);
            changeValue15 = AdditionValue(changeValue15);
			// No overlay handlers are set for this group and the next ones, so extra stacks do not
			// change their amounts and destroy removes a single amount.
			BuffAction buffAction23 = new BuffAction();
			buffAction23.OnCreate = delegate
			{
				this.unit.Prop.MaxAttackPropRateBuff += changeValue15;
			};
			buffAction23.OnDestroy = delegate
			{
				this.unit.Prop.MaxAttackPropRateBuff -= changeValue15;
			};
			this.AddAndInitBuffAction(buffAction23);
		}
		if (buffArgs.ComboNormalAttackRateList.Count > 0)
		{
			Fix64 changeValue16 = buffArgs.GetComboNormalAttackRateByLevel(this.level);
            changeValue16 = AdditionValue(changeValue16);
			BuffAction buffAction24 = new BuffAction();
			buffAction24.OnCreate = delegate
			{
				this.unit.Prop.ComboNormalAttackRate += changeValue16;
			};
			buffAction24.OnDestroy = delegate
			{
				this.unit.Prop.ComboNormalAttackRate -= changeValue16;
			};
			this.AddAndInitBuffAction(buffAction24);
		}
		if (buffArgs.ComboSkillRateList.Count > 0)
		{
			Fix64 changeValue17 = buffArgs.GetComboSkillRateByLevel(this.level);
            changeValue17 = AdditionValue(changeValue17);
			BuffAction buffAction25 = new BuffAction();
			buffAction25.OnCreate = delegate
			{
				this.unit.Prop.ComboSkillRate += changeValue17;
			};
			buffAction25.OnDestroy = delegate
			{
				this.unit.Prop.ComboSkillRate -= changeValue17;
			};
			this.AddAndInitBuffAction(buffAction25);
		}
		if (buffArgs.MissRateList.Count > 0)
		{
			Fix64 changeValue18 = buffArgs.GetMissRateByLevel(this.level);
            changeValue18 = AdditionValue(changeValue18);
			Monster monster5 = this.unit as Monster;
			BuffAction buffAction26 = new BuffAction();
			buffAction26.OnCreate = delegate
			{
				monster5.Prop.MissRateBuff += changeValue18;
			};
			buffAction26.OnDestroy = delegate
			{
				monster5.Prop.MissRateBuff -= changeValue18;
			};
			this.AddAndInitBuffAction(buffAction26);
		}
		if (buffArgs.ShieldList.Count > 0)
		{
			BuffAction buffAction27 = new BuffAction();
			// For a non-Hero unit the action is still added, but with no callbacks set.
			if (this.unit is Hero)
			{
				Fix64 changeValue19 = buffArgs.GetShieldByLevel(this.level);
                changeValue19 = AdditionValue(changeValue19);
				int _value = (int)changeValue19;
				Hero hero = this.unit as Hero;
				buffAction27.OnCreate = delegate
				{
					// Shield is assigned, not added, and destroy sets it back to 0, so a later
					// shield buff overwrites an earlier one.
					hero.Prop.Shield = _value;
				};
				buffAction27.OnDestroy = delegate
				{
					hero.Prop.Shield = 0;
				};
			}
			this.AddAndInitBuffAction(buffAction27);
		}
		if (buffArgs.MPRecoverList.Count > 0)
		{
			BuffAction buffAction28 = new BuffAction();
			if (this.unit is Hero)
			{
				Fix64 changeValue20 = buffArgs.GetMPRecoverByLevel(this.level);
                changeValue20 = AdditionValue(changeValue20);
				int _value = (int)changeValue20;
				Hero hero = this.unit as Hero;
				buffAction28.OnCreate = delegate
				{
					hero.Prop.MPRecover += _value;
				};
				buffAction28.OnDestroy = delegate
				{
					hero.Prop.MPRecover -= _value;
				};
			}
			this.AddAndInitBuffAction(buffAction28);
		}
		if (buffArgs.HPRateList.Count > 0)
		{
			BuffAction buffAction29 = new BuffAction();
			if (this.unit is Monster)
			{
				Fix64 changeValue21 = buffArgs.GetHPRateByLevel(this.level);
                changeValue21 = AdditionValue(changeValue21);
				Monster monster6 = this.unit as Monster;
				buffAction29.OnCreate = delegate
				{
					monster6.Prop.HPRateBuff += changeValue21;
				};
				buffAction29.OnDestroy = delegate
				{
					monster6.Prop.HPRateBuff -= changeValue21;
				};
			}
			this.AddAndInitBuffAction(buffAction29);
		}
		if (buffArgs.ForbidAttack)
		{
			BuffAction buffAction30 = new BuffAction();
			buffAction30.OnCreate = delegate
			{
				this.unit.Prop.ForbidAttack++;
			};
			buffAction30.OnDestroy = delegate
			{
				this.unit.Prop.ForbidAttack--;
			};
			this.AddAndInitBuffAction(buffAction30);
		}
		if (buffArgs.SpeedLimitRateList.Count > 0)
		{
			Fix64 changeValue22 = buffArgs.GetSpeedLimitRateByLevel(this.level);
            changeValue22 = AdditionValue(changeValue22);
			Monster monster7 = this.unit as Monster;
			BuffAction buffAction31 = new BuffAction();
			buffAction31.OnCreate = delegate
			{
				// The limit is assigned, not accumulated, and destroy resets it to zero.
				monster7.Prop.SpeedLimitRate = changeValue22;
			};
			buffAction31.OnDestroy = delegate
			{
				monster7.Prop.SpeedLimitRate = Fix64.Zero;
			};
			this.AddAndInitBuffAction(buffAction31);
		}
		if (buffArgs.KnockbackList.Count > 0)
		{
			KnockbackBuff buffAction32 = new KnockbackBuff();
			Fix64 distance = buffArgs.GetKnockbackByLevel(this.level);
            distance = AdditionValue(distance);
			buffAction32.InitArgs(distance);
			this.AddAndInitBuffAction(buffAction32);
		}
	}
	
	/// <summary>
	/// Init binds the action to the battle, the unit and this buff before Create runs. Storing it
	/// afterwards lets Update, overlay changes and Destroy reach it.
	/// </summary>
	private void AddAndInitBuffAction(BuffAction buffAction)
	{
		buffAction.Init(this.battle, this.unit, this);
		buffAction.Create();
		this.buffActions.Add(buffAction);
	}
	/// <summary>
	/// Runs from the timer, from ReduceOverlay at one stack, from SetOverlay(0) and from
	/// BuffManager. The IsDead check stops a second call from undoing the effects twice. The buff
	/// stays in BuffManager's list until its Update removes entries marked dead.
	/// </summary>
	public virtual void Destroy()
	{
		if (this.unit.IsDead || this.IsDead)
		{
			return;
		}
		this.IsDead = true;
		// Drops the definition's tags from the unit, mirroring AddTags in BuffManager.AddNewBuff.
		this.unit.Tags.RemoveTags(this.buffDefine.BuffTag);
		foreach (BuffAction current in this.buffActions)
		{
			current.Destroy();
		}
	}
	public virtual void Update()
	{
		foreach (BuffAction current in this.buffActions)
		{
			current.Update();
		}
	}
	/// <summary>
	/// Uses equality, so the count must never go past MaxOverlayCount; AddOverlay keeps that by
	/// returning at the cap.
	/// </summary>
	public bool IsMaxOverlay()
	{
		return this.overlayCount == this.buffDefine.MaxOverlayCount;
	}
	public virtual void AddOverlay()
	{
		// The timer is refreshed before the cap check, so stacking onto a full buff still extends
		// it.
		this.ResetTime();
		if (this.IsMaxOverlay())
		{
			return;
		}
		this.overlayCount++;
		// True only for Overlay-rule buffs whose effect names a non-empty OverlayNode to show the
		// stack count on.
		this.overlayEffectDirty = (this.buffDefine.ReplaceRule == table.ReplaceRule.Overlay && this.buffDefine.effectID > 0 && !string.IsNullOrEmpty(ResManager.Config.GetEffectByid(this.buffDefine.effectID, null).OverlayNode));
		foreach (BuffAction current in this.buffActions)
		{
			current.AddOverlay();
		}
	}
	/// <summary>
	/// Moves the stack count to a target in 0..MaxOverlayCount one step at a time, so each step
	/// fires the matching action callbacks. Example: from 1 to 3 calls AddOverlay twice.
	/// Out-of-range or unchanged targets are ignored.
	/// </summary>
	public void SetOverlay(int overlay)
	{
		if (overlay > this.buffDefine.MaxOverlayCount || overlay < 0 || overlay == this.overlayCount)
		{
			return;
		}
		if (overlay == 0)
		{
			// The pending timer is cancelled first so it does not call Destroy again later.
			this.battle.BattleTimer.RemoveTimer(this.destroyTimer);
			this.Destroy();
			return;
		}
		if (overlay > this.overlayCount)
		{
			int num = overlay - this.overlayCount;
			for (int i = 0; i < num; i++)
			{
				this.AddOverlay();
			}
		}
		else
		{
			int num = this.overlayCount - overlay;
			for (int i = 0; i < num; i++)
			{
				this.ReduceOverlay();
			}
		}
	}
	public void ReduceOverlay()
	{
		// The last stack is never decremented to zero; the buff is destroyed instead, and
		// OnDestroy removes the single remaining amount.
		if (this.overlayCount == 1)
		{
			this.battle.BattleTimer.RemoveTimer(this.destroyTimer);
			this.Destroy();
			return;
		}
		this.overlayCount--;
		this.ResetTime();
		foreach (BuffAction current in this.buffActions)
		{
			current.ReduceOverlay();
		}
	}
	/// <summary>
	/// Cancels the current timer and arms a new one of initDuration. The time already spent is
	/// discarded, not added to.
	/// </summary>
	public virtual void ResetTime()
	{
		this.battle.BattleTimer.RemoveTimer(this.destroyTimer);
		this.destroyTimer = this.battle.BattleTimer.TimeOut(this.initDuration, new OnTimeOut(this.Destroy));
	}
}

public class BuffManager
{
	/// <summary>
	/// Holds live buffs and also destroyed ones until the next Update, so lookups here can see
	/// entries marked IsDead.
	/// </summary>
	private List<Buff> buffs = new List<Buff>();
	public List<Buff> Buffs
	{
		get
		{
			return this.buffs;
		}
	}
	private Battle battle;
	private Unit unit;
	/// <summary>
	/// Whether the monster currently shows the sheep model; Sheep compares against it so the view
	/// is swapped only on a change.
	/// </summary>
	public bool IsSheep;
	public void Init(Battle battle, Unit unit)
	{
		this.battle = battle;
		this.unit = unit;
	}
	/// <summary>
	/// Durations of zero or less are replaced by 3600. The duration is scaled by the target unit's
	/// time rate as a percent. Example: 10 with a BuffTimeRate of 20 becomes 10 * 1.2 = 12. An
	/// unknown id, an immune target or an unhandled ReplaceRule returns null.
	/// </summary>
	public Buff AddBuff(Unit source, int buffID, Fix64 duration, int level = 1, Fix64 rate = default(Fix64))
	{
		if (duration <= Fix64.Zero)
		{
			duration = (Fix64)3600;
		}
		table.BuffDefine buffByid = ResManager.Config.GetBuffByid(buffID, null);
		if (buffByid == null)
		{
			return null;
		}
		if (buffByid.IsGood)
		{
			duration *= 1 + unit.Prop.BuffTimeRate / 100;
		}
		else
		{
			duration *= 1 + unit.Prop.DebuffTimeRate / 100;
		}
		// Immunity is checked after the duration is computed but before any existing buff is
		// touched, so a rejected buff leaves the current ones as they are.
		if (this.IsImmuneBuff(buffByid))
		{
			this.battle.BattleLog.LogFileUnit(this.unit, "immuneBuff: {0}", new object[]
			{
				buffID
			});
			return null;
		}
		Buff result;
		if (buffByid.ReplaceRule == table.ReplaceRule.Replace)
		{
			result = this.ReplaceBuff(source, buffByid, duration, level, rate);
		}
		else if (buffByid.ReplaceRule == table.ReplaceRule.Overlay)
		{
			result = this.OverlayBuff(source, buffByid, duration, level, rate);
		}
		else if (buffByid.ReplaceRule == table.ReplaceRule.ResetTime)
		{
			result = this.ResetTimeBuff(source, buffByid, duration, level, rate);
		}
		else
		{
			result = null;
		}
		return result;
	}
	/// <summary>
	/// Walks from the end and destroys each buff that has any of the given tags, stopping after
	/// count matches. The count includes entries already marked dead but not yet removed by Update.
	/// </summary>
	public void RemoveBuff(ICollection<int> tags, int count = 1000)
	{
		int num = 0;
		for (int i = this.buffs.Count - 1; i >= 0; i--)
		{
			Buff buff = this.buffs[i];
			bool flag = false;
			foreach (int current in tags)
			{
				if (buff.buffDefine.BuffTag.Contains(current))
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				buff.Destroy();
				num++;
				if (num == count)
				{
					break;
				}
			}
		}
	}
	/// <summary>
	/// Only marks every buff dead and undoes its effects; the list is emptied by the next Update.
	/// </summary>
	public void RemoveAllBuff()
	{
		for (int i = this.buffs.Count - 1; i >= 0; i--)
		{
			Buff buff = this.buffs[i];
			buff.Destroy();
		}
	}
	/// <summary>
	/// Destroys every buff with this id, not only the first.
	/// </summary>
	public void RemoveBuffByID(int buffID)
	{
		for (int i = this.buffs.Count - 1; i >= 0; i--)
		{
			Buff buff = this.buffs[i];
			if (buff.buffDefine.id == buffID)
			{
				buff.Destroy();
			}
		}
	}
	/// <summary>
	/// Updates each buff, then removes the dead ones. The effect view is rebuilt only if some buff
	/// was removed or a stack change flagged its overlay effect.
	/// </summary>
	public void Update()
	{
		foreach (Buff current in this.buffs)
		{
			current.Update();
		}
		int count = this.buffs.Count;
		this.buffs.RemoveAll((Buff buff) => buff.IsDead);
		if (count != this.buffs.Count || this.buffs.FindAll((Buff x) => x.overlayEffectDirty).Count > 0)
		{
			this.RefreshEffect();
		}
	}
	/// <summary>
	/// Immune when any buff in the list has an ImmuneTag equal to any tag of the incoming
	/// definition. A definition without tags is never blocked.
	/// </summary>
	private bool IsImmuneBuff(table.BuffDefine buffDefine)
	{
		if (buffDefine.BuffTag == null || buffDefine.BuffTag.Count == 0)
		{
			return false;
		}
		foreach (Buff current in this.buffs)
		{
			table.BuffDefine buffDefine2 = current.buffDefine;
			if (buffDefine2.ImmuneTag != null && buffDefine2.ImmuneTag.Count != 0)
			{
				foreach (int current2 in buffDefine.BuffTag)
				{
					if (current.buffDefine.ImmuneTag.Contains(current2))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Only the first live Replace buff of the same Type is considered. If its ReplacePriority is
	/// higher, the new buff is rejected; if equal or lower, the old one is destroyed and a new one
	/// is added.
	/// </summary>
	private Buff ReplaceBuff(Unit source, table.BuffDefine buffDefine, Fix64 duration, int level, Fix64 rate)
	{
		foreach (Buff current in this.buffs)
		{
			if (!current.IsDead)
			{
				table.BuffDefine buffDefine2 = current.buffDefine;
				if (buffDefine2.ReplaceRule == table.ReplaceRule.Replace && buffDefine2.Type == buffDefine.Type)
				{
					if (buffDefine2.ReplacePriority > buffDefine.ReplacePriority)
					{
						return null;
					}
					current.Destroy();
					break;
				}
			}
		}
		return this.AddNewBuff(source, buffDefine, duration, level, rate);
	}
	/// <summary>
	/// A live Overlay buff of the same Type gains one stack and keeps its own source, level, rate
	/// and duration; the new arguments are used only when no such buff exists.
	/// </summary>
	private Buff OverlayBuff(Unit source, table.BuffDefine buffDefine, Fix64 duration, int level, Fix64 rate)
	{
		foreach (Buff current in this.buffs)
		{
			if (!current.IsDead)
			{
				table.BuffDefine buffDefine2 = current.buffDefine;
				if (buffDefine2.ReplaceRule == table.ReplaceRule.Overlay && buffDefine2.Type == buffDefine.Type)
				{
					current.AddOverlay();
					return current;
				}
			}
		}
		return this.AddNewBuff(source, buffDefine, duration, level, rate);
	}
	/// <summary>
	/// A live ResetTime buff of the same Type restarts its timer at its own stored duration, and
	/// the passed duration is used only for a new buff.
	/// </summary>
	private Buff ResetTimeBuff(Unit source, table.BuffDefine buffDefine, Fix64 duration, int level, Fix64 rate)
	{
		foreach (Buff current in this.buffs)
		{
			if (!current.IsDead)
			{
				table.BuffDefine buffDefine2 = current.buffDefine;
				if (buffDefine2.ReplaceRule == table.ReplaceRule.ResetTime && buffDefine2.Type == buffDefine.Type)
				{
					current.ResetTime();
					return current;
				}
			}
		}
		return this.AddNewBuff(source, buffDefine, duration, level, rate);
	}
	/// <summary>
	/// Effects are refreshed right away so a new buff shows before the next Update.
	/// </summary>
	private Buff AddNewBuff(Unit source, table.BuffDefine buffDefine, Fix64 duration, int level, Fix64 rate)
	{
		Buff buff = new Buff();
		buff.Init(this.battle, source, this.unit, buffDefine, duration, level, rate);
		this.buffs.Add(buff);
		this.unit.Tags.AddTags(buffDefine.BuffTag);
		this.RefreshEffect();
		return buff;
	}
	/// <summary>
	/// Collects each distinct non-zero effect id in list order. For the first buff holding an id, a
	/// set overlay flag records its stack count and is cleared. Effects then compete by type, and
	/// the winners are merged into one view call.
	/// </summary>
	private void RefreshEffect()
	{
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		List<int> list = new List<int>();
		foreach (Buff current in this.buffs)
		{
			int effectID = current.buffDefine.effectID;
			if (effectID != 0)
			{
				if (!list.Contains(effectID))
				{
					if (current.overlayEffectDirty)
					{
						dictionary.Add(current.buffDefine.effectID, current.OverlayCount);
						current.overlayEffectDirty = false;
					}
					list.Add(effectID);
				}
			}
		}
		// Drops an effect when another listed effect has the same Type and a strictly higher
		// Priority. Example: priorities 2 and 5 of one type keep only 5; equal priorities keep
		// both.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			int num = list[i];
			table.EffectDefine effectByid = ResManager.Config.GetEffectByid(num, null);
			bool flag = false;
			for (int j = list.Count - 1; j >= 0; j--)
			{
				table.EffectDefine effectByid2 = ResManager.Config.GetEffectByid(list[j], null);
				if (effectByid2.Type == effectByid.Type && effectByid2.Priority > effectByid.Priority)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				list.RemoveAt(i);
			}
		}
		string effectColor = string.Empty;
		bool stopAnim = false;
		bool gray = false;
		bool flag2 = false;
		bool hide = false;
		List<KeyValuePair<table.AttachPos, string>> list2 = new List<KeyValuePair<table.AttachPos, string>>();
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		Dictionary<string, int> dictionary3 = new Dictionary<string, int>();
		foreach (int current2 in list)
		{
			table.EffectDefine effectByid3 = ResManager.Config.GetEffectByid(current2, null);
			// Assigned on every pass, so the last remaining effect's color wins, even when it is
			// empty; the flags below are combined so that any effect turns them on.
			effectColor = effectByid3.EffectColor;
			if (effectByid3.StopAnim)
			{
				stopAnim = true;
			}
			if (effectByid3.Gray)
			{
				gray = true;
			}
			if (effectByid3.Sheep)
			{
				flag2 = true;
			}
			if (effectByid3.Hide)
			{
				hide = true;
			}
			if (effectByid3.ReplaceAnim.Count > 0)
			{
				// ReplaceAnim is read as from/to pairs; k < Count - 1 skips an unpaired last
				// entry. Example: three entries give only the pair at 0 and 1. A later effect
				// overwrites the same key.
				for (int k = 0; k < effectByid3.ReplaceAnim.Count - 1; k += 2)
				{
					dictionary2[effectByid3.ReplaceAnim[k]] = effectByid3.ReplaceAnim[k + 1];
				}
			}
			if (dictionary.ContainsKey(current2))
			{
				dictionary3[effectByid3.OverlayNode] = dictionary[current2];
			}
			if (effectByid3.EffectName.Count != 0)
			{
				// Names and attach positions are paired by index, so a length mismatch logs an
				// error and skips that effect's attachments.
				if (effectByid3.EffectName.Count != effectByid3.AttachPos.Count)
				{
					BattleLog.LogError("effectName.count != attachPos.count");
				}
				else
				{
					for (int l = 0; l < effectByid3.EffectName.Count; l++)
					{
						KeyValuePair<table.AttachPos, string> item = new KeyValuePair<table.AttachPos, string>(effectByid3.AttachPos[l], effectByid3.EffectName[l]);
						list2.Add(item);
					}
				}
			}
		}
		this.Sheep(flag2);
		this.unit.View.AttachEffect(list2, effectColor, dictionary2, stopAnim, gray, hide, dictionary3);
	}
	/// <summary>
	/// Returns the first buff with the id, which may be one already marked dead but not yet
	/// removed.
	/// </summary>
	public Buff GetBuff(int buffID)
	{
		foreach (Buff current in this.buffs)
		{
			if (current.buffDefine.id == buffID)
			{
				return current;
			}
		}
		return null;
	}
	/// <summary>
	/// Only acts on a living Monster whose sheep state actually changes. The old view is captured
	/// before despawning so its animation state can be replayed on the new view. The replay speed
	/// is MoveSpd / PanelMoveSpd; for example, half the panel speed plays at 0.5.
	/// </summary>
	public void Sheep(bool sheep)
	{
		if (!(this.unit is Monster))
		{
			return;
		}
		if (this.IsSheep == sheep)
		{
			return;
		}
		if (this.unit.IsDead)
		{
			return;
		}
		Monster monster = this.unit as Monster;
		UnitView view = monster.View;
		this.battle.Actions.DespawnView(monster);
		if (sheep)
		{
			this.battle.Actions.SpawnSheep(monster);
		}
		else
		{
			this.battle.Actions.SpawnMonsterView(monster, monster.Prop.Model);
		}
		this.IsSheep = sheep;
		this.battle.BattleEvent.DispatchShapeChanged(monster, this.IsSheep);
		this.unit.View.PlayState(view.State, (float)(monster.Prop.MoveSpd / monster.Prop.PanelMoveSpd));
	}
}
