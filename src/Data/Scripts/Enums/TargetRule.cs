namespace table
{
	// Target selection rule (TargetArgs.Rule).
	public enum TargetRule
	{
		All,
		Random,
		RealRandom,
		HeroLast,
		Split,
		HPDesc,
		HPLess,
	}
}
