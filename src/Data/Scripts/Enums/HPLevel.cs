namespace table
{
	// Monster HP grade: Actions.cs indexes a five-size blood bar table with it; ToString() is a localisation key.
	public enum HPLevel
	{
		VeryLow,
		Low,
		Medium,
		High,
		VeryHigh,
	}
}
