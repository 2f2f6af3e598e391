namespace table
{
	// When a passive-skill action fires (no value is named by the code).
	public enum PassiveTriggerTime
	{
		None,
	}
}
