// Stand-in for PoolManager (PathologicalGames.SpawnPoolsDict): the spawn pools found by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // a pool on a new GameObject named "<poolName>Pool"
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            if (pool.poolName != poolName)
            {
                Remove(pool);
                pool.poolName = poolName;
                Add(pool);
            }
            return pool;
        }

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(key, out pool))
                    throw new KeyNotFoundException("A Pool with the name '" + key + "' not found. Pools=" + ToString());
                return pool;
            }
        }

        public bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return TryGetValue(poolName, out pool);
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (pools.TryGetValue(poolName, out spawnPool))
            {
                // a pool whose GameObject was destroyed is gone
                if (spawnPool != null)
                    return true;
                pools.Remove(poolName);
                spawnPool = null;
            }
            return false;
        }

        public int Count
        {
            get { return pools.Count; }
        }

        internal void Add(SpawnPool spawnPool)
        {
            SpawnPool existing;
            if (TryGetValue(spawnPool.poolName, out existing) && !ReferenceEquals(existing, spawnPool))
            {
                Debug.LogError("A pool with the name '" + spawnPool.poolName + "' already exists. This will not be added to PoolManager.Pools.");
                return;
            }
            pools[spawnPool.poolName] = spawnPool;
        }

        internal void Remove(SpawnPool spawnPool)
        {
            SpawnPool existing;
            if (pools.TryGetValue(spawnPool.poolName, out existing) && ReferenceEquals(existing, spawnPool))
                pools.Remove(spawnPool.poolName);
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", pools.Keys) + "]";
        }
    }
}
