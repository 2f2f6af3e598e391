/*
 * Action kinds numbered from zero in declaration order, so inserting or reordering entries shifts
 * the number of every entry after that point.
 */
namespace table
{
	// Kind of skill action run by Actions.cs.
	public enum SkillAction
	{
		BuildTower,
		Damage,
		DamageWithAttack,
		DamageWithMaxHP,
		DamageWithCurHP,
		DamageWithNormalAttack,
		AddBuff,
		Kill,
		RemoveBuff,
		Transfer,
		ResetSkillCD,
		Heal,
		HealWithWave,
		CameraShake,
		FireEffect,
		SpawnMonster,
		NormalAttack,
		DamageChain,
		DamageChainWithNormalAttack,
		DoActiveSkill,
		Delay,
		CreateDummy,
		FireEffectOnUnit,
		AddTag,
		RemoveTag,
		TimeControl,
	}
}
