/*
 * Icon for a tower whose tech is still locked. Init stores the tower type and shows its icon from
 * _tech_towers, and a click shows that tower's unlock tip formatted with its tip arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using table;

public class TechLockTowerIcon : MonoBehaviour
{
    public Button m_button_icon;
    public Image m_image_icon;
    public Text m_text_tips;

    int m_tower_type;


    // Use this for initialization
    void Start()
    {
        m_button_icon.onClick.AddListener(OnclickIcon);
    }

    public void Init(int tower_type)
    {
        m_tower_type = tower_type;
        var define = ResManager.Config._tech_towers[tower_type];
        m_image_icon.sprite = UIManager.GetSprite(define.Icon);
        m_text_tips.text = Zalsatra.UILocalize.Get(string.Empty);
    }

    void OnclickIcon()
    {
        // The define is looked up again at click time by the stored tower type.
        var define = ResManager.Config._tech_towers[m_tower_type];
        UIManager.Instance.Tips.TipsNormal(Zalsatra.UILocalize.Get(define.UnlockTips, Common.StringListToArray(define.UnlockTipsArgs)));
    }
}
