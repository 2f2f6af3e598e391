/*
 * Holds the images and value label of one star entry in the hero info view. SetHidden and SetShow
 * toggle only the value label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoHeroStarIcon : MonoBehaviour
{
    public Image m_image_star;
    public Image m_image_icon;
    public Text m_text_value;

    public void SetHidden()
    {
        m_text_value.gameObject.SetActive(false);
    }

    public void SetShow()
    {
        m_text_value.gameObject.SetActive(true);
    }
}
