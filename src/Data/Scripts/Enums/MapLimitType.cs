/*
 * Restriction kinds; MapLimitDefine keeps one per row in MapLimitType.
 */
namespace table
{
	// Kind of map restriction.
	public enum MapLimitType
	{
		AddBuff,
		SpawnTime,
		TowerCountLimit,
		OneBlood,
		NOMPRecover,
		InitMovePoint,
		GetMovePoint,
		BanTower,
		UseConfig,
		SlotCountLimit,
	}
}
