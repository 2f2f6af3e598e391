namespace table
{
	// How an active skill triggers.
	public enum SkillTriggerType
	{
		CD,
		CDRandom,
	}
}
