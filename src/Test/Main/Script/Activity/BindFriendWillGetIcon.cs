using UnityEngine;
using UnityEngine.UI;

public class BindFriendWillGetIcon : MonoBehaviour
{
    public Text Text_Number;
    public Image Image_Reward;
	// Use this for initialization
	void Start ()
    {
		
	}

    // Update is called once per frame
    void Update ()
    {
	    
	}

    /// <summary>
    /// Count comes from the model; the icon comes from the item table by m_id.
    /// </summary>
    public void Init(ItemModel model)
    {
        Text_Number.text = model.m_count.ToString();
        table.ItemDefine itemDefine = ResManager.Config.GetItemByid(model.m_id);
        Image_Reward.sprite = UIManager.GetSprite(itemDefine.Icon);
    }
}
