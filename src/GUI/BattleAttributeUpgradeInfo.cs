/*
 * Shows how a stat changes on upgrade: an arrow sprite and a color chosen by comparing new_value
 * with old_value, plus the value text. SetMax switches the widget to a max-level state instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleAttributeUpgradeInfo : MonoBehaviour
{
    //图片
    public Image m_image_icon;
    //战斗属性数值
    public Text m_text_value;
    //等级已经达到满级
    public GameObject m_obj_max;
    //图片信息
    string m_icon_name_addition = "nextlv_1";
    string m_icon_name_equal = "nextlv_2";
    string m_icon_name_reduce = "nextlv_3";
    //颜色信息
    Color m_color_addition = new Color(155f / 255f, 255f / 255f, 0f / 255f);
    Color m_color_equal = new Color(255f / 255f, 255f /255f, 255f / 255f);
    Color m_color_reduce = new Color(255f / 255f, 190f  /255f, 0f / 255f);

    public void Init(float new_value , float old_value ,bool color_rever = false)
    {
        Init(new_value, old_value, string.Empty, color_rever);
    }
    public void Init(float new_value, float old_value ,string value ,bool color_rever = false)
    {
        m_obj_max.SetActive(false);
        // color_rever flips which direction counts as an increase; e.g. new 0.8 against old 1.0
        // with color_rever set takes the addition branch. Equality uses an exact float comparison.
        if ((!color_rever && new_value > old_value) || (color_rever && new_value < old_value))
        { //增加
            m_image_icon.sprite = UIManager.GetSprite(m_icon_name_addition);
            m_image_icon.color = m_color_addition;
            m_text_value.color = m_color_addition;
        }
        else if (new_value == old_value)
        { //相等
            m_image_icon.sprite = UIManager.GetSprite(m_icon_name_equal);
            m_image_icon.color = m_color_equal;
            m_text_value.color = m_color_equal;
        }
        else
        { //减少
            m_image_icon.sprite = UIManager.GetSprite(m_icon_name_reduce);
            m_image_icon.color = m_color_reduce;
            m_text_value.color = m_color_reduce;
        }

        // An empty value string falls back to new_value.ToString(), which is how the two-argument
        // overload gets its text.
        m_text_value.text = (value.Length > 0 ? value : new_value.ToString());
    }

    /// <summary>
    /// 设置满级状态
    /// </summary>
    public void SetMax()
    {
        // Shows the max marker with the equal-state icon and clears the value text; the value text
        // color is left as the last Init set it.
        m_obj_max.SetActive(true);
        m_image_icon.sprite = UIManager.GetSprite(m_icon_name_equal);
        m_image_icon.color = m_color_equal;
        m_text_value.text = string.Empty;
    }
}
