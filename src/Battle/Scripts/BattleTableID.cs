/*
 * Integer IDs of the skill and buff entries that map effects use, kept as constants so battle code
 * can refer to them by name.
 */
using UnityEngine;

public class BattleTableID
{

    /// <summary>
    /// 地图技能BUFF属性ID
    /// </summary>
    //暂缓
    public const int MapSlowSkillID = 400410;
    public const int MapPoisonSkillID = 400510;
    //沉默
    public const int MapSilenceSkillID = 400710;
    //削防
    public const int MapDecreaseDEFSkillID = 400810;

    public const int MapStageRangeBuffID = 4001101;
    public const int MapShrubAttackBuffID = 4002101;
    public const int MapGreenHolyBuffID = 4007201;
    public const int MapPurpleHolyBuffID = 4008201;

}
