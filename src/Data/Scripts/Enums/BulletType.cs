namespace table
{
	// Bullet behaviour (picks the Bullet class in BulletManager).
	public enum BulletType
	{
		EmptyBullet,
		Track,
		PointParabola,
		TrackParabola,
		LightningChain,
		Spring,
		Linear,
		TracePath,
	}
}
