namespace table
{
	// Which side a PvP prop affects.
	public enum PropSide
	{
		Enemy,
		Self,
	}
}
