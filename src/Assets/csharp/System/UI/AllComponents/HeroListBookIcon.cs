/*
 * Shows one book item with its icon, name, exp value and owned count. It keeps the count current
 * by listening to ItemSystem's change event for that item id, and the use button hands the item to
 * InfoHeroController.
 */
using table;
using UnityEngine.UI;
using UnityEngine.Events;
using Zalsatra;

public class HeroListBookIcon : UnityEngine.MonoBehaviour
{
    public Image m_image_icon;
    public Text m_text_count;
    public Text m_text_name;
    public Text m_text_exp;
    public Button m_button_use;

    private ItemDefine m_define;

    public void Init(ItemDefine define)
    {
        // Removes the listener for the previous item before rebinding, so a reused icon does not
        // refresh for two items. OnDestroy removes the last listener.
        if (m_define != null)
            ItemSystem.Instance.GetChangeEvent(m_define.id).RemoveListener(UpdateInfo);
        m_define = define;
        m_button_use.onClick.AddListener(OnclickUse);

        ItemSystem.Instance.GetChangeEvent(m_define.id).AddListener(UpdateInfo);

        m_image_icon.sprite = UIManager.GetSprite(m_define.Icon);
        m_text_name.text = UILocalize.Get(m_define.Name);
        m_text_exp.text = m_define.param_int + "";
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        int num = ItemSystem.Instance.GetItemCount(m_define.id);
        // With no copies held the use button is hidden, so it can only be clicked while the count
        // is above zero.
        if (num == 0)
        {
            m_text_count.text = "0";
            m_button_use.gameObject.SetActive(false);
        }
        else
        {
            m_text_count.text = num + "";
            m_button_use.gameObject.SetActive(true);
        }
    }

    private void OnclickUse()
    {
        UIManager.GetUI<InfoHeroController>(UIPanel.InfoHero).OnclickBookUse(m_define);
        UpdateInfo();
    }

    private void OnDestroy()
    {
        if (m_define != null)
            ItemSystem.Instance.GetChangeEvent(m_define.id).RemoveListener(UpdateInfo);
    }
}
