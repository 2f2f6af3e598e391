using System.Collections.Generic;
using UnityEngine;

// A small pool of models shown in UI panels (tower, hero and pokedex previews): the prefabs it knows by name
// (m_objs), spawned as instances under the pool's root and put back inactive. Pools are listed by name in
// m_pools until the game reloads; Clear destroys a pool and its instances (after the bundles are unloaded).
public class UISpawnPool : MonoBehaviour
{
    public static Dictionary<string, UISpawnPool> m_pools = new Dictionary<string, UISpawnPool>();

    public Dictionary<string, GameObject> m_objs = new Dictionary<string, GameObject>();

    private Dictionary<string, List<Transform>> m_despawned = new Dictionary<string, List<Transform>>();
    private Dictionary<Transform, string> m_spawned = new Dictionary<Transform, string>();

    public static UISpawnPool CreatePool(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        UISpawnPool pool = go.AddComponent<UISpawnPool>();
        // A second pool of the same name replaces the first here; Clear removes the entry only
        // while it is still this pool.
        m_pools[name] = pool;
        return pool;
    }

    // makes a prefab known under its name
    public void Create(GameObject prefab)
    {
        if (prefab != null)
        {
            // Keyed by the prefab's name, so a later prefab with the same name replaces it; null
            // is ignored.
            m_objs[prefab.name] = prefab;
        }
    }

    // an instance of a known prefab: a put back one if there is one
    public Transform Spawn(string name)
    {
        List<Transform> free;
        Transform instance = null;
        if (m_despawned.TryGetValue(name, out free))
        {
            // Instances destroyed while put back compare equal to null in Unity; they are dropped
            // from the list and skipped.
            while (free.Count > 0 && instance == null)
            {
                instance = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
        }
        if (instance == null)
        {
            GameObject prefab;
            if (!m_objs.TryGetValue(name, out prefab) || prefab == null)
            {
                Debug.LogError("UISpawnPool " + this.name + ": no prefab " + name);
                return null;
            }
            GameObject go = (GameObject)Instantiate(prefab);
            // Named after the key instead of Unity's "(Clone)" name.
            go.name = name;
            instance = go.transform;
        }
        // false keeps the local position, rotation and scale instead of the world ones.
        instance.SetParent(transform, false);
        instance.gameObject.SetActive(true);
        m_spawned[instance] = name;
        return instance;
    }

    // loads the prefab (through ResManager) when the pool does not know it yet
    public Transform CreateAndSpawn(string name)
    {
        if (!m_objs.ContainsKey(name))
        {
            // A failed load is not remembered, so each call tries again; Spawn then logs and
            // returns null.
            GameObject prefab = ResManager.Instance.LoadPrefab(name);
            if (prefab != null)
            {
                m_objs[name] = prefab;
            }
        }
        return Spawn(name);
    }

    public void Despawn(Transform instance)
    {
        string name;
        // Null, foreign instances and ones already put back are ignored, so a second Despawn of
        // one instance does nothing.
        if (instance == null || !m_spawned.TryGetValue(instance, out name))
        {
            return;
        }
        m_spawned.Remove(instance);
        instance.gameObject.SetActive(false);
        instance.SetParent(transform, false);
        List<Transform> free;
        if (!m_despawned.TryGetValue(name, out free))
        {
            free = new List<Transform>();
            m_despawned[name] = free;
        }
        free.Add(instance);
    }

    public void Clear()
    {
        foreach (Transform instance in m_spawned.Keys)
        {
            if (instance != null)
                Destroy(instance.gameObject);
        }
        foreach (List<Transform> free in m_despawned.Values)
        {
            foreach (Transform instance in free)
            {
                if (instance != null)
                    Destroy(instance.gameObject);
            }
        }
        m_spawned.Clear();
        m_despawned.Clear();
        m_objs.Clear();
        UISpawnPool registered;
        if (m_pools.TryGetValue(name, out registered) && registered == this)
        {
            m_pools.Remove(name);
        }
        // Unity destroys the object at the end of the frame; after Clear the pool knows no
        // prefabs.
        Destroy(gameObject);
    }
}
