using UnityEngine;

// The map's limits (MapLimit: what this map forbids or changes) on the battle HUD: shown when the map has any.
public class BattleMapLimitNode : MonoBehaviour
{
    MapLimit mapLimit;

    public void Init(MapLimit mapLimit)
    {
        this.mapLimit = mapLimit;
        gameObject.SetActive(mapLimit != null && mapLimit.mapLimitInfos != null);
    }
}
