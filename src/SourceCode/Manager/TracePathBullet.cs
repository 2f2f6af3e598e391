/*
 * TracePathBullet travels along the map's Way1 path corner by corner instead of toward its target,
 * damaging the units it passes. Each update it steps toward the current corner. On arrival it
 * either picks the next corner or destroys itself when the reached point's path index is 0. It
 * then searches a circle around its current position and dispatches a hit for units it has not hit
 * before.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using table;

/// <summary>
/// 道路追踪子弹
/// </summary>
public class TracePathBullet : Bullet
{
    /// <summary>
    /// 速度
    /// </summary>
    private Fix64 spd;
    /// <summary>
    /// 寻路询问处理
    /// </summary>
    private Way way;
    /// <summary>
    /// 路径
    /// </summary>
    private List<FixVector2> wayPoint;
    /// <summary>
    /// 当前目标位置
    /// </summary>
    private FixVector3 targetPos;
    /// <summary>
    /// 目标搜索参数
    /// </summary>
    private TargetArgs targetArgs;
    /// <summary>
    /// 飞行时间
    /// </summary>
    private Fix64 time;

    /// <summary>
    /// Holds every unit this bullet has already hit, so no unit is hit twice.
    /// </summary>
    private List<Unit> targets = new List<Unit>();

    /// <summary>
    /// 飞行距离
    /// </summary>
    private Fix64 flyDist;

    public TracePathBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, table.BulletDefine bulletDefine) :
        base(host, target, activeSkill, battle, bulletDefine)
    {
        spd = bulletDefine.BulletParam.Speed;
        way = battle.Map.Way;
        wayPoint = way.Way1;
        // SetNewTarget reads way and wayPoint, so it must run after they are assigned.
        SetNewTarget();
        targetArgs = new TargetArgs(activeSkill.TargetArgs);
        // Center is set to None and the range to Circle; FindTarget below also receives the
        // bullet's position.
        targetArgs.Center = table.TargetType.None;
        targetArgs.RangeType = table.TargetRangeType.Circle;
        var bulletPool = PathologicalGames.PoolManager.Pools["Effect"];
        bulletTr = bulletPool.Spawn(bulletDefine.BulletModel[0], BattleFunc.ToVector3(Pos), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
        {
            bulletTr.gameObject.SetActive(false);
        }
        time = Fix64.Zero;
        flyDist = Fix64.Zero;
    }

    public override void Update()
    {
        if (isDead)
        {
            return;
        }

        var isHit = MoveToTarget();
        if (isHit)
        {
            //检查寻路是否已经有终点的检查，有终点否则向终点，无终点消失
            if (battle.Map.InPathIndex(BattleFunc.ToFixVector2(targetPos)) == 0)
            {
                Destroy();
                return;
            }
            SetNewTarget();
        }

        var targets = BattleFunc.FindTarget(battle, host, targetArgs, activeSkill.Level, new List<Unit> { target }, false, BattleFunc.ToFixVector2(Pos));
        if(targets != null)
            targets.RemoveAll(u => this.targets.Contains(u));
        if (targets != null && targets.Count > 0)
        {
            //伤害之后的目标记录
            this.targets.AddRange(targets);
            //计算伤害
            activeSkill.DispatchBulletHit(this, targets);
            //子弹广播
            foreach (var t in targets)
            {
                // OnHit runs once per newly hit unit at its position, after one shared dispatch
                // for the whole group.
                OnHit(t.Prop.Pos);
            }
        }
    }

    private void SetNewTarget()
    {
        var index = way.GetPrevCorner(BattleFunc.ToFixVector2(Pos), wayPoint);
        // Clamping keeps the index inside wayPoint, so an out-of-range result from GetPrevCorner
        // picks the first or last corner.
        index = BattleFunc.Clamp(index, 0, wayPoint.Count - 1);
        var target = wayPoint[index];
        // Path points are 2D, so their y becomes world z and the height is zero.
        targetPos = new FixVector3(target.x, Fix64.Zero, target.y);
    }

    /// <summary>
    /// 往目标位置前进一步
    /// </summary>
    /// <returns></returns>
    private bool MoveToTarget()
    {
        FixVector3 dir = targetPos - Pos;
        FixVector3 normalizedDir = dir.GetNormalized();
        Fix64 sqrLenth = FixVector3.SqrMagnitude(dir);
        var speed = normalizedDir * spd * BattleDefine.FrameLen;
        Fix64 sqrSpeedLen = FixVector3.SqrMagnitude(speed);

        // This is the same squared-length check as in the other homing bullets; reaching or
        // overshooting the corner snaps onto it and reports arrival.
        if (sqrSpeedLen >= sqrLenth)
        {
            Pos = targetPos;
            return true;
        }
        else
        {
            Pos += speed;
            var bulletDir = targetPos - Pos;
            float ang = Mathf.Atan2((float)bulletDir.y, (float)bulletDir.x) * Mathf.Rad2Deg;
            // DOLookAt tweens the rotation over 0.4 seconds, so Roation takes the partly turned
            // rotation.
            bulletTr.DOLookAt(BattleFunc.ToVector3(targetPos), 0.4f);
            Roation = bulletTr.rotation;

            flyDist += FixVector3.Magnitude(speed);
            // A smoke effect from BulletModel[1] spawns for each unit of distance flown, and
            // subtracting One keeps the remainder. With steps of 0.3, the smoke spawns on the
            // fourth frame and leaves 0.2.
            if (flyDist > Fix64.One)
            {
                flyDist -= Fix64.One;
                var smokePool = PathologicalGames.PoolManager.Pools["Effect"];
                smokePool.Spawn(bulletDefine.BulletModel[1], BattleFunc.ToVector3(Pos), Quaternion.identity);
            }

            return false;
        }
    }
}
