// Pooled effects through the game's own effect scripts (SpawnEffect, DespawnEffect), in spawn pools made as
// BattleLoadController makes them, stepped by the engine stand-in's player loop.
using System;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the engine stand-in is static: tests that step it run one at a time
    [Collection("Engine")]
    public class PluginTests : EngineTest
    {
        // BattleLoadController.Load and PoolEffect: the "Effect" pool under the battle's Pool object, one prefab pool per effect path
        static SpawnPool CreateEffectPool(params GameObject[] prefabs)
        {
            // Mirrors the battle's pools: the Effect pool's group hangs under a plain "Pool"
            // object, so the spawned effects sit under it.
            Transform poolTr = new GameObject("Pool").transform;
            SpawnPool effectPool = PoolManager.Pools.Create("Effect");
            effectPool.group.SetParent(poolTr);
            foreach (GameObject prefab in prefabs)
            {
                PrefabPool preAdd = new PrefabPool(prefab.transform);
                // With one preloaded instance per prefab, the respawn at the end can reuse it, and
                // totalCount stays 1.
                preAdd.preloadAmount = 1;
                preAdd.limitInstances = false;
                preAdd.cullDespawned = true;
                // The cull settings copy the game's own; no test here runs long enough for a cull
                // pass to count.
                preAdd.cullDelay = 200;
                preAdd.cullMaxPerPass = 3;
                effectPool.CreatePrefabPool(preAdd);
            }
            return effectPool;
        }

        [Fact]
        public void DespawningAnEffectWithSpawnEffectLeavesItsDeathEffectWhereItWas()
        {
            GameObject aegis = Resources.Load<GameObject>("Effect/aegis");
            // Added to the loaded prefab before the pool is made, so the preloaded instance
            // carries SpawnEffect too.
            aegis.AddComponent<SpawnEffect>();
            GameObject aegisDie = Resources.Load<GameObject>("Effect/aegisdie");
            SpawnPool pool = CreateEffectPool(aegis, aegisDie);
            Assert.Same(pool, PoolManager.Pools["Effect"]);

            // as Actions spawns a skill's effect at the unit
            Transform effect = pool.Spawn("aegis", new Vector3(3, 0, 4), Quaternion.identity);
            Assert.True(effect.gameObject.activeSelf);
            Assert.True(pool.IsSpawned(effect));
            // Before any despawn, the death pool has nothing out.
            Assert.Empty(pool.GetPrefabPool(aegisDie.transform).spawned);

            pool.Despawn(effect);

            Assert.False(effect.gameObject.activeSelf);
            Assert.False(pool.IsSpawned(effect));
            // Despawning the effect spawns its death effect, exactly one, at the spot where the
            // effect stood.
            Transform death = Assert.Single(pool.GetPrefabPool(aegisDie.transform).spawned);
            Assert.True(death.gameObject.activeSelf);
            Assert.Equal(new Vector3(3, 0, 4), death.position);

            // the next spawn of the effect reuses the despawned instance
            Transform again = pool.Spawn("aegis", Vector3.zero, Quaternion.identity);
            Assert.Same(effect, again);
            Assert.True(again.gameObject.activeSelf);
            Assert.Equal(1, pool.GetPrefabPool(aegis.transform).totalCount);
        }

        [Fact]
        public void AnEffectOnAUnitRunsItsDeathAndGoesBackToThePoolTwentySecondsLater()
        {
            GameObject frozen = Resources.Load<GameObject>("Effect/frozen");
            frozen.AddComponent<Animation>().AddClip(new AnimationClip(), "death");
            frozen.AddComponent<DespawnEffect>();
            SpawnPool pool = CreateEffectPool(frozen);

            // UnitView.AttachEffect: the effect is spawned under the unit's attach point
            Transform unit = new GameObject("unit").transform;
            unit.position = new Vector3(10, 0, 2);
            Transform effect = pool.Spawn("frozen", unit);
            // Zeroed so the effect sits on the unit and not at its own position.
            effect.localPosition = Vector3.zero;
            Assert.Same(unit, effect.parent);
            EngineLoop.Step(0.1f);

            // UnitView's removal of the effect: DespawnEffect plays "death" under the pool and despawns it after 20 s
            effect.GetComponent<DespawnEffect>().Run();
            Assert.Same(pool.transform, effect.parent);
            Assert.True(effect.GetComponent<Animation>().IsPlaying("death"));

            // After 19 s the effect is still out. After 20.5 s it is gone, so these two runs
            // bracket the 20 s delay.
            EngineLoop.Run(19f, 0.5f);
            Assert.True(pool.IsSpawned(effect));
            Assert.True(effect.gameObject.activeSelf);

            EngineLoop.Run(1.5f, 0.5f);
            Assert.False(pool.IsSpawned(effect));
            Assert.False(effect.gameObject.activeSelf);
            Assert.Empty(EngineLoop.exceptions);

            // Despawned once by DespawnEffect, the instance comes back on the next spawn.
            Transform again = pool.Spawn("frozen", unit);
            Assert.Same(effect, again);
        }
    }
}
