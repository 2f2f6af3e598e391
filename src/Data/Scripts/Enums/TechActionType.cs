namespace table
{
	// What a tech upgrade does.
	public enum TechActionType
	{
		UpgradeTowerLevel,
		UpgradeTowerSkillLevel,
	}
}
