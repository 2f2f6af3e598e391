/*
 * Base for all projectiles. It stores the firing unit, the target, the skill and the bullet
 * definition, starts at the firing unit's attack position, and leaves movement to subclasses
 * through Update.
 */
using table;
using UnityEngine;
using PathologicalGames;

public class Bullet : Body
{
    public Transform bulletTr;


    protected BulletDefine bulletDefine;
    protected ActiveSkill activeSkill;


    protected Unit host;
    protected Unit target;
    protected Battle battle;

    protected bool isDead;

    public bool IsDead
    {
        get { return isDead; }
    }

    public Bullet(Unit host, Unit target, ActiveSkill activeSkill, Battle battle, BulletDefine bulletDefine)
    {
        this.host = host;
        this.target = target;
        this.activeSkill = activeSkill;
        this.battle = battle;
        this.bulletDefine = bulletDefine;

        Pos = host.Prop.AttackPos;
    }

    public virtual void Update()
    {
    }

    public virtual void Destroy()
    {
        // Repeated calls return here, so a timer and a hit can both call Destroy without
        // despawning the visual twice.
        if (isDead)
            return;

        isDead = true;

        if (bulletTr != null)
            PoolManager.Pools["Effect"].Despawn(bulletTr);
    }

    /// <summary>
    ///     子弹击中目标
    /// </summary>
    public virtual void OnHit(FixVector3 firePos)
    {
        // Records the impact point on the skill before the effects play; the effect and sound each
        // run only when named.
        activeSkill.FirePos = firePos.ToFixVector2();

        var pool = PoolManager.Pools["Effect"];
        if (!string.IsNullOrEmpty(bulletDefine.BulletBoomEffect))
            pool.Spawn(bulletDefine.BulletBoomEffect, firePos.ToVector3(), Quaternion.identity);

        if (!string.IsNullOrEmpty(bulletDefine.BulletBoomSFX))
            BattleFunc.PlaySound(bulletDefine.BulletBoomSFX, false);
    }
}
