/*
 * Tower classes, numbered from zero: Entrance is 0 and support is 5.
 */
namespace table
{
	// Tower class.
	public enum TowerStyle
	{
		Entrance,
		close,
		range,
		mystery,
		machine,
		support,
	}
}
