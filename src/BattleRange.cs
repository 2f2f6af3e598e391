/*
 * Shows a ground indicator of attack range for a hero, a tower or bare target arguments, built on
 * a pooled "range" object. SpawnBattleRange takes an instance from the Effect pool, clears the
 * state left by earlier use and hides every child. A factory then activates the circle or ring
 * children that match the normal attack's range type. For towers, it also gives each visible,
 * unlocked, non-normal active skill its own circle. Once hero or tower is set, LateUpdate pins the
 * indicator to a fixed height and rescales it from the current Range properties every frame. The
 * hero and tower factories leave the object inactive, so the caller decides when to show it.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using table;

public class BattleRange : MonoBehaviour
{
	/// <summary>
	/// Reusable skill circle transforms; Awake seeds it with the "skillscircle" child, which
	/// GetSkillCircle also uses as the template for clones.
	/// </summary>
	List<Transform> SkillCircleList = new List<Transform>();
	public Transform Roundrange1;
	public Transform Roundrange2;
	public Transform Squarerange1;
	public Transform SkillCircle;
	/// <summary>
	/// Links each skill circle to the skill whose radius it shows; only CreateTowerRange fills it,
	/// and UpdateRange reads it only for towers.
	/// </summary>
	Dictionary<Transform, ActiveSkill> SkillCircleDict;

	table.TargetRangeType rangeType;
	/// <summary>
	/// Inner radius of a ring range, taken from R2 of the target arguments.
	/// </summary>
	float redRange;

	Hero hero;
	Tower tower;

	void Awake()
	{
		Roundrange1 = transform.FindChild("Roundrange1");
		Roundrange2 = transform.FindChild("Roundrange2");
		Squarerange1 = transform.FindChild("Squarerange1");
		SkillCircle = transform.FindChild ("skillscircle");
		SkillCircleList.Add (SkillCircle);
	}
		
	void SetGrid(int grid)
	{
		
		GridsDefine gridDefine = ResManager.Config.GetGridsByID(grid);
		int vec2Count = gridDefine.Grid.Count / 2;

		foreach(Transform t in transform)
		{
			if (t != Roundrange1 || t != Roundrange2 || t != Squarerange1) 
			{
				GameObject.Destroy(t.gameObject);
			}
		}
		for (int i = 0; i < vec2Count; i++) 
		{
			GameObject obj = (GameObject)GameObject.Instantiate(Squarerange1.gameObject);
			obj.name = "square";
			obj.transform.localPosition = new Vector3(gridDefine.Grid[i], 0.02f, gridDefine.Grid[i+1]);
			obj.SetActive(true);
		}
	}

	/// <summary>
	/// Scales the children on x and y only and keeps z at 100. A Circle resizes Roundrange1, and a
	/// Ring also resizes Roundrange2 to redRange. Any other range type leaves the scales unchanged.
	/// </summary>
	void SetRange(float range)
	{
		if (rangeType == TargetRangeType.Circle) 
		{
			Roundrange1.transform.localScale = new Vector3(range, range, 100f);
		}
		else if (rangeType == TargetRangeType.Ring) 
		{
			Roundrange1.transform.localScale = new Vector3(range, range, 100f);
			Roundrange2.transform.localScale = new Vector3(redRange, redRange, 100f);
		}
	}

	void LateUpdate()
	{
		if (hero == null && tower == null)
		{
			return;
		}
		UpdatePosition();
		UpdateRange();
	}

	/// <summary>
	/// Setting the local position first centres the indicator under its parent. Setting the world y
	/// afterwards keeps it at 0.02 regardless of the parent's height.
	/// </summary>
	void UpdatePosition()
	{
		transform.localPosition = new Vector3 ( 0, 0.02f, 0);
		transform.position = new Vector3(transform.transform.position.x, 0.02f, transform.transform.position.z);
	}

	void UpdateRange()
	{
		
		// A hero takes priority when both are set. Only the tower branch touches SkillCircleDict,
		// which CreateTowerRange always creates before assigning the tower.
		if (hero != null)
		{
			SetRange((float)hero.Prop.Range);
		}
		else if (tower != null)
		{
			SetRange((float)tower.Prop.Range);
			foreach (var p in SkillCircleDict) {
				Transform tran = p.Key;
				ActiveSkill skill = p.Value;
				float r1 = skill.TargetArgs.GetR1ByLevel (skill.Level);
				// The skill radius grows by the tower's percentage range buff. Example: an R1 of 4
				// with a RangeBuff of 25 gives 4 × 1.25 = 5.
				r1 = (float)(r1 * ((float)tower.Prop.RangeBuff/100+1f));
				tran.transform.localScale = new Vector3 (r1, r1, 100f);
			}
		}
	}
		
	/// <summary>
	/// Reuses the first inactive circle. When all circles are in use, it clones the first one under
	/// this object, copies its local rotation and adds the clone to the list, so the list only
	/// grows.
	/// </summary>
	Transform GetSkillCircle()
	{
		foreach (Transform circle in SkillCircleList) {
			if (circle.gameObject.activeSelf == false) {
				circle.gameObject.SetActive (true);
				return circle;
			}
		}
		GameObject newcircle = XUtility.AddChild (gameObject, SkillCircleList[0].gameObject);
		newcircle.transform.localRotation = SkillCircleList[0].transform.localRotation;
		SkillCircleList.Add (newcircle.transform);
		newcircle.SetActive (true);
		return newcircle.transform;
	}

	void SetNormalAttackRange (TargetArgs targetArgs)
	{
		// The level is fixed at 1 here; the hero factory then overrides the radius with the hero's
		// Range.
		int level = 1;
		rangeType = targetArgs.RangeType;
		switch (targetArgs.RangeType) {
		case TargetRangeType.Circle:
			Roundrange1.gameObject.SetActive (true);
			break;
		case TargetRangeType.Ring:
			Roundrange1.gameObject.SetActive (true);
			Roundrange2.gameObject.SetActive (true);
			redRange = targetArgs.R2;
			break;
		// A Grid range activates no children and only logs an error; SetRange then changes nothing
		// for it.
		case TargetRangeType.Grid:
			BattleLog.LogError ("no grid");
			break;
		}
		SetRange( targetArgs.GetR1ByLevel (level));

	}

	void HideAllChild ()
	{
		foreach(Transform child in transform){
			child.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Pooled instances can carry a component and fields from earlier use. AddMissingComponent
	/// reuses the existing component, and hero, tower and the dictionary are cleared so that
	/// LateUpdate stays idle until a factory assigns them.
	/// </summary>
	static BattleRange SpawnBattleRange(Transform parent)
	{
		Transform tfBattleRange = PoolManager.Pools ["Effect"].Spawn ("range", parent);
		BattleRange battleRange = tfBattleRange.gameObject.AddMissingComponent<BattleRange> ();
		battleRange.hero = null;
		battleRange.tower = null;
		battleRange.SkillCircleDict = null;
		battleRange.enabled = true;
		tfBattleRange.localPosition = new Vector3 ( 0, 0.02f, 0);
		tfBattleRange.position = new Vector3(tfBattleRange.transform.position.x, 0.02f, tfBattleRange.transform.position.z);
		// Hides every child, including skill circles from a previous owner, before the factory
		// activates only what it needs.
		battleRange.HideAllChild ();
		return battleRange;

	}
	public static BattleRange CreateHeroRange(Transform parent, Hero hero)
	{
		BattleRange battleRange = SpawnBattleRange (parent);

		// A NormalAttack of 0 skips all range setup, leaving every child hidden.
		if (hero.Prop.HeroDefine.NormalAttack != 0) 
		{
			ActiveSkillDefine normalAttackDefine = ResManager.Config.GetActiveSkillByid (hero.Prop.HeroDefine.NormalAttack);
			battleRange.SetNormalAttackRange (normalAttackDefine.TargetArgs);

			battleRange.SetRange((float)hero.Prop.Range);
		}
		// Assigning the hero last starts LateUpdate's per-frame updates.
		battleRange.hero = hero;
		battleRange.gameObject.SetActive (false);
		return battleRange;
	}

	public static BattleRange CreateTowerRange(Transform parent, Tower tower)
	{
		BattleRange battleRange = SpawnBattleRange (parent);

		if (tower.Prop.TowerDefine.NormalAttack != 0) 
		{
			ActiveSkillDefine normalAttackDefine = ResManager.Config.GetActiveSkillByid (tower.Prop.TowerDefine.NormalAttack);
			battleRange.SetNormalAttackRange (normalAttackDefine.TargetArgs);
		}
		foreach (Transform child in battleRange.SkillCircleList) {
			child.gameObject.SetActive (false);
		}
		battleRange.SkillCircleDict = new Dictionary<Transform, ActiveSkill> ();
		for (int i = 0; i < tower.ActiveSkills.Count; i++) 
		{
			ActiveSkill skill = tower.ActiveSkills [i];
			// Normal attacks, locked skills and hidden skills get no circle. Example: with a
			// tower's skills [normal, locked, A, B], only A and B get a circle.
			if (skill is NormalAttack || skill.Islocked || skill.ActiveSkillDefine.Hide) {
				continue;
			}
			Transform circle = battleRange.GetSkillCircle ();
			float r1 = skill.TargetArgs.GetR1ByLevel (skill.Level);
			circle.transform.localScale = new Vector3 (r1, r1, 100f);
			battleRange.SkillCircleDict.Add (circle, skill);
		}
		battleRange.tower = tower;
		battleRange.gameObject.SetActive (false);
		return battleRange;
	}

	/// <summary>
	/// Hero and tower stay null here, so LateUpdate returns early. The scale set from R1 at level 1
	/// therefore stays fixed, and the object is not deactivated.
	/// </summary>
	public static BattleRange CreateRange(Transform parent, TargetArgs targetArgs)
	{
		BattleRange battleRange = SpawnBattleRange (parent);
		battleRange.SetNormalAttackRange (targetArgs);
		return battleRange;
	}
}
