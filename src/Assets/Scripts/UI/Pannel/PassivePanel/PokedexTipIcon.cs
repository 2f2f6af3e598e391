using UnityEngine;
using UnityEngine.UI;

public class PokedexTipIcon : MonoBehaviour
{

    public Image Image_Icon;
    public Text Text_Name;
    public Text Text_Des;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// icon is a sprite name and name a localization key, but des is shown as given.
    /// </summary>
    public void Init(string icon,string name,string des)
    {
        Image_Icon.sprite = UIManager.GetSprite(icon);
        Text_Name.text = Zalsatra.UILocalize.Get(name);
        Text_Des.text = des;
    }
}
