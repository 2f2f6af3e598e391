/*
 * Chains lightning between units. The constructor draws the first link from the firing unit to the
 * target and dispatches its hit. LightningJump then adds one link every Delay, to a new unit near
 * the last one hit, until JumpCount jumps are done or no new unit is found. Each Update re-aims
 * every link's visual, and DespawnBullet removes them all when LifeTime ends.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
using PathologicalGames;

public class LightningChainBullet : Bullet
{
    public LightningChainBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        // A copy of the skill's targeting, with every radius set to R times 100 truncated to an
        // int, covering all units and centered on the target.
        targetArgs = new TargetArgs(this.activeSkill.TargetArgs);
        for (var i = 0; i < targetArgs.R1List.Count; i++)
            targetArgs.R1List[i] = (int) (bulletDefine.BulletParam.R * 100);

        targetArgs.Rule = TargetRule.All;
        targetArgs.Center = TargetType.Target;
        //先构建链中的第一根
        CreateOneLightning(host, this.target, true);
        // targets records every unit hit so far, so a jump never returns to one of them.
        targets.Add(target);
        this.activeSkill.DispatchBulletHit(this, new List<Unit> {target}, 0);
        //延时构建链中的下一根，延时值为前一根的飞行时间
        battle.BattleTimer.TimeOut(bulletDefine.BulletParam.Delay, LightningJump);
        // The link visuals are despawned only by this timeout; Destroy itself does not touch
        // ChainList.
        battle.BattleTimer.TimeOut(bulletDefine.LifeTime, DespawnBullet);
    }

    private TargetArgs targetArgs;
    private List<Unit> targets = new List<Unit>();

    public override void Update()
    {
        if (isDead)
            return;

        foreach (var chain in ChainList)
        {
            // The first link starts at the source's attack position and later links at its hit
            // point, matching where CreateOneLightning spawned them.
            var pos1 = chain.first ? chain.source.Prop.AttackPos : chain.source.Prop.GetHitPos(bulletDefine.HitPoint);
            var pos2 = chain.target.Prop.GetHitPos(bulletDefine.HitPoint);

            chain.bulletTr.transform.localPosition = pos1.ToVector3();
            chain.bulletTr.LookAt(pos2.ToVector3());
            var len = FixVector3.Magnitude(pos2 - pos1);

            var tr = chain.bulletTr.FindChild("bullet");
            // The particle stretch follows the link length, doubled.
            if (tr != null && tr.GetComponent<ParticleSystemRenderer>() != null)
                tr.GetComponent<ParticleSystemRenderer>().lengthScale = (float) len*2;
        }
    }

    private void DespawnBullet()
    {
        Destroy();
        var pool = PoolManager.Pools["Effect"];

        foreach (var chain in ChainList)
            pool.Despawn(chain.bulletTr);
    }

    #region Private

    #region ChainLightnig

    private class Chain
    {
        public Transform bulletTr;
        public Unit source;
        public Unit target;
        public bool first;
    }

    private int jumpCount;
    private List<Chain> ChainList = new List<Chain>();

    private void LightningJump()
    {
        // jumpCount counts the links after the first, so a JumpCount of 3 gives four links in all.
        if (jumpCount >= (int) bulletDefine.BulletParam.JumpCount)
            return;

        var newList = BattleFunc.FindTarget(battle, host, targetArgs, activeSkill.Level, new List<Unit> {target}, false, target.Prop.Pos.ToFixVector2());
        if (newList != null) 
            newList.RemoveAll(u=>targets.Contains(u));

        // With no new unit in range the chain ends, and no further jump is booked.
        if (newList.Count == 0)
            return;

        var lightningTarget = newList[0];
        targets.Add(lightningTarget);
        CreateOneLightning(target, lightningTarget, false);
        jumpCount++;
        // Each jump's hit carries its jump number as its index, starting at 1; the first link's
        // hit used 0.
        activeSkill.DispatchBulletHit(
            this,
            new List<Unit> {lightningTarget},
            jumpCount);

        battle.BattleTimer.TimeOut(bulletDefine.BulletParam.Delay, LightningJump);
    }

    private void CreateOneLightning(Unit source, Unit target, bool first)
    {
        var pool = PoolManager.Pools["Effect"];

        FixVector3 firePos;
        var fx = string.Empty;

        var textfx1 = bulletDefine.BulletModel[0];
        var textfx2 = bulletDefine.BulletModel[1];

        // For this one bullet definition, the effect name follows the stack count of that host
        // buff, clamped to 1..4. Six stacks pick "laser4".
        if (bulletDefine.id == 40400)
        {
            var buff = host.BuffManager.GetBuff(12404201);
            if (buff != null && !buff.IsDead)
            {
                var count = BattleFunc.Clamp(buff.OverlayCount, 1, 4);
                textfx1 = textfx2 = "laser" + count;
            }
        }

        if (first)
        {
            firePos = source.Prop.AttackPos;
            fx = textfx1;
        }
        else
        {
            firePos = source.Prop.GetHitPos(bulletDefine.HitPoint);
            fx = textfx2;
        }
        var tr = pool.Spawn(fx, firePos.ToVector3(), Quaternion.identity);
        var newChain = new Chain
        {
            bulletTr = tr,
            source = source,
            target = target,
            first = first
        };
        ChainList.Add(newChain);
        // Calling Update places the new visual at once instead of waiting a frame.
        Update();
        var firePos2 = target.Prop.GetHitPos(bulletDefine.HitPoint);
        // Moving target forward makes the next jump search around this unit and start from it.
        this.target = target;
        OnHit(firePos2);
    }

    #endregion

    #endregion

    /// <summary>
    ///     子弹击中目标
    /// </summary>
    public override void OnHit(FixVector3 firePos)
    {
        activeSkill.FirePos = firePos.ToFixVector2();

        var pool = PoolManager.Pools["Effect"];
        if (!string.IsNullOrEmpty(bulletDefine.BulletBoomEffect))
        {
            // Unlike the base, the impact effect is parented to the target's view at its local
            // origin, so it moves with the unit.
            var effect = pool.Spawn(bulletDefine.BulletBoomEffect, Vector3.zero, Quaternion.identity, target.View.transform);
            effect.localPosition = Vector3.zero;
        }
        if (!string.IsNullOrEmpty(bulletDefine.BulletBoomSFX))
            BattleFunc.PlaySound(bulletDefine.BulletBoomSFX, false);
    }
}
