/*
 * TraceParabolaBullet first flies a ballistic arc, computed once, toward the target's hit point.
 * Past the apex it switches to homing and blends from the arc to a direct chase of the target's
 * current hit point, until it arrives, hits and destroys itself. t0 is the flight clock at which
 * the arc is evaluated, and t1 is the planned total flight time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 追踪抛物线子弹
/// </summary>
public class TraceParabolaBullet : Bullet
{
    /// <summary>
    /// 目标位置
    /// </summary>
    private FixVector3 targetPos;
    /// <summary>
    /// 原始位置
    /// </summary>
    private FixVector3 origPos;
    /// <summary>
    /// 抛物线加速度
    /// </summary>
    private Fix64 g;
    /// <summary>
    /// 抛物线飞行时间
    /// </summary>
    private Fix64 t1;
    /// <summary>
    /// 当前飞行时间
    /// </summary>
    private Fix64 t0;
    /// <summary>
    /// 水平速度
    /// </summary>
    private FixVector3 spd;
    /// <summary>
    /// 追踪速度
    /// </summary>
    private Fix64 speed;
    /// <summary>
    /// 是否回头去追踪
    /// </summary>
    private bool isTurn;

    private static int bulletCount = 0;

    /// <summary>
    /// 飞行进度
    /// </summary>
    private Fix64 factor = Fix64.Zero;
    /// <summary>
    /// 插值步长
    /// </summary>
    private Fix64 factorLen = Fix64.Zero;

    /// <summary>
    /// 飞行时间
    /// </summary>
    private Fix64 time;

    public TraceParabolaBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, table.BulletDefine bulletDefine) 
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        targetPos = target.Prop.GetHitPos(bulletDefine.HitPoint);
        // g is the negated Angle parameter and acts as the vertical acceleration in the arc
        // formula y = y0 + vy*t + g*t*t/2.
        g = -bulletDefine.BulletParam.Angle;
        speed= this.bulletDefine.BulletParam.Speed;
        // The planned flight time is the straight-line distance divided by the speed.
        t1 = Fix64.Sqrt(FixVector3.SqrMagnitude(targetPos - Pos)) / this.bulletDefine.BulletParam.Speed;
        t0 = Fix64.Zero;
        origPos = host.Prop.AttackPos;
        spd.x = (targetPos.x - Pos.x) / t1;
        spd.z = (targetPos.z - Pos.z) / t1;
        // The vertical start speed is chosen so the arc reaches the target height at t1. With
        // level ground, g -10 and t1 2, spd.y is 10 and the apex falls at t 1.
        spd.y = (targetPos.y - Pos.y - g*t1*t1/2) / t1;
        ++bulletCount;
        var bulletPool = PathologicalGames.PoolManager.Pools["Effect"];
        bulletTr = bulletPool.Spawn(bulletDefine.BulletModel[0], BattleFunc.ToVector3(Pos), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
        {
            bulletTr.gameObject.SetActive(false);
        }
        time = Fix64.Zero;
    }

    public override void Update()
    {
        if (isDead)
        {
            return;
        }

        if (isTurn)
        {
            var targetPos = target.Prop.GetHitPos(bulletDefine.HitPoint);
            FixVector3 dir = targetPos - Pos;
            FixVector3 normalizedDir = dir.GetNormalized();
            Fix64 sqrLenth = FixVector3.SqrMagnitude(dir);
            // This local speed is the per-frame step, while this.speed is the configured speed.
            var speed = normalizedDir * this.speed * BattleDefine.FrameLen;
            Fix64 sqrSpeedLen = FixVector3.SqrMagnitude(speed);

            // Arrival is tested with squared lengths measured before this frame's step.
            if (sqrSpeedLen >= sqrLenth)
            {
                OnHit(targetPos);
                activeSkill.DispatchBulletHit(this, new List<Unit> { target });
                Destroy();
                battle.BattleLog.LogFile("PointParabolaBullet hit");
            }
            else
            {
                Pos += speed;
                // pp is where the original arc would be at t0.
                var pp = origPos;
                pp.x = origPos.x + t0 * spd.x;
                pp.z = origPos.z + t0 * spd.z;
                pp.y = origPos.y + t0 * spd.y + g * t0 * t0 / 2;

                factor += factorLen*BattleDefine.FrameLen;
                factor = BattleFunc.Clamp(factor, Fix64.Zero, Fix64.One);
                // At factor 0 the bullet stays on the arc and at 1 it follows the pure chase step;
                // in between it is pulled gradually toward the target.
                Pos = FixVector3.Lerp(pp, Pos, factor);
            }
        }
        else
        {
            Pos.x = origPos.x + t0 * spd.x; 
            Pos.z = origPos.z + t0 * spd.z;
            Pos.y = origPos.y + t0 * spd.y + g * t0 * t0 / 2;
            var y = spd.y + g * t0;
            // A change of sign in the vertical velocity marks the apex; the ratio test also
            // switches arcs whose vertical speed never changes sign.
            if (y*spd.y < Fix64.Zero || t0/t1 > Fix64.FromRaw(3276))
            {
                isTurn = true;
                factor = Fix64.Zero;
                // factorLen spreads the blend over the remaining planned time. Turning at t0 1
                // with t1 2 gives 1, so factor reaches 1 after one second of frames.
                factorLen = 1 / (t1 - t0);
            }
        }

        if (!isDead)
        {
            bulletTr.LookAt(BattleFunc.ToVector3(Pos));
            Roation = bulletTr.rotation;

            time += BattleDefine.FrameLen;
            if (bulletDefine.DelayTime > 0 && time > bulletDefine.DelayTime)
            {
                bulletTr.gameObject.SetActive(true);
            }
        }
        // The clock advances after the position is set, so the first update evaluates the arc at
        // t0 0.
        t0 += BattleDefine.FrameLen;
    }
}
