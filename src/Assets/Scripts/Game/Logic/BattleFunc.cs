/*
 * Static helpers for the battle code: grid and direction math on BattleGrid, skill target
 * selection, conversion of BattleInfo to and from Sproto messages, config parsing, and small Unity
 * helpers for audio, colours and pooled particles. FindTarget collects living, tag-matching units
 * from the hero, towers and monsters and filters them with IsInRange. It then orders and trims
 * them by the configured rule, using RemoveFromToEnd and battle.Random. Replays go through
 * SerializeBattleInfo and DeserializeBattleInfo, which calls ConvertToBattleInfo.
 * ConverToBattleInfo splits a pvp BattleField into one BattleInfo per player, and its fill steps
 * must set LastFrameID before inputs are read. Tag is a small uint bit set.
 */
using DG.Tweening;
using DG.Tweening.Core;
using SprotoType;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BattleFunc
{
    /// <summary>
    /// Maps a fixed-point position to a grid cell by adding the same raw offset to each coordinate
    /// and casting the sum to int. The map math in this file uses this conversion throughout.
    /// </summary>
    public static BattleGrid GetGridPos(Fix64 fx, Fix64 fy)
    {
        return new BattleGrid((int)(fx + Fix64.FromRaw(2048L)), (int)(fy + Fix64.FromRaw(2048L)));
    }
    /// <summary>
    /// Same conversion as the Fix64 overload, applied to a vector. IsInRange uses it for both the
    /// centre and the unit, so the two results can be compared as cells.
    /// </summary>
    public static BattleGrid GetGridPos(FixVector2 pos)
    {
        return new BattleGrid((int)(pos.x + Fix64.FromRaw(2048L)), (int)(pos.y + Fix64.FromRaw(2048L)));
    }
    /// <summary>
    /// Only the x coordinates are tested to choose between the vertical and horizontal cases. When
    /// x differs, the result is Left or Right whatever the y values are: from (0,0) to (2,5) gives
    /// Right. Equal cells give Dir.Invalid.
    /// </summary>
    public static Dir GetDir(BattleGrid from, BattleGrid to)
    {
        if (from == to) return Dir.Invalid;
        if (from.x == to.x)
        {
            if (from.y < to.y) return Dir.Up;
            else return Dir.Down;
        }
        else
        {
            if (from.x < to.x) return Dir.Right;
            else return Dir.Left;
        }
    }

    /// <summary>
    /// Returns a new cell one step away in the given direction, with Up meaning y+1 to match
    /// GetDir. Any other Dir value, such as Invalid, returns an unchanged copy, so the caller's
    /// cell is never modified.
    /// </summary>
    public static BattleGrid GoTo(BattleGrid from, Dir dir)
    {
        BattleGrid ret = new BattleGrid(from.x, from.y);
        switch (dir)
        {
            case Dir.Down:
                ret.y--;
                break;
            case Dir.Up:
                ret.y++;
                break;
            case Dir.Left:
                ret.x--;
                break;
            case Dir.Right:
                ret.x++;
                break;
            default:
                return ret;
        }
        return ret;
    }
    /// <summary>
    /// Up and Down swap, and Left and Right swap. Any other value, including Invalid, comes back
    /// unchanged.
    /// </summary>
    public static Dir InverseDir(Dir dir)
    {
        switch (dir)
        {
            case Dir.Down:
                return Dir.Up;
            case Dir.Left:
                return Dir.Right;
            case Dir.Right:
                return Dir.Left;
            case Dir.Up:
                return Dir.Down;
            default:
                return dir;
        }
    }

    /// <summary>
    /// Picks the highest arena Level whose LimitMedalNumber the medal count reaches, so the order
    /// of the config rows does not matter. For example, with thresholds 0, 100 and 300 for levels 1
    /// to 3, 150 medals gives level 2. If no row qualifies, level 0 is looked up.
    /// </summary>
    public static table.ArenaDefine GetGrade(int medal)
    {
        if (medal < 0) medal = 0;//容错
        int gradeLevel = 0;
        foreach (var define in ResManager.Config.Arena)
        {
            if (medal >= define.LimitMedalNumber && define.Level > gradeLevel)
            {
                gradeLevel = define.Level;
            }
        }
        return ResManager.Config.GetArenaByLevel(gradeLevel);
    }

    /// <summary>
    /// Shuffles the list in place by swapping each position with a random index, then returns the
    /// same list object. A list of zero or one item returns before any draw, so battle.Random
    /// advances only when there is something to shuffle.
    /// </summary>
    private static List<Unit> ListRandom(Battle battle, List<Unit> targetList)
    {
        if (targetList.Count <= 1)
            return targetList;
        int idx = 0;
        Unit target = null;
        for (int i = 0; i < targetList.Count; i++)
        {
            idx = battle.Random.Next(targetList.Count);
            if (idx != i)
            {
                target = targetList[i];
                targetList[i] = targetList[idx];
                targetList[idx] = target;
            }
        }
        return targetList;
    }

    /// <summary>
    /// Returns the units a skill affects. Target mode filters optionTargets. Caster mode returns
    /// the source alone. Any other mode searches around a centre and applies targetArgs.Rule. Units
    /// must be alive and match tags in every mode. The result is always a new list, empty when
    /// nothing qualifies or input is missing.
    /// </summary>
    public static List<Unit> FindTarget(Battle battle, Unit source, table.TargetArgs targetArgs, int level,
                                        List<Unit> optionTargets = null, bool addRangeBuff = false, FixVector2 firePos = default(FixVector2))
    {
        List<Unit> targets = new List<Unit>();
        //target
        if (targetArgs.Target == table.TargetType.Target)
        {
            // A null optionTargets logs and returns the empty list. An empty one simply yields no
            // targets.
            if (optionTargets == null)
            {
                BattleLog.Log("optionTargets is null");
                return targets;
            }
            Predicate<Unit> predicate = (unit) =>
            {
                return (!unit.IsDead && unit.IsMatchTags(targetArgs, source));
            };
            foreach (var unit in optionTargets)
            {
                if (predicate(unit)) targets.Add(unit);
            }
        }
        else if (targetArgs.Target == table.TargetType.Caster)
        {
            // The source is returned only when it is non-null and passes its own tag check.
            if (source != null && source.IsMatchTags(targetArgs, source))
            {
                targets.Add(source);
            }
        }
        else
        {
            FixVector2 center;
            // The area centre is the caster's position, the first option target, or firePos for
            // any other Center value. Positions drop the vertical component through ToFixVector2.
            if (targetArgs.Center == table.TargetType.Caster)
            {
                center = source.Prop.Pos.ToFixVector2();
            }
            else if (targetArgs.Center == table.TargetType.Target)
            {
                // An area centred on a target needs at least one option target. Without one, an
                // error is logged and nothing is hit.
                if (optionTargets == null || optionTargets.Count == 0)
                {
                    BattleLog.LogError("center target is null");
                    return targets;
                }
                center = optionTargets[0].Prop.Pos.ToFixVector2();
            }
            else
            {
                center = firePos;
            }

            // With addRangeBuff and a source, radii are scaled by one plus RangeBuff divided by
            // 100. Otherwise the factor is one. IsInRange applies the factor to R1 only.
            Fix64 rangeBuff = (addRangeBuff && source != null) ? ((source.Prop.RangeBuff / 100) + 1) : Fix64.One;
            Predicate<Unit> predicate = (unit) =>
            {
                return (!unit.IsDead && unit.IsMatchTags(targetArgs, source)
                        && IsInRange(battle.Map, center, unit, targetArgs, level, rangeBuff));
            };
            // Candidates are appended in a fixed order: hero, then towers, then monsters. Rules
            // that trim without sorting keep the earliest ones, so this order decides who is
            // picked.
            if (targetArgs.TeamList.Contains((int)table.TargetTeamMask.PLAYER))
            {
                FindTarget(targets, new List<Unit>() { (Unit)battle.Hero }, predicate);
            }
            if (targetArgs.TeamList.Contains((int)table.TargetTeamMask.TOWER))
            {
                FindTarget(targets, battle.Towers, predicate);
            }
            if ((targetArgs.TeamList.Contains((int)table.TargetTeamMask.MONSTER)))
            {
                FindTarget(targets, battle.Monsters, predicate);
            }

            // Random keeps the first Count candidates in gathered order. Only RealRandom shuffles
            // them first with battle.Random.
            if (targetArgs.Rule == table.TargetRule.Random || targetArgs.Rule == table.TargetRule.RealRandom)
            {
                if (targetArgs.Rule == table.TargetRule.RealRandom)
                {
                    targets = ListRandom(battle, targets);
                }
                if (targets.Count > targetArgs.Count)
                {
                    targets.RemoveFromToEnd(targetArgs.Count);
                }
            }
            else if (targetArgs.Rule == table.TargetRule.HeroLast)
            {
                // Non-heroes sort before heroes, so the hero is the first to be cut when the list
                // exceeds Count.
                targets.Sort((Unit a, Unit b) =>
                {
                    return ((a is Hero) ? 1 : 0).CompareTo((b is Hero) ? 1 : 0);
                });
                if (targets.Count > targetArgs.Count)
                {
                    targets.RemoveFromToEnd(targetArgs.Count);
                }
            }
            else if (targetArgs.Rule == table.TargetRule.Split)
            {
                // The first candidate is the anchor. Others farther than R2/200 from it are
                // removed, with squared distances compared so no square root is needed. The loop
                // runs backwards so each RemoveAt leaves the unvisited lower indices in place.
                // With no candidates the anchor is zero and the loop does nothing.
                FixVector2 center1 = targets.Count > 0 ? targets[0].Prop.Pos.ToFixVector2() : FixVector2.Zero;
                int lastIndex = targets.Count - 1;
                Unit unit;
                for (int i = lastIndex; i >= 1; i--)
                {
                    unit = targets[i];
                    Fix64 diff = FixVector2.SqrMagnitude(center1 - unit.Prop.Pos.ToFixVector2());
                    Fix64 split = (Fix64)targetArgs.R2 / 200;
                    if (diff > split * split)
                    {
                        targets.RemoveAt(i);
                    }
                }
                if (targets.Count > targetArgs.Count)
                {
                    targets.RemoveFromToEnd(targetArgs.Count);
                }
            }
            else if (targetArgs.Rule == table.TargetRule.HPDesc)
            {
                // For a single target, only the highest-HP unit is kept. For more, units are
                // sorted by HP, descending, and cut only when there are more than Count; otherwise
                // gathered order is kept. The casts need every candidate's Prop to be a
                // MonsterProperty, or they throw InvalidCastException.
                if (targetArgs.Count == 1)
                {
                    Unit target = GetHPHighest(targets);
                    if (target != null)
                    {
                        targets.Clear(); targets.Add(target);
                    }
                }
                else if (targets.Count > targetArgs.Count)
                {
                    targets.Sort((Unit a, Unit b) =>
                    {
                        return ((MonsterProperty)b.Prop).HP.CompareTo(((MonsterProperty)a.Prop).HP);
                    });
                    targets.RemoveFromToEnd(targetArgs.Count);
                }
            }
            else if (targetArgs.Rule == table.TargetRule.HPLess)
            {
                // Drops every unit whose HPPercent is at or above the threshold, then keeps the
                // first Count in gathered order.
                int count = targetArgs.Count;
                Fix64 hpPercent = targetArgs.HPPercent;
                targets.RemoveAll((unit) =>
                {
                    return ((MonsterProperty)unit.Prop).HPPercent >= hpPercent;
                });
                if (targets.Count > count)
                {
                    targets.RemoveFromToEnd(count);
                }
            }
        }
        // Any other rule returns every matching unit, with no Count limit.
        return targets;
    }

    /// <summary>
    /// Linear scan for the largest HP. Because the comparison is strict, a tie keeps the earliest
    /// unit. The running maximum starts at zero, so if no HP is above zero the first unit is
    /// returned. Null or empty input returns null.
    /// </summary>
    private static Unit GetHPHighest(List<Unit> targets)
    {
        if (targets == null || targets.Count == 0)
        {
            return null;
        }
        Fix64 hp = Fix64.Zero;
        int index = 0;
        for (int i = 0; i < targets.Count; ++i)
        {
            Fix64 newHP = ((MonsterProperty)(targets[i].Prop)).HP;
            if (newHP > hp)
            {
                hp = newHP;
                index = i;
            }
        }
        return targets[index];
    }

    /// <summary>
    /// Appends each unit of list that passes predicate. The caller's target list keeps earlier
    /// entries, so calling this once per group builds up the candidate order.
    /// </summary>
    private static void FindTarget(List<Unit> targets, List<Unit> list, Predicate<Unit> predicate)
    {
        foreach (var unit in list)
        {
            if (predicate(unit)) targets.Add(unit);
        }
    }

    /// <summary>
    /// Tests one unit against the area shape. Circle and Ring compare squared distances against
    /// config radii divided by 200. Only R1 varies with level and is scaled by rangeBuff. The
    /// map-tile shapes ignore the centre and only ask whether the unit's cell is one of the map's
    /// function grids of that brush type.
    /// </summary>
    public static bool IsInRange(Map map, FixVector2 center, Unit unit, table.TargetArgs targetArgs, int level, Fix64 rangeBuff)
    {
        FixVector2 unitPosition = unit.Prop.Pos.ToFixVector2();
        switch (targetArgs.RangeType)
        {
            case table.TargetRangeType.FullRange:
                return true;
            case table.TargetRangeType.Circle:
                Fix64 diff2 = FixVector2.SqrMagnitude(center - unitPosition);
                // The unit is inside only when strictly closer than the scaled R1. A unit exactly
                // on the edge is outside.
                Fix64 range11 = (Fix64)(long)targetArgs.GetR1ByLevel(level) / 200 * rangeBuff;
                return (diff2 < range11 * range11);
            case table.TargetRangeType.Ring:
                Fix64 diff1 = FixVector2.SqrMagnitude(center - unitPosition);
                // Inside means strictly between the unscaled inner radius R2/200 and the scaled
                // outer radius R1. Both bounds are exclusive.
                Fix64 range1 = (Fix64)targetArgs.GetR1ByLevel(level) / 200 * rangeBuff;
                Fix64 range2 = (Fix64)targetArgs.R2 / 200;
                return (diff1 < range1 * range1 && diff1 > range2 * range2);
            // The config Grid list holds (dx, dy) pairs as offsets from the centre's cell, and the
            // unit matches if its cell equals any of them. The loop bound Count - 1 with step 2
            // ignores a trailing unpaired value. For example, [0,0, 1,0] covers the centre cell
            // and the cell to its right.
            case table.TargetRangeType.Grid:
                BattleGrid battleGridSelf = GetGridPos(center);
                table.GridsDefine gridsDefine = ResManager.Config.GetGridsByID(targetArgs.GetR1ByLevel(level));
                for (int i = 0; i < gridsDefine.Grid.Count - 1; i += 2)
                {
                    BattleGrid battleGrid = new BattleGrid(battleGridSelf.x + gridsDefine.Grid[i], battleGridSelf.y + gridsDefine.Grid[i + 1]);
                    BattleGrid GridPosition = GetGridPos(unitPosition);
                    if (battleGrid == GridPosition)
                    {
                        return true;
                    }
                }
                return false;
            case table.TargetRangeType.MapSlowTile:
                List<BattleGrid> funcGrids1 = map.GetFunctionGridsOnPath(EnumBrushType.Swamp);
                return funcGrids1.Contains(GetGridPos(unit.Prop.Pos.ToFixVector2()));
            case table.TargetRangeType.MapPoisonTile:
                List<BattleGrid> funcGrids2 = map.GetFunctionGridsOnPath(EnumBrushType.Posion);
                return funcGrids2.Contains(GetGridPos(unit.Prop.Pos.ToFixVector2()));
            case table.TargetRangeType.MapSilenceTile:
                List<BattleGrid> funcGrids3 = map.GetFunctionGridsOnPath(EnumBrushType.BlueHoly);
                return funcGrids3.Contains(GetGridPos(unit.Prop.Pos.ToFixVector2()));
            case table.TargetRangeType.MapDecreaseDEFTile:
                List<BattleGrid> funcGrids4 = map.GetFunctionGridsOnPath(EnumBrushType.PurpleHoly);
                return funcGrids4.Contains(GetGridPos(unit.Prop.Pos.ToFixVector2()));
            default:
                return false;
        }

    }

    /// <summary>
    /// Builds a Sproto BattleLog from a BattleInfo and encodes it to bytes. It writes the map, the
    /// hero with its non-zero features, tower IDs, techs, seed, result, log ID, every recorded
    /// input frame and, when present, the detail score.
    /// </summary>
    public static byte[] SerializeBattleInfo(BattleInfo battleInfo)
    {
        SprotoType.battle.BattleLog bi = new SprotoType.battle.BattleLog();
        bi.map_id = battleInfo.MapID;
        bi.hero = new SprotoType.rep.Hero();
        bi.hero.id = battleInfo.hero.ID;
        bi.hero.level = battleInfo.hero.Level;
        bi.hero.features = new List<SprotoType.player.HeroFeature>();
        foreach (var kv in battleInfo.hero.heroFeatures)
        {
            // Features with zero points are left out of the message.
            if (kv.Value == 0)
            {
                continue;
            }
            bi.hero.features.Add(new player.HeroFeature() { feature_id = kv.Key, point = kv.Value });
        }
        bi.towers = new List<long>();
        foreach (var tower in battleInfo.towerList)
        {
            bi.towers.Add(tower.ID);
        }
        // For each (original, changed) pair, the first occurrence of the changed tower ID is
        // removed and the original ID is appended. A replaced tower therefore moves to the end of
        // the list. Pairs whose changed ID is not present change nothing.
        foreach (var kv in battleInfo.ReplaceTowerDict)
        {
            int originalTowerId = kv.Key;
            int changedTowerId = kv.Value;
            if (bi.towers.Contains(changedTowerId))
            {
                bi.towers.Remove(changedTowerId);
                bi.towers.Add(originalTowerId);
            }
        }
        bi.techs = new List<rep.Tech>();
        foreach (var tech in battleInfo.techs)
        {
            SprotoType.rep.Tech te = new rep.Tech();
            te.type = tech.ID;
            te.level = tech.Level;
            bi.techs.Add(te);
        }
        bi.random_seed = battleInfo.RandomSeed;
        bi.result = battleInfo.Result;
        bi.log_id = battleInfo.LogID;
        var record = battleInfo.BattleRecord;
        bi.inputs = new Dictionary<long, rep.Input>();
        foreach (var iter in record.Inputs)
        {
            int frame_id = iter.Key;
            rep.Input input = new rep.Input();
            input.frame_id = frame_id;
            input.one_input = new List<rep.OneInput>();
            System.Collections.Generic.List<BattleRecord.Input> inputList = iter.Value;
            for (int i = 0; i < inputList.Count; i++)
            {
                rep.OneInput one = new rep.OneInput();
                one.type = (int)inputList[i].type;
                one.args = new List<long>();
                // Null args become an empty list, so every OneInput in the message carries an args
                // list.
                if (inputList[i].args != null)
                    for (int j = 0; j < inputList[i].args.Count; j++)
                    {
                        one.args.Add(inputList[i].args[j]);
                    }
                input.one_input.Add(one);
            }
            bi.inputs.Add(frame_id, input);
        }
        bi.result = battleInfo.Result;
        if (battleInfo.DetailScore != null)
        {
            bi.detail_score = battleInfo.DetailScore;
        }
        return bi.encode();

    }

    /// <summary>
    /// Rebuilds a non-pvp BattleInfo from a decoded BattleLog, narrowing long fields to int.
    /// Returns null for a null log. Player info and features are optional, but hero and towers are
    /// read without checks and must be present.
    /// </summary>
    public static BattleInfo ConvertToBattleInfo(SprotoType.battle.BattleLog bi)
    {
        if (bi == null)
            return null;
        BattleInfo battleInfo = new BattleInfo();
        if (bi.player != null)
        {
            battleInfo.Playerinfo = new BattleInfo.PlayerInfo()
            {
                uid = (int)bi.player.uid, name = bi.player.name
            };
        }
        battleInfo.LogID = bi.log_id;
        battleInfo.LastFrameID = (int)bi.frame_id;
        battleInfo.Version = bi.version;
        battleInfo.IsPvp = false;
        battleInfo.PveID = (int)bi.mode;
        battleInfo.MapID = bi.map_id;
        BattleInfo.Hero hero = new BattleInfo.Hero();
        hero.ID = (int)bi.hero.id;
        hero.Level = (int)bi.hero.level;
        hero.Star = (int)bi.hero.star;
        battleInfo.hero = hero;
        hero.heroFeatures = new Dictionary<int, int>();
        if (bi.hero.features != null)
            foreach (var item in bi.hero.features)
            {
                // Dictionary.Add throws if the same feature_id appears twice.
                hero.heroFeatures.Add((int)item.feature_id, (int)item.point);
            }
        battleInfo.towerList = new List<BattleInfo.Tower>();
        for (int i = 0; i < bi.towers.Count; ++i)
        {
            BattleInfo.Tower t = new BattleInfo.Tower();
            t.ID = (int)bi.towers[i];
            battleInfo.towerList.Add(t);
        }
        battleInfo.techs = new List<BattleInfo.Tech>();
        if (bi.techs != null)
        {
            for (int i = 0; i < bi.techs.Count; ++i)
            {
                battleInfo.techs.Add(new BattleInfo.Tech()
                {
                    ID = (int)bi.techs[i].type, Level = (int)bi.techs[i].level
                });
            }
        }
        battleInfo.RandomSeed = (int)bi.random_seed;
        battleInfo.Result = bi.result;
        if (bi.inputs != null)
        {
            foreach (var iter in bi.inputs)
            {
                int frame_id = (int)iter.Key;
                rep.Input input = iter.Value;
                System.Collections.Generic.List<BattleRecord.Input> oneInput = new System.Collections.Generic.List<BattleRecord.Input>();
                // Each frame's inputs keep their message order. Null args become an empty list,
                // matching the form SerializeBattleInfo writes.
                for (int i = 0; i < input.one_input.Count; i++)
                {
                    BattleRecord.Input one = new BattleRecord.Input()
                    {
                        type = (InputType)(int)input.one_input[i].type, args = new System.Collections.Generic.List<int>()
                    };
                    if (input.one_input[i].args != null)
                        for (int j = 0; j < input.one_input[i].args.Count; j++)
                        {
                            one.args.Add((int)input.one_input[i].args[j]);
                        }
                    oneInput.Add(one);

                }
                // Inputs are added into the BattleRecord that battleInfo already holds. A frame ID
                // repeated after narrowing to int would throw on Add.
                battleInfo.BattleRecord.Inputs.Add(frame_id, oneInput);

            }
        }
        battleInfo.DetailScore = bi.detail_score;
        return battleInfo;

    }

    /// <summary>
    /// Decodes the bytes into a Sproto BattleLog starting at offset 0, then converts the result
    /// with ConvertToBattleInfo.
    /// </summary>
    public static BattleInfo DeserializeBattleInfo(byte[] data)
    {

        SprotoType.battle.BattleLog bi = new SprotoType.battle.BattleLog();
        bi.init(data, 0);
        return ConvertToBattleInfo(bi);


    }

    /// <summary>
    /// Splits one pvp battlefield into two BattleInfos, one for selfID and one for the other
    /// player. With selfID 0, the first key of user_info is self and the second is the opponent, so
    /// dictionary key order decides the sides. Otherwise the opponent is the first key that differs
    /// from selfID.
    /// </summary>
    public static void ConverToBattleInfo(SprotoType.pvp.BattleField bf, out BattleInfo self, out BattleInfo opponent, int selfID = 0)
    {
        self = new BattleInfo();
        opponent = new BattleInfo();
        int oppnentID = 0;
        self.IsPvp = true;
        opponent.IsPvp = true;
        if (selfID == 0)
        {
            long[] uids = bf.user_info.Keys.ToArray();
            selfID = (int)uids[0];
            oppnentID = (int)uids[1];
        }
        else
        {
            foreach (long id in bf.user_info.Keys)
            {
                if (id != selfID)
                {
                    oppnentID = (int)id;
                    break;
                }
            }
        }
        FillWithPvpBattleField(bf, self, selfID);
        FillWithPvpBattleField(bf, opponent, oppnentID);
    }

    /// <summary>
    /// Order matters here: LastFrameID is set from the message before FillWithPvpInputs, which uses
    /// it as the starting upper bound and then overwrites it.
    /// </summary>
    private static void FillWithPvpBattleField(SprotoType.pvp.BattleField bf, BattleInfo battleInfo, int uid)
    {
        battleInfo.MapID = bf.map_id;
        battleInfo.LogID = bf.bf_id;
        FillWithPvpUserInfo(bf.user_info[uid], battleInfo);
        FillWithPvpBattleBasic(bf.battle_basic, battleInfo);
        battleInfo.LastFrameID = (int)bf.frame_id;
        FillWithPvpInputs(bf.inputs, battleInfo, uid);
    }

    /// <summary>
    /// Copies one player's profile, hero, towers, techs, props, seed and result. Playerinfo is
    /// written field by field, so it must already exist on the BattleInfo.
    /// </summary>
    private static void FillWithPvpUserInfo(SprotoType.pvp.PvpUserInfo userInfo, BattleInfo battleInfo)
    {
        battleInfo.IsRobot = (userInfo.robot == 1);
        battleInfo.Playerinfo.uid = (int)userInfo.uid;
        battleInfo.Playerinfo.flag = (int)userInfo.flag;
        battleInfo.Playerinfo.medal = (int)userInfo.medal;
        battleInfo.Playerinfo.medalChange = (int)userInfo.medal_change;
        battleInfo.Playerinfo.name = userInfo.name;

        battleInfo.hero = new BattleInfo.Hero();
        battleInfo.hero.ID = (int)userInfo.hero.id;
        battleInfo.hero.Level = (int)userInfo.hero.level;
        battleInfo.hero.Star = (int)userInfo.hero.star;

        battleInfo.Side = (int)userInfo.map_left;//设置当前玩家是基地位于左边还是右边  1左边，2右边
        battleInfo.hero.heroFeatures = new Dictionary<int, int>();
        if (userInfo.hero.features != null)
            foreach (var item in userInfo.hero.features)
            {
                battleInfo.hero.heroFeatures.Add((int)item.feature_id, (int)item.point);
            }

        battleInfo.towerList = new List<BattleInfo.Tower>();
        for (int i = 0; i < userInfo.towers.Count; ++i)
        {
            BattleInfo.Tower t = new BattleInfo.Tower();
            // The server sends tower types. The tower ID is looked up as the base tower of that
            // type in config.
            t.Type = (int)userInfo.towers[i];
            t.ID = ResManager.Config.GetBaseTowerByType(t.Type);
            battleInfo.towerList.Add(t);

        }
        battleInfo.techs = new List<BattleInfo.Tech>();
        if (userInfo.techs != null)
        {
            for (int i = 0; i < userInfo.techs.Count; ++i)
            {
                battleInfo.techs.Add(new BattleInfo.Tech()
                {
                    ID = (int)userInfo.techs[i].type,
                    Level = (int)userInfo.techs[i].level
                });

            }
        }
        battleInfo.PropList = new List<BattleInfo.Prop>();
        if (userInfo.props != null)
        {
            for (int i = 0; i < userInfo.props.Count; ++i)
            {
                battleInfo.PropList.Add(new BattleInfo.Prop()
                {
                    ID = (int)userInfo.props[i].id,
                    Level = (int)userInfo.props[i].level
                });
            }
        }
        if (battleInfo.PropList.Count > 0)
        {
            for (int a = 0; a < battleInfo.PropList.Count; a++)
            {
                BattleLog.Log("服务器下发PropID" + battleInfo.PropList[a].ID + "level:" + battleInfo.PropList[a].Level);
            }
        }
        battleInfo.RandomSeed = (int)userInfo.random_seed;
        battleInfo.Result = userInfo.result;
    }

    private static void FillWithPvpBattleBasic(SprotoType.pvp.BattleBasic battleBasic, BattleInfo battleInfo)
    {
        battleInfo.Version = battleBasic.version;
    }

    /// <summary>
    /// Turns server frame numbers into local frames by multiplying by NetFrame, and keeps only this
    /// uid's inputs. Frames with only the opponent's input still get an empty list. Every NetFrame
    /// step from 0 up to the maximum, exclusive, is filled with an empty list when missing. For
    /// example, if NetFrame were 3 and LastFrameID 4, the bound starts at 12, server frames 1 and 2
    /// become 3 and 6, and 0 and 9 are filled empty.
    /// </summary>
    private static void FillWithPvpInputs(Dictionary<long, SprotoType.rep.PvpInput> inputs, BattleInfo battleInfo, int uid)
    {
        int maxFrameID = battleInfo.LastFrameID * BattleDefine.NetFrame;
        if (inputs != null)
        {
            foreach (var iter in inputs)
            {
                int frame_id = (int)iter.Key;
                frame_id *= BattleDefine.NetFrame;
                maxFrameID = Max(maxFrameID, frame_id);
                SprotoType.rep.PvpInput input = iter.Value;
                // Sorting by index happens in place on the message's own list, so each player's
                // actions keep the order the server numbered them in.
                input.one_input.Sort((SprotoType.rep.PvpOneInput a, SprotoType.rep.PvpOneInput b) => { return a.index.CompareTo(b.index); });
                System.Collections.Generic.List<BattleRecord.Input> oneInput = new System.Collections.Generic.List<BattleRecord.Input>();
                for (int i = 0; i < input.one_input.Count; i++)
                {
                    if (input.one_input[i].uid != uid)
                        continue;
                    BattleRecord.Input one = new BattleRecord.Input()
                    {
                        type = (InputType)(int)input.one_input[i].type, args = new System.Collections.Generic.List<int>()
                    };
                    if (input.one_input[i].args != null)
                        for (int j = 0; j < input.one_input[i].args.Count; j++)
                        {
                            one.args.Add((int)input.one_input[i].args[j]);
                        }
                    oneInput.Add(one);
                }
                battleInfo.BattleRecord.Inputs.Add(frame_id, oneInput);

            }
        }
        for (int i = 0; i < maxFrameID; i += BattleDefine.NetFrame)
        {
            if (!battleInfo.BattleRecord.Inputs.ContainsKey(i))
            {
                battleInfo.BattleRecord.Inputs.Add(i, new List<BattleRecord.Input>());
            }
        }
        // From here on LastFrameID is in local frames, not network frames.
        battleInfo.LastFrameID = maxFrameID;
    }
    /// <summary>
    /// Returns min below the range, max above it, and value otherwise. The min test runs first, so
    /// if min exceeds max, a value below min returns min.
    /// </summary>
    public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0)
        {
            return min;
        }
        if (value.CompareTo(max) > 0)
        {
            return max;
        }
        return value;
    }

    /// <summary>
    /// On a tie, v1 is returned.
    /// </summary>
    public static T Max<T>(T v1, T v2) where T : IComparable<T>
    {
        return v1.CompareTo(v2) < 0 ? v2 : v1;
    }
    /// <summary>
    /// On a tie, v2 is returned.
    /// </summary>
    public static T Min<T>(T v1, T v2) where T : IComparable<T>
    {
        return v1.CompareTo(v2) < 0 ? v1 : v2;
    }

    /// <summary>
    /// Levels count from 1, so level n reads args[n - 1]. Level 0, or a level past the end, falls
    /// back to the first entry. A null or empty list gives default(T). With [10, 20, 30], level 2
    /// gives 20 and level 5 gives 10.
    /// </summary>
    public static T GetArg<T>(List<T> args, int level)
    {
        if (args == null || args.Count == 0)
        {
            return default(T);
        }
        if (level == 0)
        {
            return args[0];
        }
        if (args.Count >= level)
        {
            return args[level - 1];
        }
        if (args.Count >= 1)
        {
            return args[0];
        }
        return default(T);
    }

    /// <summary>
    /// Uses the same level indexing to write: it sets args[level - 1] when the list is long enough,
    /// otherwise overwrites the first entry. An empty list only logs an error and stores nothing.
    /// </summary>
    public static void SetArg<T>(List<T> args, T value, int level)
    {
        if (args.Count >= level)
        {
            args[level - 1] = value;
        }
        else if (args.Count > 0)
        {
            args[0] = value;
        }
        else
        {
            BattleLog.LogError("SetArg is error");
        }
    }

    /// <summary>
    /// Keeps only the items before startIndex. For example, a five-item list with startIndex 2
    /// keeps two. An empty list, or a startIndex at or past the end, changes nothing.
    /// </summary>
    public static void RemoveFromToEnd<T>(this List<T> list, int startIndex)
    {
        if (list.Count == 0) return;
        if ((list.Count - 1) < startIndex) return;
        list.RemoveRange(startIndex, list.Count - startIndex);
    }

    /// <summary>
    /// Splits on separator, skips empty pieces, and converts each with Convert.ChangeType. "1,,2,"
    /// gives [1, 2]. A piece that cannot be converted throws.
    /// </summary>
    public static List<T> ConvertListItemsFromString<T>(string str, char separator = ',')
    {
        List<T> list = new List<T>();
        if (string.IsNullOrEmpty(str)) return list;
        string[] items = str.Split(separator);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == string.Empty) continue;
            list.Add((T)Convert.ChangeType(items[i], typeof(T)));
        }
        return list;
    }

    /// <summary>
    /// Shifts the config integer into raw form by 12 bits, then divides by 100. For example, 150
    /// gives 614400 / 100 = 6144 raw.
    /// </summary>
    public static Fix64 FromConfig(long value)
    {
        return Fix64.FromRaw((value << 12) / 100);
    }

    /// <summary>
    /// Parses each non-empty piece as int and converts it with FromConfig, so config lists are read
    /// with the same scaling as single values.
    /// </summary>
    public static List<Fix64> ConvertListItemsFromString(string str, char separator = ',')
    {
        List<Fix64> list = new List<Fix64>();
        if (string.IsNullOrEmpty(str)) return list;
        string[] items = str.Split(separator);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == string.Empty) continue;
            int num = (int)Convert.ChangeType(items[i], typeof(int));
            list.Add(FromConfig(num));
        }
        return list;
    }
    /// <summary>
    /// Angle in degrees from selfPos to targetPos, measured with Atan2(dy, dx). Adding 360 before
    /// the modulo maps negative results into [0, 360): a target straight down in y gives -90 + 360
    /// = 270.
    /// </summary>
    public static Fix64 GetAngle(FixVector2 selfPos, FixVector2 targetPos)
    {
        FixVector2 conDir = targetPos - selfPos;
        return (Fix64.Atan2(conDir.y, conDir.x) * BattleDefine.Rad2Deg + 360) % 360;
    }

    /// <summary>
    /// Turns mapInfo into an invasion map. It takes the enemy waves and difficulty table from
    /// invadeMapInfo and sets difficulty from the common config. invadeCount counts from 1 as the
    /// index into InvadeDifficultValue.
    /// </summary>
    public static void Invade(MapInfo mapInfo, MapInfo invadeMapInfo, int invadeCount, List<int> limitIds, int bossId, int pathIdx)
    {
        mapInfo.Invade = true;
        mapInfo.MapEnemyInfos = invadeMapInfo.MapEnemyInfos;
        mapInfo.WaveDifficultDic = invadeMapInfo.WaveDifficultDic;
        mapInfo.MapEnemyInfos.DifficultValue = ResManager.Config.GetCommon().InvadeDifficultValue[invadeCount - 1];
        bool isInvadeBoss = bossId > 0;
        // A positive bossId replaces the last wave with a single boss, keeping that wave's first
        // spawn time and interval. Its HP growth is scaled by the difficulty entry keyed by the
        // wave count, divided by the boss's CombatPower.
        if (isInvadeBoss)
        {
            SheetInfo lastSheetInfo = mapInfo.MapEnemyInfos.EnemyInfoList.Last();
            lastSheetInfo.MonsterID = new List<int>() { bossId };
            lastSheetInfo.TimeToAppear = new List<Fix64>() { lastSheetInfo.TimeToAppear[0] };
            lastSheetInfo.MonsterNumber = new List<int>() { 1 };
            lastSheetInfo.IntervalMonster = new List<Fix64>() { lastSheetInfo.IntervalMonster[0] };
            var monsterData = ResManager.Config.GetMonsterByid(bossId);
            lastSheetInfo.HpGrowUp *= mapInfo.WaveDifficultDic[mapInfo.MapEnemyInfos.EnemyInfoList.Count] / monsterData.CombatPower;
            mapInfo.InvadeBoss = true;
        }
        List<Fix64> limitList = limitIds.Select(x => (Fix64)x).ToList();
        // The limit table is always replaced. A config-table limit is added only when limitIds is
        // non-empty.
        mapInfo.MapLimitInfos.LimitDataDic = new Dictionary<EnumLimitType, LimitInfo>();
        if (limitList.Count > 0)
        {
            mapInfo.MapLimitInfos.LimitDataDic.Add(EnumLimitType.ConfigTableLimit, new LimitInfo() { LimitType = EnumLimitType.ConfigTableLimit, LimitPara = limitList });
        }

        //每一次入侵，都在原来patha的基础上选择一条新的
        List<List<BattleGrid>> allpaths = new List<List<BattleGrid>>();
        // Path 1 is the current PathListA and later indices follow ExtraPathDic's value order.
        // pathIdx counts from 1, and both PathListA and PathList are set to the chosen path.
        allpaths.Add(mapInfo.PathListA);
        allpaths.AddRange(mapInfo.ExtraPathDic.Values);
        mapInfo.PathListA = allpaths[pathIdx - 1];
        mapInfo.PathList = allpaths[pathIdx - 1];

    }

    /// <summary>
    /// Returns null when battle sound is off or the "Audio" pool has no prefab with this name. The
    /// loop flag is set on every spawn because a pooled source may still hold the setting from its
    /// last use.
    /// </summary>
    public static UnityEngine.AudioSource PlaySound(string audio, bool loop = false)
    {
        if (!AudioManager.Instance.m_battle_sound_on)
            return null;
        var audioPool = PathologicalGames.PoolManager.Pools["Audio"];
        UnityEngine.Transform prefab = null;
        audioPool.prefabs.TryGetValue(audio, out prefab);
        if (prefab != null)
        {
            var instance = audioPool.Spawn(prefab.GetComponent<AudioSource>());
            if (instance != null)
            {
                instance.loop = loop;
                return instance;
            }
        }
        return null;
    }

    /// <summary>
    /// Converts each fixed-point component to float for Unity rendering.
    /// </summary>
    public static UnityEngine.Vector3 ToVector3(this FixVector3 v)
    {
        return new UnityEngine.Vector3((float)v.x, (float)v.y, (float)v.z);
    }
    public static UnityEngine.Vector2 ToVector2(this FixVector2 v)
    {
        return new UnityEngine.Vector2((float)v.x, (float)v.y);
    }

    /// <summary>
    /// Parses an RRGGBBAA hex string and scales each byte to 0..1. For example, "FF8000FF" gives R
    /// 255, G 128, B 0, A 255. The int value is widened to long by the uint mask, so a high red
    /// byte that makes it negative still yields 255 after the shift.
    /// </summary>
    public static UnityEngine.Color ToColor(string strColor)
    {
        int nColor = Convert.ToInt32(strColor, 16);
        long R = (nColor & 0xff000000) >> 24;
        int G = (nColor & 0x00ff0000) >> 16;
        int B = (nColor & 0x0000ff00) >> 8;
        int A = (nColor & 0x000000ff);
        UnityEngine.Color c;
        c = new UnityEngine.Color(R / 255.0f, G / 255.0f, B / 255.0f, A / 255.0f);
        return c;
    }
    /// <summary>
    /// Turns emission on or off for every ParticleSystem on tr and its children.
    /// SpawnParticleEffect and DespawnParticleEffect rely on this to reuse pooled effects.
    /// </summary>
    private static void EnableAllParticles(UnityEngine.Transform tr, bool enable)
    {
        var systems = tr.GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in systems)
        {
            var emission = ps.emission;
            emission.enabled = enable;
        }
    }

    /// <summary>
    /// Emission is switched back on because DespawnParticleEffect switched it off before the
    /// instance returned to the pool.
    /// </summary>
    public static Transform SpawnParticleEffect(this PathologicalGames.SpawnPool spawnPool, string prefabName)
    {
        var transform = spawnPool.Spawn(prefabName);
        EnableAllParticles(transform, true);
        return transform;
    }

    public static Transform SpawnParticleEffect(this PathologicalGames.SpawnPool spawnPool, string prefabName, Transform parent)
    {
        var transform = spawnPool.Spawn(prefabName, parent);
        EnableAllParticles(transform, true);
        return transform;
    }

    /// <summary>
    /// Emission stops first, and the pool despawn is delayed by 5 seconds so particles already
    /// emitted can finish before the object is reused.
    /// </summary>
    public static void DespawnParticleEffect(this PathologicalGames.SpawnPool spawnPool, Transform tr)
    {
        EnableAllParticles(tr, false);
        spawnPool.Despawn(tr, 5f);
    }

    /// <summary>
    /// Takes x and z as the 2D position, dropping y. Battle logic and grid lookups therefore work
    /// on the ground plane.
    /// </summary>
    public static FixVector2 ToFixVector2(this FixVector3 v)
    {
        return new FixVector2(v.x, v.z);
    }
}

/// <summary>
/// A set of bit flags stored in a uint.
/// </summary>
class Tag
{
    public uint value;

    public Tag(uint value)
    {
        this.value = value;
    }

    public bool HasTag(uint tag)
    {
        // True when any bit of tag is set, not all of them. With value 0b0101, HasTag(0b0110) is
        // true.
        return !((value & tag) == 0);
    }

    public void AddTag(uint tag)
    {
        value = value | tag;
    }

    public void RemoveTag(uint tag)
    {
        // Clears every bit that is set in tag and leaves the other bits as they were.
        value = value & (~tag);
    }
}
