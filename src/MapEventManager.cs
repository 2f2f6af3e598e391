/*
 * Creates map events from ObjEventInfo records. Treasurebox and NeutralTower brushes produce their
 * event types, and the constructors of those types register chests or spawn hooks right away.
 * RemoveMapEvent takes one event out of the list.
 */
using System.Collections.Generic;

public class MapEventManager
{
    private Battle battle;

    private List<MapEvent> mapEvents = new List<MapEvent>();

    public MapEventManager(Battle battle)
    {
        this.battle = battle;
    }

    public void Init(ICollection<ObjEventInfo> mapEventInfos)
    {
        foreach (ObjEventInfo mapEventInfo in mapEventInfos)
        {
            MapEvent mapEvent = null;
            switch (mapEventInfo.BrushType)
            {
                case EnumBrushType.Treasurebox:
                    mapEvent = new TreasureEvent(battle, this, mapEventInfo);
                    break;
                case EnumBrushType.NeutralTower:
                    mapEvent = new NeutralTowerEvent(battle, this, mapEventInfo);
                    break;
                default:
                    break;
            }
            // Any other brush type adds null to the list.
            mapEvents.Add(mapEvent);
        }
    }

    public void RemoveMapEvent(MapEvent mapEvent)
    {
        mapEvents.Remove(mapEvent);
    }
}
