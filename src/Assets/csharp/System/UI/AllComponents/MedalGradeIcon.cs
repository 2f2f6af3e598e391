/*
 * Shows an arena grade's icon, name and medal requirement from its ArenaDefine, and turns a tips
 * marker on or off on request.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class MedalGradeIcon : MonoBehaviour
{
    public Image m_image_grade;
    public GameObject m_obj_tips;
    public Text m_text_name_grade;
    public Text m_text_medal_grade;

    public void Init(ArenaDefine arena)
    {
        m_image_grade.sprite = UIManager.GetSprite(arena.ArenaIcon);
        m_text_name_grade.text = arena.Name;
        m_text_medal_grade.text = arena.LimitMedalNumber.ToString();
    }

    public void Tips(bool value)
    {
        m_obj_tips.SetActive(value);
    }
}
