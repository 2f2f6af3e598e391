/*
 * Shows an item's icon and count, plus its name, description and an ItemIconTips panel when those
 * are present. Awake fills any reference left unset in the inspector, using this object or its
 * "Tips/Name" and "Tips/Info" children. This lets the same script work on prefabs with or without
 * a tips area.
 */
using UnityEngine;
using UnityEngine.UI;
using table;
using Zalsatra;

public class ItemIcon : MonoBehaviour
{
    public Image m_image_icon;
    public Text m_text_count;

    public Text m_text_name;
    public Text m_text_info;

    public ItemIconTips ItemIconTips;

    [HideInInspector]
    public int m_item_id;

    private void Awake()
    {
        if(m_image_icon == null)
        {
            m_image_icon = GetComponent<Image>();
        }
        if(m_text_count == null)
        {
            // Takes the first Text found on this object or its children. That is the count label
            // only if the label comes first in that search order.
            m_text_count = transform.GetComponentInChildren<Text>();
        }
        if (m_text_name == null)
        {
            Transform tran = transform.FindChild("Tips/Name");
            if (tran != null)
            {
                m_text_name = tran.GetComponent<Text>();
            }
        }
        if(m_text_info == null)
        {
            Transform tran = transform.FindChild("Tips/Info");
            if(tran != null)
            {
                m_text_info = tran.GetComponent<Text>();
            }
        }
    }

    public void UpdateIcon(int item_id, int count)
    {
        m_item_id = item_id;
        ItemDefine define = ResManager.Config.GetItemByid(item_id);
        m_image_icon.sprite = UIManager.GetSprite(define.Icon);
        // UpdateIcon writes the bare number, such as 5, while UpdateCount writes "x5".
        m_text_count.text = count + "";

        if (m_text_name != null)
        {
            m_text_name.text = UILocalize.Get(define.Name);
        }
        if(m_text_info != null)
        {
            m_text_info.text = UILocalize.Get(define.Desc);
        }

        if (ItemIconTips != null)
        {
            ItemIconTips.UpdateTips(item_id, count);
        }
    }

    public void UpdateIcon(ItemModel model)
    {
        UpdateIcon(model.m_id, model.m_count);
    }

    public void UpdateCount(int count)
    {
        m_text_count.text = string.Format("x{0}", count);
    }
}
