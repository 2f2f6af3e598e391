// Stand-in for PoolManager (PathologicalGames.PrefabsDict): a pool's prefabs by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabsDict
    {
        private readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        public Transform this[string key]
        {
            get
            {
                Transform prefab;
                if (!prefabs.TryGetValue(key, out prefab))
                    throw new KeyNotFoundException("A Prefab with the name '" + key + "' not found. Prefabs=[" + string.Join(", ", prefabs.Keys) + "]");
                return prefab;
            }
        }

        public bool ContainsKey(string prefabName)
        {
            return prefabs.ContainsKey(prefabName);
        }

        public bool TryGetValue(string prefabName, out Transform prefab)
        {
            return prefabs.TryGetValue(prefabName, out prefab);
        }

        public int Count
        {
            get { return prefabs.Count; }
        }

        internal void Add(string prefabName, Transform prefab)
        {
            prefabs[prefabName] = prefab;
        }

        internal void Remove(string prefabName)
        {
            prefabs.Remove(prefabName);
        }
    }
}
