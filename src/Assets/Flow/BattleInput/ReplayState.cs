/*
 * Toggles a tap-driven selection during replay: the first tap picks the unit under the touch and
 * shows its hero functions, tower selection or enemy info, and the next tap anywhere undoes that
 * and restores the main UI.
 */
using UnityEngine;

using DG.Tweening;
using HedgehogTeam.EasyTouch;

/// 回放状态，主要处理玩家回放过程中的交互
public class ReplayState : BaseInputState {

	/// <summary>
	/// 选择的单位
	/// </summary>
	private Unit selectUnit;

	public ReplayState() {
	}
	public override void OnEnter(params object[] args) {
		// Subscribed on entry and removed in OnExit; without the removal, taps would keep reaching
		// this state after it is left.
		EasyTouch.On_SimpleTap += On_SimpleTap;
		selectUnit = null;
	}

	public override void OnExit() {
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	private void On_SimpleTap(HedgehogTeam.EasyTouch.Gesture gesture) {
		// Any tap while a unit is selected only deselects it, even if the tap lands on another
		// unit.
		if (selectUnit != null) {
			battleController.OnclickGround();
			if (selectUnit is Tower) {
                battleController.FunctionTower.SetActive(false);
				(selectUnit as Tower).SetRangeVisible(false);
			} else if (selectUnit is Hero) {
				battleController.SetHeroFuncVisible(selectUnit as Hero, false);
			}
			battleController.SetUINodeVisible(true);
			selectUnit = null;
		} else {
			selectUnit = battleInput.GetTouchUnit(gesture.position);
			// Tapping where no unit is found leaves the selection empty, so the next tap tries
			// again.
			if (selectUnit == null) {
				return;
			}

			if (selectUnit is Hero) {
				battleController.SetHeroFuncVisible(selectUnit as Hero, true);
			} else if (selectUnit is Tower) {
				battleController.SelectTower(selectUnit.View.transform);
			} else if (selectUnit is Monster) {
				battleController.m_battle_info_page.ShowEnemy(selectUnit as Monster);
			}
		}
	}
}
