/*
 * Flies a parabola from the host's attack position to a point fixed at launch, reaching it after
 * t1, then hits the target and ends.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
using PathologicalGames;

//击中目的后不追踪目标
public class PointParabolaBullet : Bullet
{
    //直线路线终止点
    FixVector3 targetPos;
    //直线路线开始点
    FixVector3 origPos;

    //抛物线加速度
    Fix64 g;
    //仰角
    Fix64 angle;
    //辅助时间计算 子弹飞行最大时间
    Fix64 t1;
    //辅助时间计算 当前沿抛物线轨迹线飞行时间
    Fix64 t0;
    //子弹飞行速度
    FixVector3 spd;

    Fix64 time;

    public PointParabolaBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        targetPos = target.Prop.GetHitPos(bulletDefine.HitPoint);
        angle = bulletDefine.BulletParam.Angle;
        t1 = Fix64.Sqrt(FixVector3.SqrMagnitude(targetPos - Pos)) / this.bulletDefine.BulletParam.Speed;
        t0 = Fix64.Zero;

        origPos = host.Prop.AttackPos;
        Pos = origPos;

        spd.x = (targetPos.x - origPos.x) / t1;
        spd.z = (targetPos.z - origPos.z) / t1;
        spd.y = this.bulletDefine.BulletParam.Speed * Fix64.Tan(angle * BattleDefine.Deg2Rad);

        // g makes the arc end on the target point, from origY + spd.y·t1 + g·t1²/2 = targetY. For
        // example, distance 10 and Speed 5 give t1 2, and angle 45 gives spd.y 5. Equal heights
        // then give g = (0 − 10)·2/4 = −5, so y at t1 is 10 − 10 = 0.
        g = (targetPos.y - origPos.y - spd.y * t1) * 2 / t1 / t1;

        var pool = PoolManager.Pools["Effect"];
        bulletTr = pool.Spawn(bulletDefine.BulletModel[0], Pos.ToVector3(), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
            bulletTr.gameObject.SetActive(false);

        time = Fix64.Zero;
    }

    public override void Update()
    {
        if (isDead)
            return;

        t0 += BattleDefine.FrameLen;
        // Position is computed in closed form from elapsed time each frame, not from summed steps.
        Pos.x = origPos.x + t0 * spd.x;
        Pos.z = origPos.z + t0 * spd.z;
        Pos.y = origPos.y + t0 * spd.y + g * t0 * t0 / 2;


        bulletTr.LookAt(Pos.ToVector3());
        Roation = bulletTr.rotation;

        time += BattleDefine.FrameLen;
        if (bulletDefine.DelayTime > 0 && time > bulletDefine.DelayTime)
            bulletTr.gameObject.SetActive(true);

        // t0 may pass t1 by up to one frame. The impact is placed at targetPos, and the hit goes
        // to the original target wherever it now stands.
        if (t0 >= t1)
        {
            OnHit(targetPos);
            activeSkill.DispatchBulletHit(this, new List<Unit> {target}, 0);
            Destroy();

            battle.BattleLog.LogFile("PointParabolaBullet hit");
        }
    }
}
