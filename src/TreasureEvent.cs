/*
 * Turns a treasure map event into a chest: EventStr is parsed into items, any extra items are
 * appended, and the list is passed to Map.AddOneTreasure at the event's grid.
 */
using System.Collections.Generic;

public class TreasureEvent : MapEvent
{
    private List<ItemModel> items = new List<ItemModel>();

    public TreasureEvent(Battle battle, MapEventManager mapEventManager, ObjEventInfo eventInfo, List<ItemModel> itemModels = null)
        : base(battle, mapEventManager, eventInfo)
    {
        HandleArgs();
        if (itemModels != null)
            items.AddRange(itemModels);

        battle.Map.AddOneTreasure(new BattleGrid(eventInfo.X, eventInfo.Y), items);
    }

    private void HandleArgs()
    {
        if (string.IsNullOrEmpty(MapEventInfo.EventStr))
        {
            return;
        }
        var args = MapEventInfo.EventStr.Split('#');
        // Reads id#count pairs: 1#50#3#2 gives (1, 50) and (3, 2), and an odd trailing token is
        // skipped.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            var item = new ItemModel();
            item.m_id = int.Parse(args[i]);
            item.m_count = int.Parse(args[i + 1]);
            items.Add(item);
        }
    }
}
