// Stands in for the Unity player's built scenes: what each scene the game loads by name holds (engine scenes are not
// here). Only what the code names is built; the serialized fields nothing sets are filled by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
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
            // Unity has no RegisterScene: its player loads the scenes listed in the build
            // settings. Here each name maps to a method that builds that scene's objects when it
            // loads.
            SceneManager.RegisterScene("launch", BuildLaunch);
            SceneManager.RegisterScene("launch_id", BuildLaunchId);
            SceneManager.RegisterScene("main", BuildMain);
            SceneManager.RegisterScene("uipanel", BuildUIPanel);
            SceneManager.RegisterScene("pve_map", BuildPveMap);
            SceneManager.RegisterScene("prologue", BuildPrologue);
            SceneManager.sceneLoaded -= IncludeNodes;
            SceneManager.sceneLoaded += IncludeNodes;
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

        // Each item tips of a loaded scene (ShopGoodsInfo's, an ItemIcon's, a ChestShopGoods'), its serialized fields filled,
        // holds in its include holder the nodes that UpdateTips indexes for a random chest, each with its count text: one
        // fewer than a chest's DropMin list (ChestRandom 1: 50, 5).
        const int IncludeCount = 1;
        static void IncludeNodes(Scene scene, LoadSceneMode mode)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
                foreach (ItemIconTips tips in root.GetComponentsInChildren<ItemIconTips>(true))
                    for (int i = tips.IncludeNodes.Count; i < IncludeCount; i++)
                    {
                        GameObject node = NewChild("IncludeNode" + i, tips.IncludeGo.transform);
                        tips.IncludeNodes.Add(node);
                        tips.IncludeCountTexts.Add(NewChild("CountText", node.transform).AddComponent<Text>());
                    }
        }

        // one frame at the rate the game asks for (GameApp sets 30), 30 fps before it does
        public static float FrameTime()
        {
            // In Unity, targetFrameRate defaults to -1, and a standalone player then runs as fast
            // as it can. This stub steps at 30 fps until the game sets a rate.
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
            Field(controller, "GuideToggle").GetComponent<Toggle>().isOn = true;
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
            Held(pve, "m_text_gray_tips");
            OneSet(pve, pve.transform, "m_toggle_star", "m_toggle_cup_1", "m_toggle_cup_2");
            OneSet(panels.Find("PveBranch").GetComponent<PveBranchController>(), panels.Find("PveBranch"), "m_toggle_global", "m_toggle_friends");
            OneSet(panels.Find("Tech").GetComponent<TechController>(), panels.Find("Tech"), "m_toggle_tower", "m_toggle_pvp_item");
            OneSet(panels.Find("Pokedex").GetComponent<PokedexController>(), panels.Find("Pokedex"), "Toggle_Enemy", "Toggle_Terrain", "Toggle_Tower");
            // each pokedex page's model (a template) inside its view, which its tab shows (the enemies' at first)
            PokedexController pokedex = panels.Find("Pokedex").GetComponent<PokedexController>();
            foreach (string[] page in new[] { new[] { "Obj_EnemyView", "ModelMonster" }, new[] { "Obj_TerrainView", "ModelTerrain" }, new[] { "Obj_TowerView", "ModelNeutralTower" } })
                Field(pokedex, page[1], Field(pokedex, page[0], null, page[0] == "Obj_EnemyView").transform, false);
            Inactive(panels.Find("Gm").GetComponent<GmController>(), "RecordButton");
            BuildPvpPanel(panels.Find("Pvp").GetComponent<PvpController>());
            Inactive(panels.Find("PveInvade").GetComponent<PveInvadeController>(), "EnemyNode", "ItemNode", "LimitNode");
            Inactive(sorted.Find("Tips").GetComponent<TipsController>(), "m_tips_info_model");
            BuildMainPanel(panels.Find("Main").GetComponent<MainController>());
            BuildBattlePanel(panels.Find("Battle").GetComponent<BattleController>());
            // the result screen's three win stars; its loot list inside the loot, which it hides and shows
            BattleEndController end = panels.Find("BattleEnd").GetComponent<BattleEndController>();
            Entries(end, "WinStarGo", end.transform, 3);
            Field(end, "ItemParent", Field(end, "LootGo").transform);
            // the player's exp panel plays its clips on its own Animation, whose events reach the panel
            ShowPlayerExpController exp = panels.Find("ShowPlayerExp").GetComponent<ShowPlayerExpController>();
            exp.m_anim = exp.gameObject.AddComponent<Animation>();
            BuildEventPanel(panels.Find("Event").GetComponent<EventController>());
            // the chest panel's chest models, which it finds by the chest's model name
            ChestController chest = panels.Find("Chest").GetComponent<ChestController>();
            chest.chestModelRoot = NewChild("chestModelRoot", chest.transform).transform;
            chest.ChestModels = new List<GameObject> { NewChild("cans1", chest.chestModelRoot), NewChild("cans2", chest.chestModelRoot) };
            BuildShopPanel(panels.Find("Shop").GetComponent<ShopController>());
            BuildSettingPanel(panels.Find("Setting").GetComponent<SettingController>());
            // the login choice's buttons stand in the login holder, which the loading shows only when it asks
            LoadingController loading = panels.Find("Loading").GetComponent<LoadingController>();
            Transform login = Field(loading, "m_obj_login", loading.transform, false).transform;
            foreach (string button in new[] { "m_button_guest", "m_button_facebook", "m_button_googleplay" }) Field(loading, button, login, true);
            // a mail's attachments and Get, a task's Get, a PvP item's player level and the hero panels' texts stand in
            // holders that the code hides and shows; their lists hold the three stars, skills and wake steps they index
            MailIcon mail = Field(panels.Find("Mail").GetComponent<MailController>(), "m_mail_icon", null, false).GetComponent<MailIcon>();
            Held(mail, "m_item_icon", "m_button_get");
            Held(Field(panels.Find("Task").GetComponent<TaskController>(), "m_icon_model", null, false).GetComponent<TaskIcon>(), "m_button_get");
            Held(panels.Find("InfoPvpItem").GetComponent<InfoPvpItemController>(), "Text_ExpPlayer");
            BuildInfoHeroPanel(panels.Find("InfoHero").GetComponent<InfoHeroController>());
            foreach (string name in new[] { "ShowHeroWake", "ShowHeroUp" })
            {
                UIController show = panels.Find(name).GetComponent<UIController>();
                Held(show, "m_text_reload", "m_text_range", "m_text_target", "m_text_power", "m_text_recovery", "m_image_feature");
                Entries(show, "m_list_star", show.transform, 3);
            }
        }

        // The object of owner's serialized field as its prefab holds it: a child named after the field (under parent, or
        // else under owner) with the field's component, or the object itself for a GameObject field.
        static GameObject Field(Component owner, string name, Transform parent = null, bool active = true)
        {
            FieldInfo f = owner.GetType().GetField(name);
            GameObject go = NewChild(name, parent ?? owner.transform);
            go.SetActive(active);
            f.SetValue(owner, f.FieldType == typeof(GameObject) ? (object)go : go.AddComponent(f.FieldType));
            return go;
        }

        // fields whose parent the code hides and shows, each in a holder of its own
        static void Held(Component owner, params string[] names)
        {
            foreach (string name in names) Field(owner, name, NewChild(name + "Holder", owner.transform).transform);
        }

        // templates that the code clones and windows that it opens, inactive as in their prefab
        static void Inactive(Component owner, params string[] names)
        {
            foreach (string name in names) Field(owner, name, null, false);
        }

        // toggles that the code treats as one set, in one ToggleGroup under parent, the first on
        static void OneSet(Component owner, Transform parent, params string[] names)
        {
            ToggleGroup group = NewChild("ToggleGroup", parent).AddComponent<ToggleGroup>();
            foreach (string name in names)
            {
                Toggle toggle = Field(owner, name, parent).GetComponent<Toggle>();
                toggle.isOn = name == names[0];
                toggle.group = group;
            }
        }

        // n entries of a list that the code indexes, under parent
        static void Entries(Component owner, string name, Transform parent, int n)
        {
            FieldInfo f = owner.GetType().GetField(name);
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
            Type type = f.FieldType.GetGenericArguments()[0];
            for (int i = 0; i < n; i++)
            {
                GameObject go = NewChild(name + i, parent);
                list.Add(type == typeof(GameObject) ? (object)go : go.AddComponent(type));
            }
            f.SetValue(owner, list);
        }

        // Main: the icons it clones beside themselves on the map, each in a holder that the code hides inside a chapter or
        // the hero list; the replay box and the rate view closed, the rate view's two answers beside it with their OK
        static void BuildMainPanel(MainController main)
        {
            Held(main, "m_branch_icon", "m_obj_invade", "m_unlock_icons", "m_unlock_big_level");
            // the endless level's top player: a label above its level that lets the level's press through
            main.m_branch_icon.gameObject.AddComponent<UIFollowTarget>().AdjustPos = new Vector2(0f, 60f);
            Field(main.m_branch_icon, "m_text_name").GetComponent<Text>().raycastTarget = false;
            Inactive(main, "m_win_rec");
            RateViewPanel rate = Field(main, "RateView", null, false).GetComponent<RateViewPanel>();
            Entries(rate, "StarObjList", rate.transform, 5);
            Transform up = Field(rate, "Obj_And_Rate_Up4", main.transform, false).transform;
            Field(rate, "Button_AndRateUp4_OK", up);
            Transform down = Field(rate, "Obj_And_Rate_Down4", main.transform, false).transform;
            Field(rate, "Button_AndRateDown4_OK", down);
            Field(rate, "Button_AndRateDown4_Cancel", down);
            Field(rate, "Obj_Ios_Rate_Up4", main.transform, false);
            Field(rate, "Obj_Ios_Rate_Down4", main.transform, false);
        }

        // PvP: its views closed, each with its close button and the templates of its lists; its daily buy dialog closed
        static void BuildPvpPanel(PvpController pvp)
        {
            string[][] views = {
                new[] { "ArenaView", "Button_ArenaViewClose", "ModelArena" },
                new[] { "RankView", "Button_CloseRank", "RankModel", "RankFriendModel" },
                new[] { "RewardView", "Button_CloseReward" },
                new[] { "RuleView", "Button_CloseRule" },
                new[] { "LastSeasonView", "Button_CloseSeason", "RankSeasonModel" },
                new[] { "ReplayView", "Button_CloseReplay", "PvpReplayModel" } };
            foreach (string[] view in views)
            {
                Transform t = Field(pvp, view[0], null, false).transform;
                Field(pvp, view[1], t);
                for (int i = 2; i < view.Length; i++) Field(pvp, view[i], t, false);
            }
            Inactive(pvp, "ModelBoxStatus", "DailyBuyView");
        }

        // The Battle panel: BattleCommonUI on the panel itself; the chosen tower's and hero's buttons under their
        // holders; each HUD's wave plate is the Fight now button, with Start beside it; the pokedex tip a template.
        static void BuildBattlePanel(BattleController battle)
        {
            battle.BattleCommonUI = battle.gameObject.AddComponent<BattleCommonUI>();
            NewChild("Bar", battle.transform);   // the holder of the units' bars (BattleLoadController's UI pool)
            Transform tower = Field(battle, "FunctionTower", null, false).transform;
            foreach (string name in new[] { "Sell", "Upgrade", "TowerInfo" }) Field(battle, name, tower);
            Field(battle, "SellText", battle.Sell.transform);   // their prices, on the buttons
            Field(battle, "UpgradeText", battle.Upgrade.transform);
            Transform hero = Field(battle, "FunctionHero", null, false).transform;
            foreach (string name in new[] { "MoveConfirm", "MoveCancel", "HeroInfo" }) Field(battle, name, hero);
            Inactive(battle, "TipModel");
            foreach (string name in new[] { "BattlePve", "BattlePvp", "BattleReplayPve", "BattleReplayPvp", "BattleTest" })
            {
                Field(battle, name);
                Component hud = (Component)battle.GetType().GetField(name).GetValue(battle);
                BattleWavePlate plate = Field(hud, "BattleWavePlate").GetComponent<BattleWavePlate>();
                plate.FightNowButton = plate.gameObject.AddComponent<Button>();
                plate.StartButton = NewChild("StartButton", hud.transform).AddComponent<Button>();
            }
            // the PvE, PvP and test HUDs' card bars, the PvP HUD's item bar
            battle.BattlePve.BattleUnitSkill = CardBar(battle.BattlePve.transform);
            battle.BattlePvp.BattleUnitSkill = CardBar(battle.BattlePvp.transform);
            battle.BattleTest.BattleUnitSkill = CardBar(battle.BattleTest.transform);
            battle.BattlePvp.PropBattle = ItemBar(battle.BattlePvp.transform);
            // BattleCommonUI's widgets are a HUD's (each HUD hands over its own when the battle opens): the PvE HUD's,
            // the opponent's the PvP HUD's; the two that no HUD has are hidden
            foreach (FieldInfo f in typeof(BattleCommonUI).GetFields())
            {
                Component hud = typeof(BattlePve).GetField(f.Name) != null ? (Component)battle.BattlePve : battle.BattlePvp;
                FieldInfo widget = hud.GetType().GetField(f.Name);
                if (widget == null) Field(battle.BattleCommonUI, f.Name, null, false);
                else if (widget.GetValue(hud) == null) Field(hud, f.Name);
                if (widget != null) f.SetValue(battle.BattleCommonUI, widget.GetValue(hud));
            }
        }

        // Events: its four tabs, which Main opens by index (0 to 3), one set, each showing its own page and hiding the
        // others: the invite page (Activity), the Facebook page, the first recharge (Gift; it hides its tab once paid for,
        // and turns the first on) and the sign-in
        static void BuildEventPanel(EventController events)
        {
            events.Toggles = Tabs(events.ToggleGroup = NewChild("ToggleGroup", events.transform).AddComponent<ToggleGroup>());
            GameObject[] pages = { Field(events, "BindFriendView"), NewChild("FacebookPage", events.transform),
                Field(events, "FirstRecharge"), Field(events, "SignView") };
            Field(events, "m_button_facebook", pages[1].transform);
            for (int i = 0; i < 4; i++)
            {
                pages[i].SetActive(i == 0);
                events.Toggles[i].onValueChanged.AddListener(pages[i].SetActive);
            }
            FirstRecharge recharge = events.FirstRecharge;
            Inactive(recharge, "FirstRechargeBar");
            recharge.ToggleFirstRecharge = events.Toggles[2].gameObject;
            recharge.ToggleGroup = events.ToggleGroup;
            recharge.AnyToggle = events.Toggles[0];
        }

        // The Shop: its tabs in its ToggleGroup; the groups of goods that it fills, by the goods' ShowGroup (common,
        // packs, crystals), each cloning its goods template into its list; the worker and stardust goods in their bars.
        static void BuildShopPanel(ShopController shop)
        {
            shop.Toggles = Tabs(shop.ToggleGroup = NewChild("ToggleGroup", shop.transform).AddComponent<ToggleGroup>());
            Inactive(shop, "GoodsInfo");
            shop.ShopGroupList = new List<ShopGroup>();
            for (int i = 1; i <= 3; i++)
            {
                ShopGroup group = NewChild("ShopGroup" + i, shop.transform).AddComponent<ShopGroup>();
                group.group = i;
                group.GoodsParent = NewChild("GoodsParent", group.transform).transform;
                Inactive(group, "ShopGoods");
                shop.ShopGroupList.Add(group);
            }
            Field(shop, "WorkerGoods", Field(shop, "WorkerBar").transform);
            Field(shop, "StardustGoods", Field(shop, "StardustBar").transform);
        }

        // Settings: a SetLanguage button per language in the language list; Feedback mails; the quality window's
        // three toggles one set
        static void BuildSettingPanel(SettingController setting)
        {
            Transform languages = Field(setting, "m_obj_language", null, false).transform;
            foreach (LanguageType type in Enum.GetValues(typeof(LanguageType)))
                NewChild(type.ToString(), languages).AddComponent<Button>().gameObject.AddComponent<SetLanguage>().m_type = type;
            Field(setting, "m_button_lan_cancel", languages);
            Field(setting, "m_button_feedback").AddComponent<MailTo>();
            GameObject quality = Field(setting, "m_window_Quality", null, false);
            OneSet(setting, quality.transform, "m_toggle_qualityHigh", "m_toggle_qualityMedium", "m_toggle_qualityLow");
            Field(setting, "m_button_qualityOk", quality.transform);
        }

        // InfoHero: its two tabs one set; its three stars, three skills (each with its lock and tip) on the attributes
        // page and three wake steps on the wake page; the exp tip and Restore in holders that it hides and shows
        static void BuildInfoHeroPanel(InfoHeroController info)
        {
            OneSet(info, info.transform, "m_toggle_att", "m_toggle_feature");
            Held(info, "m_text_exp_tips", "m_button_restore");
            Entries(info, "m_star_icons", NewChild("Stars", info.transform).transform, 3);
            GameObject att = Field(info, "m_obj_att");
            Entries(info, "m_icon_skills", att.transform, 3);
            info.m_obj_skills_lock = new List<GameObject>();
            info.m_skills_tips = new List<Text>();
            foreach (CommonIcon skill in info.m_icon_skills)
            {
                info.m_obj_skills_lock.Add(NewChild("Lock", skill.transform));
                info.m_skills_tips.Add(NewChild("Tips", skill.transform).AddComponent<Text>());
            }
            Entries(info, "m_wake_icons", Field(info, "m_obj_wake").transform, 3);
        }

        // A HUD's skill bar: eight slots for the cards and three for the hero's skills, each dragged onto the map, hidden
        // until the bar gives them a tower or a skill; the cards in a row along the screen's bottom (the canvas's units are
        // pixels), clear of the blank graphics at its corner, the skills one above another at its right (each its icon)
        static BattleUnitSkill CardBar(Transform hud)
        {
            BattleUnitSkill bar = NewChild("BattleUnitSkill", hud).AddComponent<BattleUnitSkill>();
            for (int i = 0; i < 8; i++)
            {
                BattleTowerIcon card = NewChild("Tower" + i, bar.transform).AddComponent<BattleTowerIcon>();
                card.transform.localPosition = new Vector3(200f + 120f * i, 60f, 0f);
                card.gameObject.AddComponent<BattleDrag>();
                card.gameObject.SetActive(false);
                bar.TowerIcons.Add(card);
            }
            for (int i = 0; i < 3; i++)
            {
                GameObject skill = NewChild("Skill" + i, bar.transform);
                skill.transform.localPosition = new Vector3(1200f, 60f + 120f * i, 0f);
                Placeholders.Unmark(skill);   // no tower card either
                skill.AddComponent<Image>();
                bar.SkillIcons.Add(skill.AddComponent<BattleDrag>());
                skill.SetActive(false);
            }
            return bar;
        }

        // A HUD's PvP item bar: four slots for its items in a row above the cards, hidden until an item comes, each with
        // its drag handle (InitPropInfo hands it the item) and a toggle of the bar's set, none chosen at first; the last
        // is the model of its items (PropBattle.Awake lists it after the others); +slot and the cooldown's button beside
        // them, with their prices
        static PropBattle ItemBar(Transform hud)
        {
            PropBattle bar = NewChild("PropBattle", hud).AddComponent<PropBattle>();
            bar.PropToggleGroup = NewChild("PropToggleGroup", bar.transform).AddComponent<ToggleGroup>();
            bar.PropToggleGroup.allowSwitchOff = true;
            for (int i = 0; i < 4; i++)
            {
                PropItem item = NewChild("Item" + i, bar.transform).AddComponent<PropItem>();
                Placeholders.Unmark(item.gameObject);   // no tower card: BattleDrag finds no BattleTowerIcon on it
                item.transform.localPosition = new Vector3(200f + 120f * i, 180f, 0f);
                item.BattleDrag = item.gameObject.AddComponent<BattleDrag>();
                item.gameObject.AddComponent<Toggle>().group = bar.PropToggleGroup;
                item.gameObject.SetActive(false);
                if (i < 3) bar.PropItemList.Add(item);
                else bar.Model = item;
            }
            Field(bar, "AddMoreItem").transform.localPosition = new Vector3(680f, 180f, 0f);
            Field(bar, "MoreItemCost", bar.AddMoreItem.transform);
            Field(bar, "PropCdDownButton").transform.localPosition = new Vector3(800f, 180f, 0f);
            Field(bar, "PropCdDownCost", bar.PropCdDownButton.transform);
            return bar;
        }

        // a panel's four tabs, in its ToggleGroup, the first on
        static List<Toggle> Tabs(ToggleGroup group)
        {
            List<Toggle> tabs = new List<Toggle>();
            for (int i = 0; i < 4; i++)
            {
                Toggle tab = NewChild("Toggle" + i, group.transform.parent).AddComponent<Toggle>();
                tab.isOn = i == 0;
                tab.group = group;
                tabs.Add(tab);
            }
            return tabs;
        }
    }
}
