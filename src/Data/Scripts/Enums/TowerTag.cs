namespace table
{
	// Tower cost category (keys of BattleProperty's rate tables).
	public enum TowerTag
	{
		ACTIVE,
		PASSIVE,
		ASSIST,
		VEIN,
		PERMANENT,
	}
}
