using UnityEngine;
using table;
using UnityEngine.UI;
/// <summary>
/// 擂台里面的道具列表
/// </summary>
public class ArenaItemIcon : MonoBehaviour
{
    //道具图标
    public Image Image_Icon;
    //道具数量
    public Text Text_Number;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// 初始化道具
    /// </summary>
    /// <param name="im"></param>
    public void Init(ItemModel im)
    {
        // The icon comes from the item table by m_id. The count is shown with a prefix, so 5
        // becomes " x 5".
        ItemDefine item_def = ResManager.Config.GetItemByid(im.m_id);

        Image_Icon.sprite = UIManager.GetSprite(item_def.Icon);

        Text_Number.text = " x " + im.m_count.ToString();

    }
}
