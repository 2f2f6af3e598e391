/*
 * Flies in a straight line for a fixed distance and hits every unit it passes. The path aims at
 * the target's ground position, runs FlyDist from the start and ends at height zero. Each frame,
 * units within R of the bullet that were not hit before are hit once.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using table;
using PathologicalGames;

#endregion

public class LinearBullet : Bullet
{
    public LinearBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
        : base(host, target, activeSkill, battle, bulletDefine)
    {
        targetArgs = new TargetArgs(this.activeSkill.TargetArgs);
        for (var i = 0; i < targetArgs.R1List.Count; i++)
            targetArgs.R1List[i] = (int) (bulletDefine.BulletParam.R * 100);


        targetArgs.Rule = TargetRule.All;
        targetArgs.Center = TargetType.None;
        spd = bulletDefine.BulletParam.Speed;

        targetPos = new FixVector3(target.Prop.Pos.x, Pos.y, target.Prop.Pos.z);
        flyDir = (targetPos - Pos).GetNormalized();
        // The first direction is level at the bullet's height. Setting the end's y to zero and
        // then recomputing the direction makes the flight descend to the ground.
        targetPos = Pos + flyDir * bulletDefine.BulletParam.FlyDist;
        targetPos.y = Fix64.Zero;
        flyDir = (targetPos - Pos).GetNormalized();

        var pool = PoolManager.Pools["Effect"];
        bulletTr = pool.Spawn(bulletDefine.BulletModel[0], Pos.ToVector3(), Quaternion.identity);
        if (bulletDefine.DelayTime > 0)
            bulletTr.gameObject.SetActive(false);

        time = Fix64.Zero;
        bulletTr.LookAt(targetPos.ToVector3());
        Roation = bulletTr.rotation;
    }

    private Fix64 spd;
    private FixVector3 flyDir;
    private FixVector3 targetPos;
    private TargetArgs targetArgs;
    private Fix64 time;
    private List<Unit> targets = new List<Unit>();

    public override void Update()
    {
        if (isDead)
            return;

        var delta = flyDir*spd*BattleDefine.FrameLen;
        var dist1 = FixVector3.SqrMagnitude(targetPos - Pos);
        var dist2 = FixVector3.SqrMagnitude(delta);
        // A step that reaches or passes the end lands on it and ends the bullet, but the search
        // below still runs this frame.
        if (dist2 >= dist1)
        {
            Pos = targetPos;
            Destroy();
            battle.BattleLog.LogFile("traceBullet hit");
        }
        else
        {
            Pos += delta;

            time += BattleDefine.FrameLen;
            // The visual stays hidden until DelayTime has passed, and time counts only on moving
            // frames.
            if (bulletDefine.DelayTime > 0 && time > bulletDefine.DelayTime)
                bulletTr.gameObject.SetActive(true);

            bulletTr.LookAt(Pos.ToVector3());
            Roation = bulletTr.rotation;
        }

        var newList = BattleFunc.FindTarget(battle, host, targetArgs, activeSkill.Level, new List<Unit> {target}, false, Pos.ToFixVector2());
        // Units already hit are dropped so each unit is hit once per bullet; every new unit gets
        // its own impact effect at its position.
        if (newList != null)
            newList.RemoveAll(u => targets.Contains(u));

        if (newList.Count > 0)
        {
            targets.AddRange(newList);
            activeSkill.DispatchBulletHit(this, newList, 0);
            foreach (var t in newList)
                OnHit(t.Prop.Pos);
        }
    }
}
