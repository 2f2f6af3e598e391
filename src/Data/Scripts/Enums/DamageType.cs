namespace table
{
	// Damage kind. 0 is None: Actions.cs reads a 0 action argument as "the unit's normal damage type".
	public enum DamageType
	{
		None = 0,
		Real,
		Physic,
		Magic,
	}
}
