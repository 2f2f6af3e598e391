/*
 * A floating tip shown in one of three forms: red text, normal text, or an item icon with a signed
 * count. Each Init shows only its own text and fires the Animator's "in" trigger. OnPlayEnd
 * destroys the tip's object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsInfo : MonoBehaviour
{
    public Text m_text_red;
    public Text m_text_normal;
    public Text m_text_get_value;
    public Image m_image_get;

    public void InitRed(string text)
    {
        m_text_red.gameObject.SetActive(true);
        m_text_normal.gameObject.SetActive(false);
        m_text_get_value.gameObject.SetActive(false);
        m_text_red.text = text;
        base.GetComponent<Animator>().SetTrigger("in");
    }

    public void InitNormal(string text)
    {
        m_text_red.gameObject.SetActive(false);
        m_text_normal.gameObject.SetActive(true);
        m_text_get_value.gameObject.SetActive(false);
        m_text_normal.text = text;
        base.GetComponent<Animator>().SetTrigger("in");
    }

    public void InitGet(int item_id, int count)
    {
        m_text_red.gameObject.SetActive(false);
        m_text_normal.gameObject.SetActive(false);
        m_text_get_value.gameObject.SetActive(true);
        // Example: a count of 5 shows "+5", 0 shows "+0", and -3 shows "-3", where the minus sign
        // comes from ToString.
        m_text_get_value.text = (count >= 0 ? "+" : string.Empty) + count.ToString();
        // The icon comes from the item config entry for item_id.
        m_image_get.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid(item_id).Icon);
        base.GetComponent<Animator>().SetTrigger("in");
    }

    public void OnPlayEnd()
    {
        Destroy(this.gameObject);
    }
}
