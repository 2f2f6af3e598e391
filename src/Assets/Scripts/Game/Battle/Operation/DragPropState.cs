/*
 * Handles dragging a prop onto the field. OnEnter reads the current prop data and shows the cancel
 * region. Full-range props get their targets highlighted; other props get a BattleRange indicator.
 * Swipe and drag events update DragPos, and each OnUpdate passes DragPos to
 * BattleInput.OnDragProp. Releasing the touch sends the screen position to
 * BattleInput.OnEndDragProp, and OnExit detaches the EasyTouch handlers and turns swiping back on.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using PathologicalGames;
using table;
using System;

/// <summary>
/// 拖拽陷阱的状态
/// </summary>
public class DragPropState : BaseInputState
{
    public PropItemData PropData;

    public bool IsFullRange;
    public BattleRange Range;
    public List<Unit> targets;
    public FixVector2 DragPos;

    public DragPropState()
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
        // When the prop's CD is not ready, the touch handlers are attached but the rest of the
        // setup is skipped. PropData, DragPos and swiping are left as they were.
        if (!battleInput.CurrentPropData.IsCDReady)
            return;

        targets = null;
        battleInput.SwipeEnable = false;
        FixVector2 pos = (FixVector2)args[0];
        DragPos = pos;

        PropData = battleInput.CurrentPropData;

        IsFullRange = PropData.TargetArgs.RangeType == TargetRangeType.FullRange;
        battleController.SetUINodeVisible(false);
        if (IsFullRange)
        {
            // Selection effects go on each unit in the prop data's Targets list, as read after
            // FindTarget has run.
            targets = battleInput.CurrentPropData.FindTarget(
                DragPos, PropData.PropDefine.PropSide, PropData.PropDefine.TargetArgs, PropData.PropDefine.TargetArgs);
            targets = battleInput.CurrentPropData.Targets;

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
            // An indicator left from an earlier entry goes back to the Effect pool before a new
            // one is made, so only one exists at a time.
            if (Range != null)
            {
                PoolManager.Pools["Effect"].Despawn(Range.transform);
                Range = null;
            }
            Range = BattleRange.CreateRange(battleInput.transform, PropData.TargetArgs);
            Range.gameObject.SetActive(true);
        }

        battleController.CancelPropRegionVisible = true;

    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // The drag is repeated every frame, so the preview stays current even when the finger
        // holds still.
        battleInput.OnDragProp(DragPos);
    }


    public override void OnExit()
    {
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_Drag -= On_Swipe;
        battleInput.SwipeEnable = true;
    }

    void On_TouchUp(Gesture gesture)
    {
        battleInput.OnEndDragProp(gesture.position);
    }

    void On_Swipe(Gesture gesture)
    {
        DragPos = battleInput.ScreenToWorldPos(gesture.position);
        battleInput.OnDragProp(DragPos);
    }
}
