/*
 * Bootstraps the client from one persistent object. Awake publishes the static Instance and starts
 * LoadUIScene, which attaches every manager and game system as a component of this object. It then
 * either adds an offline simulation or opens the network connection, and additively loads the
 * "uipanel" scene. The scene's root objects are moved under UIRoot before panels, the guide and
 * the loading screen start. ReloadLevel resets static state that outlives scene loads, then
 * reloads "main".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameApp : MonoBehaviour 
{
    public static GameApp Instance;

    void Awake()
    {
        Instance = this;

        // A coroutine runs synchronously up to its first yield, so all components are added and
        // the connection is started before Debuger.Init runs.
        StartCoroutine(LoadUIScene());
        Debuger.Init();
        // A pointer must move 16 pixels before a drag starts; this needs an EventSystem to already
        // exist during Awake.
        EventSystem.current.pixelDragThreshold = 16;

        // 让帧率不跑太高，2014/5/14
        Application.targetFrameRate = 30;
        // -1 is SleepTimeout.NeverSleep, which keeps the screen awake.
        Screen.sleepTimeout = -1;
        Debug.Log("品质是:" + QualitySettings.GetQualityLevel() + " / " + QualitySettings.names.Length);
    }
    public IEnumerator LoadUIScene()
    {
        this.gameObject.AddComponent<ResManager>();
        this.gameObject.AddComponent<UIManager>();
        this.gameObject.AddComponent<LuaManager>();
        gameObject.AddComponent<NetManager>();
        gameObject.AddComponent<SaveManager>();
        gameObject.AddComponent<LoginManager>();       
        gameObject.AddComponent<AudioManager>();
        gameObject.AddComponent<GuideManager>();
        gameObject.AddComponent<FBManager>();
        gameObject.AddComponent<GPManager>();
        gameObject.AddComponent<ShareManager>();
        gameObject.AddComponent<DataAnalytics>();
        gameObject.AddComponent<PlatformServiceManager>();
        gameObject.AddComponent<PaymentManager>();
        gameObject.AddComponent<NotificationManager>();
        gameObject.AddComponent<AccountSystem>();
        gameObject.AddComponent<AchievementSystem>();
        gameObject.AddComponent<PlayerSystem>();
        gameObject.AddComponent<PveSystem>();
        gameObject.AddComponent<PvpSystem>();
        gameObject.AddComponent<CardSetSystem>();
        gameObject.AddComponent<ItemSystem>();
        gameObject.AddComponent<TechSystem>();
        gameObject.AddComponent<HeroSystem>();
        gameObject.AddComponent<TowerSystem>();
        gameObject.AddComponent<BattleSystem>();
        gameObject.AddComponent<OperationSystem>();
        gameObject.AddComponent<StatSystem>();
		gameObject.AddComponent<GMSystem>();
        gameObject.AddComponent<MailSystem>();
        gameObject.AddComponent<FriendSystem>();
        gameObject.AddComponent<PropSystem>();
        gameObject.AddComponent<TaskSystem>();
        gameObject.AddComponent<WorkerSysten>();
        gameObject.AddComponent<SignSystem>();
        gameObject.AddComponent<PaymentSystem>();

        if (Setting.OffLine)
            gameObject.AddComponent<TestSimulation>();
        else
        {
            // NetManager.Instance is used only after the NetManager component has been added
            // above.
            NetManager.Instance.InitMsgHandler();
            NetManager.Instance.Connect();
        }

        // 加载场景
        var op = SceneManager.LoadSceneAsync("uipanel", LoadSceneMode.Additive);

        // Yields one frame at a time; the scene's root objects can't be fetched until loading is
        // done.
        while (!op.isDone)
        {
            yield return null;
        }

        // 挂载到Canvas节点下
        Transform uiroot = GameObject.Find("UIRoot").transform;
        Scene uipanel = SceneManager.GetSceneByName("uipanel");
        GameObject[] objs = uipanel.GetRootGameObjects();
        foreach (var go in objs)
        {
            go.transform.SetParent(uiroot);
            // The cast assumes every root is a RectTransform; any other root makes child null and
            // the next line throws.
            RectTransform child = go.transform as RectTransform;
            child.localPosition = Vector3.zero;
            child.sizeDelta = Vector2.zero;
            child.localScale = new Vector3(1, 1, 1);
            // Each root moves before UIRoot's existing children, so roots A then B end up in the
            // order B, A.
            go.transform.SetAsFirstSibling();
        }

        // Panels load only after the reparenting, so they can find their objects under UIRoot.
        UIManager.Instance.LoadPanel();

        // 引导面板
        UIManager.Instance.LoadGuide();

        UIManager.GetUI<LoadingController>(UIPanel.Loading).StartLoading();
    }

    void Start()
    {
    }

    void OnApplicationPause(bool value)
    {
        if (value)
        {
        }
    }

    /// <summary>
    /// Static fields keep their values across scene loads, so time scale, reconnect data, loading
    /// stage and pools are reset before the single-mode load replaces every scene.
    /// </summary>
    public static void ReloadLevel()
    {        
        Time.timeScale = 1;
        NetConnection.ResetReconnectStatistics();
        NetConnection.EnableMessageChecking(false);
        LoadingController.m_current_stage = LoadingStage.Begin;
        NetManager.Instance.DisConnect();
        UISpawnPool.m_pools.Clear();
        SceneManager.LoadScene("main");
    }
}
