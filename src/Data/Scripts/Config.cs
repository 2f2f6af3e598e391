/*
 * Loads game configuration tables from a tabtoy binary stream into typed row lists, indexes them
 * for lookup, and precomputes derived data used by battle and UI code. The static
 * Deserialize(Config, DataReader) reads tagged records until the reader reports -1. It sends each
 * row to the Deserialize overload for its type through cached handler delegates, then builds the
 * private key-to-row dictionaries behind the Get...By... getters. PreSet must then be called once
 * on the filled instance: it builds grouped maps, changes rows in place (tags, upgrade links,
 * parsed argument lists) and sorts shop goods into buckets. Description helpers read values from
 * rows by reflection, following Ref entries, and format them into localized strings.
 */
using System.Collections.Generic;
using System;
using Zalsatra;
using System.Reflection;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace table
{
	/// <summary>
	/// Holds every loaded table as a public list plus lookup indexes. One instance is filled by
	/// Deserialize and then completed by PreSet, and only after both have run are the getters and
	/// derived maps ready.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Receives the error lines written when a lookup misses and the caller passed no fallback
		/// row.
		/// </summary>
		public tabtoy.Logger TableLogger = new tabtoy.Logger();
		/// <summary>
		/// Row lists from here on are appended in stream order by Deserialize, one element per
		/// record tag. Duplicate keys can sit in these lists for a moment, but the indexes built
		/// right after reading reject them.
		/// </summary>
		public List<AchievementDefine> Achievement = new List<AchievementDefine>();
		public List<ActiveSkillDefine> ActiveSkill = new List<ActiveSkillDefine>();
		public List<ActiveSkillActionDefine> ActiveSkillAction = new List<ActiveSkillActionDefine>();
		public List<BuffDefine> Buff = new List<BuffDefine>();
		public List<EffectDefine> Effect = new List<EffectDefine>();
		public List<HeroDefine> Hero = new List<HeroDefine>();
		public List<MonsterDefine> Monster = new List<MonsterDefine>();
		public List<PassiveSkillDefine> PassiveSkill = new List<PassiveSkillDefine>();
		public List<PassiveSkillActionDefine> PassiveSkillAction = new List<PassiveSkillActionDefine>();
		public List<PlayerLevelDefine> PlayerLevel = new List<PlayerLevelDefine>();
		public List<TowerDefine> Tower = new List<TowerDefine>();
		public List<GridsDefine> Grids = new List<GridsDefine>();
		public List<CheckPointDefine> CheckPoint = new List<CheckPointDefine>();
		public List<TechDefine> Tech = new List<TechDefine>();
		public List<ItemDefine> Item = new List<ItemDefine>();
		public List<BulletDefine> Bullet = new List<BulletDefine>();
		public List<BrushDefine> Brush = new List<BrushDefine>();
		public List<ArenaDefine> Arena = new List<ArenaDefine>();
		/// <summary>
		/// Holds the shared settings rows. GetCommon returns element 0, and this table gets no key
		/// index.
		/// </summary>
		public List<CommonDefine> Common = new List<CommonDefine>();
		public List<WorkerDefine> Worker = new List<WorkerDefine>();
		public List<HeroFeatureDefine> HeroFeature = new List<HeroFeatureDefine>();
		public List<HeroWakeDefine> HeroWake = new List<HeroWakeDefine>();
		public List<MapLimitDefine> MapLimit = new List<MapLimitDefine>();
		public List<ChestRandomDefine> ChestRandom = new List<ChestRandomDefine>();
		public List<ModelDefine> Model = new List<ModelDefine>();
		public List<MusicDefine> Music = new List<MusicDefine>();
		public List<PropDefine> Prop = new List<PropDefine>();
		public List<PokedexDefine> Pokedex = new List<PokedexDefine>();
		public List<TaskDefine> Task = new List<TaskDefine>();
		public List<TaskGroupDefine> TaskGroup = new List<TaskGroupDefine>();
		public List<ShopDefine> Shop = new List<ShopDefine>();
		public List<HeroFeatureActionDefine> HeroFeatureAction = new List<HeroFeatureActionDefine>();
		public List<HeroWakeActionDefine> HeroWakeAction = new List<HeroWakeActionDefine>();
		public List<GuideDefine> Guide = new List<GuideDefine>();
		public List<PropActionDefine> PropAction = new List<PropActionDefine>();
		public List<InvadeDefine> Invade = new List<InvadeDefine>();
		public List<DailySignDefine> DailySign = new List<DailySignDefine>();
		public List<AIMainDefine> AIMain = new List<AIMainDefine>();
		public List<AITowerDefine> AITower = new List<AITowerDefine>();
		public List<AITowerAttackDefine> AITowerAttack = new List<AITowerAttackDefine>();
		public List<AITowerSkillDefine> AITowerSkill = new List<AITowerSkillDefine>();
		public List<BindFriendRewardDefine> BindFriendReward = new List<BindFriendRewardDefine>();
		/// <summary>
		/// Derived maps from here down stay null until PreSet runs. This one maps TowerType to
		/// Level to row, is filled by LoadTowerTypeLevel and is read by GetTowerByTypeAndLevel.
		/// </summary>
		public Dictionary< int,Dictionary< int,TowerDefine > > _tower_type_level;
		/// <summary>
		/// Check point Level to Difficult to row, built by LoadCheckPointLevels.
		/// </summary>
		public Dictionary< int,Dictionary< int,CheckPointDefine > > _check_point_levels;
		/// <summary>
		/// big_level to small_level to check point Level, built only from rows with Difficult 0 or
		/// 1.
		/// </summary>
		public Dictionary< int,Dictionary< int,int > > _check_point_big_level;
		/// <summary>
		/// Player level to row, built by LoadAgeLevels.
		/// </summary>
		public Dictionary< int,PlayerLevelDefine > _player_levels;
		/// <summary>
		/// First tech row per TechType, built by LoadTechTypeLevels.
		/// </summary>
		public Dictionary< int,TechDefine > _tech_types;
		/// <summary>
		/// TowerType to the tech whose TechActionType is UpgradeTowerLevel for that tower type.
		/// </summary>
		public Dictionary< int,TechDefine > _tech_towers;
		/// <summary>
		/// TowerType to the tech whose TechActionType is UpgradeTowerSkillLevel for that tower
		/// type.
		/// </summary>
		public Dictionary< int,TechDefine > _tech_skill;
		/// <summary>
		/// Every id listed in the TechArgs1 of a tower skill tech, each mapped to true, so the
		/// dictionary works as a set.
		/// </summary>
		public Dictionary< int,bool > _all_tech_skills;
		/// <summary>
		/// item_type to the items of that type in stream order. The row with id 3 is left out by
		/// LoadItemsId.
		/// </summary>
		public Dictionary< int,List<ItemDefine> > _items_types;
		/// <summary>
		/// param_int of each item whose item_type is 2, mapped to that item; read by
		/// GetItemByTechType.
		/// </summary>
		private Dictionary< int,ItemDefine > _items_tech_type;
		/// <summary>
		/// Achievement id to row, built by LoadAchsId.
		/// </summary>
		public Dictionary< int,AchievementDefine > _achs_id;
		/// <summary>
		/// Hero id to feature Stage to the features at that stage, in stream order.
		/// </summary>
		public Dictionary< int,Dictionary< int,List< HeroFeatureDefine > > > _feature_hero_stage;
		/// <summary>
		/// Hero id to all of that hero's features, in stream order.
		/// </summary>
		public Dictionary< int,List< HeroFeatureDefine > > _feature_hero;
		/// <summary>
		/// Hero id to Star to wake row, read by GetHeroWakeNext.
		/// </summary>
		public Dictionary< int,Dictionary< int,HeroWakeDefine > > _herowake_star;

		/// <summary>
		/// Private key indexes from here on are filled at the end of Deserialize with
		/// Dictionary.Add. Each key column must therefore be unique within its table, and a
		/// repeated key throws ArgumentException while loading.
		/// </summary>
		private Dictionary< int,AchievementDefine > _AchievementByid = new Dictionary< int,AchievementDefine >();
		/// <summary>
		/// Second index over the achievement rows, so Sort must be unique as well as id.
		/// </summary>
		private Dictionary< int,AchievementDefine > _AchievementBySort = new Dictionary< int,AchievementDefine >();
		private Dictionary< int,ActiveSkillDefine > _ActiveSkillByid = new Dictionary< int,ActiveSkillDefine >();
		private Dictionary< int,ActiveSkillActionDefine > _ActiveSkillActionByid = new Dictionary< int,ActiveSkillActionDefine >();
		private Dictionary< int,BuffDefine > _BuffByid = new Dictionary< int,BuffDefine >();
		private Dictionary< int,EffectDefine > _EffectByid = new Dictionary< int,EffectDefine >();
		private Dictionary< int,HeroDefine > _HeroByid = new Dictionary< int,HeroDefine >();
		private Dictionary< int,MonsterDefine > _MonsterByid = new Dictionary< int,MonsterDefine >();
		private Dictionary< int,PassiveSkillDefine > _PassiveSkillByid = new Dictionary< int,PassiveSkillDefine >();
		private Dictionary< int,PassiveSkillActionDefine > _PassiveSkillActionByid = new Dictionary< int,PassiveSkillActionDefine >();
		private Dictionary< int,PlayerLevelDefine > _PlayerLevelBylevel = new Dictionary< int,PlayerLevelDefine >();
		private Dictionary< int,TowerDefine > _TowerByid = new Dictionary< int,TowerDefine >();
		private Dictionary< int,GridsDefine > _GridsByID = new Dictionary< int,GridsDefine >();
		private Dictionary< int,CheckPointDefine > _CheckPointByid = new Dictionary< int,CheckPointDefine >();
		private Dictionary< int,TechDefine > _TechByTechType = new Dictionary< int,TechDefine >();
		private Dictionary< int,ItemDefine > _ItemByid = new Dictionary< int,ItemDefine >();
		private Dictionary< int,BulletDefine > _BulletByid = new Dictionary< int,BulletDefine >();
		private Dictionary< int,BrushDefine > _BrushByid = new Dictionary< int,BrushDefine >();
		private Dictionary< int,ArenaDefine > _ArenaByid = new Dictionary< int,ArenaDefine >();
		/// <summary>
		/// Second index over arena rows, keyed by Level, so no two arenas may share a Level.
		/// </summary>
		private Dictionary< int,ArenaDefine > _ArenaByLevel = new Dictionary< int,ArenaDefine >();
		private Dictionary< int,WorkerDefine > _WorkerByid = new Dictionary< int,WorkerDefine >();
		private Dictionary< int,HeroFeatureDefine > _HeroFeatureByid = new Dictionary< int,HeroFeatureDefine >();
		private Dictionary< int,HeroWakeDefine > _HeroWakeByid = new Dictionary< int,HeroWakeDefine >();
		private Dictionary< int,MapLimitDefine > _MapLimitByID = new Dictionary< int,MapLimitDefine >();
		private Dictionary< int,ChestRandomDefine > _ChestRandomByid = new Dictionary< int,ChestRandomDefine >();
		/// <summary>
		/// String-keyed indexes use the default ordinal comparison, so keys match case-sensitively
		/// and exactly.
		/// </summary>
		private Dictionary< string,ModelDefine > _ModelByModel = new Dictionary< string,ModelDefine >();
		private Dictionary< string,MusicDefine > _MusicByID = new Dictionary< string,MusicDefine >();
		private Dictionary< int,PropDefine > _PropById = new Dictionary< int,PropDefine >();
		/// <summary>
		/// Second prop index keyed by PropEnum, which must be unique alongside Id.
		/// </summary>
		private Dictionary< int,PropDefine > _PropByPropEnum = new Dictionary< int,PropDefine >();
		private Dictionary< int,PokedexDefine > _PokedexById = new Dictionary< int,PokedexDefine >();
		private Dictionary< int,TaskDefine > _TaskByid = new Dictionary< int,TaskDefine >();
		private Dictionary< int,TaskGroupDefine > _TaskGroupByid = new Dictionary< int,TaskGroupDefine >();
		private Dictionary< int,ShopDefine > _ShopByid = new Dictionary< int,ShopDefine >();
		/// <summary>
		/// Second shop index keyed by ProductId; every shop row is added, so every row needs a
		/// distinct ProductId.
		/// </summary>
		private Dictionary< string,ShopDefine > _ShopByProductId = new Dictionary< string,ShopDefine >();
		private Dictionary< int,HeroFeatureActionDefine > _HeroFeatureActionByid = new Dictionary< int,HeroFeatureActionDefine >();
		private Dictionary< int,HeroWakeActionDefine > _HeroWakeActionByid = new Dictionary< int,HeroWakeActionDefine >();
		private Dictionary< int,GuideDefine > _GuideByid = new Dictionary< int,GuideDefine >();
		private Dictionary< int,PropActionDefine > _PropActionById = new Dictionary< int,PropActionDefine >();
		private Dictionary< int,InvadeDefine > _InvadeByID = new Dictionary< int,InvadeDefine >();
		private Dictionary< int,DailySignDefine > _DailySignById = new Dictionary< int,DailySignDefine >();
		/// <summary>
		/// The four AI indexes are keyed by the monster or tower id they describe rather than by a
		/// row id of their own, so each monster or tower has at most one row per AI table.
		/// </summary>
		private Dictionary< int,AIMainDefine > _AIMainByMonsterid = new Dictionary< int,AIMainDefine >();
		private Dictionary< int,AITowerDefine > _AITowerByTowerID = new Dictionary< int,AITowerDefine >();
		private Dictionary< int,AITowerAttackDefine > _AITowerAttackByTowerID = new Dictionary< int,AITowerAttackDefine >();
		private Dictionary< int,AITowerSkillDefine > _AITowerSkillByTowerID = new Dictionary< int,AITowerSkillDefine >();
		private Dictionary< int,BindFriendRewardDefine > _BindFriendRewardById = new Dictionary< int,BindFriendRewardDefine >();
		/// <summary>
		/// Second bind-friend-reward index keyed by AllNum, which must be unique alongside Id.
		/// </summary>
		private Dictionary< int,BindFriendRewardDefine > _BindFriendRewardByAllNum = new Dictionary< int,BindFriendRewardDefine >();
		/// <summary>
		/// Cached delegates handed to ReadStruct, one per record type. Each lambda passes its first
		/// argument (the record being filled) and then the reader to the Deserialize overload for
		/// that type, so the overload is fixed at compile time by the handler's type parameter.
		/// Being static, each delegate is created once rather than on every read.
		/// </summary>
		private static tabtoy.DeserializeHandler<Config> ConfigDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		/// <summary>
		/// Handlers for records nested inside rows: TargetArgs, BuffArgs, Ref, CameraShake,
		/// BattleConfig and BulletParam.
		/// </summary>
		private static tabtoy.DeserializeHandler<TargetArgs> TargetArgsDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BuffArgs> BuffArgsDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<Ref> RefDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<CameraShake> CameraShakeDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BattleConfig> BattleConfigDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BulletParam> BulletParamDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		/// <summary>
		/// Handlers for whole table rows, used by the dispatch loop in Deserialize(Config,
		/// DataReader).
		/// </summary>
		private static tabtoy.DeserializeHandler<AchievementDefine> AchievementDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ActiveSkillDefine> ActiveSkillDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ActiveSkillActionDefine> ActiveSkillActionDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BuffDefine> BuffDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<EffectDefine> EffectDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<HeroDefine> HeroDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<MonsterDefine> MonsterDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PassiveSkillDefine> PassiveSkillDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PassiveSkillActionDefine> PassiveSkillActionDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PlayerLevelDefine> PlayerLevelDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<TowerDefine> TowerDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<GridsDefine> GridsDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<CheckPointDefine> CheckPointDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<TechDefine> TechDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ItemDefine> ItemDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BulletDefine> BulletDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BrushDefine> BrushDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ArenaDefine> ArenaDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<CommonDefine> CommonDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<WorkerDefine> WorkerDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<HeroFeatureDefine> HeroFeatureDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<HeroWakeDefine> HeroWakeDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<MapLimitDefine> MapLimitDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ChestRandomDefine> ChestRandomDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ModelDefine> ModelDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<MusicDefine> MusicDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PropDefine> PropDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PokedexDefine> PokedexDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<TaskDefine> TaskDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<TaskGroupDefine> TaskGroupDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<ShopDefine> ShopDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<HeroFeatureActionDefine> HeroFeatureActionDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<HeroWakeActionDefine> HeroWakeActionDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<GuideDefine> GuideDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<PropActionDefine> PropActionDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<InvadeDefine> InvadeDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<DailySignDefine> DailySignDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<AIMainDefine> AIMainDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<AITowerDefine> AITowerDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<AITowerAttackDefine> AITowerAttackDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<AITowerSkillDefine> AITowerSkillDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };
		private static tabtoy.DeserializeHandler<BindFriendRewardDefine> BindFriendRewardDefineDeserializeHandler = (r,res)=>{ Deserialize(r,res); };

		/// <summary>
		/// Returns the achievement row whose id matches, from the index built at the end of
		/// Deserialize. On a miss it returns def and writes an error line to TableLogger only when
		/// def is null, so passing a fallback row turns a miss into a silent default. Example:
		/// GetAchievementByid(9) with no id 9 logs and returns null, while GetAchievementByid(9,
		/// row) returns row without logging.
		/// </summary>
		public AchievementDefine GetAchievementByid(int id, AchievementDefine def = null)
		{
			AchievementDefine ret;
			if(_AchievementByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAchievementByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Looks up by the Sort column instead of id. Deserialize puts the same rows under both
		/// keys, so Sort values must be unique across the table just like ids. Misses follow the
		/// same def-and-logging rule as GetAchievementByid.
		/// </summary>
		public AchievementDefine GetAchievementBySort(int Sort, AchievementDefine def = null)
		{
			AchievementDefine ret;
			if(_AchievementBySort.TryGetValue(Sort, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAchievementBySort failed, Sort: {0}", Sort);
			return def;
		}
		/// <summary>
		/// Active skill row by id. GetValue, GetSkillParms, GetActiveSkillDesc and PresetTower all
		/// use this getter, so an unknown id reached through them is logged here before the caller
		/// gets null.
		/// </summary>
		public ActiveSkillDefine GetActiveSkillByid(int id, ActiveSkillDefine def = null)
		{
			ActiveSkillDefine ret;
			if(_ActiveSkillByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetActiveSkillByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Active skill action row by id. GetValue uses it when a Ref names the ActiveSkillAction
		/// table and then reads per-level arguments from the returned row.
		/// </summary>
		public ActiveSkillActionDefine GetActiveSkillActionByid(int id, ActiveSkillActionDefine def = null)
		{
			ActiveSkillActionDefine ret;
			if(_ActiveSkillActionByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetActiveSkillActionByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Buff row by id. GetValue also uses it for Refs whose Table is Buff. A miss returns def
		/// and logs only when def is null.
		/// </summary>
		public BuffDefine GetBuffByid(int id, BuffDefine def = null)
		{
			BuffDefine ret;
			if(_BuffByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetBuffByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Effect row by id from _EffectByid, with the shared miss rule.
		/// </summary>
		public EffectDefine GetEffectByid(int id, EffectDefine def = null)
		{
			EffectDefine ret;
			if(_EffectByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetEffectByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Hero row by id. The returned object is the same instance PresetHero tagged, so callers
		/// see the added all_hero tag once PreSet has run.
		/// </summary>
		public HeroDefine GetHeroByid(int id, HeroDefine def = null)
		{
			HeroDefine ret;
			if(_HeroByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetHeroByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Monster row by id. After PreSet the row also carries the type tags and SpawnMonsterList
		/// entries added by PresetMonster.
		/// </summary>
		public MonsterDefine GetMonsterByid(int id, MonsterDefine def = null)
		{
			MonsterDefine ret;
			if(_MonsterByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetMonsterByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Passive skill row by id. GetWeaponDesc calls ContainPassiveSkill first, so along that
		/// path this getter only sees known ids and logs nothing.
		/// </summary>
		public PassiveSkillDefine GetPassiveSkillByid(int id, PassiveSkillDefine def = null)
		{
			PassiveSkillDefine ret;
			if(_PassiveSkillByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPassiveSkillByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Passive skill action row by id. GetValue uses it when a Ref names the PassiveSkillAction
		/// table.
		/// </summary>
		public PassiveSkillActionDefine GetPassiveSkillActionByid(int id, PassiveSkillActionDefine def = null)
		{
			PassiveSkillActionDefine ret;
			if(_PassiveSkillActionByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPassiveSkillActionByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Player level row keyed by its level column. LoadAgeLevels builds _player_levels from the
		/// same rows.
		/// </summary>
		public PlayerLevelDefine GetPlayerLevelBylevel(int level, PlayerLevelDefine def = null)
		{
			PlayerLevelDefine ret;
			if(_PlayerLevelBylevel.TryGetValue(level, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPlayerLevelBylevel failed, level: {0}", level);
			return def;
		}
		/// <summary>
		/// Tower row by id. After PreSet the returned row includes the AttackSpeed, UpgradeTo and
		/// extra tags computed by PresetTower.
		/// </summary>
		public TowerDefine GetTowerByid(int id, TowerDefine def = null)
		{
			TowerDefine ret;
			if(_TowerByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetTowerByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Grid row keyed by its upper-case ID column.
		/// </summary>
		public GridsDefine GetGridsByID(int ID, GridsDefine def = null)
		{
			GridsDefine ret;
			if(_GridsByID.TryGetValue(ID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetGridsByID failed, ID: {0}", ID);
			return def;
		}
		/// <summary>
		/// Check point row by id. For lookups by Level and difficulty, use GetBaseCheckPointDefine
		/// and _check_point_levels instead.
		/// </summary>
		public CheckPointDefine GetCheckPointByid(int id, CheckPointDefine def = null)
		{
			CheckPointDefine ret;
			if(_CheckPointByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetCheckPointByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Tech row keyed by TechType, the only column this table is indexed on, so each TechType
		/// appears at most once.
		/// </summary>
		public TechDefine GetTechByTechType(int TechType, TechDefine def = null)
		{
			TechDefine ret;
			if(_TechByTechType.TryGetValue(TechType, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetTechByTechType failed, TechType: {0}", TechType);
			return def;
		}
		/// <summary>
		/// Item row by id from _ItemByid. This index still includes the row with id 3, even though
		/// LoadItemsId leaves that row out of _items_types.
		/// </summary>
		public ItemDefine GetItemByid(int id, ItemDefine def = null)
		{
			ItemDefine ret;
			if(_ItemByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetItemByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Bullet row by id, with the shared miss rule.
		/// </summary>
		public BulletDefine GetBulletByid(int id, BulletDefine def = null)
		{
			BulletDefine ret;
			if(_BulletByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetBulletByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Brush row by id, with the shared miss rule.
		/// </summary>
		public BrushDefine GetBrushByid(int id, BrushDefine def = null)
		{
			BrushDefine ret;
			if(_BrushByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetBrushByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Arena row by id. The same row can also be reached by its Level through GetArenaByLevel.
		/// </summary>
		public ArenaDefine GetArenaByid(int id, ArenaDefine def = null)
		{
			ArenaDefine ret;
			if(_ArenaByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetArenaByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Arena row keyed by Level. Deserialize adds every arena row under its Level, so two
		/// arenas with one Level make loading throw rather than letting one hide the other.
		/// </summary>
		public ArenaDefine GetArenaByLevel(int Level, ArenaDefine def = null)
		{
			ArenaDefine ret;
			if(_ArenaByLevel.TryGetValue(Level, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetArenaByLevel failed, Level: {0}", Level);
			return def;
		}
		/// <summary>
		/// Worker row by id, with the shared miss rule.
		/// </summary>
		public WorkerDefine GetWorkerByid(int id, WorkerDefine def = null)
		{
			WorkerDefine ret;
			if(_WorkerByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetWorkerByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Hero feature row by id. Grouping by hero and stage is kept separately in
		/// _feature_hero_stage.
		/// </summary>
		public HeroFeatureDefine GetHeroFeatureByid(int id, HeroFeatureDefine def = null)
		{
			HeroFeatureDefine ret;
			if(_HeroFeatureByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetHeroFeatureByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Hero wake row by id. Lookups by hero and star go through GetHeroWakeNext.
		/// </summary>
		public HeroWakeDefine GetHeroWakeByid(int id, HeroWakeDefine def = null)
		{
			HeroWakeDefine ret;
			if(_HeroWakeByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetHeroWakeByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Map limit row by its ID column. After PreSet the row carries a parsed TargetArgs and
		/// BattleConfig.
		/// </summary>
		public MapLimitDefine GetMapLimitByID(int ID, MapLimitDefine def = null)
		{
			MapLimitDefine ret;
			if(_MapLimitByID.TryGetValue(ID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetMapLimitByID failed, ID: {0}", ID);
			return def;
		}
		/// <summary>
		/// Chest random row by id, with the shared miss rule.
		/// </summary>
		public ChestRandomDefine GetChestRandomByid(int id, ChestRandomDefine def = null)
		{
			ChestRandomDefine ret;
			if(_ChestRandomByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetChestRandomByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Model row keyed by the Model string, matched case-sensitively. A null key makes
		/// TryGetValue throw ArgumentNullException instead of reaching the logging branch.
		/// </summary>
		public ModelDefine GetModelByModel(string Model, ModelDefine def = null)
		{
			ModelDefine ret;
			if(_ModelByModel.TryGetValue(Model, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetModelByModel failed, Model: {0}", Model);
			return def;
		}
		/// <summary>
		/// Music row keyed by its string ID, with the same exact-match and null-key rules as
		/// GetModelByModel.
		/// </summary>
		public MusicDefine GetMusicByID(string ID, MusicDefine def = null)
		{
			MusicDefine ret;
			if(_MusicByID.TryGetValue(ID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetMusicByID failed, ID: {0}", ID);
			return def;
		}
		/// <summary>
		/// Prop row by Id. GetPropDesc, GetPropParms, InnerGetPropUpgradeDesc and GetValue (Table
		/// Prop) all depend on it.
		/// </summary>
		public PropDefine GetPropById(int Id, PropDefine def = null)
		{
			PropDefine ret;
			if(_PropById.TryGetValue(Id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPropById failed, Id: {0}", Id);
			return def;
		}
		/// <summary>
		/// Prop row keyed by PropEnum, a second unique key that Deserialize builds alongside Id.
		/// </summary>
		public PropDefine GetPropByPropEnum(int PropEnum, PropDefine def = null)
		{
			PropDefine ret;
			if(_PropByPropEnum.TryGetValue(PropEnum, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPropByPropEnum failed, PropEnum: {0}", PropEnum);
			return def;
		}
		/// <summary>
		/// Pokedex row by Id, with the shared miss rule.
		/// </summary>
		public PokedexDefine GetPokedexById(int Id, PokedexDefine def = null)
		{
			PokedexDefine ret;
			if(_PokedexById.TryGetValue(Id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPokedexById failed, Id: {0}", Id);
			return def;
		}
		/// <summary>
		/// Task row by id, with the shared miss rule.
		/// </summary>
		public TaskDefine GetTaskByid(int id, TaskDefine def = null)
		{
			TaskDefine ret;
			if(_TaskByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetTaskByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Task group row by id, with the shared miss rule.
		/// </summary>
		public TaskGroupDefine GetTaskGroupByid(int id, TaskGroupDefine def = null)
		{
			TaskGroupDefine ret;
			if(_TaskGroupByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetTaskGroupByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Shop row by id. Grouped and sorted views of the shop table are built by PresetShop and
		/// PresetPack.
		/// </summary>
		public ShopDefine GetShopByid(int id, ShopDefine def = null)
		{
			ShopDefine ret;
			if(_ShopByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetShopByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Shop row keyed by its ProductId string, matched exactly. Every shop row enters this
		/// index, so ProductId must be unique across the whole table.
		/// </summary>
		public ShopDefine GetShopByProductId(string ProductId, ShopDefine def = null)
		{
			ShopDefine ret;
			if(_ShopByProductId.TryGetValue(ProductId, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetShopByProductId failed, ProductId: {0}", ProductId);
			return def;
		}
		/// <summary>
		/// Hero feature action row by id. GetValue uses it for Refs whose Table is
		/// HeroFeatureAction.
		/// </summary>
		public HeroFeatureActionDefine GetHeroFeatureActionByid(int id, HeroFeatureActionDefine def = null)
		{
			HeroFeatureActionDefine ret;
			if(_HeroFeatureActionByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetHeroFeatureActionByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Hero wake action row by id. GetValue uses it for Refs whose Table is HeroWakeAction.
		/// </summary>
		public HeroWakeActionDefine GetHeroWakeActionByid(int id, HeroWakeActionDefine def = null)
		{
			HeroWakeActionDefine ret;
			if(_HeroWakeActionByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetHeroWakeActionByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Guide row by id. Its BattleConfig has already been parsed by PreSet when this returns.
		/// </summary>
		public GuideDefine GetGuideByid(int id, GuideDefine def = null)
		{
			GuideDefine ret;
			if(_GuideByid.TryGetValue(id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetGuideByid failed, id: {0}", id);
			return def;
		}
		/// <summary>
		/// Prop action row by Id. GetValue uses it for Refs whose Table is PropAction.
		/// </summary>
		public PropActionDefine GetPropActionById(int Id, PropActionDefine def = null)
		{
			PropActionDefine ret;
			if(_PropActionById.TryGetValue(Id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetPropActionById failed, Id: {0}", Id);
			return def;
		}
		/// <summary>
		/// Invade row by ID, with the shared miss rule.
		/// </summary>
		public InvadeDefine GetInvadeByID(int ID, InvadeDefine def = null)
		{
			InvadeDefine ret;
			if(_InvadeByID.TryGetValue(ID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetInvadeByID failed, ID: {0}", ID);
			return def;
		}
		/// <summary>
		/// Daily sign row by Id, with the shared miss rule.
		/// </summary>
		public DailySignDefine GetDailySignById(int Id, DailySignDefine def = null)
		{
			DailySignDefine ret;
			if(_DailySignById.TryGetValue(Id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetDailySignById failed, Id: {0}", Id);
			return def;
		}
		/// <summary>
		/// AI main row keyed by Monsterid rather than a row id, so at most one AIMain row can exist
		/// per monster.
		/// </summary>
		public AIMainDefine GetAIMainByMonsterid(int Monsterid, AIMainDefine def = null)
		{
			AIMainDefine ret;
			if(_AIMainByMonsterid.TryGetValue(Monsterid, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAIMainByMonsterid failed, Monsterid: {0}", Monsterid);
			return def;
		}
		/// <summary>
		/// AI tower row keyed by TowerID; there is one row per tower id.
		/// </summary>
		public AITowerDefine GetAITowerByTowerID(int TowerID, AITowerDefine def = null)
		{
			AITowerDefine ret;
			if(_AITowerByTowerID.TryGetValue(TowerID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAITowerByTowerID failed, TowerID: {0}", TowerID);
			return def;
		}
		/// <summary>
		/// AI tower attack row keyed by TowerID.
		/// </summary>
		public AITowerAttackDefine GetAITowerAttackByTowerID(int TowerID, AITowerAttackDefine def = null)
		{
			AITowerAttackDefine ret;
			if(_AITowerAttackByTowerID.TryGetValue(TowerID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAITowerAttackByTowerID failed, TowerID: {0}", TowerID);
			return def;
		}
		/// <summary>
		/// AI tower skill row keyed by TowerID.
		/// </summary>
		public AITowerSkillDefine GetAITowerSkillByTowerID(int TowerID, AITowerSkillDefine def = null)
		{
			AITowerSkillDefine ret;
			if(_AITowerSkillByTowerID.TryGetValue(TowerID, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetAITowerSkillByTowerID failed, TowerID: {0}", TowerID);
			return def;
		}
		/// <summary>
		/// Bind friend reward row by Id, with the shared miss rule.
		/// </summary>
		public BindFriendRewardDefine GetBindFriendRewardById(int Id, BindFriendRewardDefine def = null)
		{
			BindFriendRewardDefine ret;
			if(_BindFriendRewardById.TryGetValue(Id, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetBindFriendRewardById failed, Id: {0}", Id);
			return def;
		}
		/// <summary>
		/// Bind friend reward row keyed by AllNum, the second unique key built for this table.
		/// </summary>
		public BindFriendRewardDefine GetBindFriendRewardByAllNum(int AllNum, BindFriendRewardDefine def = null)
		{
			BindFriendRewardDefine ret;
			if(_BindFriendRewardByAllNum.TryGetValue(AllNum, out ret))
				return ret;
			if(def == null)
				TableLogger.ErrorLine("GetBindFriendRewardByAllNum failed, AllNum: {0}", AllNum);
			return def;
		}
		/// <summary>
		/// Returns the first Common row with no lookup and no logging. The table must hold at least
		/// one row, otherwise the list indexer throws ArgumentOutOfRangeException. Any further
		/// Common rows are loaded but never returned here.
		/// </summary>
		public CommonDefine GetCommon()
		{
			return Common[0];
		}
		/// <summary>
		/// Fills a Config from the reader in two phases. First it reads tags until ReadTag gives
		/// -1, and each recognised tag appends one row, built by the matching row overload through
		/// ReadStruct, to the matching list. Only after the stream ends does it index the lists,
		/// because every row must be complete before its key is read. Indexing uses Dictionary.Add,
		/// so a repeated key (say two Buff rows with id 12) throws ArgumentException and stops
		/// loading partway.
		/// </summary>
		public static void Deserialize(Config ins, tabtoy.DataReader reader)
		{
			var tag = -1; 
			// Each pass handles exactly one tag, and the -1 returned by ReadTag ends the stream of
			// rows.
			while(( tag = reader.ReadTag()) != -1)
			{
				switch (tag)
				{
					// Each case reads a whole row through ReadStruct with the cached handler for
					// that row type and appends it, so rows keep their stream order in the public
					// lists.
					case 655360: //Achievement
						ins.Achievement.Add(reader.ReadStruct<AchievementDefine>(AchievementDefineDeserializeHandler));
						break;
					case 655361: //ActiveSkill
						ins.ActiveSkill.Add(reader.ReadStruct<ActiveSkillDefine>(ActiveSkillDefineDeserializeHandler));
						break;
					case 655362: //ActiveSkillAction
						ins.ActiveSkillAction.Add(reader.ReadStruct<ActiveSkillActionDefine>(ActiveSkillActionDefineDeserializeHandler));
						break;
					case 655363: //Buff
						ins.Buff.Add(reader.ReadStruct<BuffDefine>(BuffDefineDeserializeHandler));
						break;
					case 655364: //Effect
						ins.Effect.Add(reader.ReadStruct<EffectDefine>(EffectDefineDeserializeHandler));
						break;
					case 655365: //Hero
						ins.Hero.Add(reader.ReadStruct<HeroDefine>(HeroDefineDeserializeHandler));
						break;
					case 655366: //Monster
						ins.Monster.Add(reader.ReadStruct<MonsterDefine>(MonsterDefineDeserializeHandler));
						break;
					case 655367: //PassiveSkill
						ins.PassiveSkill.Add(reader.ReadStruct<PassiveSkillDefine>(PassiveSkillDefineDeserializeHandler));
						break;
					case 655368: //PassiveSkillAction
						ins.PassiveSkillAction.Add(reader.ReadStruct<PassiveSkillActionDefine>(PassiveSkillActionDefineDeserializeHandler));
						break;
					case 655369: //PlayerLevel
						ins.PlayerLevel.Add(reader.ReadStruct<PlayerLevelDefine>(PlayerLevelDefineDeserializeHandler));
						break;
					case 655370: //Tower
						ins.Tower.Add(reader.ReadStruct<TowerDefine>(TowerDefineDeserializeHandler));
						break;
					case 655371: //Grids
						ins.Grids.Add(reader.ReadStruct<GridsDefine>(GridsDefineDeserializeHandler));
						break;
					case 655372: //CheckPoint
						ins.CheckPoint.Add(reader.ReadStruct<CheckPointDefine>(CheckPointDefineDeserializeHandler));
						break;
					case 655373: //Tech
						ins.Tech.Add(reader.ReadStruct<TechDefine>(TechDefineDeserializeHandler));
						break;
					case 655374: //Item
						ins.Item.Add(reader.ReadStruct<ItemDefine>(ItemDefineDeserializeHandler));
						break;
					case 655375: //Bullet
						ins.Bullet.Add(reader.ReadStruct<BulletDefine>(BulletDefineDeserializeHandler));
						break;
					case 655376: //Brush
						ins.Brush.Add(reader.ReadStruct<BrushDefine>(BrushDefineDeserializeHandler));
						break;
					case 655377: //Arena
						ins.Arena.Add(reader.ReadStruct<ArenaDefine>(ArenaDefineDeserializeHandler));
						break;
					case 655378: //Common
						// Common rows are collected like the others but get no index below;
						// GetCommon serves element 0.
						ins.Common.Add(reader.ReadStruct<CommonDefine>(CommonDefineDeserializeHandler));
						break;
					case 655379: //Worker
						ins.Worker.Add(reader.ReadStruct<WorkerDefine>(WorkerDefineDeserializeHandler));
						break;
					case 655381: //HeroFeature
						ins.HeroFeature.Add(reader.ReadStruct<HeroFeatureDefine>(HeroFeatureDefineDeserializeHandler));
						break;
					case 655382: //HeroWake
						ins.HeroWake.Add(reader.ReadStruct<HeroWakeDefine>(HeroWakeDefineDeserializeHandler));
						break;
					case 655384: //MapLimit
						ins.MapLimit.Add(reader.ReadStruct<MapLimitDefine>(MapLimitDefineDeserializeHandler));
						break;
					case 655385: //ChestRandom
						ins.ChestRandom.Add(reader.ReadStruct<ChestRandomDefine>(ChestRandomDefineDeserializeHandler));
						break;
					case 655386: //Model
						ins.Model.Add(reader.ReadStruct<ModelDefine>(ModelDefineDeserializeHandler));
						break;
					case 655387: //Music
						ins.Music.Add(reader.ReadStruct<MusicDefine>(MusicDefineDeserializeHandler));
						break;
					case 655388: //Prop
						ins.Prop.Add(reader.ReadStruct<PropDefine>(PropDefineDeserializeHandler));
						break;
					case 655389: //Pokedex
						ins.Pokedex.Add(reader.ReadStruct<PokedexDefine>(PokedexDefineDeserializeHandler));
						break;
					case 655390: //Task
						ins.Task.Add(reader.ReadStruct<TaskDefine>(TaskDefineDeserializeHandler));
						break;
					case 655391: //TaskGroup
						ins.TaskGroup.Add(reader.ReadStruct<TaskGroupDefine>(TaskGroupDefineDeserializeHandler));
						break;
					case 655392: //Shop
						ins.Shop.Add(reader.ReadStruct<ShopDefine>(ShopDefineDeserializeHandler));
						break;
					case 655393: //HeroFeatureAction
						ins.HeroFeatureAction.Add(reader.ReadStruct<HeroFeatureActionDefine>(HeroFeatureActionDefineDeserializeHandler));
						break;
					case 655394: //HeroWakeAction
						ins.HeroWakeAction.Add(reader.ReadStruct<HeroWakeActionDefine>(HeroWakeActionDefineDeserializeHandler));
						break;
					case 655395: //Guide
						ins.Guide.Add(reader.ReadStruct<GuideDefine>(GuideDefineDeserializeHandler));
						break;
					case 655396: //PropAction
						ins.PropAction.Add(reader.ReadStruct<PropActionDefine>(PropActionDefineDeserializeHandler));
						break;
					case 655397: //Invade
						ins.Invade.Add(reader.ReadStruct<InvadeDefine>(InvadeDefineDeserializeHandler));
						break;
					case 655398: //DailySign
						ins.DailySign.Add(reader.ReadStruct<DailySignDefine>(DailySignDefineDeserializeHandler));
						break;
					case 655399: //AIMain
						ins.AIMain.Add(reader.ReadStruct<AIMainDefine>(AIMainDefineDeserializeHandler));
						break;
					case 655400: //AITower
						ins.AITower.Add(reader.ReadStruct<AITowerDefine>(AITowerDefineDeserializeHandler));
						break;
					case 655401: //AITowerAttack
						ins.AITowerAttack.Add(reader.ReadStruct<AITowerAttackDefine>(AITowerAttackDefineDeserializeHandler));
						break;
					case 655402: //AITowerSkill
						ins.AITowerSkill.Add(reader.ReadStruct<AITowerSkillDefine>(AITowerSkillDefineDeserializeHandler));
						break;
					case 655404: //BindFriendReward
						ins.BindFriendReward.Add(reader.ReadStruct<BindFriendRewardDefine>(BindFriendRewardDefineDeserializeHandler));
						break;
				}
			}
			// Index building starts here. Each loop walks its list in stream order and adds every
			// row under its key column, so the first duplicate key found throws.
			for(int i = 0;i < ins.Achievement.Count;i++)
			{
				var v = ins.Achievement[i];
				ins._AchievementByid.Add(v.id, v);
				// Achievement rows enter two indexes, so both id and Sort must be unique.
				ins._AchievementBySort.Add(v.Sort, v);
			}
			for(int i = 0;i < ins.ActiveSkill.Count;i++)
			{
				var v = ins.ActiveSkill[i];
				ins._ActiveSkillByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.ActiveSkillAction.Count;i++)
			{
				var v = ins.ActiveSkillAction[i];
				ins._ActiveSkillActionByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Buff.Count;i++)
			{
				var v = ins.Buff[i];
				ins._BuffByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Effect.Count;i++)
			{
				var v = ins.Effect[i];
				ins._EffectByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Hero.Count;i++)
			{
				var v = ins.Hero[i];
				ins._HeroByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Monster.Count;i++)
			{
				var v = ins.Monster[i];
				ins._MonsterByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.PassiveSkill.Count;i++)
			{
				var v = ins.PassiveSkill[i];
				ins._PassiveSkillByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.PassiveSkillAction.Count;i++)
			{
				var v = ins.PassiveSkillAction[i];
				ins._PassiveSkillActionByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.PlayerLevel.Count;i++)
			{
				var v = ins.PlayerLevel[i];
				// Player levels are keyed by their level value, not by an id field.
				ins._PlayerLevelBylevel.Add(v.level, v);
			}
			for(int i = 0;i < ins.Tower.Count;i++)
			{
				var v = ins.Tower[i];
				ins._TowerByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Grids.Count;i++)
			{
				var v = ins.Grids[i];
				ins._GridsByID.Add(v.ID, v);
			}
			for(int i = 0;i < ins.CheckPoint.Count;i++)
			{
				var v = ins.CheckPoint[i];
				ins._CheckPointByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Tech.Count;i++)
			{
				var v = ins.Tech[i];
				// Tech rows are keyed by TechType.
				ins._TechByTechType.Add(v.TechType, v);
			}
			for(int i = 0;i < ins.Item.Count;i++)
			{
				var v = ins.Item[i];
				ins._ItemByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Bullet.Count;i++)
			{
				var v = ins.Bullet[i];
				ins._BulletByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Brush.Count;i++)
			{
				var v = ins.Brush[i];
				ins._BrushByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Arena.Count;i++)
			{
				var v = ins.Arena[i];
				ins._ArenaByid.Add(v.id, v);
				// Arena rows enter two indexes, by id and by Level.
				ins._ArenaByLevel.Add(v.Level, v);
			}
			for(int i = 0;i < ins.Worker.Count;i++)
			{
				var v = ins.Worker[i];
				ins._WorkerByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.HeroFeature.Count;i++)
			{
				var v = ins.HeroFeature[i];
				ins._HeroFeatureByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.HeroWake.Count;i++)
			{
				var v = ins.HeroWake[i];
				ins._HeroWakeByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.MapLimit.Count;i++)
			{
				var v = ins.MapLimit[i];
				ins._MapLimitByID.Add(v.ID, v);
			}
			for(int i = 0;i < ins.ChestRandom.Count;i++)
			{
				var v = ins.ChestRandom[i];
				ins._ChestRandomByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Model.Count;i++)
			{
				var v = ins.Model[i];
				// Model rows are keyed by their Model string, and Music rows below by their string
				// ID.
				ins._ModelByModel.Add(v.Model, v);
			}
			for(int i = 0;i < ins.Music.Count;i++)
			{
				var v = ins.Music[i];
				ins._MusicByID.Add(v.ID, v);
			}
			for(int i = 0;i < ins.Prop.Count;i++)
			{
				var v = ins.Prop[i];
				ins._PropById.Add(v.Id, v);
				// Prop rows enter two indexes, by Id and by PropEnum.
				ins._PropByPropEnum.Add(v.PropEnum, v);
			}
			for(int i = 0;i < ins.Pokedex.Count;i++)
			{
				var v = ins.Pokedex[i];
				ins._PokedexById.Add(v.Id, v);
			}
			for(int i = 0;i < ins.Task.Count;i++)
			{
				var v = ins.Task[i];
				ins._TaskByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.TaskGroup.Count;i++)
			{
				var v = ins.TaskGroup[i];
				ins._TaskGroupByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Shop.Count;i++)
			{
				var v = ins.Shop[i];
				ins._ShopByid.Add(v.id, v);
				// Shop rows enter two indexes, by id and by ProductId.
				ins._ShopByProductId.Add(v.ProductId, v);
			}
			for(int i = 0;i < ins.HeroFeatureAction.Count;i++)
			{
				var v = ins.HeroFeatureAction[i];
				ins._HeroFeatureActionByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.HeroWakeAction.Count;i++)
			{
				var v = ins.HeroWakeAction[i];
				ins._HeroWakeActionByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.Guide.Count;i++)
			{
				var v = ins.Guide[i];
				ins._GuideByid.Add(v.id, v);
			}
			for(int i = 0;i < ins.PropAction.Count;i++)
			{
				var v = ins.PropAction[i];
				ins._PropActionById.Add(v.Id, v);
			}
			for(int i = 0;i < ins.Invade.Count;i++)
			{
				var v = ins.Invade[i];
				ins._InvadeByID.Add(v.ID, v);
			}
			for(int i = 0;i < ins.DailySign.Count;i++)
			{
				var v = ins.DailySign[i];
				ins._DailySignById.Add(v.Id, v);
			}
			for(int i = 0;i < ins.AIMain.Count;i++)
			{
				var v = ins.AIMain[i];
				// The AI tables are keyed by the monster or tower id they describe.
				ins._AIMainByMonsterid.Add(v.Monsterid, v);
			}
			for(int i = 0;i < ins.AITower.Count;i++)
			{
				var v = ins.AITower[i];
				ins._AITowerByTowerID.Add(v.TowerID, v);
			}
			for(int i = 0;i < ins.AITowerAttack.Count;i++)
			{
				var v = ins.AITowerAttack[i];
				ins._AITowerAttackByTowerID.Add(v.TowerID, v);
			}
			for(int i = 0;i < ins.AITowerSkill.Count;i++)
			{
				var v = ins.AITowerSkill[i];
				ins._AITowerSkillByTowerID.Add(v.TowerID, v);
			}
			for(int i = 0;i < ins.BindFriendReward.Count;i++)
			{
				var v = ins.BindFriendReward[i];
				ins._BindFriendRewardById.Add(v.Id, v);
				// Bind friend rewards enter two indexes, by Id and by AllNum.
				ins._BindFriendRewardByAllNum.Add(v.AllNum, v);
			}
		}
		
				/// <summary>
				/// Reads one TargetArgs record. R1, Tags, ExceptTags and Team stay raw
				/// comma-separated strings here; HandleTargetArgs turns them into int lists during
				/// PreSet and also replaces a Count of 0 with 1000.
				/// </summary>
				public static void Deserialize(TargetArgs ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					// Every overload below follows this pattern: ReadTag until -1, one case per
					// field, scalar fields overwritten and list fields appended. A scalar tag that
					// appears twice therefore keeps its last value, while a list tag adds one
					// element each time.
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 524288: //Target
								ins.Target = reader.ReadEnum<TargetType>();
								break;
							case 524289: //Center
								ins.Center = reader.ReadEnum<TargetType>();
								break;
							case 524290: //RangeType
								ins.RangeType = reader.ReadEnum<TargetRangeType>();
								break;
							case 524291: //Rule
								ins.Rule = reader.ReadEnum<TargetRule>();
								break;
							case 393220: //R1
								ins.R1 = reader.ReadString();
								break;
							case 65541: //R2
								ins.R2 = reader.ReadInt32();
								break;
							case 393222: //Tags
								ins.Tags = reader.ReadString();
								break;
							case 393223: //ExceptTags
								ins.ExceptTags = reader.ReadString();
								break;
							case 393224: //Team
								ins.Team = reader.ReadString();
								break;
							case 65545: //Count
								ins.Count = reader.ReadInt32();
								break;
							case 65546: //HPPercent
								ins.HPPercent = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads one BuffArgs record. Most numeric settings arrive as strings, which
				/// PresetBuffArgs later splits on commas into the matching ...List fields. Goback,
				/// Stun, Silence, NoMiss and ForbidAttack are plain booleans, PoisonType is an
				/// enum, and ActiveSkill and PassiveSkill are Fix64 values.
				/// </summary>
				public static void Deserialize(BuffArgs ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 393216: //PoisonDamage
								ins.PoisonDamage = reader.ReadString();
								break;
							case 393217: //AttackPoisonDamage
								ins.AttackPoisonDamage = reader.ReadString();
								break;
							case 524290: //PoisonType
								ins.PoisonType = reader.ReadEnum<DamageType>();
								break;
							case 393219: //Speed
								ins.Speed = reader.ReadString();
								break;
							case 458756: //Goback
								ins.Goback = reader.ReadBool();
								break;
							case 458757: //Stun
								ins.Stun = reader.ReadBool();
								break;
							case 393222: //Range
								ins.Range = reader.ReadString();
								break;
							case 393223: //SkillTriggerProb
								ins.SkillTriggerProb = reader.ReadString();
								break;
							case 393224: //AttackValue
								ins.AttackValue = reader.ReadString();
								break;
							case 393225: //CritDamageRate
								ins.CritDamageRate = reader.ReadString();
								break;
							case 393226: //CritRate
								ins.CritRate = reader.ReadString();
								break;
							case 393227: //AttackRate
								ins.AttackRate = reader.ReadString();
								break;
							case 393228: //SkillCDRate
								ins.SkillCDRate = reader.ReadString();
								break;
							case 393229: //BuffTimeRate
								ins.BuffTimeRate = reader.ReadString();
								break;
							case 393230: //DebuffTimeRate
								ins.DebuffTimeRate = reader.ReadString();
								break;
							case 458767: //Silence
								ins.Silence = reader.ReadBool();
								break;
							case 393232: //PDEFRate
								ins.PDEFRate = reader.ReadString();
								break;
							case 393233: //MDEFRate
								ins.MDEFRate = reader.ReadString();
								break;
							case 393234: //HealRate
								ins.HealRate = reader.ReadString();
								break;
							case 393235: //NormalAttackCDRate
								ins.NormalAttackCDRate = reader.ReadString();
								break;
							case 458772: //NoMiss
								ins.NoMiss = reader.ReadBool();
								break;
							case 720917: //ActiveSkill
								ins.ActiveSkill = reader.ReadFix64();
								break;
							case 720918: //PassiveSkill
								ins.PassiveSkill = reader.ReadFix64();
								break;
							case 393239: //MinAttackValueRate
								ins.MinAttackValueRate = reader.ReadString();
								break;
							case 393240: //MaxAttackPropRate
								ins.MaxAttackPropRate = reader.ReadString();
								break;
							case 393241: //IgnorePDEFRate
								ins.IgnorePDEFRate = reader.ReadString();
								break;
							case 393242: //IgnoreMDEFRate
								ins.IgnoreMDEFRate = reader.ReadString();
								break;
							case 393243: //ComboNormalAttackRate
								ins.ComboNormalAttackRate = reader.ReadString();
								break;
							case 393244: //ComboSkillRate
								ins.ComboSkillRate = reader.ReadString();
								break;
							case 393245: //MissRate
								ins.MissRate = reader.ReadString();
								break;
							case 393246: //Shield
								ins.Shield = reader.ReadString();
								break;
							case 393247: //HPRate
								ins.HPRate = reader.ReadString();
								break;
							case 458784: //ForbidAttack
								ins.ForbidAttack = reader.ReadBool();
								break;
							case 393249: //MPRecover
								ins.MPRecover = reader.ReadString();
								break;
							case 393250: //SpeedLimitRate
								ins.SpeedLimitRate = reader.ReadString();
								break;
							case 393251: //Knockback
								ins.Knockback = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a Ref, the pointer the description helpers follow. GetValue uses Table and
				/// ID to pick a source row (None keeps the row being described), Token as a field
				/// name on that row and Field as an optional field name inside it. FormatArg then
				/// multiplies the value found by Factor.
				/// </summary>
				public static void Deserialize(Ref ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 524288: //Table
								ins.Table = reader.ReadEnum<TableType>();
								break;
							case 65537: //ID
								ins.ID = reader.ReadInt32();
								break;
							case 393218: //Token
								ins.Token = reader.ReadString();
								break;
							case 393219: //Field
								ins.Field = reader.ReadString();
								break;
							case 65540: //Factor
								ins.Factor = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a CameraShake record made of four ints.
				/// </summary>
				public static void Deserialize(CameraShake ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //NumShake
								ins.NumShake = reader.ReadInt32();
								break;
							case 65537: //Distance
								ins.Distance = reader.ReadInt32();
								break;
							case 65538: //Speed
								ins.Speed = reader.ReadInt32();
								break;
							case 65539: //Decay
								ins.Decay = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a BattleConfig as five raw strings. SetBattleConfig parses Heroes,
				/// HeroesFeature, Tech, Prop and Tower into dictionaries and lists during PreSet.
				/// </summary>
				public static void Deserialize(BattleConfig ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 393216: //Heroes
								ins.Heroes = reader.ReadString();
								break;
							case 393217: //HeroesFeature
								ins.HeroesFeature = reader.ReadString();
								break;
							case 393218: //Tech
								ins.Tech = reader.ReadString();
								break;
							case 393219: //Tower
								ins.Tower = reader.ReadString();
								break;
							case 393220: //Prop
								ins.Prop = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a BulletParam record whose six fields are all Fix64.
				/// </summary>
				public static void Deserialize(BulletParam ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 720896: //Angle
								ins.Angle = reader.ReadFix64();
								break;
							case 720897: //Speed
								ins.Speed = reader.ReadFix64();
								break;
							case 720898: //JumpCount
								ins.JumpCount = reader.ReadFix64();
								break;
							case 720899: //R
								ins.R = reader.ReadFix64();
								break;
							case 720900: //Delay
								ins.Delay = reader.ReadFix64();
								break;
							case 720901: //FlyDist
								ins.FlyDist = reader.ReadFix64();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an achievement row. Condition, Rewards and DescParam are lists that grow
				/// by one element each time their tag appears, so three Condition tags leave three
				/// entries in stream order. The lists must already exist on the instance being
				/// filled.
				/// </summary>
				public static void Deserialize(AchievementDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //MaxLevel
								ins.MaxLevel = reader.ReadInt32();
								break;
							case 65538: //Condition
								ins.Condition.Add(reader.ReadInt32());
								break;
							case 393219: //Rewards
								ins.Rewards.Add(reader.ReadString());
								break;
							case 65540: //Sort
								ins.Sort = reader.ReadInt32();
								break;
							case 393221: //Name
								ins.Name = reader.ReadString();
								break;
							case 393222: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393223: //DescParam
								ins.DescParam.Add(reader.ReadString());
								break;
							case 393220:
								break;
						}
					}
				}
				/// <summary>
				/// Reads an active skill row. TriggerProbability gains one Fix64 per tag, and
				/// TargetArgs and DescP1 to DescP4 are nested records read through their own
				/// handlers. cd later becomes a tower's AttackSpeed in PresetTower, and UpgradeTo
				/// drives the chained values in InnerGetWeaponDesc.
				/// </summary>
				public static void Deserialize(ActiveSkillDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //Priority
								ins.Priority = reader.ReadInt32();
								break;
							case 65538: //UpgradeTo
								ins.UpgradeTo = reader.ReadInt32();
								break;
							case 65539: //ActionList
								ins.ActionList.Add(reader.ReadInt32());
								break;
							case 524292: //Anim
								ins.Anim = reader.ReadEnum<AnimState>();
								break;
							case 720901: //AnimAttackTime
								ins.AnimAttackTime = reader.ReadFix64();
								break;
							case 720902: //SkillTime
								ins.SkillTime = reader.ReadFix64();
								break;
							case 720903: //cd
								ins.cd = reader.ReadFix64();
								break;
							case 720904: //delayCD
								ins.delayCD = reader.ReadFix64();
								break;
							case 720905: //TriggerProbability
								ins.TriggerProbability.Add(reader.ReadFix64());
								break;
							case 65546: //NormalAttackCount
								ins.NormalAttackCount = reader.ReadInt32();
								break;
							case 589835: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 393228: //Effect
								ins.Effect = reader.ReadString();
								break;
							case 393229: //SFX
								ins.SFX = reader.ReadString();
								break;
							case 65550: //BulletID
								ins.BulletID = reader.ReadInt32();
								break;
							case 393231: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393232: //Name
								ins.Name = reader.ReadString();
								break;
							case 393233: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 589842: //DescP1
								ins.DescP1 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589843: //DescP2
								ins.DescP2 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589844: //DescP3
								ins.DescP3 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589845: //DescP4
								ins.DescP4 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 458774: //TargetHero
								ins.TargetHero = reader.ReadBool();
								break;
							case 65559: //RangeOfHero
								ins.RangeOfHero = reader.ReadInt32();
								break;
							case 65560: //MinRange
								ins.MinRange = reader.ReadInt32();
								break;
							case 65561: //MinTargetNum
								ins.MinTargetNum = reader.ReadInt32();
								break;
							case 458778: //Hide
								ins.Hide = reader.ReadBool();
								break;
							case 458779: //FaceToTarget
								ins.FaceToTarget = reader.ReadBool();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an active skill action row. ActionArgs1 to ActionArgs4 are Fix64 lists,
				/// the kind that GetValue resolves per level through BattleFunc.GetArg when a Ref
				/// names one of them.
				/// </summary>
				public static void Deserialize(ActiveSkillActionDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //TriggerTime
								ins.TriggerTime = reader.ReadEnum<TriggerTime>();
								break;
							case 720898: //UpdateInterval
								ins.UpdateInterval = reader.ReadFix64();
								break;
							case 720899: //TriggerProbability
								ins.TriggerProbability.Add(reader.ReadFix64());
								break;
							case 589828: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 524293: //SkillAction
								ins.SkillAction = reader.ReadEnum<SkillAction>();
								break;
							case 458758: //NeedTarget
								ins.NeedTarget = reader.ReadBool();
								break;
							case 720903: //ActionArgs1
								ins.ActionArgs1.Add(reader.ReadFix64());
								break;
							case 720904: //ActionArgs2
								ins.ActionArgs2.Add(reader.ReadFix64());
								break;
							case 720905: //ActionArgs3
								ins.ActionArgs3.Add(reader.ReadFix64());
								break;
							case 720906: //ActionArgs4
								ins.ActionArgs4.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a buff row with its BuffTag and ImmuneTag int lists and a nested BuffArgs
				/// record.
				/// </summary>
				public static void Deserialize(BuffDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //ReplaceRule
								ins.ReplaceRule = reader.ReadEnum<ReplaceRule>();
								break;
							case 65538: //Type
								ins.Type = reader.ReadInt32();
								break;
							case 65539: //ReplacePriority
								ins.ReplacePriority = reader.ReadInt32();
								break;
							case 65540: //MaxOverlayCount
								ins.MaxOverlayCount = reader.ReadInt32();
								break;
							case 65541: //ReplaceOverlayPriority
								ins.ReplaceOverlayPriority = reader.ReadInt32();
								break;
							case 458758: //CanClean
								ins.CanClean = reader.ReadBool();
								break;
							case 458759: //IsGood
								ins.IsGood = reader.ReadBool();
								break;
							case 65544: //BuffTag
								ins.BuffTag.Add(reader.ReadInt32());
								break;
							case 65545: //ImmuneTag
								ins.ImmuneTag.Add(reader.ReadInt32());
								break;
							case 65546: //effectID
								ins.effectID = reader.ReadInt32();
								break;
							case 589835: //BuffArgs
								ins.BuffArgs = reader.ReadStruct<BuffArgs>(BuffArgsDeserializeHandler);
								break;
						}
					}
				}
				/// <summary>
				/// Reads an effect row. AttachPos (an enum list), EffectName and ReplaceAnim each
				/// gain one element per tag.
				/// </summary>
				public static void Deserialize(EffectDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //AttachPos
								ins.AttachPos.Add(reader.ReadEnum<AttachPos>());
								break;
							case 393218: //EffectName
								ins.EffectName.Add(reader.ReadString());
								break;
							case 393219: //EffectColor
								ins.EffectColor = reader.ReadString();
								break;
							case 393220: //ReplaceAnim
								ins.ReplaceAnim.Add(reader.ReadString());
								break;
							case 65541: //Type
								ins.Type = reader.ReadInt32();
								break;
							case 65542: //Priority
								ins.Priority = reader.ReadInt32();
								break;
							case 458759: //StopAnim
								ins.StopAnim = reader.ReadBool();
								break;
							case 458760: //Gray
								ins.Gray = reader.ReadBool();
								break;
							case 393225: //OverlayNode
								ins.OverlayNode = reader.ReadString();
								break;
							case 458762: //Sheep
								ins.Sheep = reader.ReadBool();
								break;
							case 458763: //Hide
								ins.Hide = reader.ReadBool();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a hero row. Several numeric columns, such as Exp, Life, AttackMin and
				/// AttackMax, are lists rather than single values. Tag is a list that PresetHero
				/// later extends with all_hero.
				/// </summary>
				public static void Deserialize(HeroDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //LevelMax
								ins.LevelMax = reader.ReadInt32();
								break;
							case 65538: //PlayerLevel
								ins.PlayerLevel.Add(reader.ReadInt32());
								break;
							case 65539: //OriginFeatures
								ins.OriginFeatures.Add(reader.ReadInt32());
								break;
							case 65540: //Exp
								ins.Exp.Add(reader.ReadInt32());
								break;
							case 65541: //Life
								ins.Life.Add(reader.ReadInt32());
								break;
							case 65542: //MovePoint
								ins.MovePoint = reader.ReadInt32();
								break;
							case 65543: //MovePointRecover
								ins.MovePointRecover = reader.ReadInt32();
								break;
							case 65544: //Tag
								ins.Tag.Add(reader.ReadInt32());
								break;
							case 65545: //NormalAttack
								ins.NormalAttack = reader.ReadInt32();
								break;
							case 65546: //ActiveSkill
								ins.ActiveSkill.Add(reader.ReadInt32());
								break;
							case 65547: //PassiveSkill
								ins.PassiveSkill.Add(reader.ReadInt32());
								break;
							case 65548: //AttackMin
								ins.AttackMin.Add(reader.ReadInt32());
								break;
							case 65549: //AttackMax
								ins.AttackMax.Add(reader.ReadInt32());
								break;
							case 524302: //DamageType
								ins.DamageType = reader.ReadEnum<DamageType>();
								break;
							case 393231: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393232: //Name
								ins.Name = reader.ReadString();
								break;
							case 393233: //Label
								ins.Label = reader.ReadString();
								break;
							case 393234: //Model
								ins.Model = reader.ReadString();
								break;
							case 393235: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393236: //Effect
								ins.Effect.Add(reader.ReadString());
								break;
							case 65557: //SummonUnit
								ins.SummonUnit.Add(reader.ReadInt32());
								break;
							case 720918: //MoveSpeed
								ins.MoveSpeed = reader.ReadFix64();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a monster row. RefreshIntervalMIN, RefreshIntervalMAX and Scale are
				/// floats, while MoveSpeed is Fix64. Model, Color, Effect, Tag, ActiveSkill,
				/// PassiveSkill and SummonUnit are lists. PresetMonster later adds type tags and
				/// copies SummonUnit into SpawnMonsterList.
				/// </summary>
				public static void Deserialize(MonsterDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 393217: //Name
								ins.Name = reader.ReadString();
								break;
							case 65538: //TypeID
								ins.TypeID = reader.ReadInt32();
								break;
							case 524291: //MonsterType
								ins.MonsterType = reader.ReadEnum<MonsterType>();
								break;
							case 720900: //MoveSpeed
								ins.MoveSpeed = reader.ReadFix64();
								break;
							case 327685: //RefreshIntervalMIN
								ins.RefreshIntervalMIN = reader.ReadFloat();
								break;
							case 327686: //RefreshIntervalMAX
								ins.RefreshIntervalMAX = reader.ReadFloat();
								break;
							case 65543: //RequirementsSilver
								ins.RequirementsSilver = reader.ReadInt32();
								break;
							case 65544: //MapGold
								ins.MapGold = reader.ReadInt32();
								break;
							case 65545: //HP
								ins.HP = reader.ReadInt32();
								break;
							case 65546: //Score
								ins.Score = reader.ReadInt32();
								break;
							case 65547: //Gold
								ins.Gold = reader.ReadInt32();
								break;
							case 65548: //Tag
								ins.Tag.Add(reader.ReadInt32());
								break;
							case 65549: //ActiveSkill
								ins.ActiveSkill.Add(reader.ReadInt32());
								break;
							case 65550: //PassiveSkill
								ins.PassiveSkill.Add(reader.ReadInt32());
								break;
							case 65551: //Damage
								ins.Damage = reader.ReadInt32();
								break;
							case 65552: //CombatPower
								ins.CombatPower = reader.ReadInt32();
								break;
							case 65553: //PDEF
								ins.PDEF = reader.ReadInt32();
								break;
							case 65554: //MDEF
								ins.MDEF = reader.ReadInt32();
								break;
							case 327699: //Scale
								ins.Scale = reader.ReadFloat();
								break;
							case 65556: //Color
								ins.Color.Add(reader.ReadInt32());
								break;
							case 393237: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393238: //Model
								ins.Model.Add(reader.ReadString());
								break;
							case 393239: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393240: //DeadSFX
								ins.DeadSFX = reader.ReadString();
								break;
							case 393241: //DeadEffect
								ins.DeadEffect = reader.ReadString();
								break;
							case 393242: //Effect
								ins.Effect.Add(reader.ReadString());
								break;
							case 65563: //SummonUnit
								ins.SummonUnit.Add(reader.ReadInt32());
								break;
							case 65564: //Way
								ins.Way = reader.ReadInt32();
								break;
							case 65565: //Count
								ins.Count = reader.ReadInt32();
								break;
							case 65566: //PokexdexId
								ins.PokexdexId = reader.ReadInt32();
								break;
							case 393247: //Picture
								ins.Picture = reader.ReadString();
								break;
							case 524320: //HPLevel
								ins.HPLevel = reader.ReadEnum<HPLevel>();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a passive skill row. It has only DescP1 to DescP3, which is why
				/// GetSkillParms and the passive description helpers use null for the fourth Ref.
				/// </summary>
				public static void Deserialize(PassiveSkillDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //UpgradeTo
								ins.UpgradeTo = reader.ReadInt32();
								break;
							case 65538: //ActionList
								ins.ActionList.Add(reader.ReadInt32());
								break;
							case 720899: //cd
								ins.cd = reader.ReadFix64();
								break;
							case 393220: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393221: //Name
								ins.Name = reader.ReadString();
								break;
							case 393222: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 589831: //DescP1
								ins.DescP1 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589832: //DescP2
								ins.DescP2 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589833: //DescP3
								ins.DescP3 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 458762: //Hide
								ins.Hide = reader.ReadBool();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a passive skill action row. Its shape matches an active action, except
				/// that the trigger is a PassiveTriggerTime enum.
				/// </summary>
				public static void Deserialize(PassiveSkillActionDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 720897: //TriggerProbability
								ins.TriggerProbability.Add(reader.ReadFix64());
								break;
							case 524290: //PassiveTriggerTime
								ins.PassiveTriggerTime = reader.ReadEnum<PassiveTriggerTime>();
								break;
							case 720899: //UpdateInterval
								ins.UpdateInterval = reader.ReadFix64();
								break;
							case 524292: //SkillAction
								ins.SkillAction = reader.ReadEnum<SkillAction>();
								break;
							case 458757: //NeedTarget
								ins.NeedTarget = reader.ReadBool();
								break;
							case 589830: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 720903: //ActionArgs1
								ins.ActionArgs1.Add(reader.ReadFix64());
								break;
							case 720904: //ActionArgs2
								ins.ActionArgs2.Add(reader.ReadFix64());
								break;
							case 720905: //ActionArgs3
								ins.ActionArgs3.Add(reader.ReadFix64());
								break;
							case 720906: //ActionArgs4
								ins.ActionArgs4.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a player level row; level is the index key.
				/// </summary>
				public static void Deserialize(PlayerLevelDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //level
								ins.level = reader.ReadInt32();
								break;
							case 65537: //Exp
								ins.Exp = reader.ReadInt32();
								break;
							case 65538: //Items
								ins.Items.Add(reader.ReadInt32());
								break;
							case 65539: //InvateCount
								ins.InvateCount = reader.ReadInt32();
								break;
							case 65540: //CardSetCount
								ins.CardSetCount = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a tower row. TowerType and Level together key LoadTowerTypeLevel's map and
				/// drive the UpgradeTo links set in PresetTower. NormalAttack names an active skill
				/// whose cd is copied into AttackSpeed, and Tag gains extra entries there as well.
				/// </summary>
				public static void Deserialize(TowerDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 393217: //Name
								ins.Name = reader.ReadString();
								break;
							case 65538: //TowerType
								ins.TowerType = reader.ReadInt32();
								break;
							case 524291: //TowerStyle
								ins.TowerStyle = reader.ReadEnum<TowerStyle>();
								break;
							case 65540: //Level
								ins.Level = reader.ReadInt32();
								break;
							case 65541: //Cost
								ins.Cost = reader.ReadInt32();
								break;
							case 65542: //CostTime
								ins.CostTime = reader.ReadInt32();
								break;
							case 65543: //SellRatio
								ins.SellRatio = reader.ReadInt32();
								break;
							case 65544: //Tag
								ins.Tag.Add(reader.ReadInt32());
								break;
							case 65545: //GridID
								ins.GridID = reader.ReadInt32();
								break;
							case 65546: //NormalAttack
								ins.NormalAttack = reader.ReadInt32();
								break;
							case 65547: //ActiveSkill
								ins.ActiveSkill.Add(reader.ReadInt32());
								break;
							case 65548: //PassiveSkill
								ins.PassiveSkill.Add(reader.ReadInt32());
								break;
							case 65549: //MaxPlaceCount
								ins.MaxPlaceCount = reader.ReadInt32();
								break;
							case 65550: //CritRate
								ins.CritRate = reader.ReadInt32();
								break;
							case 65551: //CritDamage
								ins.CritDamage = reader.ReadInt32();
								break;
							case 65552: //AttackMin
								ins.AttackMin.Add(reader.ReadInt32());
								break;
							case 65553: //AttackMax
								ins.AttackMax.Add(reader.ReadInt32());
								break;
							case 524306: //DamageType
								ins.DamageType = reader.ReadEnum<DamageType>();
								break;
							case 327699: //Scale
								ins.Scale = reader.ReadFloat();
								break;
							case 65556: //Color
								ins.Color.Add(reader.ReadInt32());
								break;
							case 393237: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393238: //Model
								ins.Model = reader.ReadString();
								break;
							case 393239: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 458776: //Rotate
								ins.Rotate = reader.ReadBool();
								break;
							case 393241: //Effect
								ins.Effect.Add(reader.ReadString());
								break;
							case 65562: //SummonUnit
								ins.SummonUnit.Add(reader.ReadInt32());
								break;
							case 65563: //SummonMonster
								ins.SummonMonster.Add(reader.ReadInt32());
								break;
							case 393244: //DeadSfx
								ins.DeadSfx = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a grid row: an ID plus an int list that gains one element per Grid tag.
				/// </summary>
				public static void Deserialize(GridsDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //ID
								ins.ID = reader.ReadInt32();
								break;
							case 65537: //Grid
								ins.Grid.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a check point row. Level and Difficult are the two keys
				/// LoadCheckPointLevels groups by, and Brach_reward, Reward_repeat and Reward_1 to
				/// Reward_5 are lists.
				/// </summary>
				public static void Deserialize(CheckPointDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //Level
								ins.Level = reader.ReadInt32();
								break;
							case 65538: //Difficult
								ins.Difficult = reader.ReadInt32();
								break;
							case 65539: //PlayerLevel
								ins.PlayerLevel = reader.ReadInt32();
								break;
							case 393220: //Brach_reward
								ins.Brach_reward.Add(reader.ReadString());
								break;
							case 65541: //Reward_repeat
								ins.Reward_repeat.Add(reader.ReadInt32());
								break;
							case 65542: //WinExp
								ins.WinExp = reader.ReadInt32();
								break;
							case 65543: //Reward_1
								ins.Reward_1.Add(reader.ReadInt32());
								break;
							case 65544: //Reward_2
								ins.Reward_2.Add(reader.ReadInt32());
								break;
							case 65545: //Reward_3
								ins.Reward_3.Add(reader.ReadInt32());
								break;
							case 65546: //Reward_4
								ins.Reward_4.Add(reader.ReadInt32());
								break;
							case 65547: //Reward_5
								ins.Reward_5.Add(reader.ReadInt32());
								break;
							case 393228: //MapInfo
								ins.MapInfo = reader.ReadString();
								break;
							case 393229: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393230: //Name
								ins.Name = reader.ReadString();
								break;
							case 393231: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393232: //UnlockIcon
								ins.UnlockIcon = reader.ReadString();
								break;
							case 65553: //PveLevel
								ins.PveLevel = reader.ReadInt32();
								break;
							case 458770: //CanInvade
								ins.CanInvade = reader.ReadBool();
								break;
							case 65555: //MapAssess
								ins.MapAssess = reader.ReadInt32();
								break;
							case 65556: //WaveCount
								ins.WaveCount = reader.ReadInt32();
								break;
							case 65557: //DoorCount
								ins.DoorCount = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a tech row. TechActionType decides which derived map LoadTechTypeLevels
				/// puts it in, keyed by TowerType, and TechArgs1 supplies the ids recorded in
				/// _all_tech_skills. JobTag is a list of Tag enum values.
				/// </summary>
				public static void Deserialize(TechDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //TechType
								ins.TechType = reader.ReadInt32();
								break;
							case 65537: //LevelCount
								ins.LevelCount = reader.ReadInt32();
								break;
							case 65538: //TechTag
								ins.TechTag.Add(reader.ReadInt32());
								break;
							case 65539: //PlayerLevel
								ins.PlayerLevel.Add(reader.ReadInt32());
								break;
							case 65540: //CostWorker
								ins.CostWorker.Add(reader.ReadInt32());
								break;
							case 65541: //CostItemId
								ins.CostItemId = reader.ReadInt32();
								break;
							case 65542: //UnitLevel
								ins.UnitLevel.Add(reader.ReadInt32());
								break;
							case 65543: //CostItems
								ins.CostItems.Add(reader.ReadInt32());
								break;
							case 65544: //CostTime
								ins.CostTime.Add(reader.ReadInt32());
								break;
							case 65545: //PlayerExp
								ins.PlayerExp.Add(reader.ReadInt32());
								break;
							case 65546: //Sort
								ins.Sort = reader.ReadInt32();
								break;
							case 393227: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393228: //Name
								ins.Name = reader.ReadString();
								break;
							case 393229: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393230: //UnlockTips
								ins.UnlockTips = reader.ReadString();
								break;
							case 393231: //UnlockTipsArgs
								ins.UnlockTipsArgs.Add(reader.ReadString());
								break;
							case 65552: //TowerType
								ins.TowerType = reader.ReadInt32();
								break;
							case 65553: //Skill2
								ins.Skill2 = reader.ReadInt32();
								break;
							case 524306: //JobTag
								ins.JobTag.Add(reader.ReadEnum<Tag>());
								break;
							case 524307: //TechActionType
								ins.TechActionType = reader.ReadEnum<TechActionType>();
								break;
							case 65556: //TechArgs1
								ins.TechArgs1.Add(reader.ReadInt32());
								break;
							case 65557: //TechArgs2
								ins.TechArgs2.Add(reader.ReadInt32());
								break;
							case 65558: //ControlTower
								ins.ControlTower = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an item row. item_type and param_int feed LoadItemsId's grouping and its
				/// tech-type map.
				/// </summary>
				public static void Deserialize(ItemDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //item_type
								ins.item_type = reader.ReadInt32();
								break;
							case 65538: //param_int
								ins.param_int = reader.ReadInt32();
								break;
							case 65539: //param_int_list
								ins.param_int_list.Add(reader.ReadInt32());
								break;
							case 65540: //StackCount
								ins.StackCount = reader.ReadInt32();
								break;
							case 393221: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393222: //Model
								ins.Model = reader.ReadString();
								break;
							case 393223: //Name
								ins.Name = reader.ReadString();
								break;
							case 393224: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 65545: //AllItem
								ins.AllItem = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a bullet row with its nested BulletParam record and a list of model names.
				/// </summary>
				public static void Deserialize(BulletDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //BulletType
								ins.BulletType = reader.ReadEnum<BulletType>();
								break;
							case 393218: //BulletModel
								ins.BulletModel.Add(reader.ReadString());
								break;
							case 393219: //BulletBoomEffect
								ins.BulletBoomEffect = reader.ReadString();
								break;
							case 393220: //BulletBoomSFX
								ins.BulletBoomSFX = reader.ReadString();
								break;
							case 589829: //BulletParam
								ins.BulletParam = reader.ReadStruct<BulletParam>(BulletParamDeserializeHandler);
								break;
							case 720902: //DelayTime
								ins.DelayTime = reader.ReadFix64();
								break;
							case 720903: //LifeTime
								ins.LifeTime = reader.ReadFix64();
								break;
							case 65544: //HitPoint
								ins.HitPoint = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a brush row; Args is a Fix64 list that gains one element per tag.
				/// </summary>
				public static void Deserialize(BrushDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 458753: //CanWalk
								ins.CanWalk = reader.ReadBool();
								break;
							case 458754: //CanSetTroops
								ins.CanSetTroops = reader.ReadBool();
								break;
							case 65539: //Priority
								ins.Priority = reader.ReadInt32();
								break;
							case 65540: //KillExtraGold
								ins.KillExtraGold = reader.ReadInt32();
								break;
							case 65541: //BuildGoldReduce
								ins.BuildGoldReduce = reader.ReadInt32();
								break;
							case 65542: //SellGoldIncrease
								ins.SellGoldIncrease = reader.ReadInt32();
								break;
							case 65543: //PlatformType
								ins.PlatformType = reader.ReadInt32();
								break;
							case 720904: //PlatformHeight
								ins.PlatformHeight = reader.ReadFix64();
								break;
							case 65545: //MovePoint
								ins.MovePoint = reader.ReadInt32();
								break;
							case 65546: //PokexdexId
								ins.PokexdexId = reader.ReadInt32();
								break;
							case 393227: //Name
								ins.Name = reader.ReadString();
								break;
							case 393228: //Info
								ins.Info = reader.ReadString();
								break;
							case 393229: //Tip
								ins.Tip = reader.ReadString();
								break;
							case 393230: //Picture
								ins.Picture = reader.ReadString();
								break;
							case 393231: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393232: //Model
								ins.Model = reader.ReadString();
								break;
							case 720913: //Args
								ins.Args.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads an arena row; id and Level are both index keys. ChestDropChance,
				/// ChestTypeArray, ChestConfig, MonsterID, PropID, HeroID, PvpMap, CostSlot, CostCD
				/// and PvpLevelAward are lists.
				/// </summary>
				public static void Deserialize(ArenaDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //Level
								ins.Level = reader.ReadInt32();
								break;
							case 65538: //LimitMedalNumber
								ins.LimitMedalNumber = reader.ReadInt32();
								break;
							case 65539: //WinMedalRate
								ins.WinMedalRate = reader.ReadInt32();
								break;
							case 65540: //DrawMedalRate
								ins.DrawMedalRate = reader.ReadInt32();
								break;
							case 65541: //LoseMedalRate
								ins.LoseMedalRate = reader.ReadInt32();
								break;
							case 65542: //ChestDropChance
								ins.ChestDropChance.Add(reader.ReadInt32());
								break;
							case 65543: //ChestTypeArray
								ins.ChestTypeArray.Add(reader.ReadInt32());
								break;
							case 65544: //ChestConfig
								ins.ChestConfig.Add(reader.ReadInt32());
								break;
							case 65545: //PlayerLevel
								ins.PlayerLevel = reader.ReadInt32();
								break;
							case 65546: //WinExp
								ins.WinExp = reader.ReadInt32();
								break;
							case 65547: //MonsterID
								ins.MonsterID.Add(reader.ReadInt32());
								break;
							case 65548: //PropID
								ins.PropID.Add(reader.ReadInt32());
								break;
							case 65549: //HeroID
								ins.HeroID.Add(reader.ReadInt32());
								break;
							case 393230: //Name
								ins.Name = reader.ReadString();
								break;
							case 393231: //Des
								ins.Des = reader.ReadString();
								break;
							case 393232: //ArenaIcon
								ins.ArenaIcon = reader.ReadString();
								break;
							case 393233: //PvpMap
								ins.PvpMap.Add(reader.ReadString());
								break;
							case 65554: //CD
								ins.CD = reader.ReadInt32();
								break;
							case 393235: //CostSlot
								ins.CostSlot.Add(reader.ReadString());
								break;
							case 393236: //CostCD
								ins.CostCD.Add(reader.ReadString());
								break;
							case 65557: //ReduceCDEach
								ins.ReduceCDEach = reader.ReadInt32();
								break;
							case 65558: //PvpLevelAward
								ins.PvpLevelAward.Add(reader.ReadInt32());
								break;
							case 393239: //RobotSet
								ins.RobotSet = reader.ReadString();
								break;
							case 393234:
								break;
							case 393237:
								break;
							case 393238:
								break;
						}
					}
				}
				/// <summary>
				/// Reads a Common settings row, which mixes Fix64 lists, floats and ints. Lists
				/// such as InvadeRebornCost and BindFriendReward grow by one element per tag.
				/// </summary>
				public static void Deserialize(CommonDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 393216: //Effect
								ins.Effect.Add(reader.ReadString());
								break;
							case 720897: //SpawnMonsterRandomTime
								ins.SpawnMonsterRandomTime.Add(reader.ReadFix64());
								break;
							case 65538: //SpawnMonsterRandomGrid
								ins.SpawnMonsterRandomGrid.Add(reader.ReadInt32());
								break;
							case 327683: //PvpMaxTime
								ins.PvpMaxTime = reader.ReadFloat();
								break;
							case 65540: //PvpMatchMaxCount
								ins.PvpMatchMaxCount = reader.ReadInt32();
								break;
							case 65541: //PvpMaxChest
								ins.PvpMaxChest.Add(reader.ReadInt32());
								break;
							case 65542: //PvpSplashTresasureMaxCount
								ins.PvpSplashTresasureMaxCount = reader.ReadInt32();
								break;
							case 327687: //PvpReadyTime
								ins.PvpReadyTime = reader.ReadFloat();
								break;
							case 65544: //TipsNum
								ins.TipsNum = reader.ReadInt32();
								break;
							case 65545: //PvpStartTime
								ins.PvpStartTime = reader.ReadInt32();
								break;
							case 65546: //PveExhibitionUpdateTime
								ins.PveExhibitionUpdateTime = reader.ReadInt32();
								break;
							case 65547: //PveExhibitionListLen
								ins.PveExhibitionListLen = reader.ReadInt32();
								break;
							case 65548: //ADReduceTime
								ins.ADReduceTime = reader.ReadInt32();
								break;
							case 65549: //BossInvateOpportunity
								ins.BossInvateOpportunity.Add(reader.ReadInt32());
								break;
							case 65550: //InvadeRebornCost
								ins.InvadeRebornCost.Add(reader.ReadInt32());
								break;
							case 65551: //InvadeRemoveLimitCostRatio
								ins.InvadeRemoveLimitCostRatio = reader.ReadInt32();
								break;
							case 65552: //InvadeDifficultValue
								ins.InvadeDifficultValue.Add(reader.ReadInt32());
								break;
							case 65553: //InvadeMaxCount
								ins.InvadeMaxCount = reader.ReadInt32();
								break;
							case 65554: //BindFriendLevel
								ins.BindFriendLevel = reader.ReadInt32();
								break;
							case 65555: //BindFriendOwnHeroNumber
								ins.BindFriendOwnHeroNumber = reader.ReadInt32();
								break;
							case 65556: //BindFriendReward
								ins.BindFriendReward.Add(reader.ReadInt32());
								break;
							case 65557: //BindFirendLimitLv
								ins.BindFirendLimitLv = reader.ReadInt32();
								break;
							case 327702: //BattleScoreConfigTimeC
								ins.BattleScoreConfigTimeC = reader.ReadFloat();
								break;
							case 327703: //BattleScoreConfigAllKillC
								ins.BattleScoreConfigAllKillC = reader.ReadFloat();
								break;
							case 65560: //SandBugMoveMinDist
								ins.SandBugMoveMinDist = reader.ReadInt32();
								break;
							case 65561: //PvpDailyRewardTime
								ins.PvpDailyRewardTime = reader.ReadInt32();
								break;
							case 65562: //ADTimesLimit
								ins.ADTimesLimit = reader.ReadInt32();
								break;
							case 65563: //BindFriendViewAppearLv
								ins.BindFriendViewAppearLv = reader.ReadInt32();
								break;
							case 65564: //InvadeRebornNewbie
								ins.InvadeRebornNewbie.Add(reader.ReadInt32());
								break;
							case 65565: //MaxReduceMoveSpeed
								ins.MaxReduceMoveSpeed = reader.ReadInt32();
								break;
							case 65566: //MaxReduceAttackSpeed
								ins.MaxReduceAttackSpeed = reader.ReadInt32();
								break;
							case 65567: //RobotMedalRange
								ins.RobotMedalRange = reader.ReadInt32();
								break;
							case 65568: //MaxReduceBuffRate
								ins.MaxReduceBuffRate = reader.ReadInt32();
								break;
							case 65569: //MaxReduceDeBuffRate
								ins.MaxReduceDeBuffRate = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a worker row made of id, Icon and Name.
				/// </summary>
				public static void Deserialize(WorkerDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 393217: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393218: //Name
								ins.Name = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a hero feature row. HeroId and Stage are the grouping keys used by
				/// LoadFeatureHeroStage, and DescP1 to DescP3 feed GetHeroFeatureDesc.
				/// </summary>
				public static void Deserialize(HeroFeatureDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //HeroId
								ins.HeroId = reader.ReadInt32();
								break;
							case 65538: //UnlockType
								ins.UnlockType = reader.ReadInt32();
								break;
							case 65539: //PointMax
								ins.PointMax = reader.ReadInt32();
								break;
							case 65540: //HeroLevels
								ins.HeroLevels.Add(reader.ReadInt32());
								break;
							case 65541: //Stage
								ins.Stage = reader.ReadInt32();
								break;
							case 393222: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393223: //Name
								ins.Name = reader.ReadString();
								break;
							case 393224: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 65545: //ActionList
								ins.ActionList.Add(reader.ReadInt32());
								break;
							case 589834: //DescP1
								ins.DescP1 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589835: //DescP2
								ins.DescP2 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589836: //DescP3
								ins.DescP3 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 65549: //PropId
								ins.PropId.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a hero wake row. HeroId and Star key LoadHeroWake's map, and DescP1 to
				/// DescP3 feed GetHeroWakeDesc.
				/// </summary>
				public static void Deserialize(HeroWakeDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //HeroId
								ins.HeroId = reader.ReadInt32();
								break;
							case 65538: //Star
								ins.Star = reader.ReadInt32();
								break;
							case 65539: //CostItemId
								ins.CostItemId = reader.ReadInt32();
								break;
							case 65540: //CostItemCount
								ins.CostItemCount = reader.ReadInt32();
								break;
							case 720901: //HPAddition
								ins.HPAddition = reader.ReadFix64();
								break;
							case 720902: //AttackAddition
								ins.AttackAddition = reader.ReadFix64();
								break;
							case 393223: //Name
								ins.Name = reader.ReadString();
								break;
							case 393224: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 589833: //DescP1
								ins.DescP1 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589834: //DescP2
								ins.DescP2 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589835: //DescP3
								ins.DescP3 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 393228: //FeatureIcon
								ins.FeatureIcon = reader.ReadString();
								break;
							case 65549: //ActionList
								ins.ActionList.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a map limit row. Unlike the action tables, ActionArgs1 here is a single
				/// Fix64, not a list. TargetArgs and BattleConfig are nested records, and PreSet
				/// processes both further.
				/// </summary>
				public static void Deserialize(MapLimitDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //ID
								ins.ID = reader.ReadInt32();
								break;
							case 393217: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393218: //Name
								ins.Name = reader.ReadString();
								break;
							case 393219: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 589828: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 524293: //MapLimitType
								ins.MapLimitType = reader.ReadEnum<MapLimitType>();
								break;
							case 720902: //ActionArgs1
								ins.ActionArgs1 = reader.ReadFix64();
								break;
							case 589831: //BattleConfig
								ins.BattleConfig = reader.ReadStruct<BattleConfig>(BattleConfigDeserializeHandler);
								break;
							case 458760: //Invade
								ins.Invade = reader.ReadBool();
								break;
							case 65545: //Type
								ins.Type = reader.ReadInt32();
								break;
							case 65546: //Chapter
								ins.Chapter = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a chest random row, mostly int lists that grow by one element per tag.
				/// </summary>
				public static void Deserialize(ChestRandomDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //RandomType
								ins.RandomType = reader.ReadInt32();
								break;
							case 65538: //ParamIntList
								ins.ParamIntList.Add(reader.ReadInt32());
								break;
							case 65539: //PieceNumber
								ins.PieceNumber = reader.ReadInt32();
								break;
							case 65540: //DropMax
								ins.DropMax.Add(reader.ReadInt32());
								break;
							case 65541: //DropMin
								ins.DropMin.Add(reader.ReadInt32());
								break;
							case 65542: //PieceBaseFixNum
								ins.PieceBaseFixNum.Add(reader.ReadInt32());
								break;
							case 65543: //PieceDropProbability
								ins.PieceDropProbability.Add(reader.ReadInt32());
								break;
							case 65544: //PiecePondA
								ins.PiecePondA.Add(reader.ReadInt32());
								break;
							case 65545: //PiecePondB
								ins.PiecePondB.Add(reader.ReadInt32());
								break;
							case 65546: //PiecePondC
								ins.PiecePondC.Add(reader.ReadInt32());
								break;
							case 65547: //PiecePondD
								ins.PiecePondD.Add(reader.ReadInt32());
								break;
							case 65548: //MaxPiece
								ins.MaxPiece = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a model row keyed by its Model string, with four Fix64 measurements.
				/// </summary>
				public static void Deserialize(ModelDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 393216: //Model
								ins.Model = reader.ReadString();
								break;
							case 720897: //Height
								ins.Height = reader.ReadFix64();
								break;
							case 720898: //Center
								ins.Center = reader.ReadFix64();
								break;
							case 720899: //Head
								ins.Head = reader.ReadFix64();
								break;
							case 720900: //AttackPoint
								ins.AttackPoint = reader.ReadFix64();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a music row of two strings; ID is the index key.
				/// </summary>
				public static void Deserialize(MusicDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 393216: //ID
								ins.ID = reader.ReadString();
								break;
							case 393217: //Music
								ins.Music = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a prop row. Id and PropEnum are index keys, and Des with DesP1 to DesP4
				/// drives GetPropDesc and GetPropParms. TargetArgs is further processed by
				/// PresetTargetArgs.
				/// </summary>
				public static void Deserialize(PropDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Id
								ins.Id = reader.ReadInt32();
								break;
							case 65537: //PropEnum
								ins.PropEnum = reader.ReadInt32();
								break;
							case 524290: //PropSide
								ins.PropSide = reader.ReadEnum<PropSide>();
								break;
							case 589827: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 65540: //ActionList
								ins.ActionList.Add(reader.ReadInt32());
								break;
							case 393221: //Des
								ins.Des = reader.ReadString();
								break;
							case 589830: //DesP1
								ins.DesP1 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589831: //DesP2
								ins.DesP2 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589832: //DesP3
								ins.DesP3 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 589833: //DesP4
								ins.DesP4 = reader.ReadStruct<Ref>(RefDeserializeHandler);
								break;
							case 393226: //Name
								ins.Name = reader.ReadString();
								break;
							case 393227: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393228: //Label
								ins.Label = reader.ReadString();
								break;
							case 65549: //LevelCount
								ins.LevelCount = reader.ReadInt32();
								break;
							case 65550: //PlayerLevel
								ins.PlayerLevel.Add(reader.ReadInt32());
								break;
							case 65551: //CostWorker
								ins.CostWorker.Add(reader.ReadInt32());
								break;
							case 65552: //ItemId
								ins.ItemId = reader.ReadInt32();
								break;
							case 65553: //CostItemId
								ins.CostItemId = reader.ReadInt32();
								break;
							case 65554: //CostItems
								ins.CostItems.Add(reader.ReadInt32());
								break;
							case 65555: //CostTime
								ins.CostTime.Add(reader.ReadInt32());
								break;
							case 65556: //PlayerExp
								ins.PlayerExp.Add(reader.ReadInt32());
								break;
							case 65557: //Sort
								ins.Sort = reader.ReadInt32();
								break;
							case 393238: //UnlockTips
								ins.UnlockTips = reader.ReadString();
								break;
							case 393239: //UnlockTipsArgs
								ins.UnlockTipsArgs.Add(reader.ReadString());
								break;
							case 393240: //Effect
								ins.Effect.Add(reader.ReadString());
								break;
							case 65561: //SummonTower
								ins.SummonTower.Add(reader.ReadInt32());
								break;
							case 65562: //SummonMonster
								ins.SummonMonster.Add(reader.ReadInt32());
								break;
							case 524315: //AITarget
								ins.AITarget = reader.ReadEnum<AITarget>();
								break;
							case 65564: //AIMinTargetNum
								ins.AIMinTargetNum = reader.ReadInt32();
								break;
							case 720925: //AINeedEnemyK
								ins.AINeedEnemyK = reader.ReadFix64();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a pokedex row of five ints.
				/// </summary>
				public static void Deserialize(PokedexDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Id
								ins.Id = reader.ReadInt32();
								break;
							case 65537: //Type
								ins.Type = reader.ReadInt32();
								break;
							case 65538: //Typeid
								ins.Typeid = reader.ReadInt32();
								break;
							case 65539: //PageNumber
								ins.PageNumber = reader.ReadInt32();
								break;
							case 65540: //Size
								ins.Size = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a task row; Rewards and DescParam are lists.
				/// </summary>
				public static void Deserialize(TaskDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //Type
								ins.Type = reader.ReadInt32();
								break;
							case 65538: //Condition
								ins.Condition = reader.ReadInt32();
								break;
							case 65539: //Number
								ins.Number = reader.ReadInt32();
								break;
							case 65540: //Rewards
								ins.Rewards.Add(reader.ReadInt32());
								break;
							case 393221: //Name
								ins.Name = reader.ReadString();
								break;
							case 393222: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 393223: //DescParam
								ins.DescParam.Add(reader.ReadString());
								break;
							case 393224: //AchiIdGpg
								ins.AchiIdGpg = reader.ReadString();
								break;
							case 393225: //AchiIdGC
								ins.AchiIdGC = reader.ReadString();
								break;
							case 65546: //SortOder
								ins.SortOder = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a task group row; AfterGroup and Tasks are int lists.
				/// </summary>
				public static void Deserialize(TaskGroupDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 65537: //TriggerType
								ins.TriggerType = reader.ReadInt32();
								break;
							case 65538: //TriggerValue
								ins.TriggerValue = reader.ReadInt32();
								break;
							case 65539: //AfterGroup
								ins.AfterGroup.Add(reader.ReadInt32());
								break;
							case 65540: //Tasks
								ins.Tasks.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a shop row. GoodsType, ArenaLevel and SortOder drive PresetShop's buckets
				/// and ordering, group_id and priority key the pack map built by PresetPack, and
				/// ProductId is a second index key.
				/// </summary>
				public static void Deserialize(ShopDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //GoodsType
								ins.GoodsType = reader.ReadEnum<GoodsType>();
								break;
							case 393218: //Icon
								ins.Icon = reader.ReadString();
								break;
							case 393219: //Name
								ins.Name = reader.ReadString();
								break;
							case 393220: //Desc
								ins.Desc = reader.ReadString();
								break;
							case 65541: //SortOder
								ins.SortOder = reader.ReadInt32();
								break;
							case 65542: //ShowGroup
								ins.ShowGroup = reader.ReadInt32();
								break;
							case 65543: //PriceType
								ins.PriceType = reader.ReadInt32();
								break;
							case 65544: //PriceValue
								ins.PriceValue = reader.ReadInt32();
								break;
							case 65545: //Items
								ins.Items.Add(reader.ReadInt32());
								break;
							case 65546: //ArenaLevel
								ins.ArenaLevel = reader.ReadInt32();
								break;
							case 65547: //Discount
								ins.Discount = reader.ReadInt32();
								break;
							case 65548: //LimitCount
								ins.LimitCount = reader.ReadInt32();
								break;
							case 65549: //FirstMonthlyCardItems
								ins.FirstMonthlyCardItems.Add(reader.ReadInt32());
								break;
							case 393230: //ProductId
								ins.ProductId = reader.ReadString();
								break;
							case 65551: //group_id
								ins.group_id = reader.ReadInt32();
								break;
							case 65552: //priority
								ins.priority = reader.ReadInt32();
								break;
							case 65553: //during_time
								ins.during_time = reader.ReadInt32();
								break;
							case 65554: //supply_card_gift
								ins.supply_card_gift.Add(reader.ReadInt32());
								break;
							case 65555: //worker_gift
								ins.worker_gift = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a hero feature action row with three nested TargetArgs records and four
				/// Fix64 argument lists.
				/// </summary>
				public static void Deserialize(HeroFeatureActionDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //HeroFeatureType
								ins.HeroFeatureType = reader.ReadEnum<HeroFeatureType>();
								break;
							case 589826: //SourceArgs
								ins.SourceArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 589827: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 589828: //ExtendTargetArgs
								ins.ExtendTargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 720901: //ActionArgs1
								ins.ActionArgs1.Add(reader.ReadFix64());
								break;
							case 720902: //ActionArgs2
								ins.ActionArgs2.Add(reader.ReadFix64());
								break;
							case 720903: //ActionArgs3
								ins.ActionArgs3.Add(reader.ReadFix64());
								break;
							case 720904: //ActionArgs4
								ins.ActionArgs4.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a hero wake action row, shaped exactly like a hero feature action row.
				/// </summary>
				public static void Deserialize(HeroWakeActionDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 524289: //HeroFeatureType
								ins.HeroFeatureType = reader.ReadEnum<HeroFeatureType>();
								break;
							case 589826: //SourceArgs
								ins.SourceArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 589827: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 589828: //ExtendTargetArgs
								ins.ExtendTargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 720901: //ActionArgs1
								ins.ActionArgs1.Add(reader.ReadFix64());
								break;
							case 720902: //ActionArgs2
								ins.ActionArgs2.Add(reader.ReadFix64());
								break;
							case 720903: //ActionArgs3
								ins.ActionArgs3.Add(reader.ReadFix64());
								break;
							case 720904: //ActionArgs4
								ins.ActionArgs4.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a guide row. SetBattleConfig parses its nested BattleConfig during PreSet.
				/// </summary>
				public static void Deserialize(GuideDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //id
								ins.id = reader.ReadInt32();
								break;
							case 589825: //BattleConfig
								ins.BattleConfig = reader.ReadStruct<BattleConfig>(BattleConfigDeserializeHandler);
								break;
							case 65538: //Rewards
								ins.Rewards.Add(reader.ReadInt32());
								break;
							case 393219: //MapID
								ins.MapID = reader.ReadString();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a prop action row; ActionPara1 to ActionPara4 are Fix64 lists.
				/// </summary>
				public static void Deserialize(PropActionDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Id
								ins.Id = reader.ReadInt32();
								break;
							case 524289: //PropSide
								ins.PropSide = reader.ReadEnum<PropSide>();
								break;
							case 589826: //TargetArgs
								ins.TargetArgs = reader.ReadStruct<TargetArgs>(TargetArgsDeserializeHandler);
								break;
							case 393219: //Action
								ins.Action = reader.ReadString();
								break;
							case 720900: //ActionPara1
								ins.ActionPara1.Add(reader.ReadFix64());
								break;
							case 720901: //ActionPara2
								ins.ActionPara2.Add(reader.ReadFix64());
								break;
							case 720902: //ActionPara3
								ins.ActionPara3.Add(reader.ReadFix64());
								break;
							case 720903: //ActionPara4
								ins.ActionPara4.Add(reader.ReadFix64());
								break;
						}
					}
				}
				/// <summary>
				/// Reads an invade row; WaveRange, PveProgressRange, BossId, Reward and BossReward
				/// are int lists.
				/// </summary>
				public static void Deserialize(InvadeDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //ID
								ins.ID = reader.ReadInt32();
								break;
							case 393217: //Map
								ins.Map = reader.ReadString();
								break;
							case 65538: //WaveRange
								ins.WaveRange.Add(reader.ReadInt32());
								break;
							case 65539: //PveProgressRange
								ins.PveProgressRange.Add(reader.ReadInt32());
								break;
							case 65540: //BossId
								ins.BossId.Add(reader.ReadInt32());
								break;
							case 65541: //BossProbability
								ins.BossProbability = reader.ReadInt32();
								break;
							case 65542: //WinExp
								ins.WinExp = reader.ReadInt32();
								break;
							case 65543: //BossWinExp
								ins.BossWinExp = reader.ReadInt32();
								break;
							case 65544: //Reward
								ins.Reward.Add(reader.ReadInt32());
								break;
							case 65545: //BossReward
								ins.BossReward.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads a daily sign row of Id, BgIconSprite, Number and ItemId.
				/// </summary>
				public static void Deserialize(DailySignDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Id
								ins.Id = reader.ReadInt32();
								break;
							case 393217: //BgIconSprite
								ins.BgIconSprite = reader.ReadString();
								break;
							case 65538: //Number
								ins.Number = reader.ReadInt32();
								break;
							case 65539: //ItemId
								ins.ItemId = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an AI main row; Monsterid is the index key.
				/// </summary>
				public static void Deserialize(AIMainDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Column
								ins.Column = reader.ReadInt32();
								break;
							case 65537: //Monsterid
								ins.Monsterid = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an AI tower row keyed by TowerID, with RankPower as an int list.
				/// </summary>
				public static void Deserialize(AITowerDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //TowerID
								ins.TowerID = reader.ReadInt32();
								break;
							case 65537: //AttackNum
								ins.AttackNum = reader.ReadInt32();
								break;
							case 65538: //SkillNum
								ins.SkillNum = reader.ReadInt32();
								break;
							case 65539: //RankPower
								ins.RankPower.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Reads an AI tower attack row: TowerID plus thirty-three int fields, M1 to M33,
				/// on consecutive tags.
				/// </summary>
				public static void Deserialize(AITowerAttackDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //TowerID
								ins.TowerID = reader.ReadInt32();
								break;
							case 65537: //M1
								ins.M1 = reader.ReadInt32();
								break;
							case 65538: //M2
								ins.M2 = reader.ReadInt32();
								break;
							case 65539: //M3
								ins.M3 = reader.ReadInt32();
								break;
							case 65540: //M4
								ins.M4 = reader.ReadInt32();
								break;
							case 65541: //M5
								ins.M5 = reader.ReadInt32();
								break;
							case 65542: //M6
								ins.M6 = reader.ReadInt32();
								break;
							case 65543: //M7
								ins.M7 = reader.ReadInt32();
								break;
							case 65544: //M8
								ins.M8 = reader.ReadInt32();
								break;
							case 65545: //M9
								ins.M9 = reader.ReadInt32();
								break;
							case 65546: //M10
								ins.M10 = reader.ReadInt32();
								break;
							case 65547: //M11
								ins.M11 = reader.ReadInt32();
								break;
							case 65548: //M12
								ins.M12 = reader.ReadInt32();
								break;
							case 65549: //M13
								ins.M13 = reader.ReadInt32();
								break;
							case 65550: //M14
								ins.M14 = reader.ReadInt32();
								break;
							case 65551: //M15
								ins.M15 = reader.ReadInt32();
								break;
							case 65552: //M16
								ins.M16 = reader.ReadInt32();
								break;
							case 65553: //M17
								ins.M17 = reader.ReadInt32();
								break;
							case 65554: //M18
								ins.M18 = reader.ReadInt32();
								break;
							case 65555: //M19
								ins.M19 = reader.ReadInt32();
								break;
							case 65556: //M20
								ins.M20 = reader.ReadInt32();
								break;
							case 65557: //M21
								ins.M21 = reader.ReadInt32();
								break;
							case 65558: //M22
								ins.M22 = reader.ReadInt32();
								break;
							case 65559: //M23
								ins.M23 = reader.ReadInt32();
								break;
							case 65560: //M24
								ins.M24 = reader.ReadInt32();
								break;
							case 65561: //M25
								ins.M25 = reader.ReadInt32();
								break;
							case 65562: //M26
								ins.M26 = reader.ReadInt32();
								break;
							case 65563: //M27
								ins.M27 = reader.ReadInt32();
								break;
							case 65564: //M28
								ins.M28 = reader.ReadInt32();
								break;
							case 65565: //M29
								ins.M29 = reader.ReadInt32();
								break;
							case 65566: //M30
								ins.M30 = reader.ReadInt32();
								break;
							case 65567: //M31
								ins.M31 = reader.ReadInt32();
								break;
							case 65568: //M32
								ins.M32 = reader.ReadInt32();
								break;
							case 65569: //M33
								ins.M33 = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads an AI tower skill row with the same layout as AITowerAttack: TowerID plus
				/// M1 to M33.
				/// </summary>
				public static void Deserialize(AITowerSkillDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //TowerID
								ins.TowerID = reader.ReadInt32();
								break;
							case 65537: //M1
								ins.M1 = reader.ReadInt32();
								break;
							case 65538: //M2
								ins.M2 = reader.ReadInt32();
								break;
							case 65539: //M3
								ins.M3 = reader.ReadInt32();
								break;
							case 65540: //M4
								ins.M4 = reader.ReadInt32();
								break;
							case 65541: //M5
								ins.M5 = reader.ReadInt32();
								break;
							case 65542: //M6
								ins.M6 = reader.ReadInt32();
								break;
							case 65543: //M7
								ins.M7 = reader.ReadInt32();
								break;
							case 65544: //M8
								ins.M8 = reader.ReadInt32();
								break;
							case 65545: //M9
								ins.M9 = reader.ReadInt32();
								break;
							case 65546: //M10
								ins.M10 = reader.ReadInt32();
								break;
							case 65547: //M11
								ins.M11 = reader.ReadInt32();
								break;
							case 65548: //M12
								ins.M12 = reader.ReadInt32();
								break;
							case 65549: //M13
								ins.M13 = reader.ReadInt32();
								break;
							case 65550: //M14
								ins.M14 = reader.ReadInt32();
								break;
							case 65551: //M15
								ins.M15 = reader.ReadInt32();
								break;
							case 65552: //M16
								ins.M16 = reader.ReadInt32();
								break;
							case 65553: //M17
								ins.M17 = reader.ReadInt32();
								break;
							case 65554: //M18
								ins.M18 = reader.ReadInt32();
								break;
							case 65555: //M19
								ins.M19 = reader.ReadInt32();
								break;
							case 65556: //M20
								ins.M20 = reader.ReadInt32();
								break;
							case 65557: //M21
								ins.M21 = reader.ReadInt32();
								break;
							case 65558: //M22
								ins.M22 = reader.ReadInt32();
								break;
							case 65559: //M23
								ins.M23 = reader.ReadInt32();
								break;
							case 65560: //M24
								ins.M24 = reader.ReadInt32();
								break;
							case 65561: //M25
								ins.M25 = reader.ReadInt32();
								break;
							case 65562: //M26
								ins.M26 = reader.ReadInt32();
								break;
							case 65563: //M27
								ins.M27 = reader.ReadInt32();
								break;
							case 65564: //M28
								ins.M28 = reader.ReadInt32();
								break;
							case 65565: //M29
								ins.M29 = reader.ReadInt32();
								break;
							case 65566: //M30
								ins.M30 = reader.ReadInt32();
								break;
							case 65567: //M31
								ins.M31 = reader.ReadInt32();
								break;
							case 65568: //M32
								ins.M32 = reader.ReadInt32();
								break;
							case 65569: //M33
								ins.M33 = reader.ReadInt32();
								break;
						}
					}
				}
				/// <summary>
				/// Reads a bind friend reward row. Id and AllNum are both index keys, and the three
				/// reward columns are int lists.
				/// </summary>
				public static void Deserialize(BindFriendRewardDefine ins, tabtoy.DataReader reader)
				{
					var tag = -1;
					while((tag = reader.ReadTag()) != -1)
					{
						switch (tag)
						{
							case 65536: //Id
								ins.Id = reader.ReadInt32();
								break;
							case 65537: //AllNum
								ins.AllNum = reader.ReadInt32();
								break;
							case 65538: //FriendNumReward
								ins.FriendNumReward.Add(reader.ReadInt32());
								break;
							case 65539: //LevelReward
								ins.LevelReward.Add(reader.ReadInt32());
								break;
							case 65540: //HeroNumReward
								ins.HeroNumReward.Add(reader.ReadInt32());
								break;
						}
					}
				}
				/// <summary>
				/// Returns true only when v equals the Fix64 value 1; values such as 0, 2 or 0.5
				/// give false.
				/// </summary>
				public static bool IsActiveSkill(Fix64 v)
				{
					return v == (Fix64)1;
				}
				/// <summary>
				/// Builds _tower_type_level, a TowerType to Level to row map over every tower. A
				/// second row with the same type and level is logged with its id and skipped, so
				/// the first one in stream order wins; unlike the Deserialize indexes, this step
				/// does not throw.
				/// </summary>
				private void LoadTowerTypeLevel()
				{
					// The map is replaced rather than cleared, so each run rebuilds it from the
					// current Tower list.
					_tower_type_level = new Dictionary< int,Dictionary< int,TowerDefine > >();
					foreach(TowerDefine t in Tower)
					{
						if(!_tower_type_level.ContainsKey(t.TowerType))
						{
							_tower_type_level.Add(t.TowerType, new Dictionary< int,TowerDefine >());
						}
						if(_tower_type_level[t.TowerType].ContainsKey(t.Level))
						{
							Debug.LogError("重复的等级:" + t.id);
							continue;
						}
						_tower_type_level[t.TowerType].Add(t.Level, t);
					}
				}
				
				/// <summary>
				/// Returns the tower of the given type and level. An unknown type logs an error and
				/// returns null, but the level is not checked, so a missing level for a known type
				/// throws KeyNotFoundException. PreSet must run first, because _tower_type_level
				/// stays null until LoadTowerTypeLevel fills it.
				/// </summary>
				public TowerDefine GetTowerByTypeAndLevel(int type, int level)
				{
					if(!_tower_type_level.ContainsKey(type))
					{
						Debug.LogError("缺少塔:" + type + "的配置数据!!!!");
						return null;
					}
					return _tower_type_level[type][level];
				}
				
				/// <summary>
				/// Completes tower rows in four passes over Tower. It relies on the active skill
				/// index built by Deserialize, and it must run only once, since the last pass
				/// appends to each Tag list every time.
				/// </summary>
				private void PresetTower()
				{
					foreach(TowerDefine t in Tower)
					{
						// Towers with NormalAttack 0 keep their AttackSpeed; the rest copy the
						// skill's cd. A missing skill is logged twice, once by GetActiveSkillByid
						// and once here, and that tower is skipped.
						if(t.NormalAttack != 0)
						{
							var a = GetActiveSkillByid(t.NormalAttack);
							if(a == null)
							{
								Debug.LogError("塔(" + t.id + ")的普通攻击(" + t.NormalAttack + ")在ActiveSkill表中没有数据");
								continue;
							}
							t.AttackSpeed = a.cd;
						}
					}
					// Links each tower to the next level of its type by scanning the whole list
					// for every tower, so the cost grows with the square of the tower count.
					// Example: type 7 with levels 1, 2 and 3 as ids 701, 702 and 703 gives
					// 701.UpgradeTo = 702 and 702.UpgradeTo = 703, while 703 finds no level 4 and
					// keeps its previous UpgradeTo.
					for(int i = 0;i < Tower.Count;++i)
					{
						TowerDefine t = Tower[i];
						for(int j = 0;j < Tower.Count;++j)
						{
							if(Tower[j].TowerType == t.TowerType)
							{
								// Only the first row found at Level + 1 is used, because of the
								// break.
								if(Tower[j].Level == (t.Level + 1))
								{
									t.UpgradeTo = Tower[j].id;
									break;
								}
							}
						}
					}
					// Records the level-1 tower of each type for GetBaseTowerByType. If two
					// level-1 rows share a type, the later one overwrites the earlier.
					foreach(TowerDefine t in Tower)
					{
						if(t.Level == 1)
						{
							towerTypeIDMap[t.TowerType] = t.id;
						}
					}
					// Adds a style tag for close, machine, mystery, range or support towers (other
					// styles get none), then the tower's own TowerType value as a tag, then
					// all_tower. Target filters can therefore match by style, by type number or by
					// any tower.
					foreach(TowerDefine t in Tower)
					{
						if(t.TowerStyle == TowerStyle.close)
						{
							t.Tag.Add((int)Tag.melee_tower);
						}
						else if(t.TowerStyle == TowerStyle.machine)
						{
							t.Tag.Add((int)Tag.machine_tower);
						}
						else if(t.TowerStyle == TowerStyle.mystery)
						{
							t.Tag.Add((int)Tag.magic_tower);
						}
						else if(t.TowerStyle == TowerStyle.range)
						{
							t.Tag.Add((int)Tag.range_tower);
						}
						else if(t.TowerStyle == TowerStyle.support)
						{
							t.Tag.Add((int)Tag.support_tower);
						}
						t.Tag.Add(t.TowerType);
						t.Tag.Add((int)Tag.all_tower);
					}
				}
				
				/// <summary>
				/// TowerType to level-1 tower id, filled by PresetTower.
				/// </summary>
				private Dictionary<int, int> towerTypeIDMap = new Dictionary<int, int>();
				/// <summary>
				/// Returns the level-1 tower id for a type. A type with no level-1 row, or a call
				/// before PreSet, throws KeyNotFoundException.
				/// </summary>
				public int GetBaseTowerByType(int towerType)
				{
					return towerTypeIDMap[towerType];
				}
				
				/// <summary>
				/// Tags each monster by MonsterType (boss, elite, mob or normal; other types get no
				/// type tag) and adds all_monster. It then appends every SummonUnit id to
				/// SpawnMonsterList. Both passes append, so this must run once.
				/// </summary>
				private void PresetMonster()
				{
					foreach(MonsterDefine monster in Monster)
					{
						switch(monster.MonsterType)
						{
							case MonsterType.boss:
								monster.Tag.Add((int)Tag.boss_monster);
								break;
							case MonsterType.elite:
								monster.Tag.Add((int)Tag.elite_monster);
								break;
							case MonsterType.mob:
								monster.Tag.Add((int)Tag.mob_monster);
								break;
							case MonsterType.normal:
								monster.Tag.Add((int)Tag.normal_monster);
								break;
						}
						monster.Tag.Add((int)Tag.all_monster);
					}
					foreach(MonsterDefine monster in Monster)
					{
						foreach(int monsterid in monster.SummonUnit)
						{
							monster.SpawnMonsterList.Add(monsterid);
						}
					}
				}
				
				/// <summary>
				/// Adds all_hero to every hero's Tag list; a second run would add it again.
				/// </summary>
				private void PresetHero()
				{
					foreach(var h in Hero)
					{
						h.Tag.Add((int)Tag.all_hero);
					}
				}
				
				/// <summary>
				/// Checks the active skill index without logging, unlike GetActiveSkillByid. The
				/// description code uses it to decide whether an id is an active or a passive
				/// skill.
				/// </summary>
				public bool ContainActiveSkill(int active_skill_id)
				{
					return _ActiveSkillByid.ContainsKey(active_skill_id);
				}
				
				/// <summary>
				/// Passive counterpart of ContainActiveSkill, also without logging.
				/// </summary>
				public bool ContainPassiveSkill(int passive_skill_id)
				{
					return _PassiveSkillByid.ContainsKey(passive_skill_id);
				}
				
				/// <summary>
				/// Builds a localized skill description in which each placeholder shows this
				/// level's value along the skill's whole UpgradeTo chain. The template comes from
				/// the active table first, then the passive one; an id found in neither leaves the
				/// template empty.
				/// </summary>
				public string GetWeaponDesc(int skillID, int level)
				{
					string tmploc = string.Empty;
				
					if(_ActiveSkillByid.ContainsKey(skillID))
					{
						tmploc = UILocalize.Get(GetActiveSkillByid(skillID).Desc);
					}
					else if(_PassiveSkillByid.ContainsKey(skillID))
					{
						tmploc = UILocalize.Get(GetPassiveSkillByid(skillID).Desc);
					}
					// string.Format receives exactly as many arguments as values were found, so a
					// template that references more placeholders than that throws FormatException.
					// Example: template "Deals {0} damage" with list ["10/15/20"] gives "Deals
					// 10/15/20 damage".
					List<string> list =  InnerGetWeaponDesc( skillID,  level);
					// An empty list means the skill's first description ref gave no value, so the
					// template is returned unformatted.
					if (list.Count == 0)
					{
						return tmploc;
					}
					else if (list.Count == 1)
					{
						return string.Format(tmploc, list[0]);
					}
					else if (list.Count == 2)
					{
						return string.Format(tmploc, list[0], list[1]);
					}
					else if (list.Count == 3)
					{
						return string.Format(tmploc, list[0], list[1], list[2]);
					}
					else if (list.Count == 4)
					{
						return string.Format(tmploc, list[0], list[1], list[2], list[3]);
					}
					return string.Empty;
				 }
				
				/// <summary>
				/// Collects the formatted description values of a skill at one level and joins in
				/// the values of each upgrade. Values come from GetActiveSkillParms or
				/// GetPassiveSkillParms, with the active table tried first.
				/// </summary>
				List<string> InnerGetWeaponDesc(int skillID, int level)
				{
					object as_obj = null;
					string temp_des = string.Empty;
					object p1 = null;
					object p2 = null;
					object p3 = null;
					object p4 = null;
					// Stays -1 when the id is in neither table; that case returns before nextup is
					// read.
					int nextup = -1;		
				
					if(_ActiveSkillByid.ContainsKey(skillID))
					{
						as_obj = GetActiveSkillByid(skillID);
						temp_des = UILocalize.Get(((ActiveSkillDefine)as_obj).Desc);
						GetActiveSkillParms(skillID,level,out p1, out p2, out p3, out p4);
						nextup = ((ActiveSkillDefine)as_obj).UpgradeTo;
					}
					else if(_PassiveSkillByid.ContainsKey(skillID))
					{
						as_obj = GetPassiveSkillByid(skillID);
						temp_des = UILocalize.Get(((PassiveSkillDefine)as_obj).Desc);
						GetPassiveSkillParms(skillID, level, out p1, out p2, out p3, out p4);
						nextup = ((PassiveSkillDefine)as_obj).UpgradeTo;
					}
					// An id in neither table yields a single empty string, which the caller passes
					// into its template.
					if(as_obj == null)
					{
						return new List<string>(){ string.Empty };
					}
					// The four parameters are read in order; a null marks an unset or unresolvable
					// Ref.
					List<object> pInfo = new List<object>() { p1, p2, p3, p4 };
					List<string> useinfo = new List<string>();
					// Only leading values are kept. The first null ends the list, so with p1 and
					// p3 set but p2 null, only p1 survives.
					for(int i = 0; i < pInfo.Count; i++)
					{
						if(pInfo[i] == null)
						{
							break;
						}
						// Values become text through the current culture's default formatting, so
						// ints print without decimals and a float such as 1.5 may print with a
						// comma in some cultures.
						string tmpname = string.Format("{0}", pInfo[i]);
						useinfo.Add(tmpname);
					}
					// A positive UpgradeTo recurses into the upgraded skill at the same level, and
					// the walk continues until it reaches a skill whose UpgradeTo is 0 or below.
					if(nextup > 0)
					{
						List<string> nextlist = InnerGetWeaponDesc(nextup, level);
						// Joins position by position, up to the shorter list. Example: this skill
						// gives ["10","2"] and its upgrade gives ["15"], so the result is
						// ["10/15","2"].
						for(int i = 0; i < useinfo.Count && i < nextlist.Count; i ++)
						{
							useinfo[i] = useinfo[i] + "/" + nextlist[i];
						}
					}
					return useinfo;
				}
				
				/// <summary>
				/// Works like GetWeaponDesc, but each placeholder shows the current value plus the
				/// gain at the next level, taken from InnerGetWeaponUpgradeDesc. The same rule ties
				/// the argument count to the template's placeholders.
				/// </summary>
				public string GetWeaponUpgradeDesc(int skillID, int level)
				{
					string tmploc = string.Empty;
				
					if(_ActiveSkillByid.ContainsKey(skillID))
					{
						tmploc = UILocalize.Get(GetActiveSkillByid(skillID).Desc);
					}
					else if(_PassiveSkillByid.ContainsKey(skillID))
					{
						tmploc = UILocalize.Get(GetPassiveSkillByid(skillID).Desc);
					}
					List<string> list =  InnerGetWeaponUpgradeDesc( skillID,  level);
					if (list.Count == 0)
					{
						return tmploc;
					}
					else if (list.Count == 1)
					{
						return string.Format(tmploc, list[0]);
					}
					else if (list.Count == 2)
					{
						return string.Format(tmploc, list[0], list[1]);
					}
					else if (list.Count == 3)
					{
						return string.Format(tmploc, list[0], list[1], list[2]);
					}
					else if (list.Count == 4)
					{
						return string.Format(tmploc, list[0], list[1], list[2], list[3]);
					}
					return string.Empty;
				}
				
				/// <summary>
				/// Compares a skill's description values at level and at level + 1. Each value is
				/// rendered either as the plain current value or as the current value followed by a
				/// green +difference tag.
				/// </summary>
				List<string> InnerGetWeaponUpgradeDesc(int skillID, int level)
				{
					object asobj = null;
					string temp_des = string.Empty;
					object p1 = null;
					object p2 = null;
					object p3 = null;
					object p4 = null;
					object np1 = null;
					object np2 = null;
					object np3 = null;
					object np4 = null; 
				
					if(_ActiveSkillByid.ContainsKey(skillID))
					{
						asobj = GetActiveSkillByid(skillID);
						temp_des = UILocalize.Get(((ActiveSkillDefine)asobj).Desc);
						GetActiveSkillParms(skillID,level,out p1, out p2, out p3, out p4);
						// Both reads use the same skill row; only the level passed down to
						// GetValue changes, which matters for Fix64 list fields and per-level
						// string fields.
						GetActiveSkillParms(skillID,level+1,out np1, out np2, out np3, out np4);
					}
					else if(_PassiveSkillByid.ContainsKey(skillID))
					{
						asobj = GetPassiveSkillByid(skillID);
						temp_des = UILocalize.Get(((PassiveSkillDefine)asobj).Desc);
						GetPassiveSkillParms(skillID, level, out p1, out p2, out p3, out p4);
						GetPassiveSkillParms(skillID, level + 1, out np1, out np2, out np3, out np4);
					}
					if(asobj == null)
					{
						return new List<string>(){ string.Empty };
					}
					List<object> pInfoNow = new List<object>() { p1, p2, p3, p4 };
					List<object> pInfoNext = new List<object>() { np1, np2, np3, np4 };
					List<string> useinfo = new List<string>();
					for(int i = 0; i < pInfoNow.Count; i++)
					{
						// Stops at the first position where either level has no value or the two
						// values differ in type, so any later values are dropped even if set.
						if(pInfoNow[i] == null || pInfoNext[i] == null)
						{
							break;
						}
						if(pInfoNow[i].GetType() != pInfoNext[i].GetType())
						{
							break;
						}
						bool isEqual = false;
						// FormatArg produces int for int fields and float for Fix64 fields, and
						// only those two types get a numeric difference. Any other type keeps the
						// next-level value itself and is always treated as changed.
						if(pInfoNow[i].GetType() == typeof(int))
						{
							int diff = (int)pInfoNext[i] - (int)pInfoNow[i];
							pInfoNext[i] = diff;
							isEqual = diff == 0;
						}
						else if(pInfoNow[i].GetType() == typeof(float))
						{
							float diff = (float)pInfoNext[i] - (float)pInfoNow[i];
							pInfoNext[i] = diff;
							isEqual = diff == 0;
						}
						// Example: 30 now and 45 at the next level gives
						// "30<color=#00ff00>+15</color>", while equal values give just "30".
						string tmpname = string.Empty;
						if(!isEqual)
						{
							tmpname = string.Format("{0}<color=#00ff00>+{1}</color>", pInfoNow[i], pInfoNext[i]);
						}
						else
						{
							tmpname = string.Format("{0}", pInfoNow[i]);
						}
						useinfo.Add(tmpname);
					}
					return useinfo;
				}
				
				/// <summary>
				/// Localized description of an active skill, with all four DescP refs filled in at
				/// the given level (default 1). It hands off to GetRefDesc with the skill row as
				/// the default source for refs that name no table.
				/// </summary>
				public string GetActiveSkillDesc(int skillID, int level = 1)
				{
					ActiveSkillDefine skill = GetActiveSkillByid(skillID);
					return GetRefDesc(skill, skill.Desc, skill.DescP1, skill.DescP2, skill.DescP3, skill.DescP4, level);
				}
				
				/// <summary>
				/// Passive skills carry only three refs, so the fourth is passed as null and its
				/// placeholder stays empty.
				/// </summary>
				public string GetPassiveSkillDesc(int skillID, int level = 1)
				{
					PassiveSkillDefine skill = GetPassiveSkillByid(skillID);
					return GetRefDesc(skill, skill.Desc, skill.DescP1, skill.DescP2, skill.DescP3, null, level);
				}
				
				/// <summary>
				/// Hero feature description built from the feature row's three refs; here level
				/// must be passed, unlike in the skill helpers.
				/// </summary>
				public string GetHeroFeatureDesc(int featureID, int level)
				{
					HeroFeatureDefine feature = GetHeroFeatureByid(featureID);
					return GetRefDesc(feature, feature.Desc, feature.DescP1, feature.DescP2, feature.DescP3, null, level);
				}
				
				/// <summary>
				/// Hero wake description built the same way from the wake row's three refs.
				/// </summary>
				public string GetHeroWakeDesc(int heroWakeID, int level)
				{
					HeroWakeDefine heroWake = GetHeroWakeByid(heroWakeID);
					return GetRefDesc(heroWake, heroWake.Desc, heroWake.DescP1, heroWake.DescP2, heroWake.DescP3, null, level);
				}
				
				/// <summary>
				/// Active skill values for DescP1 to DescP4 at a level, each formatted by
				/// FormatArg; an unset ref gives null.
				/// </summary>
				public void GetActiveSkillParms(int skillID, int level, out object p1, out object p2, out object p3, out object p4)
				{
					GetSkillParms(true, skillID, level, out p1, out p2, out p3, out p4);
				}
				
				/// <summary>
				/// Passive counterpart; p4 always comes back null because passive rows have no
				/// DescP4.
				/// </summary>
				public void GetPassiveSkillParms(int skillID, int level, out object p1, out object p2, out object p3, out object p4)
				{
					GetSkillParms(false, skillID, level, out p1, out p2, out p3, out p4);
				}
				
				/// <summary>
				/// Shared body of the two parameter getters. It picks the row and its refs,
				/// resolves each ref with GetValue against that row, and scales the result by the
				/// ref's Factor.
				/// </summary>
				private void GetSkillParms(bool activeSkill, int skillID, int level, out object p1, out object p2, out object p3, out object p4)
				{
					object define = null;
					Ref r1, r2, r3, r4;
					if(activeSkill)
					{
						ActiveSkillDefine skill = GetActiveSkillByid(skillID);
						define = skill;
						r1 = skill.DescP1;
						r2 = skill.DescP2;
						r3 = skill.DescP3;
						r4 = skill.DescP4;
					}
					else
					{
						PassiveSkillDefine skill = GetPassiveSkillByid(skillID);
						r1 = skill.DescP1;	
						r2 = skill.DescP2;
						r3 = skill.DescP3;
						// With r4 null, GetValue returns null for the fourth value, so the Factor
						// fallback of 1 below is never applied to a real value.
						r4 = null;
						define = skill;
					}
					p1 = FormatArg(GetValue(define, r1, level), r1.Factor);
					p2 = FormatArg(GetValue(define, r2, level), r2.Factor);
					p3 = FormatArg(GetValue(define, r3, level), r3.Factor);
					// Only r4 is guarded against null. r1 to r3 are read for Factor directly, so
					// those three refs must be present on the row.
					p4 = FormatArg(GetValue(define, r4, level), r4 != null ? r4.Factor : 1);
				}
				
				/// <summary>
				/// Prop version of GetSkillParms using DesP1 to DesP4. All four refs are read for
				/// Factor, so each must be non-null.
				/// </summary>
				private void GetPropParms(int propID, int level, out object p1, out object p2, out object p3, out object p4)
				{
					Ref r1, r2, r3, r4;
					var prop = GetPropById(propID);
					r1 = prop.DesP1;
					r2 = prop.DesP2;
					r3 = prop.DesP3;
					r4 = prop.DesP4;
					p1 = FormatArg(GetValue(prop, r1, level), r1.Factor);
					p2 = FormatArg(GetValue(prop, r2, level), r2.Factor);
					p3 = FormatArg(GetValue(prop, r3, level), r3.Factor);
					p4 = FormatArg(GetValue(prop, r4, level), r4.Factor);
				}
				
				/// <summary>
				/// Fills a localized description template from up to four refs. define is the row
				/// the refs belong to, and it is used whenever a ref names no table.
				/// </summary>
				private string GetRefDesc(object define, string desc, Ref p1, Ref p2, Ref p3, Ref p4, int level)
				{
					// A first ref with no Token means the text carries no values, and the template
					// is returned as is.
					if(string.IsNullOrEmpty(p1.Token))
					{
						return UILocalize.Get(desc);
					}
					// Slots start as empty strings, so string.Format always receives four
					// arguments; a template with fewer placeholders still formats, and unfilled
					// placeholders show nothing.
					List<object> p = new List<object>(){ string.Empty, string.Empty, string.Empty, string.Empty };
					List<Ref> list = new List<Ref>(){ p1, p2, p3, p4 };
					for(int i = 0; i < 4; i++)
					{
						// The first ref that resolves to null ends the filling, and later refs are
						// not read. Example: refs 1 and 2 set, 3 unset and 4 set give values for
						// {0} and {1} only.
						object tmp = GetValue(define, list[i], level);
						if(tmp == null)
						{
							break;
						}
						p[i] = FormatArg(tmp, list[i].Factor);
					}
					return string.Format(UILocalize.Get(desc), p[0], p[1], p[2], p[3]);
				}
				
				/// <summary>
				/// Turns a raw field value into display form. An int becomes the absolute value of
				/// value times factor, a Fix64 becomes a float of its absolute value rounded to two
				/// decimals and then multiplied by factor, and anything else passes through.
				/// Examples: int -5 with factor 10 gives 50; Fix64 -1.236 with factor 100 gives
				/// 1.24 times 100, about 124.
				/// </summary>
				private object FormatArg(object arg, int factor = 1)
				{
					if(arg == null)
					{
						return arg;
					}
					// The exact-type test means only boxed int values are scaled; a boxed enum or
					// long passes through unchanged.
					if(arg.GetType() == typeof(int))
					{
						return Math.Abs((int)arg * factor);
					}
					if(arg.GetType() == typeof(Fix64))
					{
						float tmp = (float)Fix64.Abs((Fix64)arg);
						// Rounding happens before the factor is applied, so digits beyond the
						// second decimal are lost even when factor is large.
						tmp = (float)System.Math.Round(tmp, 2) * factor;
						return tmp;
					}
					return arg;
				}
				
				/// <summary>
				/// Resolves one Ref to a value by reflection. With Table set, the source row
				/// becomes the row with r.ID in that table; with Table None, define is used as
				/// given. Token names a public field on that row, and when Field is set the value
				/// of that field is read and Field names a field on it in turn. The final field's
				/// type then decides how level applies.
				/// </summary>
				private object GetValue(object define, Ref r, int level)
				{
					// A null ref or an empty Token means no value, which callers treat as the end
					// of the parameter list.
					if(r == null || string.IsNullOrEmpty(r.Token))
					{
						return null;
					}
					// A ref whose Table is None reads from the row being described, which is how a
					// skill's own fields are referenced.
					bool none = r.Table == TableType.None;
					if(!none)
					{
						switch(r.Table)
						{
							case TableType.ActiveSkillAction:
								define = GetActiveSkillActionByid(r.ID);
								break;
							case TableType.PassiveSkillAction:
								define = GetPassiveSkillActionByid(r.ID);
								break;
							case TableType.Buff:
								define = GetBuffByid(r.ID);
								break;
							case TableType.ActiveSkill:
								define = GetActiveSkillByid(r.ID);
								break;
							case TableType.PassiveSkill:
								define = GetPassiveSkillByid(r.ID);
								break;
							case TableType.Prop:
								define = GetPropById(r.ID);
								break;
							case TableType.PropAction:
								define = GetPropActionById(r.ID);
								break;
							case TableType.HeroFeatureAction:
								define = GetHeroFeatureActionByid(r.ID);
								break;
							case TableType.HeroWakeAction:
								define = GetHeroWakeActionByid(r.ID);
								break;
							// An unhandled Table value is logged, and the passed-in row stays the
							// source.
							default:
								BattleLog.LogError("r.table is unknow");
								break;
						}
					}
					// Type.GetField with only a name finds public fields by exact, case-sensitive
					// name, so Token must spell a public field exactly.
					var f = define.GetType().GetField(r.Token);
					FieldInfo field;
					object obj;
					if(string.IsNullOrEmpty(r.Field))
					{
						obj = define;
						field = f;
					}
					else
					{					
						// Example: Token "BuffArgs" with Field "Speed" on a buff row reads the
						// row's BuffArgs record, then looks up that record's Speed field.
						obj = f.GetValue(define);
						field = obj.GetType().GetField(r.Field);
					}
					// Fix64 lists pick the entry for this level through BattleFunc.GetArg, which
					// is how action arguments vary by level.
					if(field.FieldType == typeof(List<Fix64>))
					{
						return BattleFunc.GetArg<Fix64>((List<Fix64>)field.GetValue(obj), level);
					}
					else if(field.FieldType != typeof(string))
					{
						// Other non-string fields are returned as they are and do not depend on
						// level.
						return field.GetValue(obj);
					}
					else
					{
						// String fields are resolved by calling a public method named "Get" +
						// Field + "ByLevel" on the object with the level. Example: Field "Speed"
						// calls GetSpeedByLevel(level); with Field empty the name becomes
						// GetByLevel.
						var m = obj.GetType().GetMethod("Get" + r.Field + "ByLevel");
						return m.Invoke(obj, new object[]{ level });
					}
				}
		
				/// <summary>
				/// Builds two check point maps: Level to Difficult to row for every row, and
				/// big_level to small_level to Level for rows with Difficult 0 or 1. Both use Add,
				/// so a repeated (Level, Difficult) pair, or a (big_level, small_level) pair shared
				/// by two such rows, throws ArgumentException.
				/// </summary>
				private void LoadCheckPointLevels()
				{
					_check_point_levels = new Dictionary< int,Dictionary< int,CheckPointDefine > >();
					_check_point_big_level = new Dictionary< int, Dictionary<int, int> >();
					foreach(CheckPointDefine cp in CheckPoint)
					{
						if(!_check_point_levels.ContainsKey(cp.Level))
						{
							_check_point_levels.Add(cp.Level, new Dictionary< int,CheckPointDefine >());
						}
						_check_point_levels[cp.Level].Add(cp.Difficult, cp);
						// Only difficulty 0 and 1 rows take part in the big-level map, so other
						// difficulties of the same Level never need their own big_level entry.
						if(cp.Difficult == 0 || cp.Difficult == 1)
						{
							if(!_check_point_big_level.ContainsKey(cp.big_level))
							{
								_check_point_big_level.Add(cp.big_level, new Dictionary<int, int>());
							}
							_check_point_big_level[cp.big_level].Add(cp.small_level, cp.Level);
						}
					}
				}
				
				/// <summary>
				/// Returns the difficulty 1 row for a level when it exists, else the difficulty 0
				/// row. The level must exist and have one of those two difficulties, or the indexer
				/// throws KeyNotFoundException.
				/// </summary>
				public CheckPointDefine GetBaseCheckPointDefine(int level)
				{
					if(_check_point_levels[level].ContainsKey(1))
					{
						return _check_point_levels[level][1];
					}
					return _check_point_levels[level][0];
				}
				
				/// <summary>
				/// Maps player level to row, keeping the first row per level. Deserialize already
				/// rejects repeated levels, so this map holds the same pairs as the getter's index.
				/// </summary>
				private void LoadAgeLevels()
				{
					_player_levels = new Dictionary< int,PlayerLevelDefine >();
					foreach(PlayerLevelDefine p in PlayerLevel)
					{
						if(!_player_levels.ContainsKey(p.level))
						{
							_player_levels.Add(p.level, p);
						}
					}
				}
				
				/// <summary>
				/// Splits tech rows into lookups. _tech_types keeps the first row per TechType;
				/// _tech_towers and _tech_skill map TowerType to the row for UpgradeTowerLevel and
				/// UpgradeTowerSkillLevel techs; _all_tech_skills marks every id listed in those
				/// skill techs' TechArgs1. All four maps are created fresh on each run.
				/// </summary>
				private void LoadTechTypeLevels()
				{
					_tech_types = new Dictionary< int,TechDefine >();
					_tech_towers = new Dictionary< int,TechDefine >();
					_tech_skill = new Dictionary< int, TechDefine>();
					_all_tech_skills = new Dictionary<int, bool>();

					foreach(TechDefine t in Tech)
					{
						if(!_tech_types.ContainsKey(t.TechType))
						{
							_tech_types.Add(t.TechType, t);
						}
						// Add throws when two UpgradeTowerLevel techs share a TowerType, so there
						// is at most one such tech per tower type.
						if(t.TechActionType == TechActionType.UpgradeTowerLevel)
						{
							_tech_towers.Add(t.TowerType, t);
						}
						// The same one-per-TowerType rule holds for UpgradeTowerSkillLevel techs.
						if(t.TechActionType == TechActionType.UpgradeTowerSkillLevel)
						{
							_tech_skill.Add(t.TowerType, t);
							foreach(int i in t.TechArgs1)
							{
								// An id listed twice, in one tech or across techs, throws
								// ArgumentException here.
								_all_tech_skills.Add(i, true);
							}
						}
					}
				}
				
				/// <summary>
				/// Converts the string filters of every TargetArgs record owned by active skills,
				/// props, skill actions, hero feature and wake actions, prop actions and map limits
				/// into parsed lists. Every such row needs its TargetArgs set, because
				/// HandleTargetArgs dereferences it.
				/// </summary>
				public void PresetTargetArgs()
				{
					foreach(ActiveSkillDefine a in ActiveSkill)
					{
						HandleTargetArgs(a.TargetArgs);
					}
					foreach(PropDefine p in Prop)
					{
						HandleTargetArgs(p.TargetArgs);
					}
					foreach(ActiveSkillActionDefine a in ActiveSkillAction)
					{
						HandleTargetArgs(a.TargetArgs);
					}
					foreach(PassiveSkillActionDefine p in PassiveSkillAction)
					{
						HandleTargetArgs(p.TargetArgs);
					}
					
					foreach(HeroFeatureActionDefine h in HeroFeatureAction)
					{
						HandleTargetArgs(h.SourceArgs);
						HandleTargetArgs(h.TargetArgs);
						HandleTargetArgs(h.ExtendTargetArgs);
					}
					foreach(HeroWakeActionDefine h in HeroWakeAction)
					{
						HandleTargetArgs(h.SourceArgs);
						HandleTargetArgs(h.TargetArgs);
						HandleTargetArgs(h.ExtendTargetArgs);
					}
					
					foreach(PropDefine p in Prop)
					{
						HandleTargetArgs(p.TargetArgs);
					}					
					foreach(PropActionDefine p in PropAction)
					{
						HandleTargetArgs(p.TargetArgs);
					}					
					foreach(MapLimitDefine m in MapLimit)
					{
						HandleTargetArgs(m.TargetArgs);
					}
				}
				
				/// <summary>
				/// Splits Tags, R1, ExceptTags and Team on commas into int lists stored beside the
				/// original strings, which are left unchanged.
				/// </summary>
				private void HandleTargetArgs(TargetArgs targetArgs)
				{
					targetArgs.TagsList = BattleFunc.ConvertListItemsFromString<int>(targetArgs.Tags, ',');
					targetArgs.R1List = BattleFunc.ConvertListItemsFromString<int>(targetArgs.R1, ',');
					targetArgs.ExceptTagsList = BattleFunc.ConvertListItemsFromString<int>(targetArgs.ExceptTags , ',');
					targetArgs.TeamList = BattleFunc.ConvertListItemsFromString<int>(targetArgs.Team , ',');
					// A Count of 0 becomes 1000, so a record that never set Count ends up with
					// 1000, and a nonzero Count is kept. Once replaced, a later pass over the same
					// record finds 1000 and leaves it alone.
					if(targetArgs.Count == 0)
					{
						targetArgs.Count = 1000;
					}
				}
				
				/// <summary>
				/// Splits each buff's comma-separated numeric strings into the matching list fields
				/// of its BuffArgs, once per buff. Every buff row must carry a BuffArgs record.
				/// </summary>
				private void PresetBuffArgs()
				{
					foreach(BuffDefine b in Buff)
					{
						b.BuffArgs.RangeList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.Range, ',');
						b.BuffArgs.SpeedList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.Speed, ',');
						b.BuffArgs.PoisonDamageList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.PoisonDamage, ',');
						b.BuffArgs.AttackPoisonDamageList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.AttackPoisonDamage, ',');
						b.BuffArgs.SkillTriggerProbList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.SkillTriggerProb, ',');
						b.BuffArgs.AttackRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.AttackRate, ',');
						b.BuffArgs.AttackValueList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.AttackValue, ',');
						b.BuffArgs.CritRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.CritRate, ',');
						b.BuffArgs.CritDamageRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.CritDamageRate, ',');
						b.BuffArgs.SkillCDRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.SkillCDRate, ',');
						b.BuffArgs.BuffTimeRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.BuffTimeRate, ',');
						b.BuffArgs.DebuffTimeRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.DebuffTimeRate, ',');
						b.BuffArgs.HealRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.HealRate, ',');
						// The target field is spelled NoramlAttackCDRateList, while its source
						// string is NormalAttackCDRate.
						b.BuffArgs.NoramlAttackCDRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.NormalAttackCDRate, ',');
						b.BuffArgs.PDEFRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.PDEFRate, ',');
						b.BuffArgs.MDEFRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.MDEFRate, ',');
						b.BuffArgs.MinAttackValueRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.MinAttackValueRate, ',');
						b.BuffArgs.MaxAttackPropRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.MaxAttackPropRate, ',');
						b.BuffArgs.IgnoreMDEFRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.IgnoreMDEFRate, ',');
						b.BuffArgs.IgnorePDEFRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.IgnorePDEFRate, ',');
						b.BuffArgs.ComboNormalAttackRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.ComboNormalAttackRate, ',');
						b.BuffArgs.ComboSkillRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.ComboSkillRate, ',');
						b.BuffArgs.MissRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.MissRate, ',');
						b.BuffArgs.ShieldList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.Shield, ',');
						b.BuffArgs.MPRecoverList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.MPRecover, ',');
						b.BuffArgs.HPRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.HPRate, ',');
						b.BuffArgs.SpeedLimitRateList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.SpeedLimitRate, ',');
						b.BuffArgs.KnockbackList = BattleFunc.ConvertListItemsFromString(b.BuffArgs.Knockback, ',');
					}
				}
				
				/// <summary>
				/// Localized prop description with four refs at the given level, using the prop row
				/// as the default source.
				/// </summary>
				public string GetPropDesc(int propId, int level)
				{
					PropDefine propDefine = GetPropById(propId);
					return GetRefDesc(propDefine, propDefine.Des, propDefine.DesP1, propDefine.DesP2, propDefine.DesP3, propDefine.DesP4, level);
				}
				
				/// <summary>
				/// Prop counterpart of GetWeaponUpgradeDesc: the template comes from Des and the
				/// arguments from InnerGetPropUpgradeDesc, with the same count-to-placeholder rule.
				/// </summary>
				public string GetPropUpgradeDesc(int propID, int level)
				{
					string tmploc = UILocalize.Get(GetPropById(propID).Des);
					List<string> list =  InnerGetPropUpgradeDesc( propID,  level);
					if(list.Count == 0)
					{
						return tmploc;
					}
					else if(list.Count == 1)
					{
						return string.Format(tmploc, list[0]);
					}
					else if(list.Count == 2)
					{
						return string.Format(tmploc, list[0], list[1]);
					}
					else if(list.Count == 3)
					{
						return string.Format(tmploc, list[0], list[1], list[2]);
					}
					else if(list.Count == 4)
					{
						return string.Format(tmploc, list[0], list[1], list[2], list[3]);
					}
					return string.Empty;
				}
				
				/// <summary>
				/// Same comparison as InnerGetWeaponUpgradeDesc, but it reads a prop's DesP1 to
				/// DesP4 through GetPropParms at level and at level + 1.
				/// </summary>
				List<string> InnerGetPropUpgradeDesc(int propID, int level)
				{
					PropDefine propDefine = null;
					string temp_des = string.Empty;
					object p1 = null;
					object p2 = null;
					object p3 = null;
					object p4 = null;
					object np1 = null;
					object np2 = null;
					object np3 = null;
					object np4 = null;
					propDefine = GetPropById(propID);
					// A missing prop gives a single empty string after GetPropById has logged the
					// miss.
					if(propDefine == null)
					{
						return new List<string>(){ string.Empty };
					}
					temp_des = UILocalize.Get(propDefine.Des);
					// Both calls read the same prop row; only the level changes, so unchanged
					// values render plainly.
					GetPropParms(propID, level,out p1, out p2, out p3, out p4);
					GetPropParms(propID, level +1,out np1, out np2, out np3, out np4);
					List<object> pInfoNow = new List<object>() { p1, p2, p3, p4 };
					List<object> pInfoNext = new List<object>() { np1, np2, np3, np4 };
					List<string> useinfo = new List<string>();
					for(int i = 0; i < pInfoNow.Count; i++)
					{
						if(pInfoNow[i] == null || pInfoNext[i] == null)
						{
							break;
						}
						if(pInfoNow[i].GetType() != pInfoNext[i].GetType())
						{
							break;
						}
						
						bool isEqual = false;
						if(pInfoNow[i].GetType() == typeof(int))
						{
							int diff = (int)pInfoNext[i] - (int)pInfoNow[i];
							pInfoNext[i] = diff;
							isEqual = diff == 0;
						}
						else if(pInfoNow[i].GetType() == typeof(float))
						{
							float diff = (float)pInfoNext[i] - (float)pInfoNow[i];
							pInfoNext[i] = diff;
							isEqual = diff == 0;
						}
			
						string tmpname = string.Empty;
						if(!isEqual)
						{
							tmpname = string.Format("{0}<color=#00ff00>+{1}</color>", pInfoNow[i], pInfoNext[i]);
						}
						else
						{
							tmpname = string.Format("{0}", pInfoNow[i]);
						}
						useinfo.Add(tmpname);
					}
					return useinfo;
				}
					
				/// <summary>
				/// Groups items by item_type and maps tech items by param_int. The row with id 3 is
				/// handled separately: its item_type is rewritten to 0 and it is left out of the
				/// groups.
				/// </summary>
				private void LoadItemsId()				
				{
					_items_types = new Dictionary< int, List<ItemDefine> >();
					_items_tech_type = new Dictionary< int, ItemDefine>();
					foreach(ItemDefine item in Item)
					{
						if(!_items_types.ContainsKey(item.item_type))
						{
							// The group for an item's type is created before the id 3 check, so
							// the id 3 row still leaves an empty group under its original type.
							_items_types.Add(item.item_type, new List<ItemDefine>());
						}
						if(item.id == 3)
						{
							item.item_type = 0;
						}
						else
						{
							_items_types[item.item_type].Add(item);
						}
						// The check uses item_type after the rewrite above, so the id 3 row never
						// enters the tech map. A repeated param_int among type 2 items throws
						// ArgumentException.
						if(item.item_type == 2)
						{
							_items_tech_type.Add(item.param_int, item);
						}
					}
				}
				/// <summary>
				/// Returns the item whose item_type is 2 and whose param_int equals tech_type, or
				/// null without logging.
				/// </summary>
				public ItemDefine GetItemByTechType(int tech_type)
				{
					if(_items_tech_type.ContainsKey(tech_type))
					{
						return _items_tech_type[tech_type];
					}
					return null;
				}
					
				/// <summary>
				/// Maps achievement id to row, keeping the first row per id; Deserialize already
				/// rejects repeated ids.
				/// </summary>
				private void LoadAchsId()				
				{
					_achs_id = new Dictionary< int, AchievementDefine>();
					foreach (AchievementDefine ach in Achievement)
					{
						if(!_achs_id.ContainsKey(ach.id))
						{
							_achs_id.Add(ach.id, ach);
						}
					}
				}
					
				/// <summary>
				/// Builds hero id to stage to features, and hero id to features. Rows keep their
				/// stream order inside each list, and a repeated row is simply kept twice.
				/// </summary>
				private void LoadFeatureHeroStage()				
				{
					_feature_hero_stage = new Dictionary< int, Dictionary< int, List< HeroFeatureDefine > > >();
					_feature_hero = new Dictionary< int, List< HeroFeatureDefine > >();
					foreach(var f in HeroFeature)
					{
						if(!_feature_hero_stage.ContainsKey(f.HeroId))
						{
							_feature_hero_stage.Add(f.HeroId, new Dictionary< int, List< HeroFeatureDefine > >());
						}
						if(!_feature_hero_stage[f.HeroId].ContainsKey(f.Stage))
						{
							_feature_hero_stage[f.HeroId].Add(f.Stage, new List< HeroFeatureDefine >());
						}
						_feature_hero_stage[f.HeroId][f.Stage].Add(f);
						if(!_feature_hero.ContainsKey(f.HeroId))
						{
							_feature_hero.Add(f.HeroId, new List< HeroFeatureDefine >());
						}
						_feature_hero[f.HeroId].Add(f);
					}
				}
				
				/// <summary>
				/// Parses the BattleConfig of every map limit and guide row; each of those rows
				/// must carry a BattleConfig record.
				/// </summary>
				private void PresetBattleConfig()
				{
					foreach(MapLimitDefine m in MapLimit)
					{
						SetBattleConfig(m.BattleConfig);
					}
					foreach(GuideDefine g in Guide)
					{
						SetBattleConfig(g.BattleConfig);
					}
				}
				
				/// <summary>
				/// Parses a BattleConfig's strings into HeroModel, tech, prop and tower
				/// collections. When Heroes is empty nothing happens, and the parsed fields keep
				/// their previous values.
				/// </summary>
				private void SetBattleConfig(BattleConfig battleConfig)
				{
					if(battleConfig.Heroes.Length > 0)
					{
						battleConfig.m_heroes = new Dictionary<int, HeroModel>();
						List<int> heros = new List<int>();
						// Heroes is a ';'-separated list of ','-separated number triples, and
						// empty segments, such as after a trailing ';', are skipped. Example:
						// "101,5,2;102,3,1" creates HeroModels for ids 101 and 102 in that order.
						// Each segment needs three integers, or int.Parse or the array index
						// throws.
						string[] HeroArray = battleConfig.Heroes.Split(';');
						foreach(string s in HeroArray)
						{
							if(s.Length > 0)
							{
								string[] temstr = s.Split(',');
								heros.Add(int.Parse(temstr[0]));
		
								// The first, second and third numbers of a segment become the
								// first, second and fourth constructor arguments, with 0 passed as
								// the third.
								HeroModel tempHeroModel = new HeroModel(int.Parse(temstr[0]),int.Parse(temstr[1]),0,int.Parse(temstr[2]));
								// Models are keyed by their hero id, so a hero listed twice throws
								// on Add.
								battleConfig.m_heroes.Add(tempHeroModel.m_hero_id,tempHeroModel);
							}
						}
						// The first parsed hero becomes FirstHero, so at least one non-empty
						// segment is required.
						battleConfig.FirstHero = heros[0];
						// HeroesFeature groups line up with the heroes by position: group i, a
						// ','-separated int list, initialises hero i. More groups than heroes
						// index past the list and throw, while fewer groups leave the later heroes
						// without InitFeatures or UpdateSkillInfo.
						string[] features = battleConfig.HeroesFeature.Split(';');
						for(int i = 0; i < features.Length; i ++)
						{
							battleConfig.m_heroes[heros[i]].InitFeatures(BattleFunc.ConvertListItemsFromString<int>(features[i], ','));
							battleConfig.m_heroes[heros[i]].UpdateSkillInfo();
						}
						battleConfig.m_techs = new Dictionary<int, int>();
						// Tech is a flat ','-separated list read in pairs: "1,3,4,2" gives {1: 3,
						// 4: 2}. A pair whose type is empty, such as the single empty string an
						// empty Tech splits into, is skipped. Pairs must be complete, and a tech
						// type listed twice throws.
						string[] TechArray = battleConfig.Tech.Split(',');
						for(int i = 0; i < TechArray.Length; i += 2)
						{
							if(TechArray[i].Length > 0)
							{
								int techType = int.Parse(TechArray[i]);
								int level = int.Parse(TechArray[i+1]);
								battleConfig.m_techs.Add(techType, level);
							}
						}
						battleConfig.m_props = new Dictionary<int, int>();
						string[] PropArray = battleConfig.Prop.Split(',');
						// Prop is read in pairs too, but the bound Length - 1 ignores a trailing
						// unpaired value, and an empty string gives no entries: "5,1,6" gives {5:
						// 1}.
						for(int i = 0; i < PropArray.Length-1; i += 2)
						{
							battleConfig.m_props.Add(int.Parse(PropArray[i]), int.Parse(PropArray[i + 1]));
						}
						// Tower becomes an int list through the same comma conversion used for
						// target filters.
						battleConfig.m_towers = BattleFunc.ConvertListItemsFromString<int>(battleConfig.Tower, ',');
					}
				}
				
				/// <summary>
				/// Maps hero id to star to wake row; a repeated (HeroId, Star) pair throws
				/// ArgumentException.
				/// </summary>
				private void LoadHeroWake()
				{
					_herowake_star = new Dictionary< int, Dictionary< int, HeroWakeDefine > >();
					foreach(HeroWakeDefine h in HeroWake)
					{
						if(!_herowake_star.ContainsKey(h.HeroId))
						{
							_herowake_star.Add(h.HeroId, new Dictionary< int, HeroWakeDefine >());
						}
						_herowake_star[h.HeroId].Add(h.Star, h);
					}
				}
				/// <summary>
				/// Returns the wake row for star + 1, or the hero's highest-star row when star + 1
				/// is missing. Example: with stars 1 to 5, star 3 gives star 4, while star 5 or
				/// star 9 gives star 5. hero_id must have wake rows, or the indexer throws
				/// KeyNotFoundException.
				/// </summary>
				public HeroWakeDefine GetHeroWakeNext(int hero_id, int star)
				{
					if(!_herowake_star[hero_id].ContainsKey(star + 1))
					{
						return _herowake_star[hero_id][_herowake_star[hero_id].Keys.Max()];
					}
					return _herowake_star[hero_id][star+1];
				}
				
				/// <summary>
				/// Turns a flat int list into ItemModels, pairing each even-index value with the
				/// value after it. Example: [10, 2, 11, 5] gives two models, (10, 2) and (11, 5).
				/// An odd trailing value is ignored, and an empty list gives none.
				/// </summary>
				public static List<ItemModel> ConvertToItemModels(List<int> itemCount)
				{
					List<ItemModel> itemsModel = new List<ItemModel>();
					for(int i = 0; i < itemCount.Count - 1; i += 2)
					{
						itemsModel.Add(new ItemModel(itemCount[i], itemCount[i + 1]));
					}
					return itemsModel;
				}
				
				/// <summary>
				/// Shop buckets filled by PresetShop; they are null before it runs.
				/// </summary>
				public List<ShopDefine> CommonGoodsList;
				/// <summary>
				/// WorkerGoods, StardustGoods and MonthlyCardGoods each hold one row: the last row
				/// of their GoodsType in stream order.
				/// </summary>
				public ShopDefine WorkerGoods;
				public ShopDefine StardustGoods;
				public List<ShopDefine> FirstRechargeGoodsList;
				public ShopDefine MonthlyCardGoods;
				/// <summary>
				/// Arena goods grouped by ArenaLevel, each list sorted by SortOder.
				/// </summary>
				public Dictionary<int, List<ShopDefine>> AreanGoodsDict;
				
				/// <summary>
				/// Sorts every shop row into a bucket by GoodsType, sorts the list buckets by
				/// SortOder, then builds the pack map. Goods types with no case here go into no
				/// bucket; the three pack types are handled by PresetPack instead.
				/// </summary>
				public void PresetShop()
				{
					AreanGoodsDict = new Dictionary<int, List<ShopDefine>>();
					CommonGoodsList = new List<ShopDefine>();
					FirstRechargeGoodsList = new List<ShopDefine>();
					foreach(var define in Shop)
					{
						switch(define.GoodsType)
						{
							case GoodsType.ArenaGoods:
								List<ShopDefine> goodsTmpList;
								if(!AreanGoodsDict.TryGetValue(define.ArenaLevel, out goodsTmpList))
								{
									goodsTmpList = new List<ShopDefine>();
									AreanGoodsDict.Add(define.ArenaLevel, goodsTmpList);
								}
								goodsTmpList.Add(define);
								break;
							case GoodsType.CommonGoods:
								CommonGoodsList.Add(define);
								break;
							case GoodsType.WorkerGoods:
								WorkerGoods = define;
								break;
							case GoodsType.StardustGoods:
								StardustGoods = define;						
								break;
							case GoodsType.FirstRecharge:
								FirstRechargeGoodsList.Add(define);
								break;
							case GoodsType.MonthlyCard:
								MonthlyCardGoods = define;						
								break;
						}
					}
					// List.Sort is not stable, so rows with equal SortOder may come out in any
					// order.
					CommonGoodsList.Sort(delegate(ShopDefine a, ShopDefine b)
					{
						return a.SortOder.CompareTo(b.SortOder);
					});
					foreach(var goodsList in AreanGoodsDict.Values)
					{
						goodsList.Sort(delegate(ShopDefine a, ShopDefine b)
						{
							return a.SortOder.CompareTo(b.SortOder);
						});
					}
					
					FirstRechargeGoodsList.Sort(delegate(ShopDefine a, ShopDefine b)
					{
						return a.SortOder.CompareTo(b.SortOder);
					});
					
					// PresetPack adds to a map created with the instance, so calling PresetShop a
					// second time adds the same keys again and throws.
					PresetPack();
				}
				
				/// <summary>
				/// group_id to priority to pack row. It is created once per instance and never
				/// cleared.
				/// </summary>
				private Dictionary<int, Dictionary<int, ShopDefine>> packDict = new Dictionary<int, Dictionary<int, ShopDefine>>();
				/// <summary>
				/// Indexes Pack, WorkPack and CardPack rows by group_id, then by priority. Two such
				/// rows with the same group and priority throw ArgumentException.
				/// </summary>
				private void PresetPack()
				{
					foreach(var define in Shop)
					{
						if(define.GoodsType != GoodsType.Pack && define.GoodsType != GoodsType.WorkPack && define.GoodsType != GoodsType.CardPack)
						{
							continue;
						}
						Dictionary<int, ShopDefine> subPackDict;
						if(!packDict.ContainsKey(define.group_id))
						{
							subPackDict = new Dictionary<int, ShopDefine>();
							packDict.Add(define.group_id, subPackDict);
						}
						else
						{
							subPackDict = packDict[define.group_id];
						}
						subPackDict.Add(define.priority, define);
					}
				}
				
				/// <summary>
				/// Returns the pack at the given group and priority; both must exist, or
				/// KeyNotFoundException is thrown.
				/// </summary>
				public ShopDefine GetPack(int groupId, int priority)
				{
					return packDict[groupId][priority];
				}
				
				/// <summary>
				/// Runs every post-load step. It must be called once, after Deserialize has filled
				/// the lists and built the indexes, because PresetTower reads the active skill
				/// index. Tag lists, SpawnMonsterList and the pack map are added to rather than
				/// rebuilt, so a second call duplicates tags and throws inside PresetPack.
				/// </summary>
				public void PreSet()
				{
					LoadTowerTypeLevel();				
					LoadTechTypeLevels();
					LoadAchsId();
					LoadFeatureHeroStage();
					PresetTower();
					PresetTargetArgs();
					PresetBuffArgs();
					PresetMonster();
					PresetHero();
					PresetBattleConfig();
					LoadHeroWake();
					LoadItemsId();
					LoadCheckPointLevels();
					LoadAgeLevels();
					PresetShop();
				}
	}

	

}
