/*
 * Pushes a monster back along its own route. Create adds the buff's value to the monster's
 * Knockback stat, picks the monster's corner list and full path, and chooses a target point behind
 * it. It then starts a loop that Knockback reschedules every battle frame, and MoveToTarget uses
 * the Knockback stat as its speed, so stacked knockback buffs push at the sum of their values. On
 * arrival SetNewTarget picks the next point, the loop ends once the unit or the buff is dead, and
 * Destroy takes the value back off the stat.
 */
#region

using System.Collections.Generic;

#endregion

public class KnockbackBuff : BuffAction
{
    /// <summary>
    ///     怪物路线
    /// </summary>
    private Way way;

    /// <summary>
    ///     怪物
    /// </summary>
    private Monster monster;

    /// <summary>
    ///     目标点
    /// </summary>
    private FixVector2 targetPos;

    /// <summary>
    ///     怪物属性
    /// </summary>
    private MonsterProperty Prop;

    /// <summary>
    ///     怪物路线拐点
    /// </summary>
    private List<FixVector2> wayPoint;

    /// <summary>
    /// 击退值
    /// </summary>
    private Fix64 knockbackValue;

    /// <summary>
    ///     小怪行走的路径
    /// </summary>
    private List<FixVector2> allWayPoint;


    public KnockbackBuff()
    {
    }

    /// <summary>
    /// Call this before Create. Create adds this value to the stat and Destroy later subtracts the
    /// same value.
    /// </summary>
    public void InitArgs(Fix64 knockbackValue)
    {
        this.knockbackValue = knockbackValue;
    }


    public override void Create()
    {
        base.Create();

        monster = unit as Monster;
        battle = unit.battle;
        Prop = monster.Prop;

        //增加击退属性
        Prop.Knockback += knockbackValue;

        way = unit.battle.Map.Way;
        // Route kinds 0 and 3 share the single main route. Kinds 1 and 2 pick one of several
        // branches by the monster's own Prop.Way index.
        if (Prop.MonsterDefine.Way == 0 || Prop.MonsterDefine.Way == 3)
        {
            wayPoint = way.Way1;
            allWayPoint = way.AllWay1;
        }
        else if (Prop.MonsterDefine.Way == 1)
        {
            wayPoint = way.Way2[Prop.Way];
            allWayPoint = way.AllWay2[Prop.Way];
        }
        else if (Prop.MonsterDefine.Way == 2)
        {
            wayPoint = way.Way3[Prop.Way];
            allWayPoint = way.AllWay3[Prop.Way];
        }


        SetNewTarget();
        // Runs the first step now; after this, Knockback keeps itself going frame by frame.
        Knockback();
    }

    public override void Destroy()
    {
        base.Destroy();

        //移除击退属性
        Prop.Knockback -= knockbackValue;
    }

    public void Knockback()
    {
        if (unit.IsDead || buff.IsDead)
            return;

        //在目标单位身上
        battle.BattleTimer.NextFrame(Knockback);
        // The next call is already booked, so reaching the target only swaps in a new one; the
        // push stops only when the unit or the buff dies.
        var arrive = MoveToTarget(targetPos);
        if (arrive)
            SetNewTarget();
    }

    /// <summary>
    ///     重新设定击退目标点
    /// </summary>
    public void SetNewTarget()
    {
        //3类怪物特殊的寻路
        if (Prop.MonsterDefine.Way == 3)
        {
            // 后退距离，可能超出移动边界，超出边界和转弯点比较,最后限定
            var min = ResManager.Config.GetCommon().SpawnMonsterRandomGrid[0];
            var max = ResManager.Config.GetCommon().SpawnMonsterRandomGrid[1];
            var r = battle.Random.Next(min, max);
            var srcIndex = battle.Map.InPathIndex(unit);
            // Kind-3 monsters work in path indices. With srcIndex 20 and r 5, dstIndex is 25 when
            // moving forward, or 15 when IsGoingBack.
            var dstIndex = Prop.IsGoingBack ? srcIndex - r : srcIndex + r;
            var cornerIndex = way.GetPrevCorner(unit, wayPoint);
            cornerIndex = BattleFunc.Clamp(cornerIndex, 0, wayPoint.Count - 1);
            // cornerIndex is turned into the path index of the previous corner, so Max/Min keeps
            // the target from passing that corner. Going back with dstIndex 15 and corner 18 gives
            // 18; otherwise dstIndex 25 and corner 22 gives 22.
            cornerIndex = battle.Map.InPathIndex(wayPoint[cornerIndex]);
            if (Prop.IsGoingBack)
                //取两者之中最后的转弯点
                cornerIndex = System.Math.Max(dstIndex, cornerIndex);
            else
                cornerIndex = System.Math.Min(dstIndex, cornerIndex);
            cornerIndex = BattleFunc.Clamp(cornerIndex, 0, battle.Map.ValidEndIndex);
            // The chosen path index is used to index allWayPoint, and the point found there is
            // then offset at random.
            targetPos = GetRandomPos(cornerIndex);
            return;
        }

        //普通寻路, 获取之前的拐点坐标，如无之前拐点则获取起点坐标
        var index = way.GetPrevCorner(unit, wayPoint);
        // Clamping keeps the lookup inside the corner list even when GetPrevCorner returns an
        // index out of range.
        index = BattleFunc.Clamp(index, 0, wayPoint.Count - 1);

        targetPos = wayPoint[index];
    }

    public FixVector2 GetRandomPos(int index)
    {
        // Each axis gets an independent random offset within the same symmetric range around the
        // path point.
        var xOffset = battle.Random.Next(Fix64.FromRaw(-1900L), Fix64.FromRaw(1900L));
        var yOffset = battle.Random.Next(Fix64.FromRaw(-1900L), Fix64.FromRaw(1900L));
        return new FixVector2(allWayPoint[index].x + xOffset, allWayPoint[index].y + yOffset);
    }

    /// <summary>
    /// Returns true once the monster has reached targetPos in this frame.
    /// </summary>
    public bool MoveToTarget(FixVector2 targetPos)
    {
        //根据配置移动/击退速度
        var spd = Prop.Knockback;

        //单位当前位置和终点的向量的长度的平方  
        var curPos = Prop.Pos.ToFixVector2();
        var vector = targetPos - curPos;
        var dir = vector.GetNormalized();
        // Squared lengths are compared so no square root is taken. At distance 3 with a step of 4,
        // 16 >= 9, so the monster lands on the target.
        var dist1 = FixVector2.SqrMagnitude(vector);

        //结算这一帧距离的移动向量 和 移动向量长度的平方 
        var vector2 = dir * spd * BattleDefine.FrameLen;
        var dist2 = FixVector2.SqrMagnitude(vector2);


        //位置设置为巡逻终点
        if (dist2 >= dist1)
        {
            // On arrival the height is left as it is. FixVector2.y maps onto the 3D z axis.
            Prop.Pos = new FixVector3(targetPos.x, Prop.Pos.y, targetPos.y);
            return true;
        }

        //每帧移动向量加到单位的位置上
        curPos += vector2; 

		var gp = BattleFunc.GetGridPos(curPos);	//获取当前单位所在地格子坐标
		var gp4 = battle.Map.GetGridInfo(gp);

		// Mid-move height is the base Prop.Height plus the platform height of the grid cell under
		// the new position, or zero where the map has no cell.
		Prop.Pos = new FixVector3(curPos.x, Prop.Height + (gp4 == null ? Fix64.Zero : battle.Map.GetGridInfo(gp).BrushDefine.PlatformHeight), curPos.y);
        monster.View.FaceToPos(targetPos);


        return false;
    }
}
