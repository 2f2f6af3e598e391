namespace table
{
	// Unit animation state; ToString() is the clip name.
	public enum AnimState
	{
		stand,
		startup,
		none,
		run,
		death,
		attack,
	}
}
