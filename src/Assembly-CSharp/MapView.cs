using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图的表现：英雄的行军路线标记（已确认的和正在规划的）、路标，以及取消规划。
/// The battle root of each side carries one (BattleLoadController adds it); Map calls Init and RefreshPath,
/// the battle panel calls SetRoadSignVisible and CancelMove. Nothing here changes the simulation except
/// CancelMove, which drops the planned (not yet recorded) part of the path.
/// </summary>
public class MapView : MonoBehaviour
{
    private Battle battle;
    private Map map;
    private readonly List<GameObject> pathMarks = new List<GameObject>();

    public void Init(Battle battle)
    {
        this.battle = battle;
        map = battle.Map;
        RefreshPath();
    }

    /// <summary> 重画路线：有效段与规划段各用一种标记 </summary>
    public void RefreshPath()
    {
        if (map == null)
        {
            return;
        }
        int count = map.Path.Count;
        while (pathMarks.Count < count)
        {
            var go = new GameObject("path");
            go.transform.parent = transform;
            pathMarks.Add(go);
        }
        for (int i = 0; i < pathMarks.Count; i++)
        {
            var go = pathMarks[i];
            if (i >= count)
            {
                go.SetActive(false);
                continue;
            }
            var grid = map.Path[i];
            go.name = (i <= map.ValidEndIndex ? "path_" : "plan_") + grid.x + "_" + grid.y;
            go.transform.localPosition = new Vector3(grid.x, 0.02f, grid.y);
            go.SetActive(true);
        }
    }

    /// <summary> 路标放在路线终点 </summary>
    public void SetRoadSignVisible(bool visible)
    {
        if (battle == null || battle.Hero == null || battle.Hero.RoadSign == null)
        {
            return;
        }
        var end = map.GetPathEndPoint(false);
        battle.Hero.SetRoadSignPosition(new Vector3(end.x, 0, end.y));
        battle.Hero.SetRoadSignVisible(visible);
    }

    /// <summary> 取消规划中的移动：路线回到有效终点，行动点复原 </summary>
    public void CancelMove()
    {
        if (map == null)
        {
            return;
        }
        if (map.HasTempMove())
        {
            map.Move(null);
        }
        if (battle.Hero != null)
        {
            battle.Hero.Prop.MovePoint = battle.Hero.Prop.OrigalMovePoint;
        }
        RefreshPath();
        SetRoadSignVisible(false);
    }
}
