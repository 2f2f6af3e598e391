/*
 * Builds the first-recharge tab from config goods, or hides it once the player has paid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class FirstRecharge : MonoBehaviour
{
    public Transform RechargeBarParent;
    public FirstRechargeBar FirstRechargeBar;
    public GameObject ToggleFirstRecharge;
    public ToggleGroup ToggleGroup;
    public Toggle AnyToggle;

    // Use this for initialization
    public void Init () {
        bool payed = PlayerSystem.Instance.m_player.payedFirstRecharge;
        ToggleFirstRecharge.SetActive(!payed);
        // After payment, the tab's toggle is hidden. If that toggle was selected, or no toggle in
        // the group is on, AnyToggle is switched on so the group keeps a selection. The panel then
        // deactivates without building any bars.
        if (payed) {
            if (ToggleGroup.ActiveToggles().Contains(ToggleFirstRecharge.GetComponent<Toggle>()) || !ToggleGroup.AnyTogglesOn()) {
                AnyToggle.isOn = true;
            }
            gameObject.SetActive(false);
            return;
        }

        var goodsList = ResManager.Config.FirstRechargeGoodsList;
        // One FirstRechargeBar per goods entry, matched to children by index.
        UIManager.ClonePrefab(RechargeBarParent, FirstRechargeBar.gameObject, goodsList.Count);
        for (int i = 0; i < goodsList.Count; i++) {
            var bar = RechargeBarParent.GetChild(i).GetComponent<FirstRechargeBar>();
            bar.Init(this, goodsList[i]);
        }
    }

    /// <summary>
    /// Grays the button of every bar currently under the parent.
    /// </summary>
    public void ButtonGray() {
        for (int i = 0; i < RechargeBarParent.childCount; i++) {
            var bar = RechargeBarParent.GetChild(i).GetComponent<FirstRechargeBar>();
            bar.ButtonGray();
        }
    }
}
