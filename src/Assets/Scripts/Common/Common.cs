/*
 * Static helpers shared by UI and data code. They turn game values (seconds, enum members,
 * fixed-point speeds, battle attributes) into localization keys, sprite names or display text.
 * They also parse vector text, compare dotted version strings, order dictionary keys by their
 * values, and convert network item and chest records into local models. No state is kept between
 * calls. Each method reads only its arguments and outside lookups such as UILocalize, UIManager,
 * LuaManager, ResManager and the system language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zalsatra;
using table;

public class Common
{
    public static Sprite GetFlagSprite(int flag)
    {
        // The enum member's name, lowercased, is the sprite key; a flag with no named member
        // yields its digits as the name.
        string spriteKey = ((CountryCode)flag).ToString().ToLower();
        return UIManager.GetSprite(spriteKey);
    }

    public static string TimeShow(int time, bool hidden_second = false)
    {
        // Negative input is clamped, so it prints as zero seconds.
        if (time < 0) time = 0;

        // Splits the total into days, hours, minutes and seconds by division and subtraction; e.g.
        // 3725 gives 0 days, 1 hour, 2 minutes and 5 seconds.
        int count = time;
        int day = count / 86400;
        count = count - (day * 86400);

        int hour = count / 3600;
        count = count - (hour * 3600);

        int minute = count / 60;
        count = count - (minute * 60);

        int second = count;

        // Only the largest nonzero unit and the next one are shown, the smaller padded to two
        // digits: 3725 gives 1 H 02 M with seconds dropped, and 86400 gives 1 D 00 H.
        if (day > 0)
            return day + UILocalize.Get("D") + hour.ToString().PadLeft(2, '0') + UILocalize.Get("H");

        if (hour > 0)
            return hour + UILocalize.Get("H") + minute.ToString().PadLeft(2, '0') + UILocalize.Get("M");

        if (minute > 0)
        {
            // hidden_second only matters in this branch; under one minute the seconds are always
            // shown.
            if (hidden_second)
                return minute + UILocalize.Get("M");
            else
                return minute + UILocalize.Get("M") + second.ToString().PadLeft(2, '0') + UILocalize.Get("S");
        }

        return second + UILocalize.Get("S");
    }

    public static int TimeToCrystal(int time, int code=1)
    {
        // The Lua config function TimeCostCrystal is called with the time and code. Its first
        // result is unboxed as long, so it must come back as an integer type; any other boxed type
        // throws an InvalidCastException. The value is then narrowed to int.
        object[] param = { time, code };
        object[] result = LuaManager.Instance.ConfigCall("TimeCostCrystal", param);
        long value = (long)result[0];

        return (int)value;
    }

    public static string GetMonsterTypeKey(MonsterType monster_type)
    {
        if (monster_type == MonsterType.mob) return "Fight_Tip_Monster_LV1";
        if (monster_type == MonsterType.normal) return "Fight_Tip_Monster_LV2";
        if (monster_type == MonsterType.elite) return "Fight_Tip_Monster_LV3";
        if (monster_type == MonsterType.boss) return "Fight_Tip_Monster_LV4";

        // Any type outside the four mapped ones falls back to its enum name instead of a key.
        return monster_type.ToString();
    }

    // 获取怪物正在攻击的兵种 Key
    public static string GetMonsterAirKey(int code)
    {
        // Every nonzero code counts as air.
        if (code == 0) return "Fight_Tip_Monster_Landforce";
        return "Fight_Tip_Monster_Airforce";
    }

    public static string GetTowerAirKey(int code)
    {
        // Codes other than 0 and 1 all map to the in-air key.
        if (code == 0) return "Fight_Tip_Tower_Myself";
        if (code == 1) return "Fight_Tip_Tower_land";
        return "Fight_Tip_Tower_Intheair";
    }

    public static string GetHeroAirKey(int code)
    {
        // Code 0 reuses the tower's Myself key.
        if (code == 0) return "Fight_Tip_Tower_Myself";
        if (code == 1) return "Fight_Tip_Hero_land";
        return "Fight_Tip_Hero_Intheair";
    }

    public static string GetDifficultKey(int dif)
    {
        // e.g. dif 3 gives Pve_Lv_3.
        return "Pve_Lv_" + dif;
    }

    public static string GetAttackSprite(DamageType type)
    {
        string sprite = string.Empty;
        // Real and None share the same sprite; any other value returns an empty string.
        if (type == DamageType.Physic) sprite = "info_att1";
        else if (type == DamageType.Magic) sprite = "info_att2";
        else if (type == DamageType.Real) sprite = "info_att3";
        else if (type == DamageType.None) sprite = "info_att3";

        return sprite;
    }

    public static string GetAttackSprite(BattleAttribute type)
    {
        string sprite = string.Empty;
        // Each attribute is mapped to a damage type and resolved by the other overload; unmatched
        // attributes return an empty string.
        if (type == BattleAttribute.AttackPhysics) sprite = GetAttackSprite(DamageType.Physic);
        else if (type == BattleAttribute.AttackMagic) sprite = GetAttackSprite(DamageType.Magic);
        else if (type == BattleAttribute.AttackReal) sprite = GetAttackSprite(DamageType.Real);
        else if (type == BattleAttribute.None) sprite = GetAttackSprite(DamageType.None);

        return sprite;
    }

    public static string GetTowerStyleSprite(TowerStyle tower_style)
    {
        // Uses the enum's integer value, e.g. a style whose value is 2 gives type2.
        return "type" + (int)tower_style;
    }

    public static string GetTowerStyleTextKey(TowerStyle tower_style)
    {
        return "Tech_Type" + (int)tower_style;
    }

    public static string GetMoveSpeedTextKey(Fix64 value)
    {
        string text = string.Empty;

        // Bands are compared on the raw fixed-point value, each 1229 raw units wide; e.g. raw 4000
        // falls in 3481 to 4709 and gives MoveSpeed3. A negative raw value matches no band and
        // returns an empty string.
        if (value.RawValue >= 5939L) text = "Fight_Tip_MoveSpeed5";
        else if (value.RawValue >= 4710L && value.RawValue < 5939L) text = "Fight_Tip_MoveSpeed4";
        else if (value.RawValue >= 3481L && value.RawValue < 4710L) text = "Fight_Tip_MoveSpeed3";
        else if (value.RawValue >= 2252L && value.RawValue < 3481L) text = "Fight_Tip_MoveSpeed2";
        else if (value.RawValue >= 0L && value.RawValue < 2252L) text = "Fight_Tip_MoveSpeed1";

        return text;
    }

    public static string GetAttackSpeedTextKey(Fix64 value)
    {
        string text = string.Empty;

        // The scale runs opposite to move speed: higher raw values give lower-numbered keys, e.g.
        // raw 7000 gives AttackSpeed2. A negative raw value returns an empty string.
        if (value.RawValue >= 7372L) text = "Fight_Tip_AttackSpeed1";
        else if (value.RawValue >= 6144L && value.RawValue < 7372L) text = "Fight_Tip_AttackSpeed2";
        else if (value.RawValue >= 4915L && value.RawValue < 6144L) text = "Fight_Tip_AttackSpeed3";
        else if (value.RawValue >= 3686L && value.RawValue < 4915L) text = "Fight_Tip_AttackSpeed4";
        else if (value.RawValue >= 0L && value.RawValue < 3686L) text = "Fight_Tip_AttackSpeed5";

        return text;

    }

    public static LanguageType GetDefaultByUnityLanguage()
    {
        // Logs the detected language on every call.
        UnityEngine.Debug.Log("系统语言:" + UnityEngine.Application.systemLanguage);

        // Only Chinese and ChineseSimplified map to Chinese, and ChineseTraditional to
        // Chinese_Hongkong; every other listed language and any unlisted one gives English.
        switch (UnityEngine.Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified: return LanguageType.Chinese;
            case SystemLanguage.Russian: return LanguageType.English;
            case SystemLanguage.Turkish: return LanguageType.English;
            case SystemLanguage.Catalan: return LanguageType.English;
            case SystemLanguage.ChineseTraditional: return LanguageType.Chinese_Hongkong;
            case SystemLanguage.Estonian: return LanguageType.English;
            case SystemLanguage.Arabic: return LanguageType.English;
            case SystemLanguage.Latvian: return LanguageType.English;
            case SystemLanguage.SerboCroatian: return LanguageType.English;
            case SystemLanguage.Lithuanian: return LanguageType.English;
            case SystemLanguage.Korean: return LanguageType.English;
            case SystemLanguage.Hungarian: return LanguageType.English;
            case SystemLanguage.Hebrew: return LanguageType.English;
            case SystemLanguage.Dutch: return LanguageType.English;
            case SystemLanguage.Unknown: return LanguageType.English;
            case SystemLanguage.Japanese: return LanguageType.English;
            case SystemLanguage.Icelandic: return LanguageType.English;
            case SystemLanguage.Polish: return LanguageType.English;
            case SystemLanguage.Thai: return LanguageType.English;
            case SystemLanguage.French: return LanguageType.English;
            case SystemLanguage.Spanish: return LanguageType.English;
            case SystemLanguage.English: return LanguageType.English;
            case SystemLanguage.Greek: return LanguageType.English;
            case SystemLanguage.Czech: return LanguageType.English;
            case SystemLanguage.Slovenian: return LanguageType.English;
            case SystemLanguage.Portuguese: return LanguageType.English;
            case SystemLanguage.Chinese: return LanguageType.Chinese;
            case SystemLanguage.Italian: return LanguageType.English;
            case SystemLanguage.Slovak: return LanguageType.English;
            case SystemLanguage.German: return LanguageType.English;
            case SystemLanguage.Finnish: return LanguageType.English;
            case SystemLanguage.Indonesian: return LanguageType.English;
            case SystemLanguage.Romanian: return LanguageType.English;
            case SystemLanguage.Danish: return LanguageType.English;
            case SystemLanguage.Vietnamese: return LanguageType.English;
            case SystemLanguage.Norwegian: return LanguageType.English;
            case SystemLanguage.Ukrainian: return LanguageType.English;
            case SystemLanguage.Swedish: return LanguageType.English;
            case SystemLanguage.Belarusian: return LanguageType.English; ;
        }

        return LanguageType.English;
    }

    public static bool CompareVersion(string old_version, string new_version)
    {
        // Returns true only when new_version is strictly greater, comparing segment by segment as
        // numbers, so 1.10 beats 1.9. Equal versions and versions with different segment counts
        // give false.
        string[] old_list = old_version.Split('.');
        string[] new_list = new_version.Split('.');
        if (old_list.Length != new_list.Length) return false;

        for (int i = 0; i < old_list.Length; i++)
        {
            int old_value = 0;
            // A segment that is not a number parses as 0.
            int.TryParse(old_list[i], out old_value);
            int new_value = 0;
            int.TryParse(new_list[i], out new_value);
            if (new_value > old_value) return true;
            if (new_value < old_value) return false;
        }

        return false;
    }

    public static int PlatForm
    {
        get
        {
            // A fixed value, the same on every call.
            return 3;
        }

    }

    public static string PlatFormString
    {
        get
        {
            // A fixed enum name, independent of the actual runtime platform.
            return EPlatForm.android.ToString();
        }
    }

    public static int GetTechPiecesItemId(int tech_type)
    {
        // If no item is configured for the tech type, it logs and returns 0, so callers should
        // read 0 as no piece item.
        ItemDefine cfg = ResManager.Config.GetItemByTechType(tech_type);
        if (cfg != null)
            return ResManager.Config.GetItemByTechType(tech_type).id;
        else
        {
            Debug.Log("没有配置科技" + tech_type + "的碎片");
            return 0;
        }
    }

    public static string CheckStringIllegal(string value)
    {
        return string.Empty;
    }

    public static Vector2 ParseVector2(string value)
    {
        // Strips parentheses and splits on commas, e.g. "(1.5, 2)" becomes 1.5 and 2. float.Parse
        // uses the current culture and accepts the leading space. Missing components throw and
        // extra ones are ignored.
        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] values = value.Split(',');

        // A Vector3 with z 0 is built and implicitly converted to Vector2.
        return new Vector3(float.Parse(values[0]), float.Parse(values[1]));
    }


    public static Vector3 ParseVector3(string value)
    {
        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] values = value.Split(',');

        // Needs at least three components after the split.
        return new Vector3(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]));
    }

    public static Vector4 ParseVector4(string value)
    {
        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] values = value.Split(',');

        // Needs at least four components after the split.
        return new Vector4(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]), float.Parse(values[3]));
    }

    public static List<int> Sort(Dictionary<int, int> param, bool bigger = true)
    {
        // Keys and values are kept in parallel lists, and every swap moves both, so each key stays
        // paired with its value.
        List<int> data1 = new List<int>();
        List<int> data2 = new List<int>();

        foreach (int key in param.Keys)
        {
            data1.Add(key);
            data2.Add(param[key]);
        }

        // When an adjacent pair is out of order it is swapped and the scan restarts from the
        // start. Only keys are returned, in descending value order when bigger is true and
        // ascending otherwise. Equal values are never swapped. An empty dictionary skips the loop
        // and yields an empty list.
        for (int i = 0; i < data2.Count - 1; i++)
        {
            if (bigger && data2[i] < data2[i + 1] || !bigger && data2[i] > data2[i + 1])
            {
                int value = data2[i];
                data2[i] = data2[i + 1];
                data2[i + 1] = value;

                int key = data1[i];
                data1[i] = data1[i + 1];
                data1[i + 1] = key;

                // The loop's increment brings i back to 0, restarting the scan.
                i = -1;
            }
        }

        return data1;
    }

    /// <summary>
    /// Same restart-on-swap ordering as the int-keyed overload, for string keys.
    /// </summary>
    public static List<string> Sort(Dictionary<string, int> param, bool bigger = true)
    {
        List<string> data1 = new List<string>();
        List<int> data2 = new List<int>();

        foreach (string key in param.Keys)
        {
            data1.Add(key);
            data2.Add(param[key]);
        }

        for (int i = 0; i < data2.Count - 1; i++)
        {
            if (bigger && data2[i] < data2[i + 1] || !bigger && data2[i] > data2[i + 1])
            {
                int value = data2[i];
                data2[i] = data2[i + 1];
                data2[i + 1] = value;

                string key = data1[i];
                data1[i] = data1[i + 1];
                data1[i + 1] = key;

                i = -1;
            }
        }

        return data1;
    }

    public static string[] StringListToArray(List<string> objs)
    {
        // Copies element by element into a new array of equal length.
        string[] strs = new string[objs.Count];
        for (int i = 0; i < objs.Count; i++)
        {
            strs[i] = objs[i];
        }
        return strs;
    }

    public static List<ItemModel> ConvertToItemModels(IEnumerable<SprotoType.player.Item> items)
    {
        // A null input gives an empty list, so callers never receive null.
        if (items == null)
        {
            return new List<ItemModel>();
        }

        // Ids and counts are narrowed to int for each ItemModel.
        return items.Select(x => new ItemModel((int)x.id, (int)x.count)).ToList();
    }

    public static List<Chest> ConverToChestList(IEnumerable<SprotoType.player.Chest> chests)
    {
        if (chests == null)
        {
            return new List<Chest>();
        }

        // Each chest's items go through ConvertToItemModels, so a chest with null items gets an
        // empty list.
        var result = new List<Chest>();

        foreach (var chest in chests)
        {
            result.Add(new Chest
            {
                id = (int)chest.id,
                items = ConvertToItemModels(chest.items)
            }); ;
        }

        return result;
    }

    /// <summary>
    /// 返回限制在范围内的位置
    /// </summary>
    public static Vector2 NewPositionInRange(Vector2 position, Vector2 range_x, Vector2 range_y)
    {
        // Each range vector holds the upper bound in x and the lower bound in y; e.g. with range_x
        // (10, -10), an x of 15 becomes 10 and -12 becomes -10.
        if (position.x > range_x.x)
        {
            position.x = range_x.x;
        }
        else if (position.x < range_x.y)
        {
            position.x = range_x.y;
        }

        // The y axis is clamped the same way, independently of x.
        if (position.y > range_y.x)
        {
            position.y = range_y.x;
        }
        else if (position.y < range_y.y)
        {
            position.y = range_y.y;
        }
        return position;
    }
}
