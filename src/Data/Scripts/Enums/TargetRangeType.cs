/*
 * Targeting shapes, numbered from zero, including four map tile kinds.
 */
namespace table
{
	// Targeting shape (TargetArgs.RangeType).
	public enum TargetRangeType
	{
		FullRange,
		Circle,
		Ring,
		Grid,
		MapSlowTile,
		MapPoisonTile,
		MapSilenceTile,
		MapDecreaseDEFTile,
		AllTarget,
	}
}
