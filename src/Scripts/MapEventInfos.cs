/*
 * Containers for map events: a per-map id lookup and list, and one record per event with its
 * position and object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEventInfos
{
    public Dictionary<int,ObjEventInfo> ObjEventObjIdDic = new Dictionary<int, ObjEventInfo>();
    public List<ObjEventInfo> ObjEventInfoList = new List<ObjEventInfo>(); 
    
    
}

public class ObjEventInfo
{
    public int IndexId;
    public string Name;
    public int X;
    public int Y;
    public string EventStr;
    public GameObject ObjectEvent;
    public EnumBrushType BrushType;
}
