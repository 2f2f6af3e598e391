// Stand-in for PoolManager (PathologicalGames.PrefabPool): the spawned and despawned instances of one prefab, with preloading, limits and culling.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public GameObject prefabGO;

        public int preloadAmount = 1;
        public bool limitInstances = false;
        public int limitAmount = 100;
        public bool limitFIFO = false;
        public bool cullDespawned = false;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public int cullMaxPerPass = 5;

        public SpawnPool spawnPool;

        internal readonly List<Transform> _spawned = new List<Transform>();
        internal readonly List<Transform> _despawned = new List<Transform>();
        private bool preloaded;
        private bool cullingActive;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            this.prefabGO = prefab.gameObject;
        }

        public PrefabPool()
        {
        }

        public string prefabName
        {
            get { return prefab.name; }
        }

        public List<Transform> spawned
        {
            get { return new List<Transform>(_spawned); }
        }

        public List<Transform> despawned
        {
            get { return new List<Transform>(_despawned); }
        }

        public int totalCount
        {
            get { return _spawned.Count + _despawned.Count; }
        }

        internal void PreloadInstances()
        {
            if (preloaded)
                return;
            preloaded = true;
            int amount = preloadAmount;
            if (limitInstances && amount > limitAmount)
            {
                Debug.LogWarning("PoolManager: " + prefabName + " preloadAmount is above limitAmount; only limitAmount are preloaded");
                amount = limitAmount;
            }
            while (totalCount < amount)
            {
                Transform inst = SpawnNew(Vector3.zero, Quaternion.identity);
                if (inst == null)
                    break;
                DespawnInstance(inst, false);
            }
        }

        // a despawned instance made active again, or a new one; null when the limit is reached
        internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
        {
            if (limitInstances && limitFIFO && _spawned.Count >= limitAmount)
            {
                Transform firstIn = _spawned[0];
                spawnPool.Despawn(firstIn);
            }

            // instances destroyed with a parent they were left under are gone for good
            _despawned.RemoveAll(t => t == null);
            _spawned.RemoveAll(t => t == null);

            Transform inst;
            if (_despawned.Count == 0)
            {
                inst = SpawnNew(pos, rot);
            }
            else
            {
                inst = _despawned[0];
                _despawned.RemoveAt(0);
                _spawned.Add(inst);
                inst.position = pos;
                inst.rotation = rot;
                inst.gameObject.SetActive(true);
            }
            return inst;
        }

        internal Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            if (limitInstances && totalCount >= limitAmount)
                return null;
            Transform inst = Object.Instantiate(prefab, pos, rot);
            inst.name = prefab.name + (totalCount + 1).ToString("000");
            if (spawnPool != null)
                inst.SetParent(spawnPool.group, true);
            inst.gameObject.SetActive(true);
            _spawned.Add(inst);
            return inst;
        }

        internal bool DespawnInstance(Transform xform, bool sendEventMessage)
        {
            if (!_spawned.Remove(xform))
                return false;
            _despawned.Add(xform);
            if (sendEventMessage)
                SpawnPool.SendPoolMessage(xform, "OnDespawned", spawnPool);
            xform.gameObject.SetActive(false);

            if (!cullingActive && cullDespawned && totalCount > cullAbove && spawnPool != null && spawnPool.gameObject.activeInHierarchy)
            {
                cullingActive = true;
                spawnPool.StartCoroutine(CullDespawned());
            }
            return true;
        }

        // after cullDelay seconds, destroys despawned instances above cullAbove, cullMaxPerPass at a time
        private IEnumerator CullDespawned()
        {
            yield return new WaitForSeconds(cullDelay);
            while (totalCount > cullAbove)
            {
                for (int i = 0; i < cullMaxPerPass && totalCount > cullAbove && _despawned.Count > 0; i++)
                {
                    Transform inst = _despawned[0];
                    _despawned.RemoveAt(0);
                    Object.Destroy(inst.gameObject);
                }
                if (_despawned.Count == 0)
                    break;
                yield return new WaitForSeconds(cullDelay);
            }
            cullingActive = false;
        }

        internal bool Contains(Transform xform)
        {
            return _spawned.Contains(xform) || _despawned.Contains(xform);
        }
    }
}
