namespace table
{
	// When an active-skill action fires (no value is named by the code).
	public enum TriggerTime
	{
		None,
	}
}
