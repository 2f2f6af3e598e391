/*
 * Shows one battle attribute as a value text plus a signed buff difference, coloring both by the
 * sign of buff_add.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleAttributeInfo : MonoBehaviour
{
    //战斗属性图片
    public Image m_image_icon;
    //战斗属性数值
    public Text m_text_value;
    //战斗属性差值
    public Text m_text_add;

    string m_name_att_physics = "info_att1";
    string m_name_att_magic = "info_att2";
    string m_name_att_real = "info_att3";

    Color m_color_addition = new Color(0f / 255f, 175f / 255f, 255 / 255f);
    Color m_color_reduce = new Color(240f / 255f, 140f / 255f, 0f / 255f);

    public void Init(BattleAttribute att, string value ,float buff_add ,bool precent = false )
    {
        // Only attack-type attributes swap the icon; for any other attribute the sprite already on
        // the Image stays.
        if (att == BattleAttribute.AttackMagic || att == BattleAttribute.AttackPhysics || att == BattleAttribute.AttackReal || att == BattleAttribute.Attack)
        {
            m_image_icon.sprite = UIManager.GetSprite(Common.GetAttackSprite(att));
        }
        

        m_text_value.text = value;
        // For attack speed and move speed, the difference text is cleared and only the value is
        // colored, with the mapping reversed: a negative buff_add gets the addition color and a
        // positive one gets the reduce color.
        if (att == BattleAttribute.AttackSpeed || att == BattleAttribute.MoveSpeed)
        {
            m_text_add.text = string.Empty;
            if (buff_add < 0f)
            {
                m_text_value.color = m_color_addition;
            }
            else if (buff_add > 0f)
            {
                m_text_value.color = m_color_reduce;
            }
            else
            {
                m_text_value.color = Color.white;
            }
        }
        else
        {
            // Other attributes print the buff to one decimal, e.g. 12.34 with precent set becomes
            // "+12.3%". A negative value keeps the minus sign from ToString, so no prefix is added
            // for it.
            if (buff_add > 0f)
            {
                m_text_add.text = "+" + buff_add.ToString("f1") + (precent ? "%" : string.Empty);
                m_text_add.color = m_color_addition;

                m_text_value.color = m_color_addition;
            }
            else if (buff_add < 0f)
            {
                m_text_add.text = string.Empty + buff_add.ToString("f1") + (precent ? "%" : string.Empty);
                m_text_add.color = m_color_reduce;

                m_text_value.color = m_color_reduce;
            }
            else
            {
                m_text_add.text = string.Empty;
                m_text_value.color = Color.white;
            }
        }
    }
}
