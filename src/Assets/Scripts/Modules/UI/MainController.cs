/*
 * Drives the main hub screen. Awake wires each button to open a panel and subscribes to crystal,
 * experience, worker and package change events. Open refreshes the header, may open the rename or
 * Event panel, and starts the coroutines: UpdateNew polls system flags for red-dot markers, while
 * LoadBranchTop and LoadUnlock clone map overlays from hidden template children and set LoadedIcon
 * when both finish. Check point ids carry their chapter as id / 100, and m_enter_big_level (0
 * meaning the big map) decides which overlays ShowBigMap and ShowSmallMap reveal; HiddenButtons
 * and ShowButtons play the out/in animations around those switches.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Zalsatra;

public class MainController : UIController {
	public MainBranchTopIcon m_branch_icon;
	public UIFollowTarget m_obj_invade;
	public MainUnlockIcons m_unlock_icons;
	public MainUnlockBigLevel m_unlock_big_level;
	
	public RawImage m_image_icon;
	public Text m_text_name;
	public Button m_button_player_icon;
	public Text m_text_level;
	public Slider m_slider_exp;
	public Text m_text_exp;
	public Button m_button_setting;
	public Button m_button_mail;
	public Button m_button_achive;
	public Button m_button_rec;
	public GameObject m_obj_bind_tips;
	public Button m_button_ai;
	public Text m_text_crystal;
	public Button m_button_crystal_add;
	public Button m_button_shop;

	public Button m_button_edit_team;
	public Button m_button_civilization;
	public Button m_button_hero_list;
	public Button m_button_workers;
	public Text m_text_worker_count;
	public Button m_button_rank;
	public Button m_button_openPvp;
	public RateViewPanel RateView;

	public Button m_button_pokedex;
	public Button m_button_activity;
    public Button m_button_gift;
    public MainRecPanel m_win_rec;

	public Text m_text_chapter;
	public Text m_text_chapter_name;
	public Button m_button_back_bigmap;

	Animation m_animation;

	GameObject m_obj_mail_new;
	GameObject m_obj_edit_team_new;
	GameObject m_obj_civilization_new;
	GameObject m_obj_hero_list_new;
	GameObject m_obj_task_new;
	GameObject m_obj_shop_new;
	[HideInInspector]
	public GameObject m_obj_pokedex_new;
	[HideInInspector]
	public GameObject m_obj_event_new;
	/// <summary>
	/// Set at the end of LoadBranchTop and LoadUnlock respectively; both start false on each
	/// instance and are never reset.
	/// </summary>
	bool m_loaded_branch_top = false;
	bool m_loaded_unlock = false;
    /// <summary>
    /// True only once both overlay coroutines started by Open have run to completion.
    /// </summary>
    public bool LoadedIcon
    {
        get
        {
            return m_loaded_branch_top && m_loaded_unlock;
        }
    }

    public Button Button_Gift;

    /// <summary>
    /// Lets Open show the sign-in Event panel at most once for the life of this controller.
    /// </summary>
    bool m_sign_once = true;
	void Awake() {
		m_animation = GetComponent<Animation>();
		m_button_player_icon.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.InfoPlayer);
		});
		m_button_setting.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Setting);
		});
		m_button_mail.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Mail);
		});
		m_button_achive.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Task);
		});
		// Tab argument 3 differs from the plain shop button below, which opens tab 0.
		m_button_crystal_add.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Shop,3);
		});
        Button_Gift.onClick.AddListener(delegate ()
        {
            UIManager.Open(UIPanel.Event,2);
        });
        m_button_rec.onClick.AddListener(delegate(){
			m_win_rec.Open(string.Empty);
		});

		m_button_edit_team.onClick.AddListener(OnclickEditTeam);
		m_button_civilization.onClick.AddListener(OnclickCivilization);
		// Moves the map camera to the hero first and opens the hero list only when that move
		// reports completion; the overlays and chapter header are hidden immediately.
		m_button_hero_list.onClick.AddListener(delegate() {
			PveSystem.Instance.m_map_touch.ToHero(delegate() {
				UIManager.Open(UIPanel.HeroList);
			});
			HiddenButtons(1);

			ToHero();
		});
        m_button_workers.onClick.AddListener(delegate ()
        {
            UIManager.Open(UIPanel.WorkerList);
        });
        m_button_openPvp.onClick.AddListener(OnClickPvp);

		m_button_pokedex.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Pokedex);
		});

		m_button_gift.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Package);
		});
		m_button_shop.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Shop,0);
		});
		m_button_activity.onClick.AddListener(delegate(){
			UIManager.Open(UIPanel.Event);
		});


		m_button_back_bigmap.onClick.AddListener(delegate() {
			PveSystem.Instance.m_map_touch.QuitBigLevel();
		});

		// Keeps the crystal label live between Open calls; Open also sets it directly because the
		// event fires only on change.
		ItemSystem.Instance.GetChangeEvent(ItemId.Crystal).AddListener(delegate() {
			m_text_crystal.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + "";
		});

		// Each of these buttons must have a child named "New" used as its red-dot marker.
		m_obj_mail_new = m_button_mail.transform.FindChild("New").gameObject;
        m_obj_edit_team_new = m_button_edit_team.transform.FindChild("New").gameObject;
        m_obj_civilization_new = m_button_civilization.transform.FindChild("New").gameObject;
        m_obj_hero_list_new = m_button_hero_list.transform.FindChild("New").gameObject;
        m_obj_pokedex_new = m_button_pokedex.transform.FindChild("New").gameObject;
        m_obj_task_new = m_button_achive.transform.FindChild("New").gameObject;
        m_obj_shop_new = m_button_shop.transform.FindChild("New").gameObject;
        m_obj_event_new = m_button_activity.transform.FindChild("New").gameObject;

		m_obj_shop_new.SetActive(false);

        m_obj_pokedex_new.gameObject.SetActive(false);
        m_obj_event_new.gameObject.SetActive(false);



		PlayerSystem.Instance.on_player_exp_change.AddListener (OnPlayerLevelChange);
		WorkerSysten.Instance.on_worker_change.AddListener (RefreshWorker);
		FriendSystem.Instance.m_me.OnTextureLoad (delegate(Texture2D texture) {
			m_image_icon.texture = texture;
		});
		m_button_rank.gameObject.SetActive(false);
		if(m_button_ai != null) {
			m_button_ai.onClick.AddListener(OpenAI);
		}
		PlayerSystem.Instance.on_package_change.AddListener (RefreshPackage);


		// Type 3 matches neither special branch, so this only plays the in animation and activates
		// the overlay parents.
		ShowButtons (3);

		// These three are templates cloned by UIManager.CloneChildren, so the originals stay
		// hidden.
		m_branch_icon.gameObject.SetActive (false);
		m_unlock_icons.gameObject.SetActive (false);
		m_unlock_big_level.gameObject.SetActive (false);
	}
	
	public override void Open() {
		base.Open ();

		Time.timeScale = 1;
		m_text_name.text = PlayerSystem.Instance.m_player.m_name;
		m_text_crystal.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + "";
		// The bind tip appears only when the saved account type is positive.
		m_obj_bind_tips.gameObject.SetActive (SaveManager.Instance.m_setting.AccountType > 0);

        Button_Gift.gameObject.SetActive(!PlayerSystem.Instance.m_player.payedFirstRecharge);
		if (AccountSystem.Instance.m_new_account) {
			UIManager.Open(UIPanel.Rename);
			AccountSystem.Instance.m_new_account = false;
		}

		// Opens the Event panel on tab 3 only if the player has not signed, no guide is running,
		// and it has not already happened.
		if (!SignSystem.Instance.SignSymbol && !GuideManager.Instance.IsRuning && m_sign_once) {
    		UIManager.Open(UIPanel.Event,3);
    		m_sign_once = false;
		}

		OnPlayerLevelChange ();
		StartCoroutine (UpdateNew ());

		// The Pokedex controller is initialised here so its state is ready before its panel is
		// opened.
		PokedexController _ctrl = UIManager.GetUI<PokedexController> (UIPanel.Pokedex);
		_ctrl.Init ();

		AudioManager.Instance.PlayMusic("music_ui", true);

		PvpSystem.Instance.CSGetPvpTreasureboxCdTime ();

		RefreshPackage ();
		RefreshWorker ();

		CheckTipsStatus ();

		// Both coroutines run in parallel; LoadedIcon turns true only after each has finished.
		StartCoroutine (LoadBranchTop ());
		StartCoroutine (LoadUnlock ());
	}

	public override void Close() {
        base.Close ();
		StopCoroutine (UpdateNew ());
	}
	public override void OnClickEscape ()
	{
		// Builds the argument table for a two-button confirm dialog whose ok action quits the
		// application.
		XTable _table = new XTable ();
		_table ["type"] = 1;
		_table ["info"] = "Common_Tips_Quit"; 
        _table["ok"] = (System.Action)(() =>
        {
            Application.Quit();
        });
        UIManager.Open(UIPanel.WinTwoButton, _table);
    }

    //设小红点
    IEnumerator UpdateNew() {
		// Polls every half second instead of subscribing, so markers can lag a change by up to 0.5
		// s.
		m_obj_edit_team_new.SetActive(false);
		while (true) {
            m_obj_mail_new.SetActive(MailSystem.Instance.m_new || MailSystem.Instance.m_unreceive);
			m_obj_civilization_new.SetActive(TechSystem.Instance.m_tech_upgrade || PropSystem.Instance.IsPropUpgrade);
            m_obj_hero_list_new.SetActive(HeroSystem.Instance.m_unassign);
            m_obj_task_new.SetActive(TaskSystem.Instance.m_has_unreceived);
			yield return new WaitForSeconds(0.5f);
		}
	}
	/// <summary>
	/// Type 1 hides all map overlays for leaving the map; type 2 expects objs[0] to be an int
	/// chapter and enters that chapter's small map.
	/// </summary>
	public void HiddenButtons(int type, params object[] objs) {
		m_animation.Play ("MainOut");
		if(type == 1) {
            m_branch_icon.transform.parent.gameObject.SetActive(false);
            m_obj_invade.transform.parent.gameObject.SetActive(false);
            m_unlock_icons.transform.parent.gameObject.SetActive(false);
            m_unlock_big_level.transform.parent.gameObject.SetActive(false);
			PveSystem.Instance.m_tips_big_model.SetActive(false);
		} else if(type == 2) {
			m_enter_big_level  = (int)objs[0];
            ShowSmallMap(m_enter_big_level);
        }
	}
	/// <summary>
	/// Always restores the overlay parents; type 2 additionally resets to the big map
	/// (m_enter_big_level 0) and passes objs[0] as the int chapter being left.
	/// </summary>
	public void ShowButtons(int type, params object[] objs) {
		m_animation.Play ("MainIn");
        m_branch_icon.transform.parent.gameObject.SetActive(true);
        m_obj_invade.transform.parent.gameObject.SetActive(true);
        m_unlock_icons.transform.parent.gameObject.SetActive(true);
        m_unlock_big_level.transform.parent.gameObject.SetActive(true);
		PveSystem.Instance.m_tips_big_model.SetActive(true);

		if (type == 2) {
            m_enter_big_level = 0;
            ShowBigMap((int)objs[0]);
        }
	}
	void OnclickBind() {
		// Result code 0 shows a success tip and reloads the avatar texture; -1 to -4 map to tips 2
		// to 5; any other code shows nothing.
		AccountSystem.Instance.BindFaceBook (delegate(int code) {
			if(code == 0) {
				UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Bind_Tip_1"));
				FriendSystem.Instance.m_me.OnTextureLoad (delegate(Texture2D texture) {
					m_image_icon.texture = texture;
				});
			} else if(code == -1) {
				UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Bind_Tip_2"));
			} else if(code == -2) {
				UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Bind_Tip_3"));
			} else if(code == -3) {
				UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Bind_Tip_4"));
			} else if(code == -4) {
				UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Bind_Tip_5"));
			}
		});
	}

	void OnclickEditTeam(){
		UIManager.Open(UIPanel.EditTeam, BattleType.Test, null);
	}

	void OnclickCivilization() {
		UIManager.Open(UIPanel.Tech);
	}

	//pvp
	void OnClickPvp() {
		UIManager.Open(UIPanel.Pvp);
		PvpSystem.Instance.CSGetPvpTreasureboxCdTime (); 
	}


    //活动
    public void CheckTipsStatus()
    {
        EventController _controller = UIManager.GetUI<EventController>(UIPanel.Event);
        _controller.BindFriendView.UpdateInfo ();
		// The activity marker is lit when the bind-friend view wants a red tip or the player has
		// not signed yet.
		if (_controller.BindFriendView.ShowTipsRed () || !SignSystem.Instance.SignSymbol) {
			m_obj_event_new.SetActive(true);
		}
		else
		{
			m_obj_event_new.SetActive(false);
		}
    }

	/// <summary>
	/// Rolling window of at most the ten latest click timestamps.
	/// </summary>
	private List<int> _click_times = new List<int>();
	void OpenAI() {
		if(!Setting.CanOpenAI) {
			return;
		}
		// Dropping the oldest before adding keeps the list at ten entries.
		if(_click_times.Count >= 10) {
			_click_times.RemoveAt(0);
		}
		_click_times.Add(GameTime.GameSystemTime);
		// Enables AI when ten clicks span at most 5 time units, e.g. clicks at times 100 to 104
		// give 104 - 100 = 4, which passes.
		if(_click_times.Count >= 10 && _click_times[9] - _click_times[0] <= 5) {
			Setting.IsAIStart = true;
			UIManager.Instance.Tips.TipsRed("注意!注意!您已开启易AI,重启游戏关闭.");
		}
	}
	void OnPlayerLevelChange() {
		m_text_level.text = PlayerSystem.Instance.m_player.m_level + "";
		PlayerLevelModel _model = ResManager.Config.GetPlayerLevelBylevel (PlayerSystem.Instance.m_player.m_level);
		int _exp = _model.Exp;
		// The level equal to the size of the level table is treated as max: full bar and a
		// localized max label.
		if(PlayerSystem.Instance.m_player.m_level == ResManager.Config._player_levels.Count) {
			m_slider_exp.value = 1;
			m_text_exp.text = UILocalize.Get("TH_UI_Level_Max");
		} else {
			// E.g. 30 exp with a 120 threshold gives slider 0.25 and text "30/120".
			m_slider_exp.value = (float)PlayerSystem.Instance.m_player.m_exp / (float)_exp;
			m_text_exp.text = PlayerSystem.Instance.m_player.m_exp + "/" + _exp;
		}
	}
	void RefreshPackage() {
       
        // The gift button is hidden after filtering regardless of the filtered result.
        PlayerSystem.Instance.m_player.FilterIntroduceGift();
        m_button_gift.gameObject.SetActive(false);
	}
	void RefreshWorker() {
		// Shows idle over total workers, e.g. total 5 with 2 working gives "3/5".
		m_text_worker_count.text = (WorkerSysten.Instance.m_total_worker - WorkerSysten.Instance.m_working_worker) + "/" + WorkerSysten.Instance.m_total_worker;
	}


	/// <summary>
	/// Loads one top-rank icon per chapter branch, one at a time, polling every 0.2 s until
	/// LoadBranchIcon clears m_loading_branch.
	/// </summary>
	IEnumerator LoadBranchTop() {
		// Without a last check point the progress counts as 0.
		int pve_level_now = PveSystem.Instance.m_last_check_point == null ? 0 : PveSystem.Instance.m_last_check_point.m_level;
		// Chapters are assumed numbered 1..N, where N is the number of big-level config keys.
		for(int big_level = 1; big_level <= ResManager.Config._check_point_big_level.Keys.Count; big_level++) {
			int pve_level = PveSystem.Instance.GetBranchPveLevelByBigLevel(big_level);
			// A branch level of 0 means the chapter has no branch.
			if(pve_level == 0) {
				continue;
			}
			// A branch shows once progress is at most one below it, e.g. branch 108 needs current
			// level 107 or higher.
			if(pve_level_now < pve_level - 1) {
				continue;
			}
			if(!m_branch_icons.ContainsKey(pve_level)) {
				m_loading_branch = true;
				// When rank data must be fetched, the icon is built in the server callback; the
				// while loop below waits for that.
				if(!PveSystem.Instance.IsNeedLoadBranchRank(pve_level)) {
					LoadBranchIcon(pve_level);
				} else {
					PveSystem.Instance.CSGetPveBranchRank(pve_level);
					PveSystem.Instance.m_action_on_rank_branch_load = delegate(int id) {
						LoadBranchIcon(pve_level);
					};
				}
				while(m_loading_branch) {
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
		m_loaded_branch_top = true;
	}
	Dictionary<int, MainBranchTopIcon> m_branch_icons = new Dictionary<int, MainBranchTopIcon>();
	/// <summary>
	/// Builds one branch icon labelled with the rank-1 player's name, or an empty name when the
	/// rank list is null or has no rank 1.
	/// </summary>
	void LoadBranchIcon(int pve_level) {
        if (m_branch_icons.ContainsKey(pve_level))
        {
            return;
        }
        // Clearing this releases the wait loop in LoadBranchTop.
        m_loading_branch = false;
		string _name = string.Empty;
		SprotoType.GetPveBranchRank.response _rank = PveSystem.Instance.m_ranks_branch [pve_level];
		if (_rank.rank_player != null) {
			// If several entries carry rank 1, the last one's name is used.
			foreach (SprotoType.pvp.PveBranchRank _pve_rank in _rank.rank_player) {
				if (_pve_rank.rank == 1) {
					_name = _pve_rank.player.name;
				}
			}
		}
        MainBranchTopIcon _icon = UIManager.CloneChildren<MainBranchTopIcon>(m_branch_icon);
        _icon.Init(pve_level, _name);
        m_branch_icons.Add(pve_level, _icon);
	}

	/// <summary>
	/// Check point id of the invasion marker; 0 means no invasion.
	/// </summary>
	int m_invade_level = 0;
	public void SetInvade(int pve_level) {
		m_invade_level = pve_level;
		if (m_invade_level == 0) {
			m_obj_invade.gameObject.SetActive (false);
		} else {
			m_obj_invade.gameObject.SetActive (true);
			SetInvadeTarget ();
		}
	}
	/// <summary>
	/// On the big map the marker follows the centre of the invaded chapter's land, e.g. level 305
	/// targets land 3; inside a chapter it follows that check point's icon with position adjustment
	/// on.
	/// </summary>
	public void SetInvadeTarget() {
		if (m_invade_level == 0) {
			return;
		}
		if (m_enter_big_level == 0) {
			//大地图
			m_obj_invade.Target = PveSystem.Instance.m_map_touch.GetLandCenter(m_invade_level / 100);
			m_obj_invade.Camera = PveSystem.Instance.m_map_touch.m_camera;
			m_obj_invade.EnableAdjustPos = false;
		} else {
			//小地图
			PveSystem.Instance.GetIconByPveLevel (m_invade_level);
			CheckPointIcon _icon = PveSystem.Instance.GetIconByPveLevel (m_invade_level);
			m_obj_invade.Target = _icon.transform;
			m_obj_invade.Camera = PveSystem.Instance.m_map_touch.m_camera;
			m_obj_invade.EnableAdjustPos = true;
		}
	}

	/// <summary>
	/// Waits for the PVE map, then builds unlock hints per check point and one lock overlay per
	/// chapter.
	/// </summary>
	IEnumerator LoadUnlock() {
		//解锁通知
		while (!PveSystem.Instance.m_loaded_map) {
			yield return new WaitForSeconds(0.2f);
		}
		// E.g. target level 205 gives chapter 2, so check points of chapter 3 and later are
		// skipped.
		int big_level_target = PveSystem.Instance.GetTartgetLevel () / 100;
		foreach (int level in ResManager.Config._check_point_levels.Keys) {
			if(level == 0) {
				continue;
			}
			if(big_level_target < level / 100) {
				continue;
			}
			int star = 0;
			if (PveSystem.Instance.m_check_points.ContainsKey (level)) {
				star = PveSystem.Instance.m_check_points [level].m_star;
			}
			string unlock_1 = string.Empty;
			if(ResManager.Config._check_point_levels[level].ContainsKey(1)) {
				unlock_1 = ResManager.Config._check_point_levels[level][1].UnlockIcon;
			}
			string unlock_2 = string.Empty;
			if(ResManager.Config._check_point_levels[level].ContainsKey(2)) {
				unlock_2 = ResManager.Config._check_point_levels[level][2].UnlockIcon;
			}
			// Stars over 3 clear both hints, 1 to 3 show only the second hint, and 0 shows both.
			if (unlock_1.Length > 0 || unlock_2.Length > 0) {
				if(star > 3) {
					DelIcon(level, unlock_1);
					DelIcon(level, unlock_2);
				} else if(star > 0) {
					AddIcon(level, unlock_2);
					DelIcon(level, unlock_1);
				} else {
					AddIcon(level, unlock_1);
					AddIcon(level, unlock_2);
				}

				// A hint group is visible only while it holds icons and belongs to the chapter
				// currently entered.
				if(m_unlock_icons_list.ContainsKey(level)) {
                    if(m_unlock_icons_list[level].m_icons.Count > 0 && m_enter_big_level == level/100)
                    {
                        m_unlock_icons_list[level].gameObject.SetActive(true);
                    } else
                    {
                        m_unlock_icons_list[level].gameObject.SetActive(false);
                    }
                    
				}
			}
		}
		//大关卡解锁
		if (m_unlock_biglevels == null) {
			m_unlock_biglevels = new Dictionary<int, MainUnlockBigLevel> ();
			for (int i = 1; i <= ResManager.Config._check_point_big_level.Keys.Count; i++) {
				MainUnlockBigLevel _biglevel = UIManager.CloneChildren<MainUnlockBigLevel>(m_unlock_big_level);
				_biglevel.m_follow_target.Target = PveSystem.Instance.m_map_touch.GetLandCenter(i);
				_biglevel.m_follow_target.Camera = PveSystem.Instance.m_map_touch.m_camera;
				_biglevel.gameObject.SetActive (false);
				_biglevel.Init (i);
				m_unlock_biglevels.Add (i, _biglevel);
			}
		}
		UpdateBigLevelLock ();

		m_loaded_unlock = true;
	}

	Dictionary<int, MainUnlockIcons> m_unlock_icons_list = new Dictionary<int, MainUnlockIcons> ();
	/// <summary>
	/// Creates the hint group for a check point on first use, attached to that check point's map
	/// icon; empty names are ignored.
	/// </summary>
	void AddIcon(int pve_level, string name) {
		if (name.Length == 0) {
			return;
		}
		if (!m_unlock_icons_list.ContainsKey (pve_level)) {
			MainUnlockIcons _icons = UIManager.CloneChildren<MainUnlockIcons>(m_unlock_icons);
			_icons.m_follow_target.Target = PveSystem.Instance.GetIconByPveLevel (pve_level).gameObject.transform;
			_icons.m_follow_target.Camera = PveSystem.Instance.m_map_touch.m_camera;
			_icons.gameObject.SetActive (false);
			m_unlock_icons_list.Add (pve_level, _icons);
		}
		m_unlock_icons_list [pve_level].AddIcon (name);
	}
	/// <summary>
	/// The whole group is destroyed and forgotten when the group's DelIcon returns true.
	/// </summary>
	void DelIcon(int pve_level, string name) {
		if (name.Length == 0) {
			return;
		}
		if(m_unlock_icons_list.ContainsKey(pve_level) && m_unlock_icons_list[pve_level].DelIcon (name)) {
			Destroy(m_unlock_icons_list[pve_level].gameObject);
			m_unlock_icons_list.Remove (pve_level);
		}
	}

	//大关卡解锁
	Dictionary<int, MainUnlockBigLevel> m_unlock_biglevels;
	/// <summary>
	/// A chapter is locked when it lies beyond the target level's chapter, e.g. target 205 unlocks
	/// chapters 1 and 2 only; m_unlock_biglevels must already be built by LoadUnlock.
	/// </summary>
	public void UpdateBigLevelLock () {
		foreach(int level in m_unlock_biglevels.Keys) {
            MainUnlockBigLevel child = m_unlock_biglevels[level];
            int target_pve_level = PveSystem.Instance.GetTartgetLevel();
            if(level > target_pve_level / 100) {
                child.UpdateLock(true);
            } else {
                child.UpdateLock(false);
            }
		}
	}


	/// <summary>
	/// 0 while on the big map, otherwise the chapter number currently entered.
	/// </summary>
	int m_enter_big_level = 0;
	/// <summary>
	/// Set by LoadBranchTop before each icon load and cleared by LoadBranchIcon.
	/// </summary>
	bool m_loading_branch = false;
	/// <summary>
	/// Reveals every branch icon and the invasion marker, hides all check point hints, and passes
	/// the chapter being left to PveSystem.
	/// </summary>
	public void ShowBigMap(int out_big_level = 0) {
		foreach (int branch_id in m_branch_icons.Keys) {
			m_branch_icons[branch_id].gameObject.SetActive (true);
		}
		if (m_invade_level != 0) {
			m_obj_invade.gameObject.SetActive (true);
		}
		SetInvadeTarget ();
		foreach (int check_point in m_unlock_icons_list.Keys) {
			m_unlock_icons_list[check_point].gameObject.SetActive (false);
		}
        m_unlock_big_level.transform.parent.gameObject.SetActive(true);
		PveSystem.Instance.ShowBigMap (out_big_level);
	}
	/// <summary>
	/// Hides branch icons and the invasion marker of other chapters and shows that chapter's hints;
	/// with 0 only the map call and the chapter labels run.
	/// </summary>
	public void ShowSmallMap(int enter_big_level) {
        if (enter_big_level > 0) {
			foreach (int branch_id in m_branch_icons.Keys) {
				// Branch ids carry their chapter as id / 100, e.g. 308 belongs to chapter 3.
				int big_level = branch_id / 100;
				if(enter_big_level != big_level) {
					m_branch_icons[branch_id].gameObject.SetActive (false);
				}
			}
			if (m_invade_level != 0) {
				int big_level = m_invade_level / 100;
				if(enter_big_level != big_level) {
					m_obj_invade.gameObject.SetActive (false);
				}
			}
			SetInvadeTarget ();
			foreach (int check_point in m_unlock_icons_list.Keys) {
				int big_level = check_point / 100;
                if (enter_big_level == big_level)
                {
                    m_unlock_icons_list[check_point].gameObject.SetActive(true);
                }
			}
            m_unlock_big_level.transform.parent.gameObject.SetActive(false);
        }
        PveSystem.Instance.ShowSmallMap(enter_big_level);
        m_text_chapter.text = UILocalize.Get("ChapterNumber", enter_big_level);
		m_text_chapter_name.text = UILocalize.Get("Chapter_Name" + enter_big_level);
	}

	/// <summary>
	/// Hides the chapter header and back button while the hero view is shown; BackHero restores
	/// them.
	/// </summary>
	public void ToHero() {
		m_button_back_bigmap.gameObject.SetActive (false);
		m_text_chapter.gameObject.SetActive (false);
		m_text_chapter_name.gameObject.SetActive (false);
	}

	public void BackHero() {
		m_button_back_bigmap.gameObject.SetActive (true);
		m_text_chapter.gameObject.SetActive (true);
		m_text_chapter_name.gameObject.SetActive (true);
	}

	//time sync
	IEnumerator SyncTime() {
		// Requests a time sync every 10 seconds for as long as the coroutine runs.
		while (true) {
			AccountSystem.Instance.SyncTime();
			yield return new WaitForSeconds(10);
		}
	}
}
