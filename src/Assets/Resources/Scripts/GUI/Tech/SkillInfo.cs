/*
 * Card for one active or passive skill. Both Init overloads show the object, set icon and name,
 * take the level-dependent description from config and clear the lock. Lock shows the lock
 * overlays when they are assigned and otherwise grays the icon.
 */
using Zalsatra;
using table;
using UnityEngine;
using UnityEngine.UI;

public class SkillInfo : MonoBehaviour
{
    public Image m_image_icon;
    public Text m_text_name;
    public Text m_text_info;
    public GameObject m_obj_lock;
    public GameObject m_obj_lock_2;

    public void Init(ActiveSkillDefine active_skill, int level)
    {
        gameObject.SetActive(true);
        m_image_icon.sprite = UIManager.GetSprite(active_skill.Icon);
        m_text_name.text = UILocalize.Get(active_skill.Name);
        m_text_info.text = ResManager.Config.GetActiveSkillDesc(active_skill.id, level);
        Lock(false);
    }
    public void Init(PassiveSkillDefine passive_skill,int level)
    {
        gameObject.SetActive(true);
        m_image_icon.sprite = UIManager.GetSprite(passive_skill.Icon);
        m_text_name.text = UILocalize.Get(passive_skill.Name);
        m_text_info.text = ResManager.Config.GetPassiveSkillDesc(passive_skill.id, level);
        Lock(false);
    }
    public void Lock(bool _lock)
    {
        // The second overlay is optional and toggled on its own.
        if (m_obj_lock_2 != null)
        {
            m_obj_lock_2.SetActive(_lock);
        }
        // With a lock overlay assigned, the icon colour is left alone; without one, graying stands
        // in for the overlay.
        if (m_obj_lock != null)
        {
            m_obj_lock.SetActive(_lock);
        }
        else
        {
            if (_lock)
            {
                UIManager.GrayTo(m_image_icon);
            }
            else
            {
                UIManager.GrayBack(m_image_icon);
            }
        }
    }
}
