/*
 * Spawns a neutral tower once the battle is initialised, using EventStr as the tower ID and X, Y
 * as the position, and tags it 21 when the spawn succeeds.
 */
using System.Collections.Generic;

public class NeutralTowerEvent : MapEvent
{
    public NeutralTowerEvent(Battle battle, MapEventManager mapEventManager, ObjEventInfo eventInfo)
        : base(battle, mapEventManager, eventInfo)
    {
        battle.BattleEvent.BattleInited += () =>
        {
            var pos = new FixVector2((Fix64)eventInfo.X, (Fix64)eventInfo.Y);
            var tower = battle.Actions.SpawnTower(int.Parse(eventInfo.EventStr), pos, Fix64.Zero);
            if (tower != null)
                tower.Tags.AddTags(new List<int>() { 21 });
        };
    }
}
