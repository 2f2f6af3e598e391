/// <summary>
/// Adds a speed rate to a monster for as long as the buff lives, rescaling it whenever the buff
/// stacks.
/// </summary>
public class SpeedBuff : BuffAction
{
    //属性修改
    private Monster monster;
    //属性修改
    private Fix64 rate;
    private Fix64 initSpeedRate;

    public SpeedBuff()
    {
    }

    public void InitArgs(Fix64 speedRate)
    {
        // The argument is a percentage: 30 becomes 0.3.
        initSpeedRate = rate = speedRate / 100;
    }


    public override void Create()
    {
        base.Create();
        monster = unit as Monster;

        //速度加成
        monster.Prop.AddSpdBuff(rate);
    }

    public override void Destroy()
    {
        base.Destroy();

        //速度加成
        monster.Prop.RemoveSpdBuff(rate);
    }

    public override void AddOverlay()
    {
        base.AddOverlay();

		//移除原本的加成，再重新加
		monster.Prop.RemoveSpdBuff(rate);
        // The old total is removed before the new one is added, so the monster carries one entry.
        // A rate of 0.3 with three stacks gives 0.9, and Destroy removes that full amount.
        rate = initSpeedRate * buff.OverlayCount;
		monster.Prop.AddSpdBuff(rate);
	}
}
