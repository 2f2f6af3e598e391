/*
 * Loads prefab groups through ResManager into one name-keyed cache and spawns copies from it.
 * LoadAll47Res fetches the group named after a map type, LoadShareRes and PreLoadShareRes fetch
 * the "common" group, and GetObj instantiates from whatever is already cached. Each loader is a
 * coroutine that starts an async load, merges the returned prefabs into ObjDic in its callback,
 * and yields every frame until that callback sets a local flag. GetObj therefore works only after
 * the loader holding the wanted prefab has finished. Two dictionaries also carry a fixed two-way
 * table between 47 numbers and digit strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapElementCombine
{
    /// <summary>
    /// Set by LoadShareRes when it starts a load and read only at its start.
    /// </summary>
    private bool loadedShareRes;
    /// <summary>
    /// Cache shared by all loaders, keyed by prefab name. The first prefab stored under a name
    /// wins, and later prefabs with the same name are dropped.
    /// </summary>
    Dictionary<string, GameObject> ObjDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Map types passed to LoadAll47Res so far, without duplicates. Once it holds more than two,
    /// every later load callback logs an error.
    /// </summary>
    public List<EnumMapType> MapTypes = new List<EnumMapType>();

    /// <summary>
    /// Filled by LoadDic47 as the exact inverse of IntStringDic: 47 strings mapped to the numbers 1
    /// to 47.
    /// </summary>
    public Dictionary<string, int> StringIntDic = new Dictionary<string, int>();
    public Dictionary<int, string> IntStringDic = new Dictionary<int, string>();

    /// <summary>
    /// Records mapType if it is new, after waiting one frame, then loads the prefab group named by
    /// the lowercased enum name and merges it into ObjDic. The load runs even when the type was
    /// already recorded; names already cached are skipped.
    /// </summary>
    public IEnumerator LoadAll47Res(EnumMapType mapType)
    {
        if (!MapTypes.Contains(mapType))
        {
            yield return null;
            MapTypes.Add(mapType);
            
        }

        bool done = false;
        // The callback may run on a later frame. The loop below keeps the coroutine alive until
        // then, so a caller yielding on this coroutine can use ObjDic right after it ends.
        ResManager.Instance.LoadAllPrefabAsync(mapType.ToString().ToLower(), gos =>
        {
            for (int i = 0; i < gos.Length; i++)
            {
                if (!ObjDic.ContainsKey(gos[i].name))
                {
                    ObjDic.Add(gos[i].name, gos[i]);
                }
            }

            // Checked after every load, so once a third type is recorded each later call logs
            // again.
            if (MapTypes.Count > 2)
            {
                Debug.LogError("风格不止2个？？？！");
            }
            done = true;
        });


        while (!done) yield return null;
    }

    public IEnumerator LoadShareRes()
    {
        if (loadedShareRes)
            yield return null;

        // The flag is set before the load completes, so it marks a started load rather than a
        // finished one.
        loadedShareRes = true;
        bool done = false;
        ResManager.Instance.LoadAllPrefabAsync("common", gos =>
        {
            for (int i = 0; i < gos.Length; i++)
            {
                if (!ObjDic.ContainsKey(gos[i].name))
                {
                    ObjDic.Add(gos[i].name, gos[i]);
                }
            }
            done = true;
        });
        while (!done) yield return null;
    }

    /// <summary>
    /// Runs the same common-group load as LoadShareRes but does not touch the flag. It reports
    /// through isloadOver, which is invoked with true once the load finishes; a null callback is
    /// skipped.
    /// </summary>
    public IEnumerator PreLoadShareRes(Action<bool> isloadOver)
    {
        bool done = false;
        ResManager.Instance.LoadAllPrefabAsync("common", gos =>
        {
            for (int i = 0; i < gos.Length; i++)
            {
                if (!ObjDic.ContainsKey(gos[i].name))
                {
                    ObjDic.Add(gos[i].name, gos[i]);
                }
            }
            done = true;
        });
        while (!done) yield return null;
      
        if (done)
        {
            if(isloadOver!=null)
                isloadOver(true);
        }
        else
            isloadOver(false);
        
    }

    /// <summary>
    /// Looks up the lowercased name, so a prefab cached under a name with capitals is not found
    /// here. A missing key throws KeyNotFoundException from the dictionary indexer. Each call
    /// returns a new active clone and leaves the cached prefab as it is.
    /// </summary>
    public GameObject GetObj(string name)
    {
        
        GameObject gameObject = MonoBehaviour.Instantiate(ObjDic[name.ToLower()]);
        gameObject.SetActive(true);
        return gameObject;
    }

    /// <summary>
    /// Triggers loading only when the lowercased name is missing from ObjDic, then waits for
    /// LoadAll47Res of mapType. With the default None, that loads the group named "none". The name
    /// is not checked again afterwards and nothing is returned.
    /// </summary>
    public IEnumerator GetLayerResourceObj(string name, EnumMapType mapType = EnumMapType.None)
    {
        name = name.ToLower();
        if (!ObjDic.ContainsKey(name))
        {
            Debug.Log("没有该风格的47图请检查" + name);
            yield return LoadAll47Res(mapType);
        }
    }


    /// <summary>
    /// Fills both tables with the same 47 pairs, one the inverse of the other, so a string maps to
    /// its number and back. Add throws on a repeated key, so a second call on the same instance
    /// fails.
    /// </summary>
    void LoadDic47()
    {
        StringIntDic.Add("456", 1);
        StringIntDic.Add("45678", 2);
        StringIntDic.Add("678", 3);
        StringIntDic.Add("2456", 4);
        StringIntDic.Add("2678", 5);
        StringIntDic.Add("4568", 6);
        StringIntDic.Add("468", 7);
        StringIntDic.Add("4678", 8);
        StringIntDic.Add("23456", 9);
        StringIntDic.Add("12345678", 10);
        StringIntDic.Add("12678", 11);
        StringIntDic.Add("246", 12);
        StringIntDic.Add("268", 13);
        StringIntDic.Add("2348", 14);
        StringIntDic.Add("248", 15);
        StringIntDic.Add("1248", 16);
        StringIntDic.Add("234", 17);
        StringIntDic.Add("12348", 18);
        StringIntDic.Add("128", 19);
        StringIntDic.Add("2346", 20);
        StringIntDic.Add("1268", 21);
        StringIntDic.Add("23468", 22);
        StringIntDic.Add("24678", 23);
        StringIntDic.Add("0", 24);
        StringIntDic.Add("6", 25);
        StringIntDic.Add("4", 26);
        StringIntDic.Add("48", 27);
        StringIntDic.Add("8", 28);
        StringIntDic.Add("2468", 29);
        StringIntDic.Add("12468", 30);
        StringIntDic.Add("24568", 31);
        StringIntDic.Add("124678", 32);
        StringIntDic.Add("26", 33);
        StringIntDic.Add("46", 34);
        StringIntDic.Add("68", 35);
        StringIntDic.Add("1234678", 36);
        StringIntDic.Add("1234568", 37);
        StringIntDic.Add("245678", 38);
        StringIntDic.Add("123468", 39);
        StringIntDic.Add("234568", 40);
        StringIntDic.Add("2", 41);
        StringIntDic.Add("24", 42);
        StringIntDic.Add("28", 43);
        StringIntDic.Add("1245678", 44);
        StringIntDic.Add("2345678", 45);
        StringIntDic.Add("124568", 46);
        StringIntDic.Add("234678", 47);



        IntStringDic.Add(1, "456");
        IntStringDic.Add(2, "45678");
        IntStringDic.Add(3, "678");
        IntStringDic.Add(4, "2456");
        IntStringDic.Add(5, "2678");
        IntStringDic.Add(6, "4568");
        IntStringDic.Add(7, "468");
        IntStringDic.Add(8, "4678");
        IntStringDic.Add(9, "23456");
        IntStringDic.Add(10, "12345678");
        IntStringDic.Add(11, "12678");
        IntStringDic.Add(12, "246");
        IntStringDic.Add(13, "268");
        IntStringDic.Add(14, "2348");
        IntStringDic.Add(15, "248");
        IntStringDic.Add(16, "1248");
        IntStringDic.Add(17, "234");
        IntStringDic.Add(18, "12348");
        IntStringDic.Add(19, "128");
        IntStringDic.Add(20, "2346");
        IntStringDic.Add(21, "1268");
        IntStringDic.Add(22, "23468");
        IntStringDic.Add(23, "24678");
        IntStringDic.Add(24, "0");
        IntStringDic.Add(25, "6");
        IntStringDic.Add(26, "4");
        IntStringDic.Add(27, "48");
        IntStringDic.Add(28, "8");
        IntStringDic.Add(29, "2468");
        IntStringDic.Add(30, "12468");
        IntStringDic.Add(31, "24568");
        IntStringDic.Add(32, "124678");
        IntStringDic.Add(33, "26");
        IntStringDic.Add(34, "46");
        IntStringDic.Add(35, "68");
        IntStringDic.Add(36, "1234678");
        IntStringDic.Add(37, "1234568");
        IntStringDic.Add(38, "245678");
        IntStringDic.Add(39, "123468");
        IntStringDic.Add(40, "234568");
        IntStringDic.Add(41, "2");
        IntStringDic.Add(42, "24");
        IntStringDic.Add(43, "28");
        IntStringDic.Add(44, "1245678");
        IntStringDic.Add(45, "2345678");
        IntStringDic.Add(46, "124568");
        IntStringDic.Add(47, "234678");
    }
}
