namespace table
{
	// Unit tags (Tower/Monster/Hero Tag lists, TechDefine.JobTag). 1-5 tower kinds, 6-9 monster ranks and 10-12 the "all" tags, as TagMrg groups them (1-5, 6-9, 10-12); PresetTower/PresetMonster add them in that order.
	public enum Tag
	{
		None = 0,
		melee_tower = 1,
		machine_tower = 2,
		magic_tower = 3,
		range_tower = 4,
		support_tower = 5,
		boss_monster = 6,
		elite_monster = 7,
		mob_monster = 8,
		normal_monster = 9,
		all_tower = 10,
		all_monster = 11,
		all_hero = 12,
		Boss = 13,
		type_fly = 14,
	}
}
