/*
 * Shows the reward for one wave in the PVE branch reward list: the wave number, a localized reward
 * name, the reward items and the background for claimed or unclaimed. Init can be called again for
 * another wave, because it clears the previous item clones before cloning the template for each
 * reward of that wave. Clicking the icon forwards the wave to the open PveBranchController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PveBranchRewardIcon : MonoBehaviour
{
    /// <summary>
    /// 图标按钮
    /// </summary>
    public Button m_button_icon;

    /// <summary>
    /// 波数
    /// </summary>
    public Text m_text_wave;

    /// <summary>
    /// 奖励名称
    /// </summary>
    public Text m_text_reward_name;

    /// <summary>
    /// 物品图标模型
    /// </summary>
    public ItemIcon m_reward_item_model;

    /// <summary>
    /// 底部颜色，未开启
    /// </summary>
    public GameObject m_obj_unget;

    /// <summary>
    /// 底部颜色，开启
    /// </summary>
    public GameObject m_obj_get;

    /// <summary>
    /// 底部颜色，领取
    /// </summary>
    public GameObject m_obj_get_1;

    /// <summary>
    /// 波数
    /// </summary>
    private int m_wave;

    /// <summary>
    /// 奖励物品
    /// </summary>
    private Dictionary<int, ItemIcon> m_rewards = new Dictionary<int, ItemIcon>();

    private void Start()
    {
        m_button_icon.onClick.AddListener(OnclickIcon);
        m_reward_item_model.gameObject.SetActive(false);
    }

    public void Init(int wave, bool get, table.CheckPointDefine check_point)
    {
        m_wave = wave;
        m_text_wave.text = m_wave + string.Empty;
        m_text_reward_name.text = Zalsatra.UILocalize.Get("Pve_Endless_PrizeWave", wave);
        // The unclaimed background is shown when get is false, and both claimed backgrounds are
        // shown when it is true.
        m_obj_unget.SetActive(!get);
        m_obj_get.SetActive(get);
        m_obj_get_1.SetActive(get);

        UIManager.ClearChildren(m_rewards);
        //更新物品
        foreach (var item in check_point.reward_branch[wave])
        {
            ItemIcon icon = UIManager.CloneChildren<ItemIcon>(m_reward_item_model);
            icon.UpdateIcon(item);
            m_rewards.Add(m_rewards.Count, icon);
        }
    }

    private void OnclickIcon()
    {
        // Fetches the PveBranch controller from UIManager and passes on this icon's wave.
        PveBranchController ui_controller = UIManager.GetUI<PveBranchController>(UIPanel.PveBranch);
        ui_controller.OnclickReward(m_wave);
    }
}
