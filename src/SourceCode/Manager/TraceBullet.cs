/*
 * TraceBullet homes on its target. Each fixed frame it steps toward the target's current hit point
 * at a constant speed. On arrival it snaps there, raises OnHit and the skill's bullet-hit
 * dispatch, then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 追踪子弹
/// </summary>
public class TraceBullet : Bullet
{
    /// <summary>
    /// 速度
    /// </summary>
    private Fix64 spd;
    /// <summary>
    /// 飞行时间
    /// </summary>
    private Fix64 time;
    /// <summary>
    /// 命中
    /// </summary>
    private bool hit;

    public TraceBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, table.BulletDefine bulletDefine) 
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        spd = bulletDefine.BulletParam.Speed;
        // The hit flag guards the zero-speed case, so that immediate hit is dispatched only once.
        hit = false;
        var bulletPool = PathologicalGames.PoolManager.Pools["Effect"];
        bulletTr = bulletPool.Spawn(bulletDefine.BulletModel[0], BattleFunc.ToVector3(Pos), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
        {
            // With a delay, the pooled model stays hidden until the flight time passes DelayTime.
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

        var targetPos = target.Prop.GetHitPos(bulletDefine.HitPoint);
        FixVector3 dir = targetPos - Pos;
        FixVector3 normalizedDir = dir.GetNormalized();
        Fix64 sqrLenth = FixVector3.SqrMagnitude(dir);
        var speed = normalizedDir * spd * BattleDefine.FrameLen;
        Fix64 sqrSpeedLen = FixVector3.SqrMagnitude(speed);

        // A definition speed of zero hits on the first update instead of flying, and the hit flag
        // stops repeats on later frames.
        if (bulletDefine.BulletParam.Speed == Fix64.Zero && !hit)
        {
            hit = true;
            activeSkill.DispatchBulletHit(this, new List<Unit> { target });
            OnHit(targetPos);
        }

        // Compares squared lengths, which avoids a square root. With speed 10 and a frame length
        // of 0.1 the step is 1 unit, so a target 0.8 units away is reached this frame.
        if (sqrSpeedLen >= sqrLenth)
        {
            Pos = targetPos;
            OnHit(targetPos);
            activeSkill.DispatchBulletHit(this, new List<Unit> { target });
            Destroy();
            battle.BattleLog.LogFile("traceBullet hit");
        }
        else
        {
            Pos += speed;
            bulletTr.LookAt(BattleFunc.ToVector3(targetPos));
            Roation = bulletTr.rotation;
            time += BattleDefine.FrameLen;
            if (bulletDefine.DelayTime > 0 && time > bulletDefine.DelayTime)
            {
                bulletTr.gameObject.SetActive(true);
            }
        }
    }
}
