/*
 * Hits on its first Update: it dispatches the hit to its target with jump index 0, plays the
 * impact at the target's hit point, and marks itself dead.
 */
#region

using System.Collections.Generic;
using table;

#endregion

public class EmptyBullet : Bullet
{
    public EmptyBullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
        : base(host, target, activeSkill, battle, bulletDefine)
    {
    }

    public override void Update()
    {
        activeSkill.DispatchBulletHit(this, new List<Unit> {target}, 0);
        var firePos = target.Prop.GetHitPos(bulletDefine.HitPoint);
        OnHit(firePos);
        isDead = true;
    }
}
