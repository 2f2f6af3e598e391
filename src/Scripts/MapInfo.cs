/*
 * Holds the state of one loaded battle map: bounds, paths, grid cells grouped by side, and enemy,
 * weather and event data. Its only logic derives a few values: the centre of the actual bounds,
 * the path endpoints, a growing bounding box and the starting gold.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
public class MapInfo
{
    public int MapId;
    public string FileName;
    public EnumMapType MapType;
    public int MapX;
    public int MapY;
    public int MapLeft;
    public int MapRight;
    public int MapUp;
    public int MapDown;
    public Vector2 MapCenterPos
    {
        // Midpoint of the actual bounds, using float division so odd spans keep the half. For
        // example, L=0, R=9, U=10 and D=0 give (4.5, 5).
        get { return new Vector2((ActualMapR + ActualMapL)/2f, (ActualMapU + ActualMapD)/2f); }
    }
    public List<BattleGrid> PathList;
    public int BattleSide;
    public string[] WeatherPara;
    public EnumMapAir CurrentMapAir;
    public int ActualMapL;
    public int ActualMapR;
    public int ActualMapU;
    public int ActualMapD;
    public List<MapGridInfo> MapGridInfoList = new List<MapGridInfo>();
    public List<MapGridInfo> MapGridSelfList = new List<MapGridInfo>();
    public List<MapGridInfo> MapGridEnemyList = new List<MapGridInfo>();
    public List<MapGridInfo> MapGridNeutralList = new List<MapGridInfo>();
    public MapEnemyInfos MapEnemyInfos;
    public bool Invade;
    public bool InvadeBoss;
    public BattleGrid MinBounds;
    public BattleGrid MaxBounds;
    public HashSet<EnumMapType> MapTypes = new HashSet<EnumMapType>();
    public List<BattleGrid> PathListA = new List<BattleGrid>();
    public List<BattleGrid> PathListB = new List<BattleGrid>();
    public Dictionary<int, List<BattleGrid>> ExtraPathDic=new Dictionary<int, List<BattleGrid>>();
    public MapLimitInfos MapLimitInfos = new MapLimitInfos();
    public Dictionary<int, Fix64> WaveDifficultDic = new Dictionary<int, Fix64>();
    public Dictionary<Vector2, GameObject> PathDicA = new Dictionary<Vector2, GameObject>();
    public Dictionary<Vector2, GameObject> PathDicB = new Dictionary<Vector2, GameObject>();
    public List<MapWeatherController> WeatherList = new List<MapWeatherController>();

    /// <summary>
    /// Looks up a cell's info by its grid coordinate.
    /// </summary>
    public Dictionary<BattleGrid,MapGridInfo> PosMgifDic = new Dictionary<BattleGrid, MapGridInfo>();

    public List<BrushInfo> MapBrushInfoList = new List<BrushInfo>();

    public MapEventInfos EventInfos = new MapEventInfos();

    /// <summary>
    /// First entry of PathList. Throws if PathList is empty.
    /// </summary>
    public BattleGrid GetFirstPathPos()
    {
        return PathList[0];
    }

    /// <summary>
    /// Last entry of PathList, the other end from GetFirstPathPos. Throws if PathList is empty.
    /// </summary>
    public BattleGrid GetHeroPathPos()
    {
        return PathList[PathList.Count - 1];
    }

    /// <summary>
    /// Widens the box so it includes (x, y); the box never shrinks and starts from whatever
    /// MinBounds and MaxBounds already hold. For example, with Min (2,3) and Max (5,5), calling
    /// SetBounds(7,1) gives Min (2,1) and Max (7,5).
    /// </summary>
    public void SetBounds(int x, int y)
    {
        MinBounds.x = x < MinBounds.x ? x : MinBounds.x;
        MinBounds.y = y < MinBounds.y ? y : MinBounds.y;
        MaxBounds.x = x > MaxBounds.x ? x : MaxBounds.x;
        MaxBounds.y = y > MaxBounds.y ? y : MaxBounds.y;
    }

    /// <summary>
    /// Starting resource count, taken from the first enemy entry. It is 0 when that list is null or
    /// empty, and MapEnemyInfos itself must already be set.
    /// </summary>
    public int InitGold
    {
        get
        {
            if (MapEnemyInfos.EnemyInfoList != null && MapEnemyInfos.EnemyInfoList.Count > 0)
            {
                return MapEnemyInfos.EnemyInfoList[0].InitResourceNum;
            }
            return 0;
        }
    }
}
