namespace table
{
	// Buff stacking rule.
	public enum ReplaceRule
	{
		Overlay,
		Replace,
		ResetTime,
	}
}
