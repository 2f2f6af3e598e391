/*
 * Fills one hero awakening entry from its definition and the hero's current star count. The
 * obtained icon shows only once the stars reach the entry's Star.
 */
using UnityEngine;
using UnityEngine.UI;
using table;
using Zalsatra;

public class InfoHeroWakeIcon : MonoBehaviour
{
    public Image m_image_icon;
    public Image m_image_icon_get;
    public Text m_text_name;
    public Text m_text_info;
    public Text m_text_hp;
    public Text m_text_atc;

    public void Init(HeroWakeDefine define, int star)
    {
        m_text_name.text = UILocalize.Get(define.Name);
        m_text_info.text = ResManager.Config.GetHeroWakeDesc(define.id, star);
        // The additions are fractions shown as whole percents, so 0.25 prints "25%".
        m_text_hp.text = ((float)(define.HPAddition * 100)).ToString("f0") + "%";
        m_text_atc.text = ((float)(define.AttackAddition * 100)).ToString("f0") + "%";
        m_image_icon.sprite = UIManager.GetSprite(define.FeatureIcon);
        m_image_icon_get.sprite = UIManager.GetSprite(define.FeatureIcon);
        m_image_icon_get.gameObject.SetActive(star >= define.Star);
    }
}
