/*
 * Turns touch gestures and UI drag callbacks into battle input: dragging monsters, towers, the
 * hero, skills and props, plus camera pan, zoom and twist. Init must run before the first Update,
 * because it builds the input state machine, looks up the pools, and spawns the hidden sample
 * towers and placement markers. Each drag has a begin method that validates and switches the state
 * machine. Move methods reposition a preview and recompute legality and highlighted targets. End
 * methods write an input into the battle record, call battle.ForceUpdate, and return the state
 * machine to Normal. The drag methods share CurSampleTower, isLegalBuild, legalX/legalY,
 * lastLegalX/lastLegalY, validDrag and the highlight lists, so a drag must be begun before its
 * move and end calls mean anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using Zalsatra;
using PathologicalGames;
using HedgehogTeam.EasyTouch;
using System.Linq;
using table;

public class BattleInput : MonoBehaviour
{
    public BattleController BattleController
    {
        get
        {
            return battleController;
        }
    }
    public StateMachine Fsm
    {
        get
        {
            return fsm;
        }
    }
    /// <summary>
    /// Preview tower for tower drags and build-tower skill drags, always taken from towerSampleMap
    /// by SetCurSampleTower, so it is a shared sample and not a placed tower.
    /// </summary>
    public Tower CurSampleTower;
    /// <summary>
    /// Result of the most recent placement check in SetTowerDraggedPosition or
    /// SetSpriteTowerDraggedPositionOnPath; read when a drag ends and by ShowBlessing to hide links
    /// for an illegal preview.
    /// </summary>
    private bool isLegalBuild;
    /// <summary>
    /// Grid cell of the most recent legal placement; an illegal position leaves it unchanged, so it
    /// is only meaningful while isLegalBuild is true.
    /// </summary>
    private int legalX;
    private int legalY;
    /// <summary>
    /// Cell for which the preview's buffs and prebuild event were last refreshed; OnBeginDragTower
    /// resets it to -1 so the first legal cell always counts as a change.
    /// </summary>
    private int lastLegalX;
    private int lastLegalY;
    public ActiveSkill CurrentSkill;
    public PropItemData CurrentPropData;
    SpawnPool unitPool;
    SpawnPool uiPool;
    SpawnPool effectPool;
    BattleInfo battleInfo;
    /// <summary>
    /// Maps tower id to its pre-spawned, hidden sample tower; filled once by InitSampleTower and
    /// read by SetCurSampleTower.
    /// </summary>
    Dictionary<int, Tower> towerSampleMap = new Dictionary<int, Tower>();
    table.Config config;

    Map map;
    Battle battle;
    BuildManager buildManager;
    RtsCamera rtsCamera;
    Camera gameCamera;

    Hero hero;
    GameObject heroGo;

    MapView mapView;

    BattleController battleController;
    /// <summary>
    /// Four pooled "arrange" markers, one per grid cell of a footprint; the four-cell case in
    /// SetTowerDraggedPosition is the largest footprint handled.
    /// </summary>
    List<Transform> buildEffect = new List<Transform>();

    /// <summary>
    /// Caches battle objects and pools, builds the sample towers and markers, then creates the
    /// state machine, starting in Replay for replays and Normal otherwise.
    /// </summary>
    public void Init(Battle battle)
    {
        config = ResManager.Config;
        this.battle = battle;
        battleInfo = battle.BattleInfo;
        buildManager = battle.BuildManager;
        map = battle.Map;
        hero = battle.Hero;
        heroGo = hero.View.gameObject;
        battleController = UIManager.GetUI<BattleController>(UIPanel.Battle);
        mapView = map.View;
        battleRegion = battle.RootGo.AddMissingComponent<BattleRegion>();

        rtsCamera = battle.RootGo.GetComponentInChildren<RtsCamera>();
        // Rest rotation that On_TouchUp tweens back to, halfway between the camera limits; for
        // limits 30 and 60 it is 45.
        cameraRotate = Mathf.Lerp(rtsCamera.MinRotaion, rtsCamera.MaxRotation, 0.5f);
        gameCamera = rtsCamera.GetComponent<Camera>();

        unitPool = PathologicalGames.PoolManager.Pools["Unit"];
        uiPool = PathologicalGames.PoolManager.Pools["UI"];
        effectPool = PathologicalGames.PoolManager.Pools["Effect"];

        // These two calls must come after the fields above: InitSampleTower reads battleInfo and
        // battle, and InitBuildEffect spawns from effectPool.
        InitSampleTower();
        InitBuildEffect();

        if (!battle.BattleInfo.IsReplay)
        {
            fsm = StateMachine.CreateWithInitState(typeof(InputState), InputState.Normal, battle, this);
        }
        else
        {
            fsm = StateMachine.CreateWithInitState(typeof(InputState), InputState.Replay, battle, this);
        }

        // Gives the FrozenTime and Warning map states their own update interval, both with the
        // same raw fixed-point value.
        fsm.Configure(new StateMachine.UpdateRate
        {
            state = (int)MapState.FrozenTime,
            time = Fix64.FromRaw(4096L)
        },
        new StateMachine.UpdateRate
        {
            state = (int)MapState.Warning,
            time = Fix64.FromRaw(4096L)
        });
    }


    /// <summary>
    /// The null check covers a component destroyed before Init created fsm. Removing a delegate
    /// that was never added is a no-op in C#, so SwipeEnable = false is harmless either way.
    /// </summary>
    void OnDestroy()
    {
        if (fsm != null) fsm.Dispose();
        SwipeEnable = false;
    }

    /// <summary>
    /// Drives every input state each frame; fsm is null until Init runs, so Update before Init
    /// throws.
    /// </summary>
    void Update()
    {
        fsm.Update();
    }

    /// <summary>
    /// Gathers every tower id the player can place: the battle's tower list plus ids from the
    /// hero's active-skill actions of type BuildTower, read from ActionArgs1 at the skill's level.
    /// It then spawns one hidden sample per distinct id with its range shown.
    /// </summary>
    void InitSampleTower()
    {
        var towerIDList = new List<int>();
        foreach (var tower in battleInfo.towerList)
        {
            towerIDList.Add(tower.ID);
        }
        foreach (var skill in battle.Hero.ActiveSkills)
        {
            foreach (var actionID in skill.ActiveSkillDefine.ActionList)
            {
                var skillActionDefine = ResManager.Config.GetActiveSkillActionByid(actionID);
                if (skillActionDefine.SkillAction == SkillAction.BuildTower)
                {
                    // The argument is a fixed-point value for the skill level, converted through
                    // long to an int tower id.
                    var towerID = (int)(long)BattleFunc.GetArg<Fix64>(skillActionDefine.ActionArgs1, skill.Level);
                    towerIDList.Add(towerID);
                }
            }
        }
        towerSampleMap.Clear();
        foreach (var id in towerIDList)
        {
            // The same id can come from the tower list and from a skill; Dictionary.Add throws on
            // a duplicate key, so repeats are skipped.
            if (towerSampleMap.ContainsKey(id)) continue;
            Tower tower = battle.Actions.SpawnSampleTower(id);
            towerSampleMap.Add(id, tower);
            tower.View.gameObject.SetActive(false);
            tower.SetRangeVisible(true);
            tower.Init(); //主要属性组件
        }
    }
    void InitBuildEffect()
    {
        for (int i = 0; i < 4; i++)
        {
            var go = effectPool.Spawn("arrange");
            buildEffect.Add(go);
            go.gameObject.SetActive(false);
        }
    }
    void HideBuildEffect()
    {
        buildEffect.ForEach(tr => tr.gameObject.SetActive(false));
    }
    /// <summary>
    /// Child 0 of a marker is the valid look and child 1 the invalid look; exactly one of them is
    /// active after this call.
    /// </summary>
    void SetBuildEffect(Transform tr, bool valid)
    {
        GameObject valid_go = tr.GetChild(0).gameObject;
        GameObject invalid_go = tr.GetChild(1).gameObject;
        valid_go.SetActive(valid);
        invalid_go.SetActive(!valid);
    }
    #region 拖动怪物

    public void OnBeginDragMonster(Vector2 point, int monsterID, int modelIndex)
    {
        // The monster id and model index are handed to the DragMonster state on entry; the move
        // and end calls below reach that state by id.
        fsm.ChangeState(InputState.DragMonster, monsterID, modelIndex);
    }
    public void OnDragMonster(Vector2 position)
    {
        var state = fsm.GetState(InputState.DragMonster) as DragMonsterState;
        state.OnDragMonster(position);
    }
    public void OnEndDragMonster(Vector2 position)
    {
        // The state is switched back to Normal first; the DragMonster state object is still
        // fetched by id afterwards, so it can finish the drop after it is no longer current.
        fsm.ChangeState(InputState.Normal);
        var state = fsm.GetState(InputState.DragMonster) as DragMonsterState;
        state.OnEndDragMonster(position);
    }
    #endregion

    #region 拖动塔
    /// <summary>
    /// Returns false without changing state when auto-play is on, gold is short, or the tower
    /// type's count check fails. On success it shows the sample at the touch point and enters
    /// DragTower.
    /// </summary>
    public bool OnBeginDragTower(Vector2 point, int towerID)
    {
        validDrag = false;
        if (!CanControl()) return false;
        lastLegalX = -1;
        lastLegalY = -1;
        var towerDefine = config.GetTowerByid(towerID);
        if (!buildManager.HasEnoughGoldToBuild(towerDefine.id))
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Battle_Need_Gold"));
            return false;
        }
        // A false result from IsTowerCountLimit is treated as too many towers of this type.
        if (!buildManager.IsTowerCountLimit(towerDefine.id))
        {
            BattleLog.Log("this type tower is too much");
            return false;
        }

        SetCurSampleTower(towerDefine.id);
        CurSampleTower.View.gameObject.SetActive(true);
        // The preview is positioned before ShowBlessing below, so isLegalBuild already reflects
        // this point when blessing links are decided.
        SetTowerDraggedPosition(ScreenToWorldPos(point));
        fsm.ChangeState(InputState.DragTower);
        BattleController.SetUINodeVisible(false);
        validDrag = true;
        battleRegion.SetRegionVisible(false, true);
        ShowBlessing(CurSampleTower);
        return true;
    }

    /// <summary>
    /// Rebuilds blessing visuals for a tower: links from towers that buff it, and highlights on
    /// towers it buffs. Everything from the previous call is cleared first.
    /// </summary>
    public void ShowBlessing(Tower tower)
    {
        if (tower == null) return;
        HideBlessing();
        if (tower == CurSampleTower && !isLegalBuild)            //如果该塔的位置非法，即将被擦除灰色，则赐福都不显示了
            return;
        ShowBeBlessed(tower);           //那些被赐福了
        ShowRecieveBlessing(tower);     //这些与此同时也赐福给别人了
    }

    /// <summary>
    /// 那些被赐福了
    /// </summary>
    /// <param name="tower">当前被遮罩的塔</param>
    void ShowBeBlessed(Tower tower)
    {
        // For each other tower, each TowerBuffSkill action whose TestBuff accepts the given tower
        // adds one link. A source with two matching actions therefore draws two links.
        foreach (Tower t in battle.Towers)
        {
            if (t == tower) continue;   //不显示它给自己的赐福
            foreach (PassiveSkill p in t.PassiveSkills)
            {
                foreach (PassiveSkillAction a in p.PassiveSkillActions)
                {
                    if (!(a is TowerBuffSkill)) continue;
                    if ((a as TowerBuffSkill).TestBuff(tower))    //这个塔被那个塔赐福
                    {
                        AddBless(t, tower);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 这些与此同时也赐福给别人了
    /// </summary>
    /// <param name="tower">这个塔赐福给别人了</param>
    void ShowRecieveBlessing(Tower tower)
    {
        // Collects every other tower that one of this tower's TowerBuffSkill actions would buff,
        // then highlights them by diffing against the previous list.
        var targets = new List<Unit>();
        foreach (PassiveSkill p in tower.PassiveSkills)
        {
            foreach (PassiveSkillAction a in p.PassiveSkillActions)
            {
                if (!(a is TowerBuffSkill)) continue;
                TowerBuffSkill ta = a as TowerBuffSkill;
                foreach (Tower t in battle.Towers)
                {
                    if (t == tower) continue;   //不显示它给自己的赐福
                    var isBless = ta.TestBuff(t);
                    if (isBless)
                    {
                        targets.Add(t);
                    }
                }
            }
        }

        // Called from ShowBlessing, HideBlessing has just emptied oldBlessingTargets, so every
        // distinct target gets a fresh highlight.
        RefreshAttachSelectEffect(oldBlessingTargets, targets);
        oldBlessingTargets = targets;
    }

    List<Transform> blessingList = new List<Transform>();
    List<Unit> oldBlessingTargets = new List<Unit>();
    /// <summary>
    /// Spawns a link at the target facing the source and stretches its "scale" child on y to twice
    /// their distance; towers 3 units apart give a y scale of 6.
    /// </summary>
    void AddBless(Tower source, Tower target)
    {
        var link = effectPool.Spawn("blessing");
        link.transform.localPosition = target.Prop.Pos.ToVector3();
        link.LookAt(source.Prop.Pos.ToVector3());
        var scale = link.FindChild("scale");
        var disTower = (float)FixVector3.Magnitude(source.Prop.Pos - target.Prop.Pos);
        scale.localScale = new Vector3(scale.localScale.x, disTower * 2, scale.localScale.z);
        blessingList.Add(link);
    }

    /// <summary>
    /// Returns every link to the pool and removes the highlights added by ShowRecieveBlessing; both
    /// lists end empty.
    /// </summary>
    public void HideBlessing()
    {
        foreach (var effect in blessingList)
        {
            effectPool.Despawn(effect);
        }
        blessingList.Clear();

        foreach (var oldTarget in oldBlessingTargets)
        {
            oldTarget.View.DetachSelectionEffect();
        }
        oldBlessingTargets.Clear();
    }

    bool validDrag;
    /// <summary>
    /// Horizontal ground plane at y = 0, used only by GetIntersectionPoint for camera panning.
    /// </summary>
    Plane refPlane = new Plane(new Vector3(0, 1, 0), 0);
    public bool CanControlCamera = true;

    BattleRegion battleRegion;
    /// <summary>
    /// Ignored unless a tower drag began successfully. The count check runs again on every move,
    /// and the preview and blessings follow the finger.
    /// </summary>
    public void OnDragTower(Vector2 position)
    {
        if (!validDrag) return;

        if (!buildManager.IsTowerCountLimit(CurSampleTower.Prop.TowerDefine.id))
        {
            BattleLog.Log("this type tower is too much");
            return;
        }

        SetTowerDraggedPosition(ScreenToWorldPos(position));
        ShowBlessing(CurSampleTower);
    }

    /// <summary>
    /// Places the preview one last time at the release point, so the build decision uses the final
    /// position. It hides the preview, records a BuildingTower input only if that position is legal
    /// and the guide does not forbid the cell, and always restores UI and state.
    /// </summary>
    public void OnEndDragTower(Vector2 position)
    {
        if (!validDrag)
        {
            AudioManager.Instance.PlaySound("Fight_BuildError");
            return;
        }
        if (!buildManager.IsTowerCountLimit(CurSampleTower.Prop.TowerDefine.id))
        {
            BattleLog.Log("this type tower is too much");
            AudioManager.Instance.PlaySound("Fight_BuildError");
            return;
        }
        SetTowerDraggedPosition(ScreenToWorldPos(position));

        CurSampleTower.View.gameObject.SetActive(false);
        HideBuildEffect();
        if (isLegalBuild)
        {
            if (battle.BattleGuide.BuildInForbidPosition(legalX, legalY))
            {
                AudioManager.Instance.PlaySound("Fight_BuildError");
            }
            else
            {
                //创建塔
                battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, CurSampleTower.Prop.TowerDefine.id,
                    legalX, legalY);

                battle.ForceUpdate();
                AudioManager.Instance.PlaySound("Fight_Build");
            }
        }

        BattleController.SetUINodeVisible(true);
        BattleController.EndDragUnitSkill();
        fsm.ChangeState(InputState.Normal);
        validDrag = false;
        battleRegion.SetRegionVisible(false, false);

        HideBlessing();
    }
    #endregion

    #region 拖动主角
    /// <summary>
    /// Heroes that cannot move freely never enter DragHero, and the UI stays visible.
    /// </summary>
    public void OnBeginDragHero()
    {
        if (!hero.Prop.Moveable) return;    //如果英雄只有位移技能，则不让他自由行走
        BattleController.SetUINodeVisible(false);
        fsm.ChangeState(InputState.DragHero);
    }
    #endregion

    #region 拖动技能
    /// <summary>
    /// Refuses while the hero's state machine is in HeroRun, or while the hero's shared skill
    /// cooldown is nonzero or this skill's own cooldown is not ready, showing a tip in each case.
    /// </summary>
    bool CheckSkillReady(ActiveSkill activeSkill)
    {
        //battle根据hero的fsm状态来判断英雄是不是在行走中，英雄的fsm状态改变是同帧的
        if (battle.Hero.Fsm.CurrentState == (int)HeroState.HeroRun)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Walk_Hero"));
            return false;
        }               

        if (battle.Hero.Prop.SkillCD != Fix64.Zero
            || (activeSkill.IsCDReady == false))
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_CoolDown"));
            return false;
        }

        return true;
    }

    bool CheckPropReady(PropItemData propData)
    {
        return true;
    }

    /// <summary>
    /// Auto-play takes input away from the player; every begin-drag for towers, skills and props
    /// checks this.
    /// </summary>
    bool CanControl()
    {
        return !battle.BattleInfo.IsAutoPlay;
    }

    /// <summary>
    /// Skill readiness is checked before CanControl, so in auto-play a skill on cooldown still
    /// shows the cooldown tip. On success the DragSkill state starts at the touch point.
    /// </summary>
    public bool OnBeginDragSkill(Vector2 position, ActiveSkill activeSkill)
    {
        validDrag = false;
        if (!CheckSkillReady(activeSkill)) return false;
        if (!CanControl()) return false;

        CurrentSkill = activeSkill;
        var dragPos = ScreenToWorldPos(position);
        fsm.ChangeState(InputState.DragSkill, dragPos);
        BattleController.StartActiveSkill(CurrentSkill.ActiveSkillDefine, CurrentSkill.Level);

        validDrag = true;
        battleRegion.SetRegionVisible(false, true);
        return true;
    }

    /// <summary>
    /// The prop's level comes from the player's prop info keyed by the prop definition id; the
    /// region overlay flag is on only for enemy-side props.
    /// </summary>
    public void OnBeginDragProp(Vector2 position, PropItemData itemData)
    {
        validDrag = false;
        if (!CheckPropReady(itemData)) return;
        if (!CanControl()) return;
        if (!itemData.IsCDReady) return;

        CurrentPropData = itemData;
        var dragPos = ScreenToWorldPos(position);
        fsm.ChangeState(InputState.DragProp, dragPos);
        BattleController.StartActiveProp(itemData.PropDefine, PlayerSystem.Instance.m_player.m_prop_info[itemData.PropDefine.Id].Level);

        validDrag = true;
        battleRegion.SetRegionVisible(itemData.PropDefine.PropSide == table.PropSide.Enemy, true);
    }

    #region support for replay.
    /// <summary>
    /// Takes a world position in fixed point. Build-tower skills move the sample tower, snapped and
    /// checked against the map path when BuildOnPath is set, or free otherwise. Other skills move
    /// the range marker just above the ground, unless the skill covers the full range, and refresh
    /// target highlights.
    /// </summary>
    public void OnDragSkill(FixVector2 position)
    {
        if (!validDrag) return;

        DragSkillState state = fsm.GetState(InputState.DragSkill) as DragSkillState;
        state.DragPos = position;
        if (state.IsBuildTower)
        {
            if (state.BuildOnPath)
                SetSpriteTowerDraggedPositionOnPath(position);
            else
                SetSpriteTowerDraggedPosition(position);
        }
        else
        {
            if (state.IsFullRange) return;

            state.Range.transform.position = new Vector3((float)position.x, 0.02f, (float)position.y);

            var nowTargets = CurrentSkill.FindTarget(position);
            this.RefreshAttachSelectEffect(state.targets, nowTargets);
            state.targets = nowTargets;
        } 
    }
    /// <summary>
    /// Updates highlights from the old target set to the new one. A null new set detaches all old
    /// ones, a null old set attaches all new ones, and two nulls do nothing. For example, old {A,B}
    /// and new {B,C} detach A and attach C, leaving B untouched.
    /// </summary>
    private void RefreshAttachSelectEffect(IEnumerable<Unit> oldTargets, IEnumerable<Unit> nowTargets)
    {
        IEnumerable<Unit> remove = null, add = null;
        if (nowTargets == null) remove = oldTargets;
        if (oldTargets == null) add = nowTargets;
        if ((nowTargets != null) && (oldTargets != null))
        {
            remove = oldTargets.Except(nowTargets);
            add = nowTargets.Except(oldTargets);
        }
        if (remove != null)
        {
            foreach (Unit u in remove)
            {
                u.View.DetachSelectionEffect();
            }
        }
        if (add != null)
        {
            foreach (Unit u in add)
            {
                u.View.AttachSelectionEffect();
            }
        }
    }

    /// <summary>
    /// Same flow as OnDragSkill for props, with targets found from the prop definition's side and
    /// target arguments.
    /// </summary>
    public void OnDragProp(FixVector2 position)
    {
        if (!validDrag) return;

        var state = fsm.GetState(InputState.DragProp) as DragPropState;
        state.DragPos = position;
        if (state.IsFullRange) return;

        state.Range.transform.position = new Vector3((float)position.x, 0.02f, (float)position.y);

        var nowTargets = CurrentPropData.FindTarget(position, CurrentPropData.PropDefine.PropSide, 
            CurrentPropData.PropDefine.TargetArgs, CurrentPropData.PropDefine.TargetArgs);
        this.RefreshAttachSelectEffect(state.targets, nowTargets);
        state.targets = nowTargets;

        state.Range.transform.position = new Vector3((float)position.x, 0.02f, (float)position.y);
    }

    /// <summary>
    /// Release inside the on-screen cancel region (checked in screen space) records nothing, but
    /// cleanup still runs. Positions are recorded as the raw fixed-point values of world
    /// coordinates cast to int.
    /// </summary>
    public void OnEndDragSkill(Vector2 position)
    {
        if (!validDrag) return;
        battleController.FullRangeVisible = false;
        battleController.CancelSkillRegionVisible = false;
        battleController.EndDragUnitSkill();

        var state = fsm.GetState(InputState.DragSkill) as DragSkillState;
        if (state.Range != null) state.Range.gameObject.SetActive(false);

        var targetPos = ScreenToWorldPos(position);
        var cancel = battleController.CancelSkillRegion.InRegion(position);
        if (state.IsBuildTower)
        {
            var willBuild = true;
            if (state.BuildOnPath)
            {
                SetSpriteTowerDraggedPositionOnPath(targetPos);
                // Only on-path building depends on legality; free placement with
                // SetSpriteTowerDraggedPosition always builds unless cancelled.
                willBuild = isLegalBuild;
            }
            else
                SetSpriteTowerDraggedPosition(targetPos);

            CurSampleTower.View.gameObject.SetActive(false);
            HideBuildEffect();

            if (!cancel && willBuild)
            {
                var pos_x = (int)targetPos.x.RawValue;
                var pos_y = (int)targetPos.y.RawValue;
                if (state.BuildOnPath)
                {
                    // On-path builds record the snapped legal cell, converted to fixed point first
                    // so the encoding matches the free-placement branch.
                    pos_x = (int)((Fix64)legalX).RawValue;
                    pos_y = (int)((Fix64)legalY).RawValue;
                }
                battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, CurrentSkill.ActiveSkillDefine.id, pos_x, pos_y);
            }
           
        }
        else
        {
            if (!cancel)
            {
                var nowTargets = CurrentSkill.FindTarget(targetPos);
                battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, CurrentSkill.ActiveSkillDefine.id,
                    (int)targetPos.x.RawValue, (int)targetPos.y.RawValue);
            }
        }

        // Clears highlights left from the last drag move whether the skill was cast or cancelled.
        if (state.targets != null)
        {
            foreach (var target in state.targets)
            {
                target.View.DetachSelectionEffect();
            }
        }

        fsm.ChangeState(InputState.Normal);
        BattleController.EndActiveSkill();
        BattleController.SetUINodeVisible(true);
        battle.ForceUpdate();

        // The hero turns toward the release point even when the skill was cancelled.
        hero.View.FaceToPos(targetPos,false,false);
        battleRegion.SetRegionVisible(false, false);
    }

    /// <summary>
    /// Mirrors OnEndDragSkill for props. An uncancelled use counts the prop in the end-of-battle
    /// stats and records a UseItem input with the item's id and raw world position.
    /// </summary>
    public void OnEndDragProp(Vector2 position)
    {
        if (!validDrag) return;
        battleController.FullRangeVisible = false;
        battleController.CancelPropRegionVisible = false;
        battleController.EndDragProp();

        var state = fsm.GetState(InputState.DragProp) as DragPropState;
        if (state.Range != null) state.Range.gameObject.SetActive(false);

        var targetPos = ScreenToWorldPos(position);
        var cancel = battleController.CancelItemRegion.InRegion(position);

        if (!cancel)
        {
            battle.StatBattleEnd.AddProp(CurrentPropData.PropID, CurrentPropData.Level);
            battle.BattleInfo.BattleRecord.Record(InputType.UseItem, CurrentPropData.ID,
                (int)targetPos.x.RawValue, (int)targetPos.y.RawValue);
        }

        if (state.targets != null)
        {
            foreach (var target in state.targets)
            {
                target.View.DetachSelectionEffect();
            }
        }

        fsm.ChangeState(InputState.Normal);
        BattleController.EndActiveSkill();
        BattleController.SetUINodeVisible(true);
        battle.ForceUpdate();
        battleRegion.SetRegionVisible(CurrentPropData.PropDefine.PropSide == table.PropSide.Enemy, false);
    }
    #endregion

    #endregion
    /// <summary>
    /// Free placement for build-tower skills: no grid snap, no legality check, and isLegalBuild is
    /// left as it was.
    /// </summary>
    public void SetSpriteTowerDraggedPosition(FixVector2 point)
    {
        CurSampleTower.View.transform.localPosition = new Vector3((float)point.x, (float)CurSampleTower.Prop.Height, (float)point.y);
    }
    /// <summary>
    /// Single-cell placement for build-tower skills restricted to the enemy path. The point snaps
    /// to a cell clamped into [MapLeft, MapRight-1] × [MapDown, MapUp-1]; for example, MapRight 10
    /// turns cell 12 into 9. The position is legal only if that cell is on battle.Map.Path.
    /// </summary>
    public void SetSpriteTowerDraggedPositionOnPath(FixVector2 point)
    {
        var gridDefine = config.GetGridsByID(CurSampleTower.Prop.TowerDefine.GridID);
        int gridCount = 1;
        CurSampleTower.View.transform.localPosition = new Vector3((float)point.x, 0, (float)point.y);
        int gridx = 0, gridy = 0;
        if (gridCount == 1)
        {
            var gridpos = BattleFunc.GetGridPos(point);
            gridx = gridpos.x;
            gridy = gridpos.y;
            gridx = Mathf.Clamp(gridx, map.mapInfo.MapLeft, map.mapInfo.MapRight - 1);
            gridy = Mathf.Clamp(gridy, map.mapInfo.MapDown, map.mapInfo.MapUp - 1);
            var grid = map.GetGridInfo(gridx, gridy);
            float height = (float)(grid.BrushDefine.PlatformHeight + CurSampleTower.Prop.Height);
            CurSampleTower.View.transform.localPosition = new Vector3((float)gridx, height, (float)gridy);
        }
        if (!battle.Map.Path.Contains(new BattleGrid(gridx, gridy)))
        {
            // The one off-path cell gets the invalid marker, because index 0 is below
            // points.Count, and the preview loses every buff.
            var points = new List<BattleGrid>() { new BattleGrid(gridx, gridy) };
            isLegalBuild = false;
            HideBuildEffect();
            for (int i = 0; i < 4 && i < gridCount; i++)
            {
                var effect = buildEffect[i];
                effect.gameObject.SetActive(true);
                SetBuildEffect(effect, i >= points.Count);
                if (i < points.Count) effect.localPosition = new Vector3(points[i].x, 0.1f, points[i].y);
            }
            CurSampleTower.BuffManager.RemoveAllBuff();
            CurSampleTower.BuffManager.Update();

        }
        else
        {
            legalX = gridx;
            legalY = gridy;
            HideBuildEffect();
            for (int i = 0; i < gridCount; i++)
            {
                var effect = buildEffect[i];
                effect.gameObject.SetActive(true);
                SetBuildEffect(effect, true);
                effect.localPosition = new Vector3(legalX, 0.1f, (float)legalY);
            }
            // Buffs and the prebuild event are refreshed only on entering a new cell or turning
            // legal again, not on every move within the same cell.
            if (lastLegalX != legalX || lastLegalY != legalY || !isLegalBuild)
            {
                lastLegalX = legalX;
                lastLegalY = legalY;
                CurSampleTower.Prop.Pos = new FixVector3((Fix64)legalX, CurSampleTower.Prop.Pos.y, (Fix64)legalY);

                CurSampleTower.BuffManager.RemoveAllBuff();
                CurSampleTower.BuffManager.Update();
                //预建造塔的时候不产生数据增加的buff
                if (map.HasBrush(gridx, gridy, EnumBrushType.Stage))
                {
                    // A preview on a Stage brush cell gets the map stage range buff, so its shown
                    // range matches the built tower.
                    CurSampleTower.BuffManager.AddBuff(null, BattleTableID.MapStageRangeBuffID, Fix64.Zero, 1, Fix64.Zero);
                }
                battle.BattleEvent.DispatchTowerPrebuild(CurSampleTower);

            }
            isLegalBuild = true;
        }
    }

    /// <summary>
    /// Snaps the dragged tower to its footprint and checks it with buildManager. Half the length of
    /// Grid is taken as the cell count; only 1 and 4 are handled. Any other count leaves the cell
    /// at 0,0 and the preview at the raw point.
    /// </summary>
    public void SetTowerDraggedPosition(FixVector2 point)
    {
        var towerGridDefine = config.GetGridsByID(CurSampleTower.Prop.TowerDefine.GridID);
        int gridCount = towerGridDefine.Grid.Count / 2;
        CurSampleTower.View.transform.localPosition = new Vector3((float)point.x, 0, (float)point.y);
        int gridx = 0, gridy = 0;
        if (gridCount == 1)
        {
            var gridpos = BattleFunc.GetGridPos(point);
            gridx = gridpos.x;
            gridy = gridpos.y;
            gridx = Mathf.Clamp(gridx, map.mapInfo.MapLeft, map.mapInfo.MapRight - 1);
            gridy = Mathf.Clamp(gridy, map.mapInfo.MapDown, map.mapInfo.MapUp - 1);
            var grid = map.GetGridInfo(gridx, gridy);
            float height = (float)(grid.BrushDefine.PlatformHeight + CurSampleTower.Prop.Height);
            CurSampleTower.View.transform.localPosition = new Vector3((float)gridx, height, (float)gridy);
        }
        else if (gridCount == 4)
        {
            var pointX = point.x - 1;
            var pointY = point.y - 1;
            var gridpos = BattleFunc.GetGridPos(pointX, pointY);
            gridx = pointX < gridpos.x ? gridpos.x : gridpos.x + 1;
            gridy = pointY < gridpos.y ? gridpos.y : gridpos.y + 1;
            gridx = Mathf.Clamp(gridx, 0, map.mapInfo.MapX - 2);
            gridy = Mathf.Clamp(gridy, 0, map.mapInfo.MapY - 2);
            float x = gridx + 0.5f;
            float y = gridy + 0.5f;
            var grid = map.GetGridInfo(gridx, gridy);
            float height = (float)(grid.BrushDefine.PlatformHeight + CurSampleTower.Prop.Height);
            CurSampleTower.View.transform.localPosition = new Vector3(x, height, y);
        }

        List<BattleGrid> points;
        // On failure, markers below points.Count go invalid at the returned cells. The remaining
        // markers up to the footprint size show valid but keep their previous positions.
        if (!buildManager.CheckBuildPoint(CurSampleTower.Prop.TowerDefine.id, gridx, gridy, out points))
        {
            isLegalBuild = false;
            HideBuildEffect();
            for (int i = 0; i < 4 && i < gridCount; i++)
            {
                var effect = buildEffect[i];
                effect.gameObject.SetActive(true);
                SetBuildEffect(effect, i >= points.Count);
                if (i < points.Count) effect.localPosition = new Vector3(points[i].x, 0.1f, points[i].y);
            }
            CurSampleTower.BuffManager.RemoveAllBuff();
            CurSampleTower.BuffManager.Update();

        }
        else
        {
            legalX = gridx;
            legalY = gridy;
            HideBuildEffect();
            // On success each footprint marker is placed at the same cell (legalX, legalY).
            for (int i = 0; i < gridCount; i++)
            {
                var effect = buildEffect[i];
                effect.gameObject.SetActive(true);
                SetBuildEffect(effect, true);
                effect.localPosition = new Vector3(legalX, 0.1f, (float)legalY);
            }
            if (lastLegalX != legalX || lastLegalY != legalY || !isLegalBuild)
            {
                lastLegalX = legalX;
                lastLegalY = legalY;
                CurSampleTower.Prop.Pos = new FixVector3((Fix64)legalX, CurSampleTower.Prop.Pos.y, (Fix64)legalY);

                CurSampleTower.BuffManager.RemoveAllBuff();
                CurSampleTower.BuffManager.Update();
                //预建造塔的时候不产生数据增加的buff
                if (map.HasBrush(gridx, gridy, EnumBrushType.Stage))
                {
                    CurSampleTower.BuffManager.AddBuff(null, BattleTableID.MapStageRangeBuffID, Fix64.Zero, 1, Fix64.Zero);
                }
                battle.BattleEvent.DispatchTowerPrebuild(CurSampleTower);

            }
            isLegalBuild = true;
        }
    }
    /// <summary>
    /// Both Drag and Swipe gestures pan the camera through On_Swipe; these subscriptions live only
    /// while the component is enabled.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_Drag += On_Swipe;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_Pinch += On_Pinch;
        EasyTouch.On_Twist += On_Twist;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    void OnDisable()
    {
        EasyTouch.On_Drag -= On_Swipe;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_Pinch -= On_Pinch;
        EasyTouch.On_Twist -= On_Twist;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }
    /// <summary>
    /// Projects a screen ray onto the ground plane; a miss is logged and the point is still
    /// computed from enter.
    /// </summary>
    public Vector3 GetIntersectionPoint(Ray ray)
    {
        float enter = 0f;
        bool isRayIntersect = refPlane.Raycast(ray, out enter);
        if (!isRayIntersect) Debug.LogError("error");
        return ray.origin + ray.direction * enter;
    }

    private float cameraRotate;
    /// <summary>
    /// Releasing a touch eases the camera rotation back to its rest value over half a second,
    /// except in Test battles.
    /// </summary>
    void On_TouchUp(Gesture gesture)
    {
        if (BattleSystem.Instance.m_battle_type != BattleType.Test)
        {
            DOTween.To((v) => { rtsCamera.Rotation = v; }, rtsCamera.Rotation, cameraRotate, 0.5f);
        }
    }
    /// <summary>
    /// Pans by the ground-plane distance the finger moved and subtracts it from LookAt so the
    /// ground follows the finger. If the touched ground moves from (0,0,0) to (2,0,1), LookAt
    /// shifts by (-2,0,-1).
    /// </summary>
    public void On_Swipe(Gesture gesture)
    {
        if (!CanControlCamera) return;
        var prevTouchPoint = gesture.position - gesture.deltaPosition;
        var prevRay = gameCamera.ScreenPointToRay(prevTouchPoint);
        var currRay = gameCamera.ScreenPointToRay(gesture.position);
        var interPointPrev = GetIntersectionPoint(prevRay);
        var interPointCurr = GetIntersectionPoint(currRay);
        var delta = interPointCurr - interPointPrev;
        delta.y = 0;

        rtsCamera.LookAt -= delta;

    }

    public void On_Pinch(Gesture gesture)
    {
        if (!CanControlCamera) return;
        // Unscaled delta time keeps zoom speed independent of Time.timeScale, as in slowed or
        // paused battle time.
        rtsCamera.Distance -= gesture.deltaPinch * ZoomSpeed * Time.unscaledDeltaTime;

    }

    public void On_Twist(Gesture gesture)
    {
        if (!CanControlCamera) return;
        rtsCamera.Rotation += gesture.twistAngle * RotateSpeed * Time.unscaledDeltaTime;

    }
    public float MoveSpeed = 0.3f;
    public float ZoomSpeed = 0.6f;
    public float RotateSpeed = 180f;
    /// <summary>
    /// Write-only switch for the pan handlers. Each true adds another subscription, since C# events
    /// accept duplicates, so true and false calls need to stay paired with OnEnable/OnDisable.
    /// </summary>
    public bool SwipeEnable
    {
        set
        {
            if (value)
            {
                EasyTouch.On_Swipe += On_Swipe;
                EasyTouch.On_Drag += On_Swipe;
            }
            else
            {
                EasyTouch.On_Swipe -= On_Swipe;
                EasyTouch.On_Drag -= On_Swipe;
            }
        }
    }
    public void SelectTowerIcon(int towerID)
    {
        SetCurSampleTower(towerID);
        fsm.ChangeState(InputState.SelectTowerIcon);
        AudioManager.Instance.PlaySound("Door_Click");
    }
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an id that InitSampleTower did not
    /// spawn.
    /// </summary>
    public void SetCurSampleTower(int towerID)
    {
        CurSampleTower = towerSampleMap[towerID];
    }
    public void SelectSkill(ActiveSkill skill)
    {
        CurrentSkill = skill;
        fsm.ChangeState(InputState.SelectSkillIcon);
        AudioManager.Instance.PlaySound("Door_Click");
    }

    public void SelectProp(PropItemData propData)
    {
        CurrentPropData = propData;
        fsm.ChangeState(InputState.SelectProp);
        AudioManager.Instance.PlaySound("Door_Click");
    }
    /// <summary>
    /// Raycasts up to 1000 units against the Ground layer. A miss logs an error and returns the
    /// world origin, so callers then act at (0,0,0).
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector2 position)
    {
        Ray ray = gameCamera.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("Ground")))
        {
            return hit.point;
        }
        BattleLog.LogError("没有点到hitObj上");
        return Vector3.zero;
    }
    /// <summary>
    /// Drops height: world x and z become the FixVector2's x and y.
    /// </summary>
    public FixVector2 ScreenToWorldPos(Vector2 position)
    {
        var vector3 = ScreenToWorldPoint(position);
        return new FixVector2((Fix64)vector3.x, (Fix64)vector3.z);
    }

    /// <summary>
    /// Picks what is under the touch in priority order: Hero layer, then Tower, then Monster. A
    /// hero collider without UnitView counts as the player's hero, and invincible heroes return
    /// null. During a temporary move only the road sign selects the own hero; otherwise a tip
    /// appears and the search falls through to towers and monsters. Towers tagged Critical or
    /// Invincible are skipped, and the first entry of each RaycastAll array wins.
    /// </summary>
    public Unit GetTouchUnit(Vector3 position)
    {
        Ray ray = gameCamera.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("Hero")))
        {
            Hero curHero;
            UnitView unit = hit.collider.gameObject.GetComponent<UnitView>();
            if (unit == null)
            {
                curHero = hero;
            }
            else
            {
                curHero = unit.Unit as Hero;
            }
            if (curHero.Tags.HasTag(TagEnum.Invincible)) return null;
            if (map.HasTempMove() && curHero == hero)
            {
                if (hit.collider.gameObject == hero.RoadSign.gameObject)
                    return hero;
                UIManager.Instance.Tips.TipsNormal(Zalsatra.UILocalize.Get("Battle_Walk_Hero"));
            }
            else
            {
                return curHero;
            }
        }
        var hits = Physics.RaycastAll(ray, 1000, LayerMask.GetMask("Tower"));
        foreach (var h in hits)
        {
            Unit tower = h.collider.gameObject.GetComponent<UnitView>().Unit;
            if (tower.Tags.HasTag(TagEnum.Critical) || tower.Tags.HasTag(TagEnum.Invincible)) continue;
            return tower;
        }

        var hits1 = Physics.RaycastAll(ray, 1000, LayerMask.GetMask("Monster"));
        foreach (var h in hits1)
        {
            Unit monster = h.collider.gameObject.GetComponent<UnitView>().Unit;
            return monster;
        }
        return null;
    }

    public void ChangeState(InputState state)
    {
        fsm.ChangeState(state);
    }

    /// <summary>
    /// 当前状态
    /// </summary>
    public InputState CurrentState
    {
        get { return (InputState)fsm.CurrentState; }
    }

    #region fsm
    /// <summary>
    /// Created in Init, disposed in OnDestroy.
    /// </summary>
    StateMachine fsm;

    #endregion
}
