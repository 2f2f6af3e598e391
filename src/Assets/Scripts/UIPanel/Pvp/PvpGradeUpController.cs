/*
 * Shows the player's new arena grade, looked up from the current medal count, together with the
 * grade-up rewards passed in as the first open context. The rewards are only displayed when the
 * panel opens; they are granted when OK is pressed, and then the panel closes.
 */
using System.Collections.Generic;
using table;
using Zalsatra;
using UnityEngine;
using UnityEngine.UI;

public class PvpGradeUpController : UIController
{
    /// <summary>
    /// 新段位
    /// </summary>
    public Image m_image_grade;
    public Text m_text_grade_level;
    public Text m_text_grade_name;

    /// <summary>
    /// 升段奖励
    /// </summary>
    public ItemIcon m_item_model;
    private List<ItemIcon> m_item_icons = new List<ItemIcon>();
    private List<ItemModel> m_items;

    public Button m_button_ok;

    void Awake()
    {
        m_button_ok.onClick.AddListener(OnclickOk);
        m_item_model.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();

        ArenaDefine grade = BattleFunc.GetGrade(PlayerSystem.Instance.m_player.m_medal);
        m_image_grade.sprite = UIManager.GetSprite(grade.ArenaIcon);
        m_text_grade_level.text = UILocalize.Get(grade.Des, grade.Level);
        m_text_grade_name.text = UILocalize.Get(grade.Name);

        // Expects the rewards list as the first context; the as-cast yields null for any other
        // type.
        m_items = Contexts[0] as List<ItemModel>;
        // Icons from an earlier open are cleared first, so reopening does not stack extra clones
        // of the template icon.
        UIManager.ClearChildren(m_item_icons);
        foreach (var item in m_items)
        {
            ItemIcon icon = UIManager.CloneChildren(m_item_model);
            icon.UpdateIcon(item);
            m_item_icons.Add(icon);
        }
    }

    private void OnclickOk()
    {
        // The same list that was displayed is added, so rewards reach the player only on
        // confirmation.
        ItemSystem.Instance.AddItems(m_items);
        UIManager.Close(this);
    }
}
