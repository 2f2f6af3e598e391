/*
 * Handles dragging an active skill from its icon to a target. OnEnter sorts skills into two kinds.
 * A skill with a BuildTower action shows a sample tower at the drag point. Other skills either
 * highlight every target, for full-range skills, or show a BattleRange indicator. Swipe and drag
 * events update DragPos, and each OnUpdate sends it to BattleInput.OnDragSkill. Releasing the
 * touch calls OnEndDragSkill, which BattleGuide.ResetBattleState also calls to cancel a drag.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using PathologicalGames;
using table;

/// <summary>
/// 拖拽技能的状态
/// </summary>
public class DragSkillState : BaseInputState
{
    private ActiveSkill activeSkill;

    public bool IsFullRange;
    public bool IsBuildTower;
    public bool BuildOnPath;

    public FixVector2 DragPos;
    private int towerID;
    private Fix64 duration;
    public List<Unit> targets;
    public BattleRange Range;
    public DragSkillState()
    {
    }

    public override void OnInit(params object[] args)
    {
        base.OnInit(args);


    }

    public override void OnEnter(params object[] args)
    {
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_Drag += On_Swipe;

        battleInput.SwipeEnable = false;
        FixVector2 pos = (FixVector2)args[0];
        DragPos = pos;
        targets = null;
        activeSkill = battleInput.CurrentSkill;
        battleController.SetUINodeVisible(false);
        // 造塔技能单独处理
        ActiveSkillAction skillAction = GetBuildTowerSkillAction();
        // The first BuildTower action found decides the branch. Its args give the tower id (index
        // 0), the stored duration (index 1) and whether the tower is built on the path (index 3
        // greater than 0).
        if (skillAction != null)
        {
            IsBuildTower = true;
            towerID = (int)(long)skillAction.ActionArgs[0];
            duration = skillAction.ActionArgs[1];
            BuildOnPath = (skillAction.ActionArgs[3] > 0);
            battleInput.SetCurSampleTower(towerID);
            // The sample tower is made visible and placed at the drag start position.
            battleInput.CurSampleTower.View.gameObject.SetActive(true);
            battleInput.SetSpriteTowerDraggedPosition(pos);
            battleController.CancelSkillRegionVisible = true;
        }
        else
        {
            IsBuildTower = false;
           
            IsFullRange = activeSkill.TargetArgs.RangeType == TargetRangeType.FullRange;
            battleController.FullRangeVisible = IsFullRange;
            if (IsFullRange)
            {
                // Selection effects go on each unit in activeSkill.Targets, as read after
                // FindTarget(pos) has run.
                targets = activeSkill.FindTarget(pos);
                targets = activeSkill.Targets;
                if (targets != null)
                {
                    foreach (var target in targets)
                    {
                        target.View.AttachSelectionEffect();
                    }
                }
            }
            else
            {
                // An indicator from an earlier entry goes back to the Effect pool first, so only
                // one exists at a time.
                if (Range != null)
                {
                    PoolManager.Pools["Effect"].Despawn(Range.transform);
                    Range = null;
                }
                Range = BattleRange.CreateRange(battleInput.transform, activeSkill.TargetArgs);
                Range.gameObject.SetActive(true);
            }
            battleController.CancelSkillRegionVisible = true;
        }

    }

    public override void OnExit()
    {
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_Drag -= On_Swipe;
        battleInput.SwipeEnable = true;
        // Clears IsBuildTower so that code reading it after the drag sees no tower build in
        // progress.
        IsBuildTower = false;
    }


    public override void OnUpdate()
    {
        base.OnUpdate();
        battleInput.OnDragSkill(DragPos);
    }

    void On_TouchUp(Gesture gesture)
    {
        battleInput.OnEndDragSkill(gesture.position);
    }

    void On_Swipe(Gesture gesture)
    {
        DragPos = battleInput.ScreenToWorldPos(gesture.position);
        battleInput.OnDragSkill(DragPos);
    }

    /// <summary>
    /// Returns the first action whose define is BuildTower, or null when the skill has none.
    /// </summary>
    private ActiveSkillAction GetBuildTowerSkillAction()
    {
        foreach (var action in activeSkill.activeSkillActions)
        {
            if (action.ActionDefine.SkillAction == SkillAction.BuildTower)
                return action;
        }
        return null;
    }
}
