/*
 * Describes one campaign checkpoint row and derives navigation and reward data from it on first
 * access. Level packs two numbers, big_level = Level / 100 and small_level = Level % 100. The
 * navigation properties use these to index ResManager.Config._check_point_big_level, whose entries
 * map a small level to a stored value. Reward lists and branch strings are turned into item
 * collections once and cached in private fields, as are is_boss_level, next_level and the static
 * MaxPveLevel. ResManager.Config must therefore be loaded before any of these is first read, and
 * later config changes are not seen.
 */
using System;
using System.Collections.Generic;

namespace table
{
    public class CheckPointDefine
    {
        /// <summary>
        /// Caches for the reward properties below. Each stays null until its property is first
        /// read, then holds the result of ItemSystem.ToItems for the matching Reward_ list.
        /// </summary>
        private Dictionary<int, ItemModel> _reward_1_items;
        private Dictionary<int, ItemModel> _reward_2_items;
        private Dictionary<int, ItemModel> _reward_3_items;
        private Dictionary<int, ItemModel> _reward_4_items;
        private Dictionary<int, ItemModel> _reward_5_items;
        private Dictionary<int, ItemModel> _reward_repeate;
        /// <summary>
        /// Nullable caches: HasValue false means not yet computed, so a real false or 0 result is
        /// also cached rather than recomputed.
        /// </summary>
        private bool? _is_boss_level;
        private int? _next_level;
        private Dictionary<int, List<ItemModel>> _reward_branch;
        /// <summary>
        /// Static, so one maximum level is shared by every CheckPointDefine. Once set, no code in
        /// this class clears it.
        /// </summary>
        private static int? _max_pve_level;

        /// <summary> 关卡id </summary>
        public int id = default(int);

        /// <summary> 关卡等级 </summary>
        public int Level = default(int);

        /// <summary> 难度 </summary>
        public int Difficult = default(int);

        /// <summary> 玩家等级 </summary>
        public int PlayerLevel = default(int);

        /// <summary> 胜利经验 </summary>
        public int WinExp = default(int);

        public int PveLevel = default(int);

        public bool CanInvade = default(bool);

        public int MapAssess = default(int);

        /// <summary> 波数 </summary>
        public int WaveCount = default(int);

        public int DoorCount = default(int);

        /// <summary> 第一次通关奖励 </summary>
        public List<string> Brach_reward = new List<string>();

        /// <summary> 重复通关奖励 </summary>
        public List<int> Reward_repeat = new List<int>();

        /// <summary> 星星1奖励 </summary>
        public List<int> Reward_1 = new List<int>();

        /// <summary> 星星2奖励 </summary>
        public List<int> Reward_2 = new List<int>();

        /// <summary> 星星3奖励 </summary>
        public List<int> Reward_3 = new List<int>();

        /// <summary> 星星4奖励 </summary>
        public List<int> Reward_4 = new List<int>();

        /// <summary> 星星5奖励 </summary>
        public List<int> Reward_5 = new List<int>();

        /// <summary> 地图信息 </summary>
        public string MapInfo = string.Empty;

        public string Icon = string.Empty;

        public string Name = string.Empty;

        public string Desc = string.Empty;

        public string UnlockIcon = string.Empty;

        public Dictionary<int, ItemModel> reward_1_items
        {
            get
            {
                if (_reward_1_items == null)
                {
                    // Built on the first read only, so changing Reward_1 afterwards does not
                    // change the returned dictionary. The same pattern applies to reward_2_items
                    // through reward_5_items and to reward_repeate.
                    _reward_1_items = ItemSystem.ToItems(Reward_1);
                }
                return _reward_1_items;
            }
        }

        public Dictionary<int, ItemModel> reward_2_items
        {
            get
            {
                if (_reward_2_items == null)
                {
                    _reward_2_items = ItemSystem.ToItems(Reward_2);
                }
                return _reward_2_items;
            }
        }

        public Dictionary<int, ItemModel> reward_3_items
        {
            get
            {
                if (_reward_3_items == null)
                {
                    _reward_3_items = ItemSystem.ToItems(Reward_3);
                }
                return _reward_3_items;
            }
        }

        public Dictionary<int, ItemModel> reward_4_items
        {
            get
            {
                if (_reward_4_items == null)
                {
                    _reward_4_items = ItemSystem.ToItems(Reward_4);
                }
                return _reward_4_items;
            }
        }

        public Dictionary<int, ItemModel> reward_5_items
        {
            get
            {
                if (_reward_5_items == null)
                {
                    _reward_5_items = ItemSystem.ToItems(Reward_5);
                }
                return _reward_5_items;
            }
        }

        /// <summary> 重复通关奖励 </summary>
        public Dictionary<int, ItemModel> reward_repeate
        {
            get
            {
                if (_reward_repeate == null)
                {
                    _reward_repeate = ItemSystem.ToItems(Reward_repeat);
                }
                return _reward_repeate;
            }
        }

        public int big_level
        {
            get
            {
                // Integer division by 100: Level 1203 gives big_level 12 and small_level 3.
                return Level / 100;
            }
        }

        public int small_level
        {
            get
            {
                return Level % 100;
            }
        }

        public bool is_boss_level
        {
            get
            {
                // True when there is no entry for small_level + 1 in this big level, or when the
                // next entry's definition has Difficult 0. Example: Level 305 is true when big
                // level 3 has no small level 6. Indexing _check_point_big_level[big_level] assumes
                // this checkpoint's own big level is present.
                if (!_is_boss_level.HasValue)
                {
                    // 没有下一关
                    if (!ResManager.Config._check_point_big_level[big_level].ContainsKey(small_level + 1))
                    {
                        _is_boss_level = true;
                    }
                    else
                    {
                        int next_id = ResManager.Config._check_point_big_level[big_level][small_level + 1];
                        if (ResManager.Config.GetBaseCheckPointDefine(next_id).Difficult == 0)
                        {
                            _is_boss_level = true;
                        }
                        else
                        {
                            _is_boss_level = false;
                        }
                    }
                }
                return _is_boss_level.Value;
            }
        }

        public int next_level
        {
            get
            {
                if (!_next_level.HasValue)
                {
                    // Fallback target: Level itself, replaced by the entry for small level 1 of
                    // the next big level when that big level exists. For the final big level the
                    // fallback stays Level.
                    int next = Level;
                    if (ResManager.Config._check_point_big_level.ContainsKey(big_level + 1))
                    {
                        next = ResManager.Config._check_point_big_level[big_level + 1][1];
                    }
                    // Difficult 0 always goes to the fallback. Otherwise the entry for small_level
                    // + 1 is used, unless its _check_point_levels entry contains key 0, in which
                    // case the fallback is used too. Example: Level 204 with Difficult 1 returns
                    // the stored value for 205 if there is one; with no 205 it returns the first
                    // entry of big level 3.
                    if (Difficult == 0)
                    {
                        _next_level = next;
                    }
                    else
                    {
                        if (ResManager.Config._check_point_big_level[big_level].ContainsKey(small_level + 1))
                        {
                            _next_level = ResManager.Config._check_point_big_level[big_level][small_level + 1];
                            if (ResManager.Config._check_point_levels[_next_level.Value].ContainsKey(0))
                            {
                                _next_level = next;
                            }
                        }
                        else
                        {
                            _next_level = next;
                        }
                    }
                }
                return _next_level.Value;
            }
        }

        public bool is_last_level
        {
            get
            {
                // Compares Level with the shared MaxPveLevel, so the first call here also triggers
                // that static scan.
                return Level == MaxPveLevel;
            }
        }


        public Dictionary<int, List<ItemModel>> reward_branch
        {
            get
            {
                if (_reward_branch == null)
                {
                    _reward_branch = new Dictionary<int, List<ItemModel>>();
                    foreach (var item in Brach_reward)
                    {
                        // Each Brach_reward string is a key followed by number pairs:
                        // "2,1001,5,1002,3" gives key 2 with items built from (1001, 5) and (1002,
                        // 3). Empty fields, such as one left by a trailing comma, are skipped.
                        // int.Parse throws FormatException on any other non-number.
                        var parts = item.Split(',');
                        int key = int.Parse(parts[0]);
                        List<ItemModel> _list = new List<ItemModel>();
                        for (int i = 1; i < parts.Length; i += 2)
                        {
                            if (parts[i].Length > 0)
                            {
                                ItemModel _item = new ItemModel(int.Parse(parts[i]), int.Parse(parts[i + 1]));
                                _list.Add(_item);
                            }
                        }
                        // Dictionary.Add throws ArgumentException if two strings start with the
                        // same key.
                        _reward_branch.Add(key, _list);
                    }
                }
                return _reward_branch;
            }
        }

        public static int MaxPveLevel
        {
            get
            {
                if (!_max_pve_level.HasValue)
                {
                    // Looks for a big level with no big_level + 1 key and takes the largest stored
                    // value in it whose _check_point_levels entry lacks key 0; if none qualifies,
                    // the result is 0. If the big-level dictionary is empty, nothing is assigned
                    // and .Value throws InvalidOperationException. If the keys have a gap, the
                    // value from the last such big level enumerated is kept.
                    foreach (var big in ResManager.Config._check_point_big_level.Keys)
                    {
                        if (!ResManager.Config._check_point_big_level.ContainsKey(big + 1))
                        {
                            int max = 0;
                            foreach (var small in ResManager.Config._check_point_big_level[big].Values)
                            {
                                if (small > max && !ResManager.Config._check_point_levels[small].ContainsKey(0))
                                {
                                    max = small;
                                }
                            }
                            _max_pve_level = max;
                        }
                    }
                }
                return _max_pve_level.Value;
            }
        }
    }
}
