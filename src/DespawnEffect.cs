/*
 * Plays the "death" clip with a 0.2-second cross-fade, then moves the object under the Effect pool
 * and schedules its despawn after 20 seconds. Without an Animation component or that clip, it
 * returns before despawning anything.
 */
using UnityEngine;
using PathologicalGames;

public class DespawnEffect : MonoBehaviour {

    Animation anim;
    void Awake()
    {
        anim = GetComponent<Animation>();
    }

    public  void Run()
    {
        if (anim == null || anim["death"] == null)
        {
            return;
        }
        gameObject.SetActive(true);
        anim.CrossFade("death", 0.2f);

        SpawnPool pool = PoolManager.Pools["Effect"];
        transform.SetParent(pool.transform);
        pool.Despawn(transform, 20);
    }
}
