namespace table
{
	// Monster rank. DefenseAI looks for (int)MonsterType.Air in a monster's Tag list, so Air is the number of Tag.type_fly.
	public enum MonsterType
	{
		mob,
		normal,
		elite,
		boss,
		Air = 14,
	}
}
