/*
 * Kinds of effect a hero feature or awakening action applies; HeroWakeActionDefine keeps one per
 * row, with target args and ActionArgs lists holding the values.
 */
namespace table
{
	// Effect kind of a hero feature or awakening action.
	public enum HeroFeatureType
	{
		ReplaceUnit,
		UnlockSkill,
		AddGold,
		AddBuff,
		AmplifyDamage,
		KillGold,
		AddSellGold,
		ReduceBuildCost,
		MoreMystery,
		AddSkill,
		AddSkillAction,
		RemoveSkillAction,
		ModifyActionArgs,
		ModifyTargetArgs,
		ModifyActiveSkillTriggerProb,
		ModifyPassiveSkillActionTriggerProb,
		HeroProtection,
		SkillCDRate,
		ModifyProp,
		AddInitLife,
		AddGoldIntervals,
		AddInitMovePoint,
		TreasureMap,
		ResetHeroSkillCD,
		AddMaxPlaceCount,
		ClearDefenseOnSheep,
	}
}
