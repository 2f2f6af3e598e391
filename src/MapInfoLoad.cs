/*
 * Parses a map string into a MapInfo and builds the map's scene objects from it. StringToData
 * splits the string on '^' into sections: base info, grid cells, roads, roguelike point events,
 * limit events, enemy waves and difficulty. It hands each section to its own Init method in that
 * order, then PresetMapInfo derives walkability and fills empty cells. GenerateWorld is a
 * coroutine that loads resources for the collected map types and places the background, weather,
 * brushes and doorway under the given transform. ParaToDic and DicToParaStr convert parameter
 * strings to and from dictionaries.
 */
using System.Collections;
using table;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

//设置MapInfo  加载地图资源	
public class MapInfoLoad
{
    /// <summary>
    /// 将载入的数据转换为mapInfo
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public MapInfo StringToData(string data, int battleSide = 0)
    {
        // battleSide selects which side's grid group and path list are used; GenerateWorld adds
        // the background, water and weather only when it is 0.
        MapInfo mif = new MapInfo();
        mif.BattleSide = battleSide;
        mif.MapEnemyInfos = new MapEnemyInfos();
        // temp[0] holds base info, temp[1] grids, temp[2] roads, temp[3] roguelike events, temp[4]
        // limit events, temp[5] enemy waves and temp[6] difficulty; the Init methods for temp[2]
        // onward check temp.Length, so trailing sections may be left out.
        string[] temp = data.Split('^');
        // Base fields are '*'-separated: file name, map type, width, height and id, optionally
        // followed by the air type, comma-separated weather parameters and comma-separated
        // up,down,left,right bounds.
        string[] baseInfo = temp[0].Split('*');
        mif.FileName = baseInfo[0];
        mif.MapType = (EnumMapType)int.Parse(baseInfo[1]);
        mif.MapX = int.Parse(baseInfo[2]);
        mif.MapY = int.Parse(baseInfo[3]);
        mif.MapId = int.Parse(baseInfo[4]);
        // With only the five basic fields the bounds cover the whole map, e.g. MapX 20 and MapY 12
        // give left 0, right 20, down 0, up 12; otherwise fields 5 to 7 are all read.
        if (baseInfo.Length < 6)
        {
            mif.MapUp = mif.MapY;
            mif.MapDown = 0;
            mif.MapLeft = 0;
            mif.MapRight = mif.MapX;
        }
        else
        {
            mif.CurrentMapAir = (EnumMapAir)int.Parse(baseInfo[5]);
            // GenerateWorld later splits each weather entry on '_' into four integers, one entry
            // per weather child object.
            mif.WeatherPara = baseInfo[6].Split(',');
            string[] playerInfo = baseInfo[7].Split(',');
            mif.MapUp = int.Parse(playerInfo[0]);
            mif.MapDown = int.Parse(playerInfo[1]);
            mif.MapLeft = int.Parse(playerInfo[2]);
            mif.MapRight = int.Parse(playerInfo[3]);
        }

        //============================== 设置Grid数据 ==============================
        //先处理A方数据
        if (temp[1].Contains("@"))//特殊判断，认为是两军对战的地图
        {
            //重新划分A,B方名称
            string[] sideArrayA = temp[1].Split('@')[0].Split('#');
            string[] sideArrayB = temp[1].Split('@')[1].Split('#');
            string[] sideArrayC = temp[1].Split('@')[2].Split('#');
            // The grid section is split by '@' into three '#'-separated groups; battleSide 0, 1 or
            // any other value picks the first, second or third group and tags its cells with side
            // 0, 1 or 2.
            if(battleSide == 0)
            {
                InitEveryGridInfo(sideArrayA, mif, 0);
            }
            else if(battleSide == 1)
            {
                InitEveryGridInfo(sideArrayB, mif, 1);
            }
            else
            {
                InitEveryGridInfo(sideArrayC, mif, 2);
            }
        }
        else
        {
            // Without '@' every cell belongs to side 0.
            string[] array = temp[1].Split('#');
            InitEveryGridInfo(array, mif,0);
        }
        //设置行军路径
        InitRoadInfo(temp,mif);
        //设置特殊肉鸽点事件
        InitObjEventInfoes(temp, mif);
        //设置限时事件
        InitLimitEventInfoes(temp, mif);
        //设置怪物出生信息
        InitEnemyInfoes(temp, mif);
        //设置刷怪参数
        InitDifficultValue(temp, mif);

        // PresetMapInfo must run after all cells are read, because it sorts each cell's brushes
        // and fills the empty coordinates of the bounds rectangle that GenerateWorld and IsEdge
        // look up.
        PresetMapInfo(mif);

        return mif;
    }

    /// <summary>
    /// 提供选择关卡预览界面的简化数据转换
    /// </summary>
    public MapInfo StringToDataForUI(string data)
    {
        // Only the limit and enemy-wave sections are parsed, so the grid, path and bounds fields
        // of the result stay at their defaults; this is enough for a level preview.
        MapInfo mif = new MapInfo();
        mif.MapEnemyInfos = new MapEnemyInfos();
        string[] temp = data.Split('^');
        InitLimitEventInfoes(temp, mif);
        InitEnemyInfoes(temp, mif);
        return mif;
    }

    //初始化每一个格子（网格的一小块）
    private void InitEveryGridInfo(string[] Info, MapInfo mif, int side)
    {
        // Entries are read in order and the first empty entry ends the loop, so a trailing '#' or
        // anything after an empty entry is ignored.
        for (int i = 0; i < Info.Length; i++)
        {
            MapGridInfo mgif = new MapGridInfo();
            if (string.IsNullOrEmpty(Info[i]))
            {
                break;
            }
            //GridPosX*GridPosY*画刷%画刷*screen_x,screen_y*trigger_id,trigger_id;
            //添加物件
            string[] gridInfo = Info[i].Split('*');
            int x = int.Parse(gridInfo[0]);
            int y = int.Parse(gridInfo[1]);
            mgif.GridPosX = x;
            mgif.GridPosY = y;
            mgif.SelfSide = side; //这个格子属于哪边

            mif.SetBounds(x, y); //存储当前mapinfo的边界信息

            string[] gridInfoArray = gridInfo[2].Split('*')[0].Split('%');
            // gridInfo[2] holds the '%'-separated brush list; a cell whose brush field is empty is
            // skipped entirely and never enters the grid lists or PosMgifDic.
            if (!string.IsNullOrEmpty(gridInfo[2]))
            {
                for (int i2 = 0; i2 < gridInfoArray.Length; i2++)
                {
                    BrushInfo bi = new BrushInfo();
                    string[] brushInfo = gridInfoArray[i2].Split(',');
                    bi.Layer = int.Parse(brushInfo[0]);
                    bi.BrushType = (EnumBrushType)int.Parse(brushInfo[1]);
                    bi.PicNum = int.Parse(brushInfo[2]);
                    // Only real brushes widen the ActualMap extents, so a cell holding nothing but
                    // none brushes does not count toward the drawn area.
                    if (bi.BrushType != EnumBrushType.none)
                    {
                        if (mif.ActualMapL > mgif.GridPosX)
                            mif.ActualMapL = mgif.GridPosX;
                        if (mif.ActualMapR < mgif.GridPosX)
                            mif.ActualMapR = mgif.GridPosX;
                        if (mif.ActualMapU < mgif.GridPosY)
                            mif.ActualMapU = mgif.GridPosY;
                        if (mif.ActualMapD > mgif.GridPosY)
                            mif.ActualMapD = mgif.GridPosY;
                    }

                    // Decoration brush types keep their map type in field 5 and all others in
                    // field 3; when that field is absent the brush inherits mif.MapType, e.g. a
                    // non-decoration brush written as three fields "layer,type,pic" gets the map's
                    // own type.
                    if (bi.BrushType == EnumBrushType.NineDecorate || bi.BrushType == EnumBrushType.FourDecorate || bi.BrushType == EnumBrushType.WaterFourDecorate)
                    {
                        //1_74_2_1_五格装饰物
                        if (brushInfo.Length >= 6)
                        {
                            bi.MapType = (EnumMapType) int.Parse(brushInfo[5]);
                        }
                        else
                        {
                            bi.MapType = mif.MapType;
                        }
                    }
                    else if (brushInfo.Length >= 4)
                    {
                        bi.MapType = (EnumMapType)int.Parse(brushInfo[3]);
                    }

                    else
                        bi.MapType = mif.MapType;

                    // Grid x goes into Vector2.x and grid y into Vector2.y; GenerateWorld maps
                    // these onto world x and z.
                    bi.Pos = new Vector2(mgif.GridPosX, mgif.GridPosY);
                    mgif.BrushObjInfoList.Add(bi);

                    // The same BrushInfo object is held by the cell's list and by the map-wide
                    // list, so the obj that GenerateWorld assigns through the map-wide list is
                    // also visible through the cell.
                    mif.MapBrushInfoList.Add(bi);
                }

                //事件
                if (!string.IsNullOrEmpty(gridInfo[3]))
                {
                    // Each comma-separated id is parsed and appended in order to the cell's
                    // EventIdList.
                    string[] eventIdList = gridInfo[3].Split(',');
                    for (int j = 0; j < eventIdList.Length; j++)
                    {
                        mgif.EventIdList.Add(int.Parse(eventIdList[j]));
                    }
                }


                // Every kept cell also adds a layer-0 none brush at its position, to the map-wide
                // list only and not to the cell's own BrushObjInfoList.
                BrushInfo bf_water = new BrushInfo
                {
                    Pos = new Vector2(x, y),
                    Layer = 0,
                    BrushType = EnumBrushType.none
                };
                mif.MapBrushInfoList.Add(bf_water);

                mif.MapGridInfoList.Add(mgif);

                // Side 0 cells go to the self list, side 1 cells to the enemy list and any other
                // side to the neutral list; every kept cell also goes into MapGridInfoList and is
                // keyed by its coordinates in PosMgifDic.
                if (side == 0)
                {
                    mif.MapGridSelfList.Add(mgif);
                }
                else if (side == 1)
                {
                    mif.MapGridEnemyList.Add(mgif);
                }
                else
                {
                    mif.MapGridNeutralList.Add(mgif);
                }

                mif.PosMgifDic.Add(new BattleGrid(x, y), mgif);
            }
        }
    }

    //初始化路径
    private void InitRoadInfo(string[]temp,MapInfo mif)
    {
        // The road section is read only when at least three '^' sections were given.
        if (temp.Length >= 3)
        {
            //分开
            string[] pathListA;
            string[] pathListB;
            // '@' splits the road section: group 0 is path A, group 1 is path B, and the groups
            // from index 2 on are extra routes; each path is a '%' list of "x,y" points.
            if (temp[2].Contains("@"))
            {
                pathListA = temp[2].Split('@')[0].Split('%');
                pathListB = temp[2].Split('@')[1].Split('%');
            }
            else
            {
                pathListA = temp[2].Split('%');
                pathListB = null;
            }

            // A path of two or fewer points is only logged, and none of its points are added.
            if (pathListA.Length > 2) //必须有基础起始点
            {
                for (int i = 0; i < pathListA.Length; i++)
                {
                    string[] gridPos = pathListA[i].Split(',');

                    mif.PathListA.Add(new BattleGrid(int.Parse(gridPos[0]), int.Parse(gridPos[1])));
                }
            }
            else
            {
                BattleLog.Log("PathListA文件没有路径信息！！！！！！");
            }

            if (pathListB != null && pathListB.Length > 2)
            {
                for (int i = 0; i < pathListB.Length; i++)
                {
                    string[] gridPos = pathListB[i].Split(',');
                    mif.PathListB.Add(new BattleGrid(int.Parse(gridPos[0]), int.Parse(gridPos[1])));
                }
            }
            else
            {
                BattleLog.Log("PathListB文件没有路径信息！！！！！！");
            }

            // Side 0 walks path A and any other side walks path B; GenerateWorld reads PathList[0]
            // as the spawn point, so the chosen list needs at least one point.
            mif.PathList = mif.BattleSide == 0 ? mif.PathListA : mif.PathListB;

            //初始化额外路线
            string[] temprootsinfo = temp[2].Split('@');
            // Extra routes are keyed from 1: the third '@' group becomes key 1 and the fourth key
            // 2, and a group of one character or fewer is skipped without shifting the keys of
            // later groups.
            if (temprootsinfo.Length >= 3)
            {
                for (int i = 2; i < temprootsinfo.Length; i++)
                {
                    if (temprootsinfo[i].Length > 1)
                    {
                        mif.ExtraPathDic.Add(i - 1, new List<BattleGrid>());
                        string[] gridinfos = temprootsinfo[i].Split('%');
                        for (int j = 0; j < gridinfos.Length; j++)
                        {
                            string[] gridPos = gridinfos[j].Split(',');
                            mif.ExtraPathDic[i - 1].Add(new BattleGrid(int.Parse(gridPos[0]), int.Parse(gridPos[1])));
                        }
                    }
                }
            }
        }
    }

    //初始化肉鸽点事件
    private void InitObjEventInfoes(string[]temp,MapInfo mif)
    {
        if (temp.Length < 4) return;

        //数据格式 type,x,y,str:type2,x2,y2,str2
        string[] roguelike_info = temp[3].Split(':');
        if (string.IsNullOrEmpty(roguelike_info[0])) return;

        // Entries whose cell is not in PosMgifDic are dropped, so this must run after
        // InitEveryGridInfo; IndexId still comes from the entry's position, so with three entries
        // of which the second is dropped, the ids are 1 and 3.
        for (int i = 0; i < roguelike_info.Length; i++)
        {
            string[] gridInfo = roguelike_info[i].Split(',');
            ObjEventInfo info = new ObjEventInfo();
            info.BrushType = (EnumBrushType)int.Parse(gridInfo[0]);
            info.X = int.Parse(gridInfo[1]);
            info.Y = int.Parse(gridInfo[2]);

            //操蛋BUG... 有时候地图上根本没有对应格子，就不添加进去了
            if (!mif.PosMgifDic.ContainsKey(new BattleGrid(info.X, info.Y))) continue;

            info.EventStr = gridInfo[3];
            info.Name = info.BrushType.ToString();
            info.IndexId = i + 1;

            mif.SetBounds(info.X, info.Y);
            mif.EventInfos.ObjEventInfoList.Add(info);
            // ObjEventObjIdDic gives lookup by IndexId alongside the ordered list.
            mif.EventInfos.ObjEventObjIdDic.Add(info.IndexId, info);
        }
    }

    //初始化限时点事件
    private void InitLimitEventInfoes(string[] temp, MapInfo mif)
    {
        // The limit section is a '#'-separated list of "type,p1*p2*..." entries, and each
        // parameter is converted into a Fix64 by BattleFunc.FromConfig.
        if (temp.Length < 5) return;

        string[] limit_point = temp[4].Split('#');
        if (string.IsNullOrEmpty(limit_point[0])) return;

        for (int i = 0; i < limit_point.Length; i++)
        {
            string[] gridInfo = limit_point[i].Split(',');
            LimitInfo info = new LimitInfo();
            info.LimitType = (EnumLimitType) int.Parse(gridInfo[0]);

            //逐个读入参数
            for (int j = 0; j < gridInfo[1].Split('*').Length; j++)
                info.LimitPara.Add(BattleFunc.FromConfig(int.Parse(gridInfo[1].Split('*')[j])));

            // LimitDataDic is a Dictionary, so a second entry with the same type makes Add throw
            // instead of replacing the first.
            mif.MapLimitInfos.LimitDataDic.Add(info.LimitType, info);
        }
    }

    //初始化敌人数据
    private void InitEnemyInfoes(string[] temp, MapInfo mif)
    {
        if (temp.Length < 6) return;
        if (string.IsNullOrEmpty(temp[5])) return;

        // Each '#' wave has comma fields in this order: map id, wave id, wave interval and reward
        // per second, then '_' lists of monster ids, appearance times, monster counts and monster
        // intervals, then hp growth, gold growth and starting resources; times, intervals and
        // growths go through BattleFunc.FromConfig.
        string[] wave_array = temp[5].Split('#');

        for (int i = 0; i < wave_array.Length; i++)
        {
            string[] gridInfo = wave_array[i].Split(',');
			// An empty wave entry, such as the one after a trailing '#', is skipped.
			if (string.IsNullOrEmpty(wave_array[i]))
				continue;

            SheetInfo info = new SheetInfo();

            info.MapId = int.Parse(gridInfo[0]);
            info.WaveId = int.Parse(gridInfo[1]);
            info.IntervalWave = BattleFunc.FromConfig(int.Parse(gridInfo[2]));
            info.RewardPerSecond = int.Parse(gridInfo[3]);

            // Empty '_' segments are dropped here and in the three lists below, so "3_4_" yields
            // monster ids 3 and 4.
            string[] m_monsterid = gridInfo[4].Split('_');
            
            for (int j = 0; j < m_monsterid.Length; j++)
            {
                if (!string.IsNullOrEmpty(m_monsterid[j]))
                {
                    info.MonsterID.Add(int.Parse(m_monsterid[j]));
                }
            }

            string[] m_timetoappear = gridInfo[5].Split('_');
            
            for (int j = 0; j < m_timetoappear.Length; j++)
            {
                if (!string.IsNullOrEmpty(m_timetoappear[j]))
                {
                    info.TimeToAppear.Add(BattleFunc.FromConfig(int.Parse(m_timetoappear[j])));
                }
            }

            string[] m_monsternumber = gridInfo[6].Split('_');
            
            for (int j = 0; j < m_monsternumber.Length; j++)
            {
                if (!string.IsNullOrEmpty(m_monsternumber[j]))
                {
                    info.MonsterNumber.Add(int.Parse(m_monsternumber[j]));
                }
            }

            string[] m_intervalmonster = gridInfo[7].Split('_');
            
            for (int j = 0; j < m_intervalmonster.Length; j++)
            {
                if (!string.IsNullOrEmpty(m_intervalmonster[j]))
                {
                    info.IntervalMonster.Add(BattleFunc.FromConfig(int.Parse(m_intervalmonster[j])));
                }
            }
            info.HpGrowUp = BattleFunc.FromConfig(int.Parse(gridInfo[8]));
            info.GoldGrowUp = BattleFunc.FromConfig(int.Parse(gridInfo[9]));
            info.InitResourceNum = int.Parse(gridInfo[10]);
            

            mif.MapEnemyInfos.EnemyInfoList.Add(info);
        }
    }

    //初始化获得的能量值
    private void InitDifficultValue(string[] temp, MapInfo mif)
    {
        if (temp.Length < 7)
            return;

        // The section reads "w1,w2,...#value": "5,8#200" sets DifficultValue to 200 and
        // WaveDifficultDic to {1: FromConfig(5), 2: FromConfig(8)}, while an empty value part such
        // as "5,8#" falls back to 10000.
        string[] difficultValuesArray = temp[6].Split('#');
        if (!string.IsNullOrEmpty(difficultValuesArray[1]))
        {
            mif.MapEnemyInfos.DifficultValue = int.Parse(difficultValuesArray[1]);
        }
        else
        {
            mif.MapEnemyInfos.DifficultValue = 10000;
        }

        if (!string.IsNullOrEmpty(difficultValuesArray[0]))
        {
            string[] difficultValuesArrayList = difficultValuesArray[0].Split(',');
            // Keys are 1-based wave numbers, with key i taking element i - 1.
            for (int i = 1; i <= difficultValuesArrayList.Length; i++)
            {
                mif.WaveDifficultDic.Add(i, BattleFunc.FromConfig(int.Parse(difficultValuesArrayList[i - 1])));
            }
        }
    }

    /// <summary>
    /// Brush definitions come from ResManager.Config.GetBrushByid, keyed by the integer value of
    /// the brush type.
    /// </summary>
    public void PresetMapInfo(MapInfo mif)
    {
        //排序获取背景
        mif.MapGridInfoList.ForEach(grid =>
        {
            // Comparing define2 with define1 sorts by descending Priority, so index 0 holds the
            // highest-priority brush, and that brush alone decides CanWalk, CanSetTroops and
            // BrushDefine; cells reach MapGridInfoList only after their brush loop has run at
            // least once.
            grid.BrushObjInfoList.Sort((a, b) =>
            {
                var define1 = ResManager.Config.GetBrushByid((int)a.BrushType);
                var define2 = ResManager.Config.GetBrushByid((int)b.BrushType);
                return define2.Priority.CompareTo(define1.Priority);
            });

            var define = ResManager.Config.GetBrushByid((int)grid.BrushObjInfoList[0].BrushType);

            grid.CanWalk = define.CanWalk;
            grid.CanSetTroops = define.CanSetTroops;
            grid.BrushDefine = define;
        });

        //获取grid已使用的地表类型
        foreach (var grid in mif.MapGridInfoList)
        {
            // MapTypes collects each distinct map type used by any brush, and GenerateWorld loads
            // terrain resources only for these.
            foreach(var brush_info in grid.BrushObjInfoList)
            {
                if (!mif.MapTypes.Contains(brush_info.MapType))
                    mif.MapTypes.Add(brush_info.MapType);
            }
        }

        //预载入一些格子，避免行军超出地图时崩溃
        for (int i = mif.MapLeft; i < mif.MapRight; i++)
        {
            for (int j = mif.MapDown; j < mif.MapUp; j++)
            {
                // Each coordinate from MapLeft to MapRight - 1 and from MapDown to MapUp - 1 that
                // has no cell gets a placeholder that cannot be walked or hold troops, with
                // BrushDefine GetBrushByid(-1); IsEdge treats id -1 as empty space. Placeholders
                // go into PosMgifDic only, not into the grid lists.
                if (!mif.PosMgifDic.ContainsKey(new BattleGrid(i, j)))
                {
                    var info = new MapGridInfo()
                    {
                        GridPosX = i,
                        GridPosY = j,
                        CanWalk = false,
                        CanSetTroops = false,
                        BrushDefine = ResManager.Config.GetBrushByid(-1)
                    };

                    mif.PosMgifDic.Add(new BattleGrid(i, j), info);
                }
            }
        }
    }

    /// <summary>
    /// Centers a weather object on the bounds and gives each child a MapWeatherController, adding
    /// one if missing, together with the child's ParticleSystem; controllers are appended to
    /// WeatherList in child order, which is the order GenerateWorld matches against WeatherPara.
    /// </summary>
    private void InitResInfo(GameObject Obj, MapInfo mif)
    {
        // The position uses integer division, so MapLeft 0 and MapRight 10 give x = 9 / 2 = 4, not
        // 4.5.
        Obj.gameObject.SetActive(true);

        //设置position
        Obj.transform.localPosition = new Vector3((mif.MapRight - 1 - mif.MapLeft) / 2, 0, (mif.MapUp - 1 - mif.MapDown) / 2);
        for (int i = 0; i < Obj.transform.childCount; i++)
        {
            ParticleSystem ps = Obj.transform.GetChild(i).GetComponent<ParticleSystem>();
            MapWeatherController weatherCtrl;
            if (Obj.transform.GetChild(i).GetComponent<MapWeatherController>() == null)
            {
                weatherCtrl = Obj.transform.GetChild(i).gameObject.AddComponent<MapWeatherController>();
            }
            else
            {
                weatherCtrl = Obj.transform.GetChild(i).gameObject.GetComponent<MapWeatherController>();
            }
            weatherCtrl.Ps = ps;
            mif.WeatherList.Add(weatherCtrl);
        }
    }
    
    /// <summary>
    /// This is a coroutine, and finish fires only after all placement is done; when
    /// mapElementCombine is null a fresh instance is created, so passing one lets callers share an
    /// instance across calls.
    /// </summary>
    public IEnumerator GenerateWorld(MapInfo mif, Transform mapTransform, Action finish, MapElementCombine mapElementCombine = null)
    {
        // WeatherList is emptied and replaced, so controllers from an earlier build do not receive
        // this map's parameters.
        mif.WeatherList.Clear();
        mif.WeatherList = new List<MapWeatherController>();
        if (mapElementCombine == null)
        {
            mapElementCombine = new MapElementCombine();
        }
        // Shared resources load first, then one terrain set per used map type; each step is
        // yielded, so loading finishes before any GetObj call below.
        yield return mapElementCombine.LoadShareRes();

        //只需加载即会用到的地表
        foreach (var mapType in mif.MapTypes)
        {
            yield return mapElementCombine.LoadAll47Res(mapType);
        }

        //生成地图
        if (mif.BattleSide == 0)
        {
            GameObject hitPrefab = Resources.Load<GameObject>("Battle/HitObj");
            GameObject hitObj = GameObject.Instantiate<GameObject>(hitPrefab);
            hitObj.gameObject.transform.SetParent(mapTransform);
            hitObj.gameObject.transform.localPosition = Vector3.zero;
            hitObj.name = "Hit";

            string res1 = "grasscommon^backgroundcolour" + (int) mif.MapType;

            //加背景地图，显示用，无消息
            var bgObj = mapElementCombine.GetObj(res1);
            bgObj.transform.SetParent(mapTransform);
            // The background is centered at MapLeft + MapX / 2 and MapDown + MapY / 2 in float,
            // e.g. MapX 20 and MapLeft 0 give x 10, and it is scaled by 60 per cell in x and y.
            bgObj.transform.localPosition = new Vector3(mif.MapLeft + ((float)mif.MapX) / 2, 0,
                mif.MapDown + ((float)mif.MapY) / 2);
            bgObj.transform.localScale = new Vector3(mif.MapX * 60, mif.MapY * 60, bgObj.transform.localScale.z);
            
            //加个水面
            if (mif.MapType != EnumMapType.Mountain && mif.MapType != EnumMapType.Sand)
            {
                //传图包中没有超大的水罗马的贴图，地图是算好的，不用处理
                string bg_water_res = "grasscommon^water" + (int)mif.MapType;
                GameObject bgWaterObj = mapElementCombine.GetObj(bg_water_res);
                bgWaterObj.transform.SetParent(mapTransform);
                bgWaterObj.transform.localPosition = Vector3.zero;
            }

            // Weather appears only at QualityLevel 3 with an air type set; the none case in the
            // switch leaves res empty.
            if (SaveManager.Instance.m_setting.QualityLevel == 3 && mif.CurrentMapAir != EnumMapAir.none)
            {
                string res = string.Empty;
                switch (mif.CurrentMapAir)
                {
                    case EnumMapAir.none:
                        break;
                    case EnumMapAir.Rain:
                        res = "grasscommon^rain1";
                        break;
                    case EnumMapAir.Snow:
                        res = "grasscommon^snow1";
                        break;
                    case EnumMapAir.WindSnow:
                        res = "grasscommon^snow2";
                        break;
                }

                if (!string.IsNullOrEmpty(res))
                {
                    GameObject weatherRes = mapElementCombine.GetObj(res);
                    weatherRes.transform.SetParent(mapTransform);
                    InitResInfo(weatherRes, mif);
                }

                //设置天气
                for (int i = 0; i < mif.WeatherList.Count; i++)
                {
                    // Entry i of WeatherPara sets controller i, so the data needs at least as many
                    // "a_b_c_d" entries as the weather object has children; e.g. "1_2_3_4" sets
                    // Para1 to Para4 to 1, 2, 3 and 4.
                    mif.WeatherList[i].Para1 = int.Parse(mif.WeatherPara[i].Split('_')[0]);
                    mif.WeatherList[i].Para2 = int.Parse(mif.WeatherPara[i].Split('_')[1]);
                    mif.WeatherList[i].Para3 = int.Parse(mif.WeatherPara[i].Split('_')[2]);
                    mif.WeatherList[i].Para4 = int.Parse(mif.WeatherPara[i].Split('_')[3]);
                    mif.WeatherList[i].UpdateInitInfo(true);
                }
            }
        }

        //放置地表
        foreach (var bi in mif.MapBrushInfoList)
        {
            string path = string.Empty;

            // These four types use "Type^TypePic" names. All other types skip PicNum 0 and use
            // "TypeMap^TypeMap_Pic" with the map type as an integer, e.g. type name T, map type 2
            // and pic 5 give "T2^T2_5".
            if (bi.BrushType == EnumBrushType.Treasurebox || bi.BrushType == EnumBrushType.Bone || bi.BrushType == EnumBrushType.NeutralTower || bi.BrushType == EnumBrushType.Statue)
            {
                //由于原来的不符合PNG的命名规则无法获取路径，所以特殊处理
                path = string.Format("{0}^{1}{2}", bi.BrushType, bi.BrushType, bi.PicNum);
            }
            else
            {
                if (bi.PicNum == 0) continue;
                path = string.Format("{0}{1}^{2}{3}_{4}", bi.BrushType, (int)bi.MapType, bi.BrushType, (int)bi.MapType, bi.PicNum);
            }
            if (path != string.Empty)
            {
                GameObject obj = mapElementCombine.GetObj(path);
                obj.transform.SetParent(mapTransform);
                bi.obj = obj;
                // Brushes sit at height 0.01, with grid y mapped to world z.
                bi.obj.transform.localPosition = new Vector3(bi.Pos.x, 0.01f, bi.Pos.y);
            }
        }

        //出生点画个门
        {
            // The doorway goes at PathList[0], the first point of this side's path; its BrushInfo
            // is local and is not added to any list.
            BrushInfo doorway = new BrushInfo();
            string path = "grasscommon^doorway" + (int)mif.MapType;
            GameObject obj = mapElementCombine.GetObj(path);
            obj.transform.SetParent(mapTransform);
            doorway.obj = obj;
            doorway.obj.transform.localPosition = new Vector3(mif.PathList[0].x, 0.01f, mif.PathList[0].y);
        }

        //出生点不显示水面
        {
            MapGridInfo bornGrid;
            // The objects of every brush on the spawn cell are hidden; brushes skipped above have
            // no obj and are left as they are.
            if (mif.PosMgifDic.TryGetValue(mif.PathList[0], out bornGrid))
            {
                bornGrid.BrushObjInfoList.ForEach(brush =>
                {
                    if (brush.obj != null)
                        brush.obj.SetActive(false);
                });
            }
        }

        //检查有没有边缘，没有边缘的不生成边缘水面
        for (int i = mif.MapLeft + 1; i < mif.MapRight - 1; i++)
        {
            // The loops skip the outermost ring of the bounds, so every neighbour that IsEdge
            // looks up lies inside the rectangle PresetMapInfo filled, and the indexer finds it.
            // Cells with no placeholder neighbour hide any child named water under their brush
            // objects.
            for (int j = mif.MapDown + 1; j < mif.MapUp - 1; j++)
            {
                var grid = mif.PosMgifDic[new BattleGrid(i, j)];
                if (!IsEdge(grid, mif))
                {
                    foreach (var info in grid.BrushObjInfoList)
                    {
                        var water = XUtility.FindGameObjectInChildrenRecursively(info.obj, "water");
                        if (water != null)
                            water.SetActive(false);
                    }
                }
            }
        }
        //生成map删水面,有可能重复删除已删的水面结果报空，先检查有没有
        //卡顿优化生成map阶段20180516
        if (SaveManager.Instance.m_setting.QualityLevel == 1)
        {
            // At QualityLevel 1, a cloned water object found by name is destroyed after placement;
            // the null check covers the case where it is already gone.
            GameObject waterObj = GameObject.Find("grasscommon^water1(Clone)");
            if(null != waterObj)
                GameObject.Destroy(waterObj);
        }

        if (finish != null)
            finish.Invoke();

    }
    /// <summary>
    /// Parents a weather object to the map and registers its children as weather controllers, the
    /// same steps GenerateWorld runs inline.
    /// </summary>
    private void SetupWeather(GameObject weatherObj,MapInfo mif,Transform mapTransform)
    {
        weatherObj.transform.SetParent(mapTransform);
        InitResInfo(weatherObj, mif);

    }
    /// <summary>
    /// Returns true when any of the eight surrounding cells is a placeholder whose BrushDefine id
    /// is -1, meaning the cell borders empty space; the lookups use the indexer, so callers must
    /// keep the neighbours inside the filled rectangle.
    /// </summary>
    private bool IsEdge(MapGridInfo mgif, MapInfo mif)
    {
        List<BattleGrid> vectorList = new List<BattleGrid>
        {
            new BattleGrid(-1,1),
            new BattleGrid(0,1),
            new BattleGrid(1,1),
            new BattleGrid(-1,0),
            new BattleGrid(1,0),
            new BattleGrid(-1,-1),
            new BattleGrid(0,-1),
            new BattleGrid(1,-1),
        };
        foreach (var vector in vectorList)
        {
            int new_posx = mgif.GridPosX + vector.x;
            int new_posy = mgif.GridPosY + vector.y;
            if (mif.PosMgifDic[new BattleGrid(new_posx, new_posy)].BrushDefine.id == -1)
                return true;
        }
        return false;
    }

    //将buff参数转化字典
    public Dictionary<int, List<Fix64>> ParaToDic(string para)
    {
        // Splits the string into '*' groups keyed by index from 0, each a ',' list of integers
        // converted by BattleFunc.FromConfig; values that are empty or fail TryParse are dropped,
        // so "1,2*,x*3" gives {0: [1, 2], 1: [], 2: [3]} before conversion, and empty input gives
        // an empty dictionary.
        Dictionary<int, List<Fix64>> dict = new Dictionary<int, List<Fix64>>();
        if (!string.IsNullOrEmpty(para))
        {
            for (int i = 0; i < para.Split('*').Length; i++)
            {
                List<Fix64> paras = new List<Fix64>();
                string tempPara = para.Split('*')[i];
                if (!string.IsNullOrEmpty(para.Split('*')[i]))
                {
                    for (int j = 0; j < tempPara.Split(',').Length; j++)
                    {
                        int paraTemp = 0;
                        if (!string.IsNullOrEmpty(tempPara.Split(',')[j]) && (int.TryParse(tempPara.Split(',')[j], out paraTemp)))
                        {
                            paras.Add(BattleFunc.FromConfig(paraTemp));
                        }
                    }
                }
                dict.Add(i, paras);
            }
        }
        return dict;
    }
    //参数字典转字符串
    public string DicToParaStr(Dictionary<int, List<float>> dic)
    {
        // Builds the same layout as ParaToDic reads, for float values: each list is joined with
        // ',' and lists are separated by '*' in the dictionary's enumeration order, with keys not
        // written. So {0: [1, 2], 1: [3]} gives "1,2*3", and an empty dictionary gives an empty
        // string.
        string temp = string.Empty;
        if (dic.Count > 0)
        {
            int num = 0;
            foreach (List<float> list in dic.Values)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (j != list.Count - 1)
                    {
                        temp = temp + list[j] + ",";
                    }
                    else
                    {
                        temp = temp + list[j];
                    }
                }

                num++;
                if (num < dic.Count)
                {
                    temp += "*";
                }
            }
        }
        return temp;
    }
}
