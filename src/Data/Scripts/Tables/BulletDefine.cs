/*
 * Holds one row of the Bullet table: a BulletType choosing the behaviour, models, hit effect and
 * sound, a BulletParam, delay, lifetime, and hit point.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Bullet table (read by Config.Deserialize(BulletDefine, DataReader)).
	public class BulletDefine
	{
		public int id = 0;
		public BulletType BulletType = default(BulletType);
		public List<string> BulletModel = new List<string>();
		public string BulletBoomEffect = string.Empty;
		public string BulletBoomSFX = string.Empty;
		public BulletParam BulletParam = new BulletParam();
		public Fix64 DelayTime = Fix64.Zero;
		public Fix64 LifeTime = Fix64.Zero;
		public int HitPoint = 0;
	}
}
