/*
 * Runs the in-battle HUD for one battle and an optional opponent battle. Open takes both Battle
 * objects from Contexts, caches their managers, points the camera followers at the battle camera,
 * initialises the mode sub-panels and subscribes to battle events; Close unsubscribes. Sell,
 * upgrade and move confirmation are not applied here: they are written into the battle record as
 * inputs and followed by ForceUpdate. Selection state lives in curTower and curHero, which the
 * popups, the info page and the per-frame Update read. On a game result, a coroutine plays the
 * loser's death and then opens the end screen or reports to the matching system.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using table;

public class BattleController : UIController
{
	public BattleCommonUI BattleCommonUI;
	public GameObject FullRange;
	public Transform TipsAddGoldPositionInPve;
	public Transform TipsAddGoldPositionInReplay;
	public BattleTipsEnemyCome BattleTipsEnemyCome;
	public Button OptionButton;
	public BattleCancelRegion CancelItemRegion;
	public BattleCancelRegion CancelSkillRegion;
	public GameObject FunctionHero;
	public GameObject MoveConfirm;
	public GameObject MoveCancel;
	public Button HeroInfo;
	public GameObject FunctionTower;
	public Button TowerInfo;
	public GameObject Sell;
	public GameObject Upgrade;
	public Text SellText;
	public Text UpgradeText;
	public GameObject TowerUpgradeLock;
	public UIFollowTarget MovePointTipsFollow;
	public Text MovePointFollowText;

	public BattlePve BattlePve;
	public BattlePvp BattlePvp;
	public BattleReplayPve BattleReplayPve;
	public BattleReplayPvp BattleReplayPvp;
	public BattleTest BattleTest;

	public GameObject NoMovePointFollowTip;
	public GameObject MovePointFollowTip;

	public BattlePause BattlePause;

	public BattleInfoPage m_battle_info_page;

	private Tower curTower;

	private Hero curHero;

	public bool IsPause = false;


	/// <summary>
	/// Reads battle, so it is only valid after Open has assigned it. CleanBattle reaches it only
	/// after its own null check on battle.
	/// </summary>
	public Transform TipsAddGoldPosition
	{
		get 
		{
			if (battle.BattleInfo.IsReplay)
			{
				return TipsAddGoldPositionInReplay;
			}
			return TipsAddGoldPositionInPve;
		}
	}

	public Battle battle;
	public Battle opponentBattle;

	BuildManager buildManager;
	table.Config config;
	Hero hero;
	Map map;
	MapView mapView;
	BattleInfo battleInfo;
	SpawnManager spawnManager;
	BattleInput battleInput;

	/// <summary>
	/// Holds the last slide state played, so SetUINodeVisible starts an animation only on a real
	/// change. It starts true to match the HUD as first shown.
	/// </summary>
	private bool ui_visible = true;
	/// <summary>
	/// Listeners are added once here rather than in Open, so reopening the panel does not register
	/// duplicate click handlers.
	/// </summary>
	public void Awake()
	{
		MoveConfirm.GetComponent<Button>().onClick.AddListener(OnClickMoveConfirm);
		MoveCancel.GetComponent<Button>().onClick.AddListener(OnClickMoveCancel);
		Sell.GetComponent<Button>().onClick.AddListener(OnClickBuildSell);
		Upgrade.GetComponent<Button>().onClick.AddListener(OnClickUpgrade);
		TowerInfo.onClick.AddListener(OnClickTowerInfo);
		HeroInfo.onClick.AddListener(OnClickHeroInfo);
		OptionButton.GetComponent<Button>().onClick.AddListener(OnClickOption);
		BattlePause.RefreshSoundMusic();
	}

	public override void Open()
	{
		base.Open();

		// Resets the pause state, because OnClickOption or PauseByPokedex may have left
		// Time.timeScale at 0 in an earlier battle.
		IsPause = false;
		Time.timeScale = 1;
		FunctionHero.SetActive(false);
		FunctionTower.SetActive(false);
		OptionButton.gameObject.SetActive(true);

		OnclickGround();
		SetUINodeVisible(true);

		// Index 0 is the player's battle and index 1 the opponent's; the 'as' cast leaves
		// opponentBattle null when that slot is not a Battle. If Contexts is null, battle keeps
		// its earlier value, and the lines below need it to be non-null.
		if (Contexts != null)
		{
			battle = Contexts[0] as Battle;
			opponentBattle = Contexts[1] as Battle;
		}
		buildManager = battle.BuildManager;
		config = ResManager.Config;
		map = battle.Map;
		battleInfo = battle.BattleInfo;
		hero = battle.Hero;
		spawnManager = battle.SpawnManager;
		battleInput = battle.BattleInput;
		mapView = map.View;
		FunctionHero.GetComponent<UIFollowTarget>().Camera = battle.GameCamera;
		FunctionTower.GetComponent<UIFollowTarget>().Camera = battle.GameCamera;
		MovePointTipsFollow.Camera = battle.GameCamera;
		// The updater is attached to the battle's root object, so destroying RootGo in CleanBattle
		// removes it as well.
		BattleUpdate battleUpdate = battle.RootGo.gameObject.AddComponent<BattleUpdate>();
		battleUpdate.Init(battle, opponentBattle);
		BattlePause.Init(this);
		BattleCommonUI.Reset();
		BattlePve.Init(this);
		BattlePvp.Init(this);
		BattleReplayPve.Init(this);
		BattleReplayPvp.Init(this);
		BattleTest.Init(this);
		BattleCommonUI.Init(this);
		BattleTipsEnemyCome.Init(this);
		// When the battle frame is still behind the recorded LastFrameID outside a replay, the
		// BattleReplayLoad panel is opened and given the battle and its updater.
		if (battle.Frame < battle.BattleInfo.LastFrameID && !battle.BattleInfo.IsReplay)
		{
			UIManager.Open(UIPanel.BattleReplayLoad, new object[2] { battle, battleUpdate });
		}
		FunctionHero.GetComponent<UIFollowTarget>().Target = hero.RoadRange;
		MovePointTipsFollow.Target = hero.RoadRange;
		battle.BattleEvent.WaveStart += OnWaveStart;
		battle.BattleEvent.WavePreStart += OnWavePreStart;
		battle.BattleEvent.GameResult += OnGameResult;
		battle.BattleEvent.GoldChanged += OnGoldChanged;
		battle.BattleEvent.LifeChangedEvent += OnHeroLifeChange;
		battle.BattleEvent.MovePointChanged += OnMovePointChanged;
		if (opponentBattle != null)
		{
			opponentBattle.BattleEvent.LifeChangedEvent += OnOpponentHeroLifeChange;
			opponentBattle.BattleEvent.MovePointChanged += OnOpponentMovePointChanged;
			opponentBattle.BattleEvent.GoldChanged += OnOpponentGoldChanged;
		}
		// Event handlers fire only on later changes, so the current gold and move points are
		// pushed once here to fill the HUD at open.
		battle.BattleEvent.DispatchGoldChanged(battle.Gold);
		OnMovePointChanged(battle.Hero.Prop.MovePoint);
		PlayerSystem.Instance.ShowNewTips(EnumPokedex.Terrain, battle.Map.GetAllBrushType().ToList());
	}

	/// <summary>
	/// Removes handlers from whatever battle and opponentBattle hold now, so these fields must
	/// still match the ones Open subscribed to.
	/// </summary>
	public override void Close()
	{
		base.Close();
		battle.BattleEvent.WaveStart -= OnWaveStart;
		battle.BattleEvent.WavePreStart -= OnWavePreStart;
		battle.BattleEvent.GoldChanged -= OnGoldChanged;
		battle.BattleEvent.GameResult -= OnGameResult;
		battle.BattleEvent.LifeChangedEvent -= OnHeroLifeChange;
		battle.BattleEvent.MovePointChanged -= OnMovePointChanged;
		if (opponentBattle != null)
		{
			opponentBattle.BattleEvent.LifeChangedEvent -= OnOpponentHeroLifeChange;
		}
	}

	public override void OnClickEscape()
	{
		// Escape acts as a toggle: it resumes if the pause panel is showing, and otherwise opens
		// it.
		if (BattlePause.gameObject.activeInHierarchy)
		{
			BattlePause.OnClickResume();
		}
		else
		{
			OnClickOption();
		}
	}

	private void OnWavePreStart(int wave)
	{
		BattleCommonUI.OnWavePreStart(wave);
	}

	private void OnWaveStart(int wave)
	{
		BattleCommonUI.OnWaveStart(wave);
		PlayerSystem.Instance.ShowNewTips(EnumPokedex.Enemy, battle.SpawnManager.GetCurWaveDefine().MonsterID.Distinct().ToList());
	}

	private void OnClickOption()
	{
		// Only single-player battles and replays freeze the simulation. In a live pvp match the
		// pause panel opens but time keeps running.
		if (opponentBattle == null || battle.BattleInfo.IsReplay)
		{
			battle.Pause = true;
			Time.timeScale = 0;
		}
		BattlePause.gameObject.SetActive(true);
	}

	private void OnClickMoveConfirm()
	{
		FunctionHero.SetActive(false);
		mapView.SetRoadSignVisible(false);
		battleInput.ChangeState(InputState.Normal);
		OnclickGround();
		battle.Hero.Prop.MovePoint = battle.Hero.Prop.OrigalMovePoint;
		// Resets MovePoint to OrigalMovePoint, then records only the path entries beyond
		// ValidEndIndex. Example: Path.Count 6 and ValidEndIndex 2 give GetPathArray(3, 5); if
		// ValidEndIndex is 5, nothing is recorded.
		if (map.Path.Count - 1 > map.ValidEndIndex)
		{
			battle.BattleInfo.BattleRecord.Record(InputType.MoveHero, map.GetPathArray(map.ValidEndIndex + 1, map.Path.Count - 1));
		}
		battle.ForceUpdate();
		SetUINodeVisible(true);
	}

	private void OnClickMoveCancel()
	{
		CancelMove();
	}

	public void CancelMove()
	{
		FunctionHero.SetActive(false);
		mapView.CancelMove();
		SetUINodeVisible(true);
		battleInput.ChangeState(InputState.Normal);
		OnclickGround();
	}

	private void OnClickBuildSell()
	{
		OnclickGround();
		// The sale is recorded as a SellTower input keyed by TowerID. curTower must already have
		// been set by SelectTower.
		battle.BattleInfo.BattleRecord.Record(InputType.SellTower, new int[1] { curTower.Prop.TowerID });
		FunctionTower.SetActive(false);
		battleInput.ChangeState(InputState.Normal);
		SetUINodeVisible(true);
		battle.ForceUpdate();
		AudioManager.Instance.PlaySound("Fight_Gold");
	}

	private void OnClickUpgrade()
	{
		// The tech lock is checked before gold. Cost is GetBuildCost of the UpgradeTo tower.
		// Example: gold 150 and cost 200 show the red gold tip, record nothing and leave the popup
		// open.
		if (!curTower.Prop.CanUpgrade)
		{
			UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Need_Tech_Level"));
			return;
		}
		TowerDefine towerByid = config.GetTowerByid(curTower.Prop.TowerDefine.UpgradeTo);
		Fix64 buildCost = battle.BattleProperty.GetBuildCost(towerByid);
		bool flag = battle.Gold >= buildCost;
		if (battle.Gold >= buildCost)
		{
			OnclickGround();
			battle.BattleInfo.BattleRecord.Record(InputType.UpgradeTower, new int[1] { curTower.Prop.TowerID });
			FunctionTower.SetActive(false);
			battleInput.ChangeState(InputState.Normal);
			SetUINodeVisible(true);
			battle.ForceUpdate();
		}
		else
		{
			UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Need_Gold"));
		}
	}

	private void OnClickTowerInfo()
	{
		m_battle_info_page.ShowTower(curTower);
	}

	private void OnClickHeroInfo()
	{
		m_battle_info_page.ShowHero(curHero);
	}

	public void SetUINodeVisible(bool visible)
	{
		// Requests made while IsPause is true are dropped, not queued, so a hide asked for during
		// a pause is not replayed afterwards.
		if (IsPause)
		{
			return;
		}
		if (ui_visible != visible)
		{
			ui_visible = visible;
			string state = ((!visible) ? "BattleOut" : "BattleIn");
			base.gameObject.GetComponent<Animation>().Play(state);
		}
	}

	public void SetHeroFuncVisible(Hero hr, bool visible)
	{
		// Hides the previous hero's range before switching. hr must be non-null, because
		// SetRangeVisible is called on it even when hiding.
		if (curHero != null)
		{
			curHero.SetRangeVisible(false);
		}
		curHero = hr;
		FunctionHero.SetActive(visible);
		curHero.SetRangeVisible(visible);
		OnclickGround();
		if (visible)
		{
			// The player's own hero follows its RoadRange marker; any other hero follows its view
			// transform.
			if (curHero == hero)
			{
				FunctionHero.GetComponent<UIFollowTarget>().Target = hero.RoadRange;
			}
			else
			{
				FunctionHero.GetComponent<UIFollowTarget>().Target = hr.View.transform;
			}
		}
		// Move confirm and cancel appear only for the player's own hero and never in replays.
		MoveConfirm.SetActive(curHero == hero && !battle.BattleInfo.IsReplay);
		MoveCancel.SetActive(curHero == hero && !battle.BattleInfo.IsReplay);
	}

	/// <summary>
	/// tr must carry a UnitView whose Unit is a Tower; otherwise the cast gives null and
	/// SetRangeVisible fails. The HUD slides out while the tower popup is open.
	/// </summary>
	public void SelectTower(Transform tr)
	{
		if (curTower != null)
		{
			curTower.SetRangeVisible(false);
		}
		SetUINodeVisible(false);
		FunctionTower.SetActive(true);
		FunctionTower.GetComponent<UIFollowTarget>().Target = tr;
		Tower tower = tr.GetComponent<UnitView>().Unit as Tower;
		tower.SetRangeVisible(true);
		curTower = tower;
		RefreshTowerFunc();
	}

	/// <summary>
	/// Only closes the battle info page if it is open. Many actions call it, so any selection
	/// change dismisses the page.
	/// </summary>
	public void OnclickGround()
	{
		if (m_battle_info_page.gameObject.activeInHierarchy)
		{
			m_battle_info_page.gameObject.SetActive(false);
			m_battle_info_page.OnHidden();
		}
	}

	private void RefreshTowerFunc()
	{
		if (curTower != null)
		{
			// Replays and the opponent's towers get a read-only popup with no sell or upgrade.
			if (battle.BattleInfo.IsReplay || curTower.battle == opponentBattle)
			{
				Upgrade.SetActive(false);
				Sell.SetActive(false);
			}
			else
			{
				Sell.SetActive(!curTower.Tags.HasTag(21));
				// The sell price from GetSellGold is truncated to a whole number for display.
				SellText.text = ((long)battle.BattleProperty.GetSellGold(curTower.Prop.TowerDefine, curTower.Prop.CostGold)).ToString();
				// Upgrade appears only when the tower has an upgrade target (UpgradeTo not -1) and
				// IsStartWork is set. The price turns red when gold falls short, and the lock icon
				// shows when CanUpgrade is false.
				if (curTower.Prop.TowerDefine.UpgradeTo != -1 && curTower.IsStartWork)
				{
					Upgrade.SetActive(true);
					TowerDefine towerByid = config.GetTowerByid(curTower.Prop.TowerDefine.UpgradeTo);
					Fix64 buildCost = battle.BattleProperty.GetBuildCost(towerByid);
					UpgradeText.text = ((long)buildCost).ToString();
					bool flag = battle.Gold >= buildCost;
					UpgradeText.color = ((!flag) ? Color.red : Color.white);
					TowerUpgradeLock.SetActive(!curTower.Prop.CanUpgrade);
				}
				else
				{
					Upgrade.SetActive(false);
				}
			}
		}
	}

	private void OnGoldChanged(Fix64 gold)
	{
		// Refreshing on every gold change keeps the upgrade price colour in step with whether the
		// player can afford it.
		if (FunctionTower.activeInHierarchy)
		{
			RefreshTowerFunc();
		}
		BattleCommonUI.OnGoldChanged(gold);
	}

	private void OnOpponentGoldChanged(Fix64 gold)
	{
		BattleCommonUI.OnOpponentGoldChanged(gold);
	}

	private void OnMovePointChanged(int movePoint)
	{
		// Move points are stored in tenths: 25 shows as "2.5". The tips switch as soon as the
		// value is 0 or below.
		MovePointFollowText.text = ((float)movePoint / 10f).ToString();
		bool flag = movePoint > 0;
		MovePointFollowTip.SetActive(flag);
		NoMovePointFollowTip.SetActive(!flag);
		BattleCommonUI.OnMovePointChanged(movePoint);
	}

	private void OnOpponentMovePointChanged(int movePoint)
	{
		BattleCommonUI.OnOpponentMovePointChanged(movePoint);
	}

	private void OnHeroLifeChange(ref int life, int maxLife)
	{
		BattleCommonUI.OnHeroLifeChange(life, maxLife);
		// In invade battles outside replays, the hero's life reaching zero opens the continue
		// panel. life arrives by ref but is only read.
		if (battle.BattleInfo.IsInvade && life <= 0 && !battle.BattleInfo.IsReplay)
		{
			UIManager.Open(UIPanel.BattleEndInvadeContinue, new object[1] { battle });
		}
	}

	private void OnOpponentHeroLifeChange(ref int life, int maxLife)
	{
		BattleCommonUI.OnOpponentHeroLifeChange(life, maxLife);
	}

	private void OnGameResult(int result)
	{
		// WaitForSeconds in OpenEnd uses scaled time, so timeScale must be nonzero or the death
		// wait would never finish.
		Time.timeScale = 1;
		StartCoroutine(OpenEnd(result));
	}

	/// <summary>
	/// A result of -1 plays the player's hero death. Any other nonzero result plays the opponent
	/// hero's death, but only in pvp. A result of 0 skips the animation and the 3-second wait.
	/// </summary>
	private System.Collections.IEnumerator OpenEnd(int result)
	{
		OptionButton.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();

		// Test battles skip every end screen and return straight to the main panel.
		if (BattleSystem.Instance.m_battle_type == BattleType.Test)
		{
			Exit();
			yield break;
		}

		if (result != 0)
		{
			UnitView loseHero = null;
			if (result == -1)
			{
				loseHero = battle.Hero.View;
			}
			else if (battle.BattleInfo.IsPvp)
			{
				loseHero = battle.BattleInfo.OpponentBattle.Hero.View;
			}
			if (loseHero != null)
			{
				loseHero.PlayState(AnimState.death, 1f);
				BattleFunc.PlaySound("ha_death", false);
				battle.GameCamera.GetComponent<RtsCamera>().Follow(loseHero.transform, false);
				yield return new WaitForSeconds(3f);
			}
		}

		Time.timeScale = 1;
		if (battle.BattleInfo.IsPvp)
		{
			// opUid stays 0 when result is 0. A live match reports to PvpSystem unless a pvp guide
			// is running; in that case BattleEnd opens locally with zero rewards and type 4.
			// Replays open the replay end panel.
			int opUid = 0;
			if (result == 1)
			{
				opUid = battle.BattleInfo.Playerinfo.uid;
			}
			else if (result == -1)
			{
				opUid = opponentBattle.BattleInfo.Playerinfo.uid;
			}

			if (!battleInfo.IsReplay)
			{
				if (GuideManager.Instance.pvp_guide_id != 0)
				{
					XTable arg = new XTable();
					arg["hero_exp", new object[0]] = 0;
					arg["hero_medal", new object[0]] = 0;
					arg["game_state", new object[0]] = result;
					arg["daily_victory_count", new object[0]] = 0;
					arg["battle", new object[0]] = battle;
					arg["type", new object[0]] = 4;
					UIManager.Open(UIPanel.BattleEnd, new object[1] { arg });
				}
				else
				{
					PvpSystem.Instance.CSPvpBattleResult(opUid, battle.BattleInfo.Result);
				}
			}
			else
			{
				UIManager.Open(UIPanel.BattleEndPvPReplay, new object[1] { battle });
			}
		}
		else
		{
			// isLevelPve is checked before isInvade, so an invade replay on a checkpoint with
			// Difficult 0 still gets type 2. Otherwise invade replays get 3 and the rest get 1.
			bool isLevelPve = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID).Difficult == 0;
			bool isInvade = battle.BattleInfo.IsInvade;
			if (isInvade && !battle.BattleInfo.IsReplay)
			{
				// A live invade reports success as BattleResult.Star greater than 0.
				PveSystem.Instance.CSInvadeBattleEnd(PveSystem.Instance.m_invade_pve_id, battle.BattleResult.Star > 0, battle.BattleInfo.Result, false);
			}
			else
			{
				int type = 1;
				if (isLevelPve)
				{
					type = 2;
				}
				else if (isInvade)
				{
					type = 3;
				}
				XTable arg2 = new XTable();
				arg2["type", new object[0]] = type;
				arg2["battle", new object[0]] = battle;
				UIManager.Open(UIPanel.BattleEnd, new object[1] { arg2 });
			}
		}
		// Stats are recorded after whichever end path ran, except for test battles, which returned
		// earlier.
		StatSystem.Instance.Stat(battle);
	}

	public void StartActiveSkill(ActiveSkillDefine skill, int level)
	{
		m_battle_info_page.ShowHeroSkill(skill, level);
	}

	public void StartActiveProp(PropDefine prop, int level)
	{
		m_battle_info_page.ShowProp(prop, level);
	}

	public void EndActiveSkill()
	{
		OnclickGround();
	}

	public void Exit()
	{
		CleanBattle();
		UIManager.CloseAll();
		UIManager.Open(UIPanel.Main);
		PveSystem.Instance.SetMapVisible(true);
	}

	public void ExitToPvp()
	{
		CleanBattle();
		UIManager.CloseAll();
		UIManager.Open(UIPanel.Pvp);
	}

	public void CleanBattle(bool unloadRes = true)
	{
		// Once RootGo is gone, a second call returns early instead of destroying again.
		if (battle == null || battle.RootGo == null)
		{
			return;
		}
		GameObject root = battle.RootGo;
		DestroyImmediate(root);
		GameObject pool = XUtility.FindGameObjectInChildrenRecursively(base.gameObject, "UIPool");
		DestroyImmediate(pool);
		// Restart passes false so asset bundles stay loaded for the immediate reload.
		if (unloadRes)
		{
			ResManager.Instance.UnLoadAllAssetBundleWithoutMainfestAndCommonMap(true);
			Resources.UnloadUnusedAssets();
		}
		battle.BattleLog.Stop();
		// Iterates backwards because DestroyImmediate removes each child at once, so the indices
		// lower down are still valid.
		for (int i = TipsAddGoldPosition.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(TipsAddGoldPosition.GetChild(i).gameObject);
		}
	}

	public void Restart()
	{
		CleanBattle(false);
		// This local battleInfo hides the field of the same name. Replays skip the server call and
		// reload the same info.
		BattleInfo battleInfo = battle.BattleInfo;
		if (!battle.BattleInfo.IsReplay)
		{
			battleInfo.Restart();
			// A finished non-pvp battle asks for a fresh start; otherwise invade and normal pve
			// use their own restart requests. All of them send the checkpoint id held by
			// BattleSystem and the info's RandomSeed.
			if (battle.IsOver && !battle.BattleInfo.IsPvp)
			{
				PveSystem.Instance.CSPveBattleStart(BattleSystem.Instance.m_check_point_battle.id, battleInfo.RandomSeed, BattleSystem.Instance.m_battle_config);
			}
			else if (battle.BattleInfo.IsInvade)
			{
				PveSystem.Instance.CSInvadeBattleRestart(BattleSystem.Instance.m_check_point_battle.id, battleInfo.RandomSeed);
			}
			else
			{
				PveSystem.Instance.CSPveBattleRestart(BattleSystem.Instance.m_check_point_battle.id, battleInfo.RandomSeed);
			}
		}
		UIManager.CloseAll();
		XTable xTable = new XTable();
		xTable["self", new object[0]] = battleInfo;
		UIManager.Open(UIPanel.BattleLoad, new object[1] { xTable });
	}

	public void Replay(BattleInfo battleInfo)
	{
		// Marks the given info as a replay before the load panel reads it, which turns off
		// recording and player actions across this controller.
		battleInfo.IsReplay = true;
		UIManager.CloseAll();
		XTable xTable = new XTable();
		xTable["self", new object[0]] = battleInfo;
		UIManager.Open(UIPanel.BattleLoad, new object[1] { xTable });
	}

	public bool FullRangeVisible
	{
		set { FullRange.SetActive(value); }
	}

	/// <summary>
	/// Showing resets the hover state through OnPointerExit(null) and plays the In animation;
	/// hiding only deactivates the object.
	/// </summary>
	public bool CancelSkillRegionVisible
	{
		set
		{
			CancelSkillRegion.gameObject.SetActive(value);
			if (value)
			{
				CancelSkillRegion.OnPointerExit(null);
			}
			if (value)
			{
				Animator animator = CancelSkillRegion.gameObject.GetComponent<Animator>();
				animator.Play((!value) ? "Out" : "In");
			}
		}
	}

	/// <summary>
	/// Works the same way as CancelSkillRegionVisible, but uses the item region's legacy Animation
	/// clips.
	/// </summary>
	public bool CancelPropRegionVisible
	{
		set
		{
			CancelItemRegion.gameObject.SetActive(value);
			if (value)
			{
				CancelItemRegion.OnPointerExit(null);
			}
			if (value)
			{
				Animation animation = CancelItemRegion.gameObject.GetComponent<Animation>();
				animation.Play((!value) ? "AreaCancelItemOut" : "AreaCancelItemIn");
			}
		}
	}

	public void EndDragUnitSkill()
	{
		BattleCommonUI.EndDragUnitSkill();
	}

	public void EndDragProp()
	{
		BattleCommonUI.PropBattle.ClearUnitToggle();
	}


	public PokedexTipInBattle TipModel;
	/// <summary>
	/// Marks that the current pause came from a pokedex tip, so OnPopUp resumes only pauses that
	/// this class started.
	/// </summary>
	private bool pauseByPokedex = false;
	public List<PokedexTipInBattle> PokedexTipList = new List<PokedexTipInBattle>();

	public void PauseByPokedex()
	{
		// Does nothing when there is no battle or during a live pvp match, which must keep
		// running.
		if (battle == null)
		{
			return;
		}
		if(battle.BattleInfo.IsPvp && !battle.BattleInfo.IsReplay)
		{
			return;
		}
		battle.Pause = true;
		Time.timeScale = 0;
		pauseByPokedex = true;
	}
	/// <summary>
	/// Runs the base OnPopUp, then, only after a pokedex pause, clears the flag and lets
	/// BattleCommonUI resume.
	/// </summary>
	public override void OnPopUp()
	{
		base.OnPopUp();
		if (!pauseByPokedex)
		{
			return;
		}
		pauseByPokedex = false;
		BattleCommonUI.OnResume();
	}
	void Update()
	{
		UpdatePokedexTip();
		UpdateSelectTower();
	}

	/// <summary>
	/// If the selected tower has tag 24 while input is in SelectTower, the popup and range are
	/// closed and input goes back to Normal. curTower itself stays assigned.
	/// </summary>
	private void UpdateSelectTower()
	{
		if (curTower == null)
		{
			return;
		}
		if (curTower.Tags.HasTag(24))
		{
			if (battleInput.CurrentState == InputState.SelectTower)
			{
				FunctionTower.SetActive(false);
				curTower.SetRangeVisible(false);
				battleInput.ChangeState(InputState.Normal);
			}
		}
	}

	/// <summary>
	/// Tips are copied into a second list so that removing them does not upset the decrement loop.
	/// LifeTime counts down with scaled Time.deltaTime, so tips do not expire while timeScale is 0.
	/// </summary>
	public void UpdatePokedexTip()
	{
		if (PokedexTipList.Count > 0)
		{
			List<PokedexTipInBattle> includelist = new List<PokedexTipInBattle>();
			for (int i = 0; i < PokedexTipList.Count; i++)
			{
				PokedexTipList[i].LifeTime -= Time.deltaTime;
				includelist.Add(PokedexTipList[i]);
			}
			for (int i = 0; i < includelist.Count; i++)
			{
				if (includelist[i].LifeTime <= 0)
				{
					Destroy(includelist[i].gameObject);
					PokedexTipList.Remove(includelist[i]);
				}
			}
		}
	}

	/// <summary>
	/// TipModel is a hidden template. Each clone takes the template's parent, local position and
	/// scale, is initialised with the pokedex id, and is tracked until its LifeTime runs out.
	/// </summary>
	public void AddTips(int pokedexid)
	{
		TipModel.gameObject.SetActive(false);
		GameObject script = (GameObject)Instantiate(TipModel.gameObject);
		script.transform.SetParent(TipModel.transform.parent);
		script.transform.localPosition = TipModel.transform.localPosition;
		script.transform.localScale = TipModel.transform.localScale;
		script.gameObject.SetActive(true);
		PokedexTipInBattle tipnodel = script.GetComponent<PokedexTipInBattle>();
		tipnodel.PokedexID = pokedexid;
		tipnodel.Init();
		PokedexTipList.Add(tipnodel);
	}
}
