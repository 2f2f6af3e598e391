// Stands in for the Unity player's built scenes: what each scene the game loads by name holds (engine scenes are not
// here). Only what the code names is built; the serialized fields nothing sets are filled by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterScene("launch", BuildLaunch);
            SceneManager.RegisterScene("launch_id", BuildLaunchId);
            SceneManager.RegisterScene("main", BuildMain);
            SceneManager.RegisterScene("uipanel", BuildUIPanel);
            SceneManager.RegisterScene("pve_map", BuildPveMap);
            SceneManager.RegisterScene("prologue", BuildPrologue);
            // the UI clips' closing events: a panel's "out" (UIManager.Close), the scene switch's "In" and "Out"
            AnimationClip.events["out"] = "UI_Close";
            AnimationClip.events["In"] = "OnFinishIn";
            AnimationClip.events["Out"] = "OnFinishOut";
            // the legacy clips' events: the world map's camera flights, the prologue, the player's exp panel
            AnimationClip.events["gotoheaven"] = "OnPlayEnd";
            AnimationClip.events["backtoworld"] = "OnPlayEnd";
            AnimationClip.events["PrologueIn"] = "OnPlayEnd";
            AnimationClip.events["ShowPlayerExp"] = "OnPlayAdd";
            AnimationClip.events["ShowPlayerExp2"] = "OnPlayEnd";
            // the Battle/battle prefab's ground shadow parts, which BattleLoadController looks for among its children by name
            Transform battle = Resources.Load<GameObject>("Battle/battle").transform;
            battle.Find("ShadowProjector");
            battle.Find("ShadowReceiver");
            // its camera, which the RtsCamera turns about the field, and its ground: a collider on layer Ground under the whole
            // map (y 0 on top), which the field's taps and drops hit
            battle.Find("Camera").gameObject.AddComponent<Camera>().gameObject.AddComponent<RtsCamera>();
            GameObject ground = battle.Find("Ground").gameObject;
            ground.layer = LayerMask.NameToLayer("Ground");
            BoxCollider groundBox = ground.AddComponent<BoxCollider>();
            groundBox.center = new Vector3(0f, -0.5f, 0f);
            groundBox.size = new Vector3(1000f, 1f, 1000f);
            // the campaign map's level icons: the collider that PveMapTouch takes two levels under the level's CheckPointIcon
            // (the icon is a child of the level's anchor), on layer PveIcon
            foreach (string icon in new[] { "normal", "boss", "branch" })
            {
                GameObject model = Resources.Load<GameObject>("PveMap/" + icon).transform.Find("model").gameObject;
                model.layer = LayerMask.NameToLayer("PveIcon");
                model.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            }
            // the build marker's two looks (BattleInput shows child 0 on a legal grid, child 1 elsewhere)
            Transform arrange = Resources.Load<GameObject>("arrange").transform;
            arrange.Find("valid");
            arrange.Find("invalid");
            // the battle HUD's pooled prefabs are UI objects (a RectTransform each)
            foreach (string ui in new[] { "BuildingBar", "BloodBar", "TipsAddItem", "BigTipsAddItem", "DamagePanel" }) Resources.Load<RectTransform>("Battle/" + ui);
        }

        // one frame at the rate the game asks for (GameApp sets 30), 30 fps before it does
        public static float FrameTime()
        {
            return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30;
        }

        // The launch screen's start: Offline (offline only) and Local config ticked, then Start, as typed clicks.
        public static void PressStart(Commands commands, bool offline)
        {
            if (offline) commands.Run("click Launch/OfflineToggle");
            commands.Run("click Launch/LocalConfigToggle");
            commands.Run("click Launch/StartButton");
        }

        // After PressStart, typed commands wait until the game's loading has finished and its panel closed (or 30 s have passed).
        public static bool Starting(string start)
        {
            return start != null && Time.realtimeSinceStartup < 30f
                && (LoadingController.m_current_stage != LoadingStage.Finished || Commands.Find("UIRoot/UIpanel/Loading") != null);
        }

        static GameObject NewChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        // The campaign map (PveSystem.LoadIcon, PveMapTouch), laid out plainly: the five chapter lands in a row, 10 x 10
        // colliders on layer BigMap (y 0 on top), each with its centre; an anchor per level of the config on its chapter's
        // land, four to a row 2 apart; the camera 50 above its rig looking straight down, so that it shows every land at
        // the start and a chapter's levels once the rig has flown to one of them and narrowed its view.
        static void BuildPveMap()
        {
            Transform map = new GameObject("PveMap").transform;
            int bigMap = LayerMask.NameToLayer("BigMap");
            for (int i = 1; i <= 5; i++)
            {
                Vector3 centre = new Vector3((i - 3) * 12f, 0f, 0f);
                Transform land = map.Find("world/world/am/Rotate/mainland" + i);
                land.position = centre;
                land.gameObject.layer = bigMap;
                BoxCollider box = land.gameObject.AddComponent<BoxCollider>();
                box.center = new Vector3(0f, -0.5f, 0f);
                box.size = new Vector3(10f, 1f, 10f);
                map.Find("world/world/am/Rotate/LandCenter" + i).position = centre;
                map.Find("Level1/ViewCenter" + i).position = centre;
            }
            foreach (int id in ResManager.Config._check_point_levels.Keys)
            {
                table.CheckPointDefine cp = ResManager.Config.GetBaseCheckPointDefine(id);
                int n = cp.small_level - 1;
                map.Find("Level1/" + id).position = new Vector3((cp.big_level - 3) * 12f + (n % 4 - 1.5f) * 2f, 0f, (1 - n / 4) * 2f);
            }
            map.Find("cameraposition/camerapoint").localPosition = new Vector3(0f, 50f, 0f);
            Transform camera = map.Find("cameraposition/camerapoint/Camera");
            camera.gameObject.AddComponent<Camera>();
            camera.localRotation = Quaternion.Euler(90f, 0f, 0f);
        }

        // the opening film: its clip and the receiver of the clip's end event
        static void BuildPrologue()
        {
            GameObject prologue = NewChild("Prologue", new GameObject("PrologueCanvas").transform);
            prologue.AddComponent<Animation>().AddClip(new AnimationClip(), "PrologueIn");
            prologue.AddComponent<AnimationEventReceiver>();
            prologue.AddComponent<GuidePrologue>();
        }

        static void BuildLaunch()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject launch = new GameObject("Launch", typeof(RectTransform));
            Dropdown servers = NewChild("IPInput", launch.transform).AddComponent<Dropdown>();
            servers.AddOptions(new List<string> { "127.0.0.1 local" });
            LaunchController controller = launch.AddComponent<LaunchController>();
            controller.IPInput = servers;
            // its toggles as the settings' defaults have them: online, the version checked, the tutorial on
            controller.GuideToggle = NewChild("GuideToggle", launch.transform).AddComponent<Toggle>();
            controller.GuideToggle.isOn = true;
        }

        static void BuildLaunchId()
        {
            // it has no server list: the server is this machine, as on the launch screen
            Setting.ServerId = "127.0.0.1";
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("LaunchId", typeof(RectTransform)).AddComponent<LaunchIdController>();
        }

        static void BuildMain()
        {
            new GameObject("UIRoot", typeof(RectTransform)).AddComponent<Canvas>();
            new GameObject("TowerBGUIRoot").AddComponent<MapUILoader>();
            new GameObject("MapPVEUIRoot").AddComponent<MapPveUILoader>();
            new GameObject("GameApp").AddComponent<GameApp>();
        }

        // Its roots go under UIRoot (GameApp.LoadUIScene); one panel per UIPanel value with its <Name>Controller, or the
        // plain UIController where the game has no such class; only Loading is open at first.
        static void BuildUIPanel()
        {
            Transform panels = new GameObject("UIpanel", typeof(RectTransform)).transform;
            Transform guide = new GameObject("Guide", typeof(RectTransform)).transform;
            // the tutorial's two speakers, hidden until UIManager.LoadGuide shows them once (their Awake hides them again)
            NewChild("Dialogue", guide).AddComponent<GuideDialogue>().gameObject.SetActive(false);
            NewChild("Dialogue2", guide).AddComponent<GuideDialogue>().gameObject.SetActive(false);
            Transform sorted = new GameObject("SortedPanel", typeof(RectTransform)).transform;
            NewChild("Tips", sorted).AddComponent<TipsController>();
            NewChild("Waiting", sorted).SetActive(false);
            NewChild("Masks", sorted).SetActive(false);
            NewChild("SwitchScene", sorted).AddComponent<SwitchSceneController>().gameObject.SetActive(false);
            foreach (string name in Enum.GetNames(typeof(UIPanel)))
            {
                GameObject panel = NewChild(name, panels);
                panel.AddComponent(typeof(UIController).Assembly.GetType(name + "Controller", false, true) ?? typeof(UIController));
                panel.SetActive(name == "Loading");
            }
            // the Pve panel opens on its first difficulty (stars), on in its prefab; its grey tips text has a holder it shows
            PveController pve = panels.Find("Pve").GetComponent<PveController>();
            pve.m_toggle_star = NewChild("m_toggle_star", pve.transform).AddComponent<Toggle>();
            pve.m_toggle_star.isOn = true;
            pve.m_text_gray_tips = NewChild("m_text_gray_tips", NewChild("GrayTips", pve.transform).transform).AddComponent<Text>();
            // the Battle panel's holder of the units' bars (BattleLoadController's UI pool)
            NewChild("Bar", panels.Find("Battle"));
            // the PvE and PvP HUDs' card and item bars
            BattleController battle = panels.Find("Battle").GetComponent<BattleController>();
            battle.BattlePve = NewChild("BattlePve", battle.transform).AddComponent<BattlePve>();
            battle.BattlePve.BattleUnitSkill = CardBar(battle.BattlePve.transform);
            battle.BattlePve.PropBattle = ItemBar(battle.BattlePve.transform);
            battle.BattlePvp = NewChild("BattlePvp", battle.transform).AddComponent<BattlePvp>();
            battle.BattlePvp.BattleUnitSkill = CardBar(battle.BattlePvp.transform);
            battle.BattlePvp.PropBattle = ItemBar(battle.BattlePvp.transform);
            // the result screen's three win stars
            BattleEndController end = panels.Find("BattleEnd").GetComponent<BattleEndController>();
            end.WinStarGo = new List<GameObject>();
            for (int i = 1; i <= 3; i++) end.WinStarGo.Add(NewChild("WinStar" + i, end.transform));
            // the Event and Shop panels' tabs, which Main opens by index (0 to 3)
            panels.Find("Event").GetComponent<EventController>().Toggles = Tabs(panels.Find("Event"));
            panels.Find("Shop").GetComponent<ShopController>().Toggles = Tabs(panels.Find("Shop"));
        }

        // a HUD's skill bar: eight slots for the cards, each dragged onto the map
        static BattleUnitSkill CardBar(Transform hud)
        {
            BattleUnitSkill bar = NewChild("BattleUnitSkill", hud).AddComponent<BattleUnitSkill>();
            for (int i = 0; i < 8; i++) bar.TowerIcons.Add(NewChild("Tower" + i, bar.transform).AddComponent<BattleTowerIcon>());
            // in a row along the screen's bottom (the canvas's units are pixels), clear of the blank graphics at its corner
            for (int i = 0; i < 8; i++) bar.TowerIcons[i].transform.localPosition = new Vector3(200f + 120f * i, 60f, 0f);
            foreach (BattleTowerIcon icon in bar.TowerIcons) icon.gameObject.AddComponent<BattleDrag>();
            return bar;
        }

        // a HUD's PvP item bar: the model of its items, whose drag handle InitPropInfo hands the item to
        static PropBattle ItemBar(Transform hud)
        {
            PropBattle bar = NewChild("PropBattle", hud).AddComponent<PropBattle>();
            bar.Model = NewChild("Model", bar.transform).AddComponent<PropItem>();
            bar.Model.BattleDrag = bar.Model.gameObject.AddComponent<BattleDrag>();
            return bar;
        }

        static List<Toggle> Tabs(Transform panel)
        {
            List<Toggle> tabs = new List<Toggle>();
            for (int i = 0; i < 4; i++) tabs.Add(NewChild("Toggle" + i, panel).AddComponent<Toggle>());
            return tabs;
        }
    }
}
