/*
 * Runs the game's UI panels: it finds each panel's controller under the scene's UI roots and opens
 * and closes panels as a stack. It also offers helpers for sprites, textures, cloning children,
 * map data and a help web view. LoadPanel must finish before Open or Close do anything, because it
 * fills the maps between UIPanel values and controllers and sets loaded. Open and Close keep
 * opentable ordered with the top panel last, and tell the panel beneath through OnPushDown and
 * OnPopUp. Tip panels queue in m_tips_panels and are shown one at a time by a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// One queued tip panel with its open arguments; ShowTipsPanel polls m_closed to know when to move
/// on to the next one.
/// </summary>
public class TipsPanel
{
    public UIPanel m_panel;
    public object[] m_objs;
    public bool m_closed;
    
    public void Open()
    {
        UIController ui = UIManager.Open(m_panel, m_objs);
        // Assumes this panel is the head of the queue: on close it removes index 0, which is what
        // lets ShowTipsPanel reach the next entry.
        ui.OnClosed += () => 
        {
            UIManager.Instance.m_tips_panels.RemoveAt(0);
            m_closed = true;
        };
    }
}

public class UIManager : MonoBehaviour
{
    #region 字段
    public static UIManager Instance;
    
    private bool loaded = false;
    /// <summary>
    /// Filled once by LoadPanel together with the reverse map below, so either side can be found
    /// from the other.
    /// </summary>
    private Dictionary<UIPanel, UIController> m_panelControllerMap = new Dictionary<UIPanel, UIController>();
    private Dictionary<UIController, UIPanel> m_controllerPanelMap = new Dictionary<UIController, UIPanel>();
    /// <summary>
    /// Open panels in the order they reached the top; the last item is the top panel.
    /// </summary>
    private List<UIPanel> opentable = new List<UIPanel>();

    private Material m_material_gray;
    
    // 几个部件
    /// <summary>
    /// 界面层根节点
    /// </summary>
    public Transform PanelRoot;
    /// <summary>
    /// 引导层根节点
    /// </summary>
    public Transform GuideRoot;
    /// <summary>
    /// 排序界面层根节点
    /// </summary>
    public Transform SortedRoot;
    
    public TipsController Tips;
    private GameObject m_obj_waiting;
    private GameObject m_obj_masks;
    public SwitchSceneController SwitchScene;
    public MapUILoader MapLoader;
    public MapPveUILoader MapPveLoader;
    public List<TipsPanel> m_tips_panels = new List<TipsPanel>();
    private Canvas canvasValue;
    private Camera m_uicamera;
    public Action on_tips_over;

    private Dictionary<string, MapInfo> m_map_ui_infoes = new Dictionary<string, MapInfo>();
    private Dictionary<string, MapInfo> m_map_infoes = new Dictionary<string, MapInfo>();
    private MapInfoLoad m_map_load;
    private UnityAction<MapInfo> m_action_load_map_info;

    /// <summary>
    /// Cleared through EnableBackKey, which makes Escape do nothing.
    /// </summary>
    private bool enable_back_key = true;
    #endregion

    #region  属性
    public static UIPanel TopPanel
    {
        // Needs at least one open panel; with none the index is -1 and the list throws.
        get { return Instance.opentable[Instance.opentable.Count - 1]; }
    }

    public Canvas Canvas
    {
        get
        {
            // Looked up once by the UIRoot object's name and then cached.
            if (canvasValue == null)
            {
                canvasValue = GameObject.Find("UIRoot").GetComponent<Canvas>();
            }
            return canvasValue;
        }
    }

    public Camera UICamera
    {
        get
        {
            if (m_uicamera == null)
            {
                m_uicamera = Canvas.worldCamera;
            }
            return m_uicamera;
        }
    }
    #endregion

    public void Awake()
    {
        Instance = this;

        m_material_gray = Resources.Load<Material>("Shader/DefaultGray");
    }

    public void Update()
    {
        // Escape, which Unity also reports for the Android back key, goes to the top panel's
        // controller, and that controller decides what to do.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!enable_back_key) return;
            UIController uicontroller = GetUI(TopPanel);
            uicontroller.OnClickEscape();
        }
    }

    /// <summary>
    /// 查找所有UI(界面层与排序层下的UI),并加到容器中
    /// </summary>
    /// <param name="name">Name.</param>
    private UIController FindUIController(string name)
    {
        // A name found under PanelRoot wins, and its controller is marked auto-sorted so that Open
        // brings it to the front. SortedRoot is searched only when PanelRoot has no child of that
        // name, and controllers found there keep their place.
        Transform uiNode = PanelRoot.FindChild(name);
        if (uiNode != null)
        {
            UIController controller = uiNode.GetComponent<UIController>();
            if (controller != null)
            {
                controller.IsAutoSort = true;
                return controller;
            }
        }
        else
        {
            uiNode = SortedRoot.FindChild(name);
            if (uiNode != null)
            {
                UIController controller = uiNode.GetComponent<UIController>();
                if (controller != null)
                {
                    controller.IsAutoSort = false;
                    return controller;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 加载界面
    /// </summary>
    public void LoadPanel()
    {
        // Roots not assigned in the inspector are found by path. Guide and SortedPanel are then
        // moved to the last sibling positions so they draw over ordinary panels, with SortedPanel
        // last of all.
        if (PanelRoot == null)
        {
            GameObject obj = GameObject.Find("UIRoot/UIpanel");
            if (obj != null)
            {
                PanelRoot = obj.transform;
            }
        }
        if (GuideRoot == null)
        {
            GameObject obj = GameObject.Find("UIRoot/Guide");
            if (obj != null)
            {
                GuideRoot = obj.transform;
                GuideRoot.SetAsLastSibling();                
            }
        }
        if (SortedRoot == null)
        {
            GameObject obj = GameObject.Find("UIRoot/SortedPanel");
            if (obj != null)
            {
                SortedRoot = obj.transform;
                SortedRoot.SetAsLastSibling();
            }
        }

        if (PanelRoot == null || GuideRoot == null || SortedRoot == null)
        {
            UnityEngine.Debug.LogError("AutoSort == null || SortedNode == null");
            return;
        }

        // Each UIPanel value is looked up by its enum name as a child object name. Values with no
        // matching object are logged and left unregistered, and Open then refuses them.
        foreach (int item in Enum.GetValues(typeof(UIPanel)))
        {
            UIPanel panel = (UIPanel)item;
            UIController uicontroller = FindUIController(panel.ToString());
            if (uicontroller != null)
            {
                m_panelControllerMap.Add(panel, uicontroller);
                m_controllerPanelMap.Add(uicontroller, panel);
            
                Animator ani = uicontroller.GetComponent<Animator>();
                // Unscaled time keeps panel animations running while Time.timeScale is 0.
                if (ani != null) ani.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            else
            {
                UnityEngine.Debug.LogError(string.Format("ui {0} is null", panel.ToString()));
            }
        }

        // These children of SortedRoot are required: when one is missing, Find returns null and
        // the member access throws before loaded is set.
        this.Tips = SortedRoot.Find("Tips").GetComponent<TipsController>();
        this.Tips.gameObject.SetActive(true);
        this.m_obj_waiting = SortedRoot.Find("Waiting").gameObject;
        this.m_obj_masks = SortedRoot.Find("Masks").gameObject;
        this.SwitchScene = SortedRoot.Find("SwitchScene").GetComponent<SwitchSceneController>();
        this.MapLoader = GameObject.Find("TowerBGUIRoot").GetComponent<MapUILoader>();
        this.MapPveLoader = GameObject.Find("MapPVEUIRoot").GetComponent<MapPveUILoader>();
        // Only from here on do Open and Close accept calls.
        loaded = true;
    }

    public void LoadGuide()
    {
        Transform guide_node = GameObject.Find("UIRoot/Guide").transform;

        for (int i = 0; i < guide_node.childCount; ++i)
        {
            Transform child = guide_node.GetChild(i);
            // Activates each inactive child of the guide root except the one named BlackGround,
            // which keeps its current state.
            if (!child.gameObject.name.Equals("BlackGround"))
            {
                if (child.gameObject.activeInHierarchy) continue;
                child.gameObject.SetActive(true);
            }
        }
    }

    public void SetActiveWaiting(bool active = true)
    {
        if (m_obj_waiting != null)
        {
            m_obj_waiting.SetActive(active);
        }
    }

    public void SetActiveMasks(bool active = true)
    {
        if (m_obj_masks != null)
        {
            m_obj_masks.SetActive(active);
        }
    }

    public void AddTipsPanel(UIPanel panel, params System.Object[] objs)
    {
        TipsPanel tips_panel = new TipsPanel();
        tips_panel.m_panel = panel;
        tips_panel.m_objs = objs; 
        m_tips_panels.Add(tips_panel);

        // Only the first tip added to an empty queue starts the coroutine; tips added later are
        // picked up by the coroutine already running.
        if (m_tips_panels.Count == 1) StartCoroutine(ShowTipsPanel());
    }

    private IEnumerator ShowTipsPanel()
    {
        // No tip opens until the PVE map touch handler exists and is not playing a hero, checked
        // every 0.2 seconds.
        while (PveSystem.Instance.m_map_touch == null || PveSystem.Instance.m_map_touch.m_playing_hero)
        {
            yield return new WaitForSeconds(0.2f);
        }

        while (m_tips_panels.Count > 0)
        {
            // Each panel is opened and then polled until its OnClosed handler has removed it and
            // set m_closed, so tips appear strictly one after another.
            TipsPanel panel = m_tips_panels[0];
            panel.Open();
            while (!panel.m_closed)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Runs once after the queue empties and is then cleared, so a later batch of tips needs a
        // new callback.
        if (on_tips_over != null)
        {
            on_tips_over();
            on_tips_over = null;
        }
    }

    public void ShowUIIndex()
    {
        string info = string.Empty;
        GameObject uiRoot = GameObject.Find("UIRoot");
        
        for (int i = 0; i < uiRoot.transform.childCount; i++)
        {
            Transform panel = uiRoot.transform.GetChild(i);
            for (int j = 0; j < panel.childCount; j++)
            {
                Transform child = panel.transform.GetChild(j);
                // Builds one debug line that lists each UI root child's own children with their
                // sibling indexes; a root child holding A and B adds "A-0,B-1,;".
                info += child.name + "-" + child.GetSiblingIndex() + ",";
            }
            info += ";";
        }
        Debug.Log(info);
    }

    /// <summary>
    /// Holds only one pending action. A second WaitByTime call before the first delay ends replaces
    /// it, and the coroutine that finishes first runs the stored action and clears it.
    /// </summary>
    private Action m_wait_action;
    /// <summary>
    /// 等待一段时间后回调委托
    /// </summary>
    public void WaitByTime(float time, Action action)
    {
        m_wait_action = action;
        StartCoroutine(StartWaitByTime(time));
    }

    private IEnumerator StartWaitByTime(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_wait_action != null)
        {
            m_wait_action();
            m_wait_action = null;
        }
    }

    /// <summary>
    /// A second, independent slot, so a delayed action here does not replace one still pending in
    /// WaitByTime.
    /// </summary>
    private Action m_wait_action_2;
    /// <summary>
    /// 等待一段时间后回调委托
    /// </summary>
    public void WaitByTime2(float time, Action action)
    {
        m_wait_action_2 = action;
        StartCoroutine(StartWaitByTime2(time));
    }

    private IEnumerator StartWaitByTime2(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_wait_action_2 != null)
        {
            m_wait_action_2();
            m_wait_action_2 = null;
        }
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="objs"></param>
    /// <returns></returns>
    public static UIController Open(UIPanel panel, params System.Object[] objs)
    {
        UIManager manager = Instance;
        // Returns null before LoadPanel has finished and for panels with no registered controller,
        // so callers must handle null.
        if (!manager.loaded) return null;

        if (!manager.m_panelControllerMap.ContainsKey(panel))
        {
            UnityEngine.Debug.LogError("没有注册Controller: " + panel.ToString());
            return null;
        }

        UIController uicontroller = manager.m_panelControllerMap[panel];
        
        uicontroller.gameObject.SetActive(true);
        // Only panels from PanelRoot are moved in front of their siblings; SortedRoot panels keep
        // their order.
        if (uicontroller.IsAutoSort) uicontroller.transform.SetAsLastSibling();
        
        Animator ani = uicontroller.GetComponent<Animator>();
        if (ani != null) ani.SetTrigger("in");
        
        uicontroller.Contexts = objs;
        // Reopening a panel that is already open moves it to the top instead of adding a second
        // entry.
        if (manager.opentable.Contains(panel))
        {
            manager.opentable.Remove(panel);
        }
        manager.opentable.Add(panel);
        // The panel that was on top before this call is now second from the end, and it is told
        // that it has been covered.
        if (manager.opentable.Count > 1)
        {
            UIPanel top_panel = manager.opentable[manager.opentable.Count - 2];
            UIManager.GetUI(top_panel).OnPushDown();
        }

        // Contexts is set before Open so the controller can read the arguments passed here.
        uicontroller.Open();
        return uicontroller;
    }

    public static void Close(UIPanel panel)
    {
        UIManager manager = Instance;
        if (!manager.loaded) return;

        if (!manager.m_panelControllerMap.ContainsKey(panel))
        {
            Debug.LogError("没有注册Controller: " + panel.ToString());
            return;
        }

        UIController uicontroller = manager.m_panelControllerMap[panel];
        Close(uicontroller);
    }

    /// <summary>
    /// Walks from the top panel down: the first panel with a BlurGo shows it and every lower one
    /// hides it, so only one blur is visible.
    /// </summary>
    public void RefreshBlur()
    {
        bool hasBlurGo = false;
        for (int i = opentable.Count - 1; i >= 0; i--) 
        {
            UIController uicontroller = GetUI(opentable[i]);
            if (uicontroller.BlurGo != null)
            {
                if (!hasBlurGo)
                {
                    uicontroller.BlurGo.SetActive(true);
                    hasBlurGo = true;
                }
                else
                {
                    uicontroller.BlurGo.SetActive(false);
                }
            }
        }
    }

    public static void Close(UIController uicontroller)
    {
        UIManager manager = Instance;

        // The controller must be one that LoadPanel registered; the dictionary throws for any
        // other.
        UIPanel panel = manager.m_controllerPanelMap[uicontroller];

        Animator ani = uicontroller.GetComponent<Animator>();
        // With an Animator, the object is left active and the out trigger is set; without one, the
        // object is deactivated at once.
        if (ani != null)
        {
            ani.SetTrigger("out");
        }
        else
        {
            uicontroller.gameObject.SetActive(false);
        }
        // Removing the panel before notifying means the panel now on top, if any, is the one told
        // through OnPopUp.
        manager.opentable.Remove(panel);

        uicontroller.Close();

        if (manager.opentable.Count > 0)
        {
            UIPanel top_panel = manager.opentable[manager.opentable.Count - 1];
            UIManager.GetUI(top_panel).OnPopUp();
        }
    }

    public static void CloseAll()
    {
        UIManager manager = Instance;
        // Closes and hides every open panel without out animations or OnPopUp calls, then empties
        // the stack.
        foreach (var panel in manager.opentable)
        {
            UIController uicontroller = manager.m_panelControllerMap[panel];
            uicontroller.Close();
            uicontroller.gameObject.SetActive(false);
        }
        manager.opentable.Clear();
    }

    public static void CloseAllButMain()
    {
        UIManager manager = Instance;
        foreach (var panel in manager.opentable)
        {
            // Main stays open and stays in opentable; every other panel is closed, hidden and
            // removed.
            if (panel == UIPanel.Main) continue;
            UIController uicontroller = manager.m_panelControllerMap[panel];
            uicontroller.Close();
            uicontroller.gameObject.SetActive(false);
        }
        manager.opentable.RemoveAll(p => p != UIPanel.Main);
    }
    
    public bool IsOpened(UIPanel uipanel)
    {
        return opentable.Contains(uipanel);
    }
    #region GetSprite
    public static Sprite GetSprite(string sprite_name)
    {
        // Sprites are stored as SpriteRenderer prefabs under Resources/UI/Sprite; a missing one is
        // logged and gives null.
        SpriteRenderer prefab = Resources.Load<SpriteRenderer>("UI/Sprite/" + sprite_name);
        if (prefab == null)
        {
            UnityEngine.Debug.LogWarning("没有找到Sprite: " + sprite_name);
            return null;
        }
        return prefab.sprite;
    }
    public static Texture2D GetSpritePlayerIcon()
    {
        Texture2D texture = Resources.Load<Texture2D>("UI/Texture/playerdefault");
        if (texture == null)
        {
            UnityEngine.Debug.LogWarning("没有找到texture: ");
            return null;
        }
        return texture;
    }
    #endregion
    public static Texture2D GetTextureByPropName(string name)
    {
        Texture2D texture = Resources.Load<Texture2D>("UI/Texture/pvp/" + name);
        if (texture == null)
        {
            UnityEngine.Debug.LogWarning("没有找到texture: " + name);
            return null;
        }
        return texture;
    }
    public static Texture2D GetTextureByTowerSkillName(string name)
    {
        Texture2D texture = Resources.Load<Texture2D>("UI/Texture/towerskill/" + name);
        if (texture == null)
        {
            UnityEngine.Debug.LogWarning("没有找到texture: " + name);
            return null;
        }
        return texture;
    }

    public static T GetUI<T>(UIPanel panel) where T : UIController
    {
        // Throws when the panel was not registered by LoadPanel, and the cast throws when the
        // controller is not a T.
        return (T)Instance.m_panelControllerMap[panel];
    }

    public static UIController GetUI(UIPanel panel)
    {
        return (UIController)Instance.m_panelControllerMap[panel];
    }

    public static void GrayTo(Image image)
    {
        // Swaps in the gray material loaded in Awake; GrayBack sets the material to null, which
        // returns the Image to its default material.
        image.material = Instance.m_material_gray;
    }

    public static void GrayBack(Image image)
    {
        image.material = null;
    }

    #region 排序图层管理
    public static T CloneChildren<T>(T model) where T : MonoBehaviour
    {
        // The clone is placed in the model's parent with the model's scale and is always
        // activated, whatever the model's own active state.
        T child = Instantiate(model, model.transform.position, Quaternion.identity) as T;
        child.transform.SetParent(model.transform.parent);
        child.transform.localScale = model.transform.localScale;
        child.gameObject.SetActive(true);
        return child;
    }

    public static void ClearChildren<TKey, TValue>(Dictionary<TKey, TValue> objs) where TValue : MonoBehaviour
    {
        foreach (TValue go in objs.Values)
        {
            // Destroy takes effect at the end of the frame, while the dictionary is emptied at
            // once.
            Destroy(go.gameObject);
        }
        objs.Clear();
    }

    public static void ClearChildren<T>(List<T> lists) where T : MonoBehaviour
    {
        foreach (T go in lists)
        {
            // Detaching first takes each object out of its parent's child list at once, since
            // Destroy itself only acts at the end of the frame.
            go.transform.SetParent(null);
            Destroy(go.gameObject);
        }
        lists.Clear();
    }
    #endregion

    #region 优先级图层管理

    public static GameObject CloneChildren(GameObject model)
    {
        GameObject child = Instantiate(model, model.transform.position, Quaternion.identity) as GameObject;
        child.transform.SetParent(model.transform.parent);
        child.transform.localScale = model.transform.localScale;
        child.gameObject.SetActive(true);
        return child;
    }
    /// <summary>
    /// Same as CloneChildren, except that the caller chooses the clone's active state.
    /// </summary>
    public static GameObject CloneChildrenActive(GameObject model, bool active = true)
    {
        GameObject child = Instantiate(model, model.transform.position, Quaternion.identity) as GameObject;
        child.transform.SetParent(model.transform.parent);
        child.transform.localScale = model.transform.localScale;
        child.gameObject.SetActive(active);
        return child;
    }

    public static void ClearChildren(List<GameObject> lists)
    {
        foreach (GameObject go in lists)
        {
            go.transform.SetParent(null);
            Destroy(go);
        }
        lists.Clear();
    }

    /// <summary>
    /// Makes exactly count children active, reusing existing ones first. With 3 children and count
    /// 5, children 0 to 2 are activated and two more are added from prefab. With 3 children and
    /// count 2, children 0 and 1 are activated and child 2 is hidden. Extra children are hidden,
    /// never destroyed.
    /// </summary>
    public static void ClonePrefab(Transform parent, GameObject prefab, int count)
    {
        int prefab_count = parent.childCount;

        int max = Mathf.Max(prefab_count, count);
        for (int i = 0; i < max; i++)
        {
            if (i < count)
            {
                GameObject child;
                if (i < parent.childCount)
                {
                    child = parent.GetChild(i).gameObject;
                }
                else
                {
                    child = XUtility.AddChild(parent.gameObject, prefab);
                }
                child.SetActive(true);
            }
            else
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region 地图
    private MapInfoLoad MapInfoLoad
    {
        get
        {
            // Created on first use and shared by every map load and by MapGenerate.
            if (m_map_load == null)
            {
                m_map_load = new MapInfoLoad();
            }
            return m_map_load;
        }
    }

    public void LoadPvpMapInfo(string map_name, UnityAction<MapInfo, MapInfo> action, bool full = false)
    {
        string url = ResManager.Instance.GetFilePath(map_name);
        ResManager.Instance.LoadTextUri(url, (value) =>
        {
            // The same text is parsed twice: index 0 goes to the callback as the first map and
            // index 1 as the second.
            MapInfo my_map = MapInfoLoad.StringToData(value, 0);
            MapInfo their_map = MapInfoLoad.StringToData(value, 1);
            action(my_map, their_map);
        });
    }

    public void LoadMapInfo(string map_name, UnityAction<MapInfo> action, bool full = false)
    {
        Debug.Log("LoadMapInfo : " + map_name + "(" + full + ")");
        // Stored for the cached branches below, which call it with a map already parsed. A first
        // load instead calls action from inside the load callback.
        m_action_load_map_info = action;
        
        // When full is set, StringToData and the m_map_infoes cache are used; otherwise
        // StringToDataForUI and m_map_ui_infoes. A name already in the chosen cache is served from
        // it without reading the file again.
        if (full)
        {
            if (!m_map_infoes.ContainsKey(map_name))
            {
                string url = ResManager.Instance.GetFilePath(map_name);
                ResManager.Instance.LoadTextUri(url, (value) =>
                {
                    MapInfo map_info = MapInfoLoad.StringToData(value, 0);
                    m_map_infoes.Add(map_name, map_info);
                    action(map_info);
                });
            }
            else
            {
                m_action_load_map_info(m_map_infoes[map_name]);
            }
        }
        else
        {
            if (!m_map_ui_infoes.ContainsKey(map_name))
            {
                string url = ResManager.Instance.GetFilePath(map_name);
                ResManager.Instance.LoadTextUri(url, (value) =>
                {
                    MapInfo map_info = MapInfoLoad.StringToDataForUI(value);
                    m_map_ui_infoes.Add(map_name, map_info);
                    action(map_info);
                });
            }
            else
            {
                m_action_load_map_info(m_map_ui_infoes[map_name]);
            }
        } 
    }

    /// <summary>
    /// Unlike LoadMapInfo, this reads and parses the file on every call and caches nothing.
    /// </summary>
    public void LoadInvadeMapInfo(string map_name, UnityAction<MapInfo> action)
    {
        string url = ResManager.Instance.GetFilePath(map_name);
        ResManager.Instance.LoadTextUri(url, (value) =>
        {
            MapInfo map_map = MapInfoLoad.StringToData(value, 0);
            action(map_map);
        });
    }

    public void MapGenerate(MapInfo map_info, Transform root, Action finish)
    {
        // Generation runs as a coroutine on this manager, so it stops if this object is
        // deactivated or destroyed.
        StartCoroutine(MapInfoLoad.GenerateWorld(map_info, root, finish));
    }
    #endregion

    #region 其他
    public void EnableBackKey(bool enable)
    {
        enable_back_key = enable;
    }

    /// <summary>
    /// 帮助功能
    /// </summary>
    /// <param name="link"></param>
    public void OpenHelp(string link)
    {
        Debug.Log("load web view");
        // Each call creates a new web view object. link is a localization key, and its localized
        // text is what the view loads.
        GameObject webObject = new GameObject("UniWebViewObject");
        UniWebView webView = webObject.AddComponent<UniWebView>();
        webView.loadOnStart = false;
        // Loading starts only through the Load call below, and the view shows itself once loading
        // completes.
        webView.autoShowWhenLoadComplete = true;
        webView.toolBarShow = true;
        webView.Load(Zalsatra.UILocalize.Get(link));
        webView.OnLoadBegin += (view, loadingUrl) =>
        {
            Debug.Log("OnLoadBegin !");
        };
        webView.OnLoadComplete += (view, success, errorMessage) => {
            Debug.Log("OnLoadComplete ! " + success);
        };
        webView.OnWebViewShouldClose += (view) =>
        {
            Debug.Log("OnWebViewShouldClose ! ");
            // Returning true lets the view close whenever it asks to.
            return true;
        };
    }
    #endregion
}
