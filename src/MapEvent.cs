/// <summary>
/// Base for map events; holds the battle, the owning MapEventManager and the source ObjEventInfo.
/// </summary>
public class MapEvent
{
    public Battle battle;
    public MapEventManager MapEventManager;
    public ObjEventInfo MapEventInfo;
    public MapEvent(Battle battle, MapEventManager mapEventManager, ObjEventInfo eventInfo)
    {
        this.battle = battle;
        this.MapEventManager = mapEventManager;
        this.MapEventInfo = eventInfo;
    }
}
