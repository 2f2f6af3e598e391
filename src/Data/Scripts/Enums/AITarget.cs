namespace table
{
	// Target kind of a PvP AI prop use.
	public enum AITarget
	{
		EnemyTower,
		SelfTower,
		EnemyMonster,
	}
}
