namespace table
{
	// Targeting anchor (TargetArgs.Target/Center).
	public enum TargetType
	{
		Target,
		None,
		Caster,
	}
}
