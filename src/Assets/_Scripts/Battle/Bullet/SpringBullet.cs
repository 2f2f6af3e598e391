/*
 * Homes on its target's hit point and can bounce. Each Update steps toward the target's current
 * hit point. On arrival, Hit dispatches the hit and then retargets to a new unit within R of the
 * last one, up to JumpCount bounces, or destroys the bullet.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
using PathologicalGames;

public class SpringBullet : Bullet
{
    public SpringBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        targetArgs = new TargetArgs(this.activeSkill.TargetArgs);
        for (var i = 0; i < targetArgs.R1List.Count; i++)
            targetArgs.R1List[i] =  (int) (bulletDefine.BulletParam.R * 100);

        targetArgs.Rule = TargetRule.All;
        targetArgs.Center = TargetType.Target;

        spd = bulletDefine.BulletParam.Speed;
        // Seeding targets with the first unit keeps any bounce from returning to it.
        targets.Add(target);

        effectPool = PoolManager.Pools["Effect"];
        bulletTr = effectPool.Spawn(bulletDefine.BulletModel[0], Pos.ToVector3(), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
            bulletTr.gameObject.SetActive(false);

        time = Fix64.Zero;
    }

    private Fix64 spd;
    private Fix64 time;
    private SpawnPool effectPool;

    private int jumpCount;
    private TargetArgs targetArgs;
    private List<Unit> targets = new List<Unit>();

    public override void Update()
    {
        if (isDead)
            return;

        var firePos = target.Prop.GetHitPos(bulletDefine.HitPoint);

        // The target's hit point is re-read each frame, so the bullet follows a moving unit.
        var direction = firePos - Pos;
        var dir = direction.GetNormalized();
        var dist1 = FixVector3.SqrMagnitude(direction);

        var delta = dir * spd * BattleDefine.FrameLen;
        var dist2 = FixVector3.SqrMagnitude(delta);
        // Squared lengths avoid a square root; a step that would reach the hit point ends the
        // flight there.
        if (dist2 >= dist1)
        {
            Hit(firePos);
        }
        else
        {
            Pos+= delta;
            bulletTr.LookAt(firePos.ToVector3());
            Roation = bulletTr.rotation;

            time += BattleDefine.FrameLen;
            if (bulletDefine.DelayTime > 0 && time > bulletDefine.DelayTime)
                bulletTr.gameObject.SetActive(true);
        }
    }


    public void Hit(FixVector3 targetPos)
    {
        Pos = targetPos;
        OnHit(targetPos);
        // Every hit, bounce or not, is dispatched with index 0.
        activeSkill.DispatchBulletHit(this, new List<Unit> {target}, 0);

        //弹射一次
        if (jumpCount < (int) bulletDefine.BulletParam.JumpCount)
        {
            var newList = BattleFunc.FindTarget(battle, host, targetArgs, activeSkill.Level, new List<Unit> {target}, false, target.Prop.Pos.ToFixVector2());
            if (newList != null)
                newList.RemoveAll(u => targets.Contains(u));

            // A bounce swaps the visual for BulletModel[1] and keeps flying from the hit point;
            // the new visual is not hidden by DelayTime.
            if (newList.Count > 0)
            {
                effectPool.Despawn(bulletTr);
                bulletTr = effectPool.Spawn(bulletDefine.BulletModel[1], Pos.ToVector3(), Quaternion.identity);
                target = newList[0];
                targets.Add(target);
                jumpCount++;
                return;
            }
        }
        // Reached when the bounces are used up or no new unit is found.
        Destroy();
        battle.BattleLog.LogFile("traceBullet hit");
    }
}
