/*
 * Owns the live bullets. CreateBullet builds the subclass named by the definition's BulletType,
 * adds it to the list and books its lifetime timeout. Update steps every bullet once per call and
 * then drops those marked dead.
 */
using System.Collections.Generic;
using table;

public class BulletManager
{
    private Battle battle;
    public List<Bullet> Bullets = new List<Bullet>();

    public BulletManager(Battle battle)
    {
        this.battle = battle;
    }

    public void Update()
    {
        // Count is read on each pass, so a bullet created during another bullet's Update is
        // stepped in the same call.
        for (var i = 0; i < Bullets.Count; i++)
            Bullets[i].Update();

        // Bullets that died in this call are removed only after all of them have run, so the
        // indices above stay valid.
        Bullets.RemoveAll(bullet => bullet.IsDead);
    }

    public Bullet CreateBullet(Unit host, Unit target, ActiveSkill activeSkill, int bulletID)
    {
        Bullet bullet = null;
        var bulletDefine = ResManager.Config.GetBulletByid(bulletID);
        switch (bulletDefine.BulletType)
        {
            case BulletType.EmptyBullet:
                bullet = new EmptyBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.Track:
                bullet = new TraceBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.PointParabola:
                bullet = new PointParabolaBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.TrackParabola:
                bullet = new TraceParabolaBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.LightningChain:
                bullet = new LightningChainBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.Spring:
                bullet = new SpringBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.Linear:
                bullet = new LinearBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            case BulletType.TracePath:
                bullet = new TracePathBullet(host, target, activeSkill, battle, bulletDefine);
                break;
            default:
                // A type without a case throws with the type's name instead of returning null.
                throw new System.Exception(bulletDefine.BulletType.ToString());
        }

        // Bullets with a LifeTime of zero or less get no timeout and live until their own logic
        // destroys them. A timeout that fires on an already dead bullet does nothing.
        Bullets.Add(bullet);
        //子弹最大存活时间，通常发送出去击不到目标时起效
        if (bulletDefine.LifeTime > 0)
            battle.BattleTimer.TimeOut(bulletDefine.LifeTime, bullet.Destroy);

        battle.BattleLog.LogFile("bullet create");

        return bullet;
    }
}
