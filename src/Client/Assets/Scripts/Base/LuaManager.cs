/*
 * Owns the single xLua LuaEnv for this component's lifetime and ticks it every frame. GetTable
 * runs Lua text and returns the resulting table. LoadConfig asynchronously loads the compressed
 * ClientConfig.lua into a table, and ConfigCall invokes named functions on that table once loading
 * has finished.
 */
using UnityEngine;
using System.Collections;
using XLua;
using System.Text;

public class LuaManager : MonoBehaviour
{

    // Use this for initialization
    public void Awake()
    {
        // The environment is created before the config load starts, because LoadConfig runs its
        // code in luaenv.
        this.luaenv = new LuaEnv();
        LuaManager.Instance = this;
        this.LoadConfigLua();
    }

    // Update is called once per frame
    public void Update()
    {
        if (this.luaenv != null)
        {
            // Tick lets xLua release Lua references that are no longer in use.
            this.luaenv.Tick();
        }
    }

    public void OnDestroy()
    {
        luaenv.Dispose();
    }

    private LuaEnv luaenv;

    public static LuaManager Instance;

    public LuaEnv LuaEnv { get { return this.luaenv; } }

    public LuaTable GetTable(string str, bool withReturn = false)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        string strLuaTable = str;
        if (withReturn)
        {
            // Wraps a bare expression, so "{a=1}" becomes "return {a=1};".
            strLuaTable = string.Format("return {0};", str);
        }

        Debug.Log(strLuaTable);
        object[] result = luaenv.DoString(strLuaTable, "chunk");
        // A chunk that returns nothing gives null. A first result that is not a table also gives
        // null through the as cast.
        if (result.Length == 0)
        {
            Debug.Log("lua do string error " + str);
            return null;
        }
        return result[0] as LuaTable;
    }

    private LuaTable config_lua_table = null;

    public LuaTable ConfigLuaTable { get { return this.config_lua_table; } }

    private void LoadConfigLua()
    {
        StartCoroutine(this.LoadConfig());
    }

    IEnumerator LoadConfig()
    {
        string url = ResManager.Instance.GetFilePath("ClientConfig.lua");
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError("Loading error : " + www.url + "\n" + www.error);
        }

        byte[] fileData = www.bytes;
        // The file is stored CLZF2-compressed and has to be decompressed before UTF-8 decoding.
        fileData = CLZF2.Decompress(fileData);
        string decompileLuaStringBuilder = Encoding.UTF8.GetString(fileData, 0, fileData.Length);
        this.config_lua_table = luaenv.DoString(decompileLuaStringBuilder)[0] as LuaTable;
    }

    /// <summary>
    /// Needs LoadConfig to have finished; until then config_lua_table is null.
    /// </summary>
    public object[] ConfigCall(string function_name, params object[] args)
    {
        LuaTable table = this.config_lua_table;

        var call = table.Get<LuaFunction>(function_name);
        return call.Call(args);
    }
}
