namespace table
{
	// Team ids in TargetArgs.TeamList.
	public enum TargetTeamMask
	{
		PLAYER,
		TOWER,
		MONSTER,
	}
}
