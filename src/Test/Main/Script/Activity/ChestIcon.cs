/*
 * Shows one item's icon and count in the chest view and plays its "Chest" animation clip on
 * request. Both InitIcon overloads resolve the sprite through the item's config entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChestIcon : MonoBehaviour
{
    public Image m_image_icon;
    public Text m_text_value;
    public Animation m_animation;

    // Use this for initialization
    void Start ()
    {
	    
	}
	
    public void InitIcon(int item_id, int count) {
        var item = ResManager.Config.GetItemByid(item_id);
        m_image_icon.sprite = UIManager.GetSprite(item.Icon);
        m_text_value.text = count + string.Empty;
    }

    public void InitIcon(ItemModel item) {
        InitIcon(item.m_id, item.m_count);
    }

    public void Play() {
        m_animation.Play("Chest");
    }
}
