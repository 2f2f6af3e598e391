/*
 * Tracks a unit's tags as reference counts and answers tag queries about it. AddTags and
 * RemoveTags adjust the counts, so a tag stays until every add is matched by a remove, while
 * CleanTags drops it outright. The static tables group tags for IsTeam.
 */
using System;
using System.Collections.Generic;

public class TagMrg
{
    private Unit unit;
    public Dictionary<int, int> Tags = new Dictionary<int, int>();

    private static Dictionary<int, int> Tag2Group = new Dictionary<int, int>()
    {
        {1,1}, {2,1}, {3,1}, {4,1}, {5,1},
        {6,2}, {7,2}, {8,2}, {9,2},
        {10,3}, {12,3}, {11,3},
    };
    private static Dictionary<int, List<int>> GroupTags = new Dictionary<int, List<int>>()
    {
        {1, new List<int>() { 1, 2, 3, 4, 5 } },
        {2, new List<int>() { 6, 7, 8, 9 } },
        {3, new List<int>() { 10, 12, 11, 4, 5 } },
    };

    public TagMrg(Unit unit)
    {
        this.unit = unit;
    }

    /// <summary>
    /// An empty request matches, and tag 23 is skipped. Any other requested tag the unit lacks is
    /// excused only if the unit holds another requested tag from the same group. With unit tags {2,
    /// 6}, {1, 6} fails and {1, 2, 6} passes. A missing tag absent from Tag2Group throws
    /// KeyNotFoundException.
    /// </summary>
    public bool IsTeam(ICollection<int> teams)
    {
        if (teams.Count == 0)
        {
            return true;
        }

        foreach (var t in teams)
        {
            if (t == 23)
            {
                continue;
            }

            if (!Tags.ContainsKey(t))
            {
                var fg = false;
                var groupId = Tag2Group[t];
                var cur = GroupTags[groupId];
                foreach (var c in cur)
                {
                    if (Tags.ContainsKey(c) && teams.Contains(c))
                    {
                        fg = true;
                        break;
                    }
                }
                if (!fg)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// All-of check; an empty set gives true.
    /// </summary>
    public bool HasTags(ICollection<int> tags)
    {
        foreach (var t in tags)
        {
            if (!Tags.ContainsKey(t))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any-of check; tag 23 also matches when source is this unit itself.
    /// </summary>
    public bool HasExceptTags(ICollection<int> tags, Unit source)
    {
        if (tags.Contains(23))
        {
            if (source == unit)
            {
                return true;
            }
        }

        foreach (var t in tags)
        {
            if (Tags.ContainsKey(t))
            {
                return true;
            }
        }
        return false;
    }

    public bool HasTag(int tag)
    {
        return Tags.ContainsKey(tag);
    }

    public void AddTags(ICollection<int> tags)
    {
        foreach (var t in tags)
        {
            int num;
            if (Tags.TryGetValue(t, out num))
            {
                Tags[t] = num + 1;
            }
            else
            {
                Tags[t] = 1;
            }
        }
    }

    /// <summary>
    /// Tags not held are ignored, and a count of 1 removes the tag.
    /// </summary>
    public void RemoveTags(ICollection<int> tags)
    {
        foreach (var t in tags)
        {
            int num;
            if (Tags.TryGetValue(t, out num))
            {
                if (num == 1)
                {
                    Tags.Remove(t);
                }
                else
                {
                    Tags[t] = num - 1;
                }
            }
        }
    }

    /// <summary>
    /// Removes the tags whatever their count.
    /// </summary>
    public void CleanTags(ICollection<int> tags)
    {
        foreach (var t in tags)
        {
            Tags.Remove(t);
        }
    }
}
