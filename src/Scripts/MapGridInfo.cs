/*
 * Per-cell map record: position, side, walk and troop flags, event ids, brushes and pollution
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGridInfo
{
    public int GridPosX;
    public int GridPosY;
    public int SelfSide;
    public bool CanWalk;
    public bool CanSetTroops;
    public List<int> EventIdList = new List<int>();
    public List<BrushInfo> BrushObjInfoList = new List<BrushInfo>();

    public table.BrushDefine BrushDefine;

    public int Polluted;
}
