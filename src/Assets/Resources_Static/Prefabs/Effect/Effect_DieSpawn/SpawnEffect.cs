/*
 * When its pool despawns this object, spawns the "aegisdie" effect from the Effect pool at its
 * position.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnEffect : MonoBehaviour
{
    void OnDespawned(SpawnPool pool)
    {
        PoolManager.Pools["Effect"].Spawn("aegisdie", transform.position, Quaternion.identity);
    }
}
