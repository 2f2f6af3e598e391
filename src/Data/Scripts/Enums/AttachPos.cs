namespace table
{
	// Effect attachment point on a unit view.
	public enum AttachPos
	{
		Center,
		Foot,
		Head,
		Rotate,
	}
}
