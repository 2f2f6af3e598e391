/*
 * Runs scripted tutorial guides: it loads guide definitions and saved progress, watches for each
 * guide's trigger, and plays a guide's steps one after another inside a coroutine. StartOneGuide
 * is the interpreter. Each step either acts at once or sets waiting, and the step loop polls until
 * a callback clears it, such as a button click, dialogue end, battle event, scene load or
 * touch-up. Only one guide runs at a time, tracked by excute_id, while finished ids collect in
 * excuted. Save writes both to the server player record or to local settings after each change.
 * LoadGuide must run before StartGuide, which resumes an interrupted guide and then wires up the
 * triggers.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lives as a scene component; the static Instance lets other code call InvokeAction and
/// CanClickPve and read the public flags.
/// </summary>
public class GuideManager : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Stays null until some GuideManager has run Awake.
    /// </summary>
    private static GuideManager mInstance = null;

    public static GuideManager Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Each Awake overwrites the static reference, so Instance returns the most recently awakened
    /// component.
    /// </summary>
    public void Awake()
    {
        mInstance = this;
    }
    #endregion

    /// <summary>
    /// Id of the guide now playing, or 0 when none. PreOneGuide refuses to start another guide
    /// while it is nonzero, and Save persists it so that CheckGuide can resume an interrupted
    /// guide.
    /// </summary>
    private int excute_id = 0;
    private GuideDialogue m_dialogue_1;
    private GuideDialogue m_dialogue_2;
    /// <summary>
    /// Gate for the step loop in StartOneGuide: a step that must wait sets it, the matching
    /// callback clears it, and only then does the loop move to the next step.
    /// </summary>
    private bool waiting = false;
    /// <summary>
    /// Set only by a ClickOnly step so that On_TouchUp forwards the next touch landing on the
    /// awaited control; cleared once that happens.
    /// </summary>
    private bool check_touch_up = false;
    /// <summary>
    /// The control a Click or ClickOnly step is waiting on; a step uses wait_button when the target
    /// has a Button and wait_toggle otherwise.
    /// </summary>
    private Button wait_button;
    private Toggle wait_toggle;
    /// <summary>
    /// Checkpoint level a ClickPve wait allows; 0 means no restriction, see CanClickPve.
    /// </summary>
    private int click_pve = 0;
    public bool SkipEditTeam = false;
    /// <summary>
    /// Loop state for StartWhile/EndWhile: RecordStep passes over steps until EndWhile, Listener
    /// waits at EndWhile, Whiling replays the body, and None means no loop is active.
    /// </summary>
    private WhileStatus while_status = WhileStatus.None;
    /// <summary>
    /// Indexes into the running guide's steps; callbacks copy one of them into step to jump, and
    /// the loop then adds one.
    /// </summary>
    private int while_start_step;
    private int while_end_step;
    public int pvp_guide_id = 0;
    /// <summary>
    /// Kept as a field rather than a local so that callbacks such as OnWhileInvoke and OnPveChange
    /// can move the step loop's position.
    /// </summary>
    private int step = 0;

    public bool IsRuning
    {
        get { return excute_id > 0; }
    }

    /// <summary>
    /// Looked up by scene path on first use and cached. GameObject.Find only sees active objects,
    /// so the dialogue object must exist and be active at that moment.
    /// </summary>
    private GuideDialogue Dialogue
    {
        get
        {
            if (m_dialogue_1 == null)
            {
                m_dialogue_1 = GameObject.Find("UIRoot/Guide/Dialogue").GetComponent<GuideDialogue>();
            }
            return m_dialogue_1;
        }
    }

    private GuideDialogue Dialogue2
    {
        get
        {
            if (m_dialogue_2 == null)
            {
                m_dialogue_2 = GameObject.Find("UIRoot/Guide/Dialogue2").GetComponent<GuideDialogue>();
            }
            return m_dialogue_2;
        }
    }

    /// <summary>
    /// Guide definitions by id, filled once by LoadGuideData, whose Add throws on a repeated id.
    /// </summary>
    public Dictionary<int, GuideModel> m_guides = new Dictionary<int, GuideModel>();
    /// <summary>
    /// File read through XFile.LoadPersisitentFile when guides are not built in code.
    /// </summary>
    private string m_data_path = "guide.dat";
    /// <summary>
    /// Separator for step parameters and for the local progress string.
    /// </summary>
    private char split_char = ',';
    /// <summary>
    /// Ids of guides counted as done. A guide in here is never triggered again, and FinishAllGuide
    /// compares the list's size with m_guides.
    /// </summary>
    private List<int> excuted = new List<int>();
    /// <summary>
    /// Scene paths referenced by index from step parameters, see GetNameByKey.
    /// </summary>
    private List<string> m_names = new List<string>();
    /// <summary>
    /// Trigger button per path, so OnClickButton can map the clicked Button back to the guides
    /// waiting on it.
    /// </summary>
    private Dictionary<string, Button> m_button_events = new Dictionary<string, Button>();
    /// <summary>
    /// Cache of resolved paths; FindGameObject evicts entries whose object has been destroyed.
    /// </summary>
    private Dictionary<string, GameObject> m_objs = new Dictionary<string, GameObject>();
    /// <summary>
    /// At most one pending callback per action type, fired once by InvokeAction.
    /// </summary>
    private Dictionary<GuideAction, Action> m_actions = new Dictionary<GuideAction, Action>();

    private void Start()
    {
        // Touch-up events reach On_TouchUp for as long as this component lives; it ignores them
        // unless a ClickOnly step is active.
        EasyTouch.On_UIElementTouchUp += On_TouchUp;
    }

    /// <summary>
    /// Resolves a scene path to a GameObject and caches hits. On a miss by GameObject.Find, it
    /// finds the root by the first path segment and searches the rest beneath it with FindChild,
    /// which also reaches inactive children. For example, "UIRoot/Guide/Arrow" becomes
    /// Find("UIRoot") and then FindChild("Guide/Arrow"). It logs and returns null when nothing
    /// matches.
    /// </summary>
    private GameObject FindGameObject(string name)
    {
        try
        {
            if (!m_objs.ContainsKey(name))
            {
                GameObject o = GameObject.Find(name);
                if (o != null)
                {
                    m_objs.Add(name, o);
                }
                else
                {
                    string[] ss = name.Split('/');
                    GameObject f = GameObject.Find(ss[0]);
                    // If the root itself is not found, f is null and the exception thrown here is
                    // caught below, which returns null.
                    Transform c = f.transform.FindChild(name.Replace(ss[0] + "/", string.Empty));
                    if (c == null)
                    {
                        Debug.Log("<color=red>find object is null :</color>   " + name);
                        return null;
                    }
                    else
                    {
                        o = c.gameObject;
                        m_objs.Add(name, o);
                        return o;
                    }
                }
            }
            else
            {
                // A destroyed cached object compares equal to null in Unity. It is dropped and
                // looked up again, and the recursive call re-adds it so the lookup at the end
                // returns the fresh object.
                if (m_objs[name] == null)
                {
                    m_objs.Remove(name);
                    FindGameObject(name);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("ExceptionName:" + name);
            Debug.LogException(e);
            return null;
        }

        // Covers the recursive branch, which leaves nothing in the cache when the object is gone
        // for good.
        if (!m_objs.ContainsKey(name))
        {
            Debug.Log("Not Fond :" + name);
            return null;
        }

        return m_objs[name];
    }

    /// <summary>
    /// Does nothing when Setting.CloseGuide is set, which leaves m_guides empty; FinishAllGuide is
    /// then true at once.
    /// </summary>
    public void LoadGuide()
    {
        Debug.Log("LoadGuide");
        if (Setting.CloseGuide) return;
        if (!Setting.LoadByCode)
        {
            string str = XFile.LoadPersisitentFile(m_data_path);
            // Empty file text leaves the guides unloaded; otherwise JsonMapper maps the text
            // straight onto GuideConfig.
            if (str.Length > 0)
            {
                LoadGuideData(JsonMapper.ToObject<GuideConfig>(str));
            }
        }
        else
        {
            // In this mode the config is built by GuideConfig.Load instead of being read from the
            // file.
            GuideConfig guides = new GuideConfig();
            guides.Load();
            LoadGuideData(guides);
        }
    }

    /// <summary>
    /// Fills m_guides and m_names, then restores progress. The current id and the executed ids come
    /// from the player's server record, or, with Setting.GuideLocal, from the comma string written
    /// by Save. It must run only once, since m_guides.Add throws on ids already present.
    /// </summary>
    private void LoadGuideData(GuideConfig config)
    {
        Debug.Log("OnStartGuide");
        foreach (GuideModel g in config.guides)
        {
            m_guides.Add(g.id, g);
        }
        m_names = config.names;

        if (!Setting.GuideLocal)
        {
            if (PlayerSystem.Instance.m_player.m_guide_progress != null)
            {
                excute_id = (int)PlayerSystem.Instance.m_player.m_guide_progress.current_id;

                if (PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids != null)
                {
                    foreach (long s in PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids)
                    {
                        excuted.Add((int)s);
                    }
                }
            }
        }
        else
        {
            // The local format is the current id followed by the executed ids, so "5,1,2" gives
            // excute_id 5 and excuted 1 and 2. An empty string leaves both untouched, and a
            // non-numeric field makes int.Parse throw.
            string[] id = SaveManager.Instance.m_setting.Guide.Split(split_char);
            if (SaveManager.Instance.m_setting.Guide.Length > 0 && id.Length > 0)
            {
                excute_id = int.Parse(id[0]);

                if (id.Length > 1)
                {
                    for (int i = 1; i < id.Length; i++)
                    {
                        excuted.Add(int.Parse(id[i]));
                    }
                }
            }
        }

    }

    /// <summary>
    /// Call after LoadGuide so that m_guides and the saved progress are in place.
    /// </summary>
    public void StartGuide()
    {
        Debug.Log("StartGuide");
        StartCoroutine(CheckGuide());
    }

    /// <summary>
    /// First resumes the saved guide and waits for it to end. Then it wires each unfinished guide
    /// to its trigger: Auto starts right away, Depend starts when its parent finishes, Button
    /// listens on the named button, and PlayerLevel fires on a level equal to trigger_p. After that
    /// the coroutine only polls every half second until every guide counts as done.
    /// </summary>
    private IEnumerator CheckGuide()
    {
        Debug.Log("CheckGuide");
        if (excute_id != 0)
        {
            // A guide saved as current but already marked done is not replayed; excute_id is reset
            // and saved.
            if (excuted.Contains(excute_id))
            {
                excute_id = 0;
                Save();
            }

            if (m_guides.ContainsKey(excute_id))
            {
                // Yielding on the nested coroutine holds back the trigger wiring until the resumed
                // guide finishes.
                yield return StartCoroutine(StartOneGuide(m_guides[excute_id]));
            }
            else
            {
                excute_id = 0;
                Save();
            }
        }

        // Registered here so that later level changes run OnPlayerLevelUp.
        PlayerSystem.Instance.on_player_level_change.AddListener(OnPlayerLevelUp);

        foreach (GuideModel g in m_guides.Values)
        {
            if (excuted.Contains(g.id)) { continue; }

            if (g.trigger == (int)GuideTriggerType.Auto)
            {
                PreOneGuide(g);
            }
            else if (g.trigger == (int)GuideTriggerType.Depend)
            {
                // The parent is already done, so OnFinishGuide is reused to start this guide,
                // along with any other unfinished guide that depends on the same parent.
                if (excuted.Contains(int.Parse(g.trigger_p)))
                {
                    OnFinishGuide(m_guides[int.Parse(g.trigger_p)]);
                }
            }
            else if (g.trigger == (int)GuideTriggerType.Button)
            {
                // Throws if the path does not resolve to an object with a Button. Add also throws
                // if two guides use the same trigger path.
                Button b = FindGameObject(g.trigger_p).GetComponent<Button>();
                m_button_events.Add(g.trigger_p, b);

                b.onClick.AddListener(OnClickButton);
            }
            else if (g.trigger == (int)GuideTriggerType.PlayerLevel)
            {
                // Level triggers fire only on exact equality, so a guide whose level the player
                // has already passed is not started here.
                if (int.Parse(g.trigger_p) == PlayerSystem.Instance.m_player.m_level)
                {
                    OnPlayerLevelUp();
                }
            }
        }


        // No further work follows the poll; the coroutine simply ends once every guide counts as
        // done.
        while (!FinishAllGuide())
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    /// <summary>
    /// True once excuted has as many entries as there are guides; it compares counts, not ids.
    /// </summary>
    private bool FinishAllGuide()
    {
        return excuted.Count >= m_guides.Count;
    }

    /// <summary>
    /// Starts each unfinished guide whose Depend trigger names g. PreOneGuide turns a guide away
    /// while another is running, so when several guides depend on g, the first one to reach a yield
    /// blocks the rest in this pass.
    /// </summary>
    private void OnFinishGuide(GuideModel g)
    {
        foreach (GuideModel guide in m_guides.Values)
        {
            if (excuted.Contains(guide.id)) { continue; }

            if (guide.trigger == (int)GuideTriggerType.Depend)
            {
                if (int.Parse(guide.trigger_p) == g.id)
                {
                    PreOneGuide(guide);
                }
            }
        }
    }

    /// <summary>
    /// Identifies the pressed trigger through EventSystem.current.currentSelectedGameObject. Every
    /// unfinished Button guide mapped to that same Button is offered to PreOneGuide.
    /// </summary>
    private void OnClickButton()
    {
        Button b = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();

        foreach (GuideModel guide in m_guides.Values)
        {
            if (excuted.Contains(guide.id)) { continue; }

            if (guide.trigger == (int)GuideTriggerType.Button)
            {
                if (m_button_events[guide.trigger_p] == b)
                {
                    PreOneGuide(guide);
                }
            }
        }
    }

    /// <summary>
    /// Only unfinished PlayerLevel guides whose level equals the current player level are offered.
    /// </summary>
    private void OnPlayerLevelUp()
    {
        foreach (GuideModel guide in m_guides.Values)
        {
            if (excuted.Contains(guide.id)) { continue; }

            if (guide.trigger == (int)GuideTriggerType.PlayerLevel)
            {
                if (int.Parse(guide.trigger_p) == PlayerSystem.Instance.m_player.m_level)
                {
                    PreOneGuide(guide);
                }
            }
        }
    }

    /// <summary>
    /// Lets only one guide run at a time. StartCoroutine runs StartOneGuide synchronously up to its
    /// first yield, so excute_id is already set when this returns, unless the guide finishes
    /// without yielding.
    /// </summary>
    private void PreOneGuide(GuideModel guide)
    {
        if (excute_id != 0)
        {
            Debug.Log("另一个引导在执行!");
            return;
        }
        else
        {
            StartCoroutine(StartOneGuide(guide));
        }
    }

    /// <summary>
    /// Keys are decimal indexes into m_names, so "3" yields m_names[3]. A non-numeric or
    /// out-of-range key throws.
    /// </summary>
    private string GetNameByKey(string key)
    {
        return m_names[int.Parse(key)];
    }

    /// <summary>
    /// Interprets one guide's steps in order, dispatching each on its type and parameter string
    /// e.p. Steps that wait set waiting, and the loop below polls every 0.1 s until a callback
    /// clears it, then advances step. Callbacks may also reassign step to jump within
    /// StartWhile/EndWhile loops. When the steps run out, the guide is cleared as current, saved,
    /// and its dependents are started.
    /// </summary>
    private IEnumerator StartOneGuide(GuideModel guide)
    {
        Debug.Log("开始引导:" + guide.id);
        excute_id = guide.id;
        step = 0;
        bool has_point = false;
        // A guide with a Point step is recorded as done only when that step runs, so quitting
        // before then replays the guide. A guide without one is recorded as done on start.
        foreach (GuideEvent e in guide.steps)
        {
            if (e.t == (int)GuideEventType.Point)
            {
                has_point = true;
            }
        }
        if (!has_point)
        {
            excuted.Add(guide.id);
            Save();
        }
        else
        {
            // Saved in both cases so that excute_id is persisted and an interruption resumes this
            // guide in CheckGuide.
            Save();
        }

        bool skip = false;
        // skip_p holds the threshold, comma-separated for the two-part cases. For example, PassPve
        // "3,2" calls IsPassPve(3, 2), and HeroLevel "101,20" skips once hero 101 has reached
        // level 20 or higher.
        if (guide.skip > 0)
        {
            switch ((GuideSkip)guide.skip)
            {
                case GuideSkip.PlayerLevel:
                    int player_level = int.Parse(guide.skip_p);
                    if (PlayerSystem.Instance.m_player.m_level >= player_level)
                    {
                        skip = true;
                    }
                    break;
                case GuideSkip.PassPve:
                    string[] pve = guide.skip_p.Split(split_char);
                    skip = PveSystem.Instance.IsPassPve(int.Parse(pve[0]), int.Parse(pve[1]));
                    break;
                case GuideSkip.TechLevel:
                    string[] tech = guide.skip_p.Split(split_char);
                    TechModel t = TechSystem.Instance.GetTechByType(int.Parse(tech[0]));
                    if (t != null && t.m_tech_level >= int.Parse(tech[1]))
                    {
                        skip = true;
                    }
                    break;
                case GuideSkip.HeroFeature:
                    string[] tech2 = guide.skip_p.Split(split_char);
                    HeroModel h = HeroSystem.Instance.GetHero(int.Parse(tech2[0]));
                    if (h != null && h.m_features.ContainsKey(int.Parse(tech2[1])))
                    {
                        skip = true;
                    }
                    break;
                case GuideSkip.HeroLevel:
                    string[] heroarr = guide.skip_p.Split(split_char);
                    HeroModel hro = HeroSystem.Instance.GetHero(int.Parse(heroarr[0]));
                    if (hro != null && hro.m_level >= int.Parse(heroarr[1]))
                    {
                        skip = true;
                    }
                    break;
            }
        }
        if (skip)
        {
            Debug.Log("引导" + guide.id + "检测被跳过");
            if (!excuted.Contains(guide.id)) { excuted.Add(guide.id); }
            // Setting step to the step count makes the loop body never run, so the guide goes
            // straight to the finishing code and still starts its dependents.
            step = guide.steps.Count;
        }

        while (step < guide.steps.Count)
        {
            GuideEvent e = guide.steps[step];
            GuideEventType type = (GuideEventType)e.t;
            // Every visited step is reported, including steps passed over while a loop is being
            // recorded.
            DataAnalytics.Instance.GuideExcute(guide.id, e.s);

            // While a loop is being recorded, steps are passed over without running until
            // EndWhile. The body runs later, when OnWhileInvoke rewinds step.
            if (while_status == WhileStatus.RecordStep && type != GuideEventType.EndWhile)
            {

            }
            else
            {
                if (type == GuideEventType.Point)
                {
                    // Marks the guide done from this point on; the remaining steps still run in
                    // this session.
                    excuted.Add(guide.id);
                    Save();
                    DataAnalytics.Instance.GuidePass(guide.id);
                }
                else if (type == GuideEventType.Hidden)
                {
                    string[] arr = e.p.Split(split_char);
                    foreach (string k in arr)
                    {
                        GameObject o = FindGameObject(GetNameByKey(k));
                        if (o != null)
                        {
                            o.SetActive(false);
                        }
                    }
                }
                else if (type == GuideEventType.Show)
                {
                    string[] arr = e.p.Split(split_char);
                    foreach (string k in arr)
                    {
                        GameObject o = FindGameObject(GetNameByKey(k));
                        if (o != null)
                        {
                            o.SetActive(true);
                        }
                    }
                }
                else if (type == GuideEventType.Click)
                {
                    // Hooks Onclick on the target's Button, or on its Toggle when it has no
                    // Button; the step then waits for that click.
                    waiting = true;
                    GameObject obj = FindGameObject(GetNameByKey(e.p));
                    wait_button = obj.GetComponent<Button>();
                    if (wait_button == null)
                    {
                        wait_toggle = obj.GetComponent<Toggle>();
                        wait_toggle.onValueChanged.AddListener(Onclick);
                    }
                    else
                    {
                        wait_button.onClick.AddListener(Onclick);
                    }
                }
                else if (type == GuideEventType.ClickOnly)
                {
                    waiting = true;
                    // Unlike Click, this raises the masks, and the next touch-up on the target is
                    // forwarded by On_TouchUp, which ends the wait.
                    check_touch_up = true;
                    GameObject obj = FindGameObject(GetNameByKey(e.p));
                    wait_button = obj.GetComponent<Button>();
                    if (wait_button == null)
                    {
                        wait_toggle = obj.GetComponent<Toggle>();
                        wait_toggle.onValueChanged.AddListener(Onclick);
                    }
                    else
                    {
                        wait_button.onClick.AddListener(Onclick);
                    }

                    UIManager.Instance.SetActiveMasks(true);
                }
                else if (type == GuideEventType.ClickInvoke)
                {
                    // Presses the control for the player: a Button's onClick runs directly, and a
                    // Toggle is turned on after its group is cleared.
                    GameObject obj = FindGameObject(GetNameByKey(e.p));
                    Button b = obj.GetComponent<Button>();
                    if (b != null)
                    {
                        b.onClick.Invoke();
                    }
                    else
                    {
                        Toggle t = obj.GetComponent<Toggle>();
                        if (t != null)
                        {
                            // The Toggle must belong to a ToggleGroup, because t.group is
                            // dereferenced here.
                            t.group.SetAllTogglesOff();
                            t.isOn = true;
                        }
                        else
                        {
                            Debug.Log("未找到按钮:" + e.p);
                        }
                    }
                }
                else if (type == GuideEventType.CanClick)
                {
                    // The parameter is a comma list of name keys, and each found Button or Toggle
                    // has its component enabled. The log prints the whole parameter, not the key
                    // that failed.
                    string[] arr = e.p.Split(split_char);
                    foreach (string s in arr)
                    {
                        GameObject obj = FindGameObject(GetNameByKey(s));
                        if (obj != null)
                        {
                            Button b = obj.GetComponent<Button>();
                            if (b != null)
                            {
                                b.enabled = true;
                            }
                            else
                            {
                                Toggle t = obj.GetComponent<Toggle>();
                                if (t != null)
                                {
                                    t.enabled = true;
                                }
                                else
                                {
                                    Debug.Log("未找到按钮:" + e.p);
                                }
                            }
                        }
                    }
                }
                else if (type == GuideEventType.CanotClick)
                {
                    // Same list format as CanClick; each found Button or Toggle component is
                    // disabled instead.
                    string[] arr = e.p.Split(split_char);
                    foreach (string s in arr)
                    {
                        GameObject obj = FindGameObject(GetNameByKey(s));
                        if (obj != null)
                        {
                            Button b = obj.GetComponent<Button>();
                            if (b != null)
                            {
                                b.enabled = false;
                            }
                            else
                            {
                                Toggle t = obj.GetComponent<Toggle>();
                                if (t != null)
                                {
                                    t.enabled = false;
                                }
                                else
                                {
                                    Debug.Log("未找到按钮:" + e.p);
                                }
                            }
                        }
                    }
                }
                else if (type == GuideEventType.FollowTarget)
                {
                    // The parameter is "obj|target|vector". The object is activated, placed at the
                    // target and parented to it, rotated to v.z degrees around Z, then shifted in
                    // local space by v.x and v.y, keeping its local z.
                    string[] arr = e.p.Split('|');
                    GameObject o = FindGameObject(GetNameByKey(arr[0]));
                    GameObject t = FindGameObject(GetNameByKey(arr[1]));
                    Vector3 v = Common.ParseVector3(arr[2]);

                    if (o != null && t != null)
                    {
                        o.SetActive(true);
                        o.transform.position = t.transform.position;
                        o.transform.parent = t.transform;
                        o.transform.rotation = Quaternion.Euler(new Vector3(0, 0, v.z));
                        Vector3 pos = o.transform.localPosition;
                        o.transform.localPosition = new Vector3(pos.x + v.x, pos.y + v.y, pos.z);
                    }
                }
                else if (type == GuideEventType.MoveTarget)
                {
                    // Same as FollowTarget but without activating or re-parenting, so the offset
                    // is applied in the object's current parent space.
                    string[] arr = e.p.Split('|');
                    GameObject o = FindGameObject(GetNameByKey(arr[0]));
                    GameObject t = FindGameObject(GetNameByKey(arr[1]));
                    Vector3 v = Common.ParseVector3(arr[2]);
                    if (o != null && t != null)
                    {
                        o.transform.position = t.transform.position;
                        o.transform.rotation = Quaternion.Euler(new Vector3(0, 0, v.z));
                        Vector3 pos = o.transform.localPosition;
                        o.transform.localPosition = new Vector3(pos.x + v.x, pos.y + v.y, pos.z);
                    }
                }
                else if (type == GuideEventType.Move)
                {
                    // The parameter is "obj|vector", and the local position is set outright.
                    string[] arr = e.p.Split('|');
                    GameObject o = FindGameObject(GetNameByKey(arr[0]));
                    Vector3 v = Common.ParseVector3(arr[1]);
                    o.transform.localPosition = v;
                }
                else if (type == GuideEventType.MoveTween)
                {
                    // The parameter is "obj|vector|seconds". The DOTween move runs on its own; the
                    // step does not wait for it.
                    string[] arr = e.p.Split('|');
                    GameObject o = FindGameObject(GetNameByKey(arr[0]));
                    Vector3 v = Common.ParseVector3(arr[1]);
                    float time = float.Parse(arr[2]);
                    o.transform.DOLocalMove(v, time);
                }
                else if (type == GuideEventType.PlayAnim)
                {
                    // The parameter is "obj,anim1,anim2" and the third field must be present even
                    // when empty. With a legacy Animation, anim1 plays at once and a non-empty
                    // anim2 is queued after it. With an Animator, anim1 is used as a trigger name
                    // and anim2 is ignored.
                    string[] strs = e.p.Split(split_char);
                    GameObject o = FindGameObject(GetNameByKey(strs[0]));
                    string anim1 = strs[1];
                    string anim2 = strs[2];

                    if (!o.gameObject.activeInHierarchy)
                    {
                        o.gameObject.SetActive(true);
                    }

                    if (o.GetComponent<Animation>() != null)
                    {
                        o.GetComponent<Animation>().PlayQueued(anim1, QueueMode.PlayNow);
                        if (anim2.Length > 0)
                        {
                            o.GetComponent<Animation>().PlayQueued(anim2);
                        }
                    }
                    else if (o.GetComponent<Animator>() != null)
                    {
                        o.GetComponent<Animator>().SetTrigger(anim1);
                    }

                }
                else if (type == GuideEventType.PlayMusic)
                {
                    // The parameter is "name,loop", and loop goes through bool.Parse, so it must
                    // read true or false.
                    string[] strs = e.p.Split(split_char);
                    string name = strs[0];
                    bool loop = bool.Parse(strs[1]);

                    AudioManager.Instance.PlayMusic(name, loop);
                }
                else if (type == GuideEventType.PlaySound)
                {
                    AudioManager.Instance.PlaySound(e.p);
                }
                else if (type == GuideEventType.Free)
                {
                    // Pauses the guide for e.p seconds.
                    yield return new WaitForSeconds(float.Parse(e.p));
                }
                else if (type == GuideEventType.SwitchScene)
                {
                    // true plays the transition in, false plays it out; the guide waits for the
                    // transition's callback.
                    waiting = true;
                    bool b = bool.Parse(e.p);
                    if (b)
                    {
                        UIManager.Instance.SwitchScene.PlayIn(() => { waiting = false; });
                    }
                    else
                    {
                        UIManager.Instance.SwitchScene.PlayOut(() => { waiting = false; });
                    }
                }
                else if (type == GuideEventType.Say)
                {
                    // Only the first two comma fields are passed to Dialogue.Say, so neither field
                    // can itself contain a comma. The guide continues when the dialogue calls
                    // back.
                    waiting = true;
                    string[] arr = e.p.Split(split_char);
                    Dialogue.Say(arr[0], arr[1], () => { waiting = false; });
                }
                else if (type == GuideEventType.Say2)
                {
                    // Same as Say, but on the second dialogue panel.
                    waiting = true;
                    string[] str = e.p.Split(split_char);
                    Dialogue2.Say(str[0], str[1], () => { waiting = false; });
                }
                else if (type == GuideEventType.HighLightOn)
                {
                    // Converts every key to its path before handing the whole set to
                    // GuideHighLight.
                    string[] arr = e.p.Split(split_char);
                    string[] names = new string[arr.Length];
                    for (int i = 0; i < arr.Length; i++)
                    {
                        names[i] = GetNameByKey(arr[i]);
                    }
                    GuideHighLight.Ins.HighLightOn(names);
                }
                else if (type == GuideEventType.HighLightOff)
                {
                    GuideHighLight.Ins.HighLightOff();
                }
                else if (type == GuideEventType.Wait)
                {
                    // The parameter starts with a GuideWaitType number followed by its arguments.
                    // Each branch registers a callback that clears waiting.
                    waiting = true;
                    string[] arr = e.p.Split(split_char);
                    GuideWaitType wt = (GuideWaitType)int.Parse(arr[0]);
                    if (wt == GuideWaitType.OnBattleEnd)
                    {
                        // Released when some caller runs InvokeAction(GuideAction.OnBattleEnd).
                        SetAction(GuideAction.OnBattleEnd, () => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.OpenUI)
                    {
                        // If the panel is already open the wait ends immediately; otherwise it
                        // ends on the panel's OnOpened event.
                        int panel = int.Parse(arr[1]);
                        UIController ui = UIManager.GetUI((UIPanel)panel);
                        if (ui.gameObject.activeInHierarchy)
                        {
                            waiting = false;
                            Debug.Log("自动通过");
                        }
                        else
                        {
                            ui.OnOpened += () => { waiting = false; };
                        }
                    }
                    else if (wt == GuideWaitType.CloseUI)
                    {
                        // Mirror of OpenUI: a panel that is already closed passes at once.
                        int panel = int.Parse(arr[1]);
                        UIController ui = UIManager.GetUI((UIPanel)panel);
                        if (ui.gameObject.activeInHierarchy)
                        {
                            ui.OnClosed += () => { waiting = false; };
                        }
                        else
                        {
                            waiting = false;
                            Debug.Log("自动通过");
                        }
                    }
                    else if (wt == GuideWaitType.BuildTower)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.TechBuildTower(() => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.MoveHero)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.TechMoveHero(() => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.WaveEnd)
                    {
                        int num = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.WaitWaveEnd(num, () => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.ClickPve)
                    {
                        // No callback is registered here. waiting stays set until CanClickPve is
                        // asked about this level.
                        click_pve = int.Parse(arr[1]);
                    }
                    else if (wt == GuideWaitType.DragSkill)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.TechSkill2(() => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.CardSet)
                    {
                        int index = int.Parse(arr[1]);
                        CardSetSystem.Instance.WaitSetTower(index, () => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.BornMonster)
                    {
                        int index = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.WaitMonsterSpawn(index, () => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.PassPve)
                    {
                        // Released once the given level is passed with the given star count.
                        int level = int.Parse(arr[1]);
                        int star = int.Parse(arr[2]);
                        PveSystem.Instance.WaitPassPve(level, star, () => { waiting = false; });
                    }
                    else if (wt == GuideWaitType.UseProp)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.WaitPropUsed(() => { waiting = false; });
                    }
                }
                else if (type == GuideEventType.Start)
                {
                    // The parameter starts with a GuideStartType number. Most branches change game
                    // state and continue without waiting.
                    string[] arr = e.p.Split(split_char);
                    GuideStartType st = (GuideStartType)int.Parse(arr[0]);
                    if (st == GuideStartType.Prologue)
                    {
                        // Waits until the prologue scene has loaded and finished playing, see
                        // LoadPrologue.
                        waiting = true;
                        StartCoroutine(LoadPrologue());
                    }
                    else if (st == GuideStartType.GuideBattlePve)
                    {
                        waiting = true;
                        // The two numbers index _check_point_levels in that order. The guide
                        // resumes when the battle loading panel closes.
                        int change_point = int.Parse(arr[1]);
                        int level = int.Parse(arr[2]);

                        BattleSystem.Instance.StartBattlePve(ResManager.Config._check_point_levels[change_point][level], null);
                        BattleLoadController ui = UIManager.GetUI<BattleLoadController>(UIPanel.BattleLoad);
                        ui.OnClosed += () => { waiting = false; };
                    }
                    else if (st == GuideStartType.GuideBattlePvp)
                    {
                        BattleSystem.Instance.StartGuideRobotPvp();
                    }
                    else if (st == GuideStartType.BattlePause)
                    {
                        bool b = bool.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.Pause = b;
                    }
                    else if (st == GuideStartType.VisiblePveMap)
                    {
                        bool b = bool.Parse(arr[1]);
                        PveSystem.Instance.SetMapVisible(b);
                    }
                    else if (st == GuideStartType.HeroMovable)
                    {
                        bool b = bool.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.SetHeroMovable(b);
                    }
                    else if (st == GuideStartType.MonsterPause)
                    {
                        bool b = bool.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.PauseTimer(b);
                    }
                    else if (st == GuideStartType.PveSkipEditTeam)
                    {
                        // Public flag set by the guide; nothing in this class reads it.
                        SkipEditTeam = bool.Parse(arr[1]);
                    }
                    else if (st == GuideStartType.GuidePvp)
                    {
                        // Public value set by the guide; nothing in this class reads it.
                        pvp_guide_id = int.Parse(arr[1]);
                    }
                    else if (st == GuideStartType.HideInfoPage)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.HideInfoPage();
                    }
                    else if (st == GuideStartType.LockBattleCamera)
                    {
                        bool b = bool.Parse(arr[1]);
                        if (b)
                        {
                            UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.LockCamera();
                        }
                        else
                        {
                            UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.UnlockCamera();
                        }
                    }
                    else if (st == GuideStartType.LockMapCamera)
                    {
                        bool b = bool.Parse(arr[1]);
                        // true locks the map camera, so movability is set to the opposite value.
                        PveSystem.Instance.m_map_touch.SetMovable(!b);
                    }
                    else if (st == GuideStartType.LockCheckPoint)
                    {
                        bool b = bool.Parse(arr[1]);
                        PveSystem.Instance.m_map_touch.LockMap(b);
                    }
                    else if (st == GuideStartType.AddProp)
                    {
                        int index = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.CreatPropImmediately(index);
                    }
                    else if (st == GuideStartType.StopPropUpdate)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.PropStopWork();
                    }
                    else if (st == GuideStartType.ForbidBuildStart)
                    {
                        // The vectors come from everything after the first comma, split on '|', so
                        // vector text may itself contain commas. For example, "n,A|B" yields A and
                        // B.
                        List<Vector2> vers = new List<Vector2>();
                        Debug.Log(e.p.Substring(e.p.IndexOf(split_char) + 1));
                        string[] array = e.p.Substring(e.p.IndexOf(split_char) + 1).Split('|');
                        for (int i = 0; i < array.Length; i++)
                        {
                            vers.Add(Common.ParseVector2(array[i]));
                        }
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ForbidBuild(vers, () => { });
                    }
                    else if (st == GuideStartType.ForbidBuildEnd)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ClearForbidBuild();
                    }
                    else if (st == GuideStartType.ResetSkillCD)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ResetSkillCD();
                    }
                    else if (st == GuideStartType.AddBuff)
                    {
                        int buff = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.AddHeroBuff(buff);
                    }
                    else if (st == GuideStartType.RemveBuff)
                    {
                        int index = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.RemoveHeroBuff(index);
                    }
                    else if (st == GuideStartType.AddGold)
                    {
                        int gold = int.Parse(arr[1]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.AddGold(gold);
                    }
                    else if (st == GuideStartType.EnterBigLevel)
                    {
                        int index = int.Parse(arr[1]);
                        PveSystem.Instance.m_map_touch.EnterBigLevel(index);
                    }
                    else if (st == GuideStartType.RevertBattleState)
                    {
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ResetBattleState();
                    }
                    else if (st == GuideStartType.InvokeClickTower)
                    {
                        // Tower index and direction are passed through to SelectTower unchanged.
                        int index = int.Parse(arr[1]);
                        int dir = int.Parse(arr[2]);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.SelectTower(index, dir);
                    }
                    else if (st == GuideStartType.EnableBackKey)
                    {
                        bool b = bool.Parse(arr[1]);
                        UIManager.Instance.EnableBackKey(b);
                    }
                }
                else if (type == GuideEventType.StartWhile)
                {
                    // The parameter is '|'-separated, led by a GuideWhileStarType number.
                    // StartWhile records its own index and enters RecordStep, so the following
                    // steps are passed over until EndWhile sets Listener and waits. A repeat
                    // callback (OnWhileInvoke) sets step back to this index, so the body runs
                    // again after the increment. An exit callback sets step to while_end_step, so
                    // the guide resumes past EndWhile.
                    string[] arrs = e.p.Split('|');
                    GuideWhileStarType t = (GuideWhileStarType)int.Parse(arrs[0]);
                    while_start_step = step;
                    while_status = WhileStatus.RecordStep;

                    if (t == GuideWhileStarType.TowerAttackNum)
                    {
                        // Each TechSkill1 callback replays the body. After arrs[1] seconds the
                        // loop ends regardless, and the skill teaching stops.
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.TechSkill1(OnWhileInvoke);
                        float f = float.Parse(arrs[1]);
                        StartCoroutine(OnFreeEnd(f, () =>
                        {
                            Debug.Log("OnFreeEnd");
                            while_status = WhileStatus.None;
                            step = while_end_step;
                            waiting = false;
                            UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.StopTechSkill();
                        }));
                    }
                    else if (t == GuideWhileStarType.ForbidBuild)
                    {
                        // The remaining fields are positions. ForbidBuild's callback replays the
                        // body, and a tower built through TechBuildTower ends the loop and lifts
                        // the restriction.
                        List<Vector2> vers = new List<Vector2>();
                        for (int i = 1; i < arrs.Length; i++)
                        {
                            vers.Add(Common.ParseVector2(arrs[i]));
                        }
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ForbidBuild(vers, OnWhileInvoke);
                        UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.TechBuildTower(() =>
                        {
                            while_status = WhileStatus.None;
                            step = while_end_step;
                            waiting = false;
                            UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.ClearForbidBuild();
                        });
                    }
                    else if (t == GuideWhileStarType.PassPveByStar)
                    {
                        // The loop ends once checkpoint m_pass_pve_level holds at least
                        // m_pass_pve_star stars.
                        m_pass_pve_level = int.Parse(arrs[1]);
                        m_pass_pve_star = int.Parse(arrs[2]);

                        if (PveSystem.Instance.m_check_points.ContainsKey(m_pass_pve_level)
                            && PveSystem.Instance.m_check_points[m_pass_pve_level].m_star >= m_pass_pve_star)
                        {
                            // Already satisfied, so the EndWhile index is found here and the loop
                            // ends at once. For steps 4 StartWhile, 5 Say and 6 EndWhile,
                            // while_end_step becomes 6, OnPveChange sets step to 6, and the
                            // increment moves on to step 7.
                            while_end_step = step;
                            while (while_end_step < guide.steps.Count && (GuideEventType)guide.steps[while_end_step].t != GuideEventType.EndWhile)
                            {
                                while_end_step++;
                            }
                            OnPveChange(m_pass_pve_level);
                        }
                        else
                        {
                            // Not yet satisfied: the condition is checked again on each PVE
                            // change, and the body replays whenever the PVE panel is already open
                            // or later opens.
                            PveSystem.Instance.on_pve_changed += OnPveChange;
                            UIController ui = UIManager.GetUI(UIPanel.Pve);
                            if (ui.gameObject.activeInHierarchy)
                            {
                                OnWhileInvoke();
                            }
                            else
                            {
                                ui.OnOpened += OnWhileInvoke;
                            }
                        }
                    }
                }
                else if (type == GuideEventType.EndWhile)
                {
                    // Reached at the end of recording and after each pass of the body; the guide
                    // then waits for the repeat or exit callback.
                    while_status = WhileStatus.Listener;
                    while_end_step = step;
                    waiting = true;
                }
                else if (type == GuideEventType.MoveBattleCamera)
                {
                    // e.p is parsed by Common.ParseVector3 and its three parts are passed as
                    // camera coordinates.
                    Vector3 pos = Common.ParseVector3(e.p);
                    UIManager.GetUI<BattleController>(UIPanel.Battle).battle.BattleGuide.SetCameraPos(pos.x, pos.y, pos.z);
                }
                else if (type == GuideEventType.OpenUI)
                {
                    // e.p is a UIPanel number.
                    int index = int.Parse(e.p);
                    UIManager.Open((UIPanel)index);
                }
                else if (type == GuideEventType.CloseUI)
                {
                    int index = int.Parse(e.p);
                    UIManager.Close((UIPanel)index);
                }
            }

            while (waiting)
            {
                yield return new WaitForSeconds(0.1f);
            }
            step++;
        }

        // Runs both on a normal end and after a skip.
        excute_id = 0;
        Save();
        Debug.Log("结束引导:" + guide.id);
        OnFinishGuide(guide);
    }

    /// <summary>
    /// Exit check for PassPveByStar: only the watched level with enough stars ends the loop, and
    /// both handlers added by that step are then removed.
    /// </summary>
    private void OnPveChange(int pve_level)
    {
        if (pve_level == m_pass_pve_level && PveSystem.Instance.m_check_points.ContainsKey(pve_level)
            && PveSystem.Instance.m_check_points[pve_level].m_star >= m_pass_pve_star)
        {
            while_status = WhileStatus.None;
            step = while_end_step;
            waiting = false;

            PveSystem.Instance.on_pve_changed -= OnPveChange;
            UIManager.GetUI(UIPanel.Pve).OnOpened -= OnWhileInvoke;
        }
    }

    /// <summary>
    /// Target written by the PassPveByStar step and compared in OnPveChange.
    /// </summary>
    private int m_pass_pve_level;
    private int m_pass_pve_star;

    /// <summary>
    /// Keeps only the latest callback per type, so a second Wait on the same action replaces the
    /// first.
    /// </summary>
    private void SetAction(GuideAction action_type, Action action)
    {
        Debug.Log("SetAction : " + action_type);
        if (!m_actions.ContainsKey(action_type))
        {
            m_actions.Add(action_type, action);
        }
        else
        {
            m_actions[action_type] = action;
        }
    }

    /// <summary>
    /// Fires the pending callback once and drops it; with nothing pending the call does nothing.
    /// </summary>
    public void InvokeAction(GuideAction action_type)
    {
        Debug.Log("InvokeAction : " + action_type);
        if (m_actions.ContainsKey(action_type) && m_actions[action_type] != null)
        {
            m_actions[action_type].Invoke();
            m_actions.Remove(action_type);
        }
    }

    /// <summary>
    /// Gate for checkpoint selection. With no ClickPve wait every level is allowed; during one,
    /// only the awaited level is, and choosing it ends the wait. For click_pve 3, level 5 returns
    /// false, while level 3 returns true and resets click_pve to 0.
    /// </summary>
    public bool CanClickPve(int pve_level)
    {
        if (click_pve == 0)
        {
            return true;
        }
        else if (click_pve != 0 && click_pve == pve_level)
        {
            click_pve = 0;
            waiting = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Button form: ends the wait and detaches itself so that later clicks do not affect the guide.
    /// </summary>
    private void Onclick()
    {
        waiting = false;
        wait_button.onClick.RemoveListener(Onclick);
        wait_button = null;
    }

    /// <summary>
    /// Toggle form: only a toggle turning on ends the wait; turning off keeps it waiting.
    /// </summary>
    private void Onclick(bool value)
    {
        if (value)
        {
            waiting = false;
            wait_toggle.onValueChanged.RemoveListener(Onclick);
            wait_toggle = null;
        }
    }

    /// <summary>
    /// Serves ClickOnly steps. It raycasts all UI under the touch-up point. If the awaited Button
    /// or Toggle is among the hits, it ends the wait, replays the click on that control with the
    /// built PointerEventData, and lowers the masks. Touches elsewhere are ignored, so the step
    /// keeps waiting.
    /// </summary>
    private void On_TouchUp(Gesture gesture)
    {
        if (!check_touch_up) { return; }

        PointerEventData p = new PointerEventData(EventSystem.current);
        p.pressPosition = gesture.position;
        p.position = gesture.position;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(p, results);
        foreach (RaycastResult r in results)
        {
            if (wait_button != null && r.gameObject == wait_button.gameObject)
            {
                waiting = false;
                check_touch_up = false;
                // OnPointerClick runs the control's own click handling, which can also reach the
                // Onclick listener the step registered.
                wait_button.OnPointerClick(p);
                wait_button = null;
                UIManager.Instance.SetActiveMasks(false);
                break;
            }
            else if (wait_toggle != null && r.gameObject == wait_toggle.gameObject)
            {
                waiting = false;
                check_touch_up = false;
                wait_toggle.OnPointerClick(p);
                wait_toggle = null;
                UIManager.Instance.SetActiveMasks(false);
                break;
            }
        }
    }

    /// <summary>
    /// Runs action after time seconds; used to put a time limit on a loop.
    /// </summary>
    private IEnumerator OnFreeEnd(float time, Action action)
    {
        yield return new WaitForSeconds(time);

        if (action != null) action.Invoke();
    }

    /// <summary>
    /// Repeat callback for StartWhile loops: it rewinds to the StartWhile index and leaves
    /// recording, so the loop's increment resumes at the first body step.
    /// </summary>
    private void OnWhileInvoke()
    {
        Debug.Log("OnWhileInvoke");
        while_status = WhileStatus.Whiling;
        step = while_start_step;
        waiting = false;
    }

    /// <summary>
    /// Loads the prologue scene on top of the current one and polls until it is done. It then plays
    /// the scene's GuidePrologue and releases the guide when playback finishes.
    /// </summary>
    IEnumerator LoadPrologue()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync("prologue", LoadSceneMode.Additive);
        while (!op.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }

        GuidePrologue prologue = GameObject.Find("PrologueCanvas").transform.FindChild("Prologue").GetComponent<GuidePrologue>();
        prologue.Play(() => { waiting = false; });
    }

    /// <summary>
    /// Persists excute_id and excuted. Server mode creates the progress record and id list if
    /// missing, rebuilds the list from scratch and sends it with CSGuideUpdate. Local mode writes
    /// the comma string that LoadGuideData reads back.
    /// </summary>
    private void Save()
    {
        if (!Setting.GuideLocal)
        {
            if (PlayerSystem.Instance.m_player.m_guide_progress == null)
            {
                PlayerSystem.Instance.m_player.m_guide_progress = new SprotoType.player.GuideProgress();
            }

            if (PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids == null)
            {
                PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids = new List<long>();
            }

            PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids.Clear();

            PlayerSystem.Instance.m_player.m_guide_progress.current_id = excute_id;

            foreach (int id in excuted)
            {
                PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids.Add(id);
            }
            PlayerSystem.Instance.CSGuideUpdate();
        }
        else
        {
            // With excute_id 5 and excuted 1 and 2, this builds "5,1,2,", and trimming the
            // trailing comma gives "5,1,2". With nothing executed it gives "5".
            string str = excute_id.ToString() + split_char;
            foreach (int id in excuted)
            {
                str += id + split_char.ToString();
            }
            str = str.Substring(0, str.Length - 1);

            SaveManager.Instance.m_setting.Guide = str;
            SaveManager.Instance.Save();
        }
    }
}
