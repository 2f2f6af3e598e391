namespace table
{
	// Which table a Ref (description parameter) points at.
	public enum TableType
	{
		None,
		ActiveSkillAction,
		PassiveSkillAction,
		Buff,
		ActiveSkill,
		PassiveSkill,
		Prop,
		PropAction,
		HeroFeatureAction,
		HeroWakeAction,
	}
}
