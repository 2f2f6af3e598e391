/*
 * One day's tile in the daily sign-in panel. InitSignInfo loads the sign row by id, then its
 * reward item, and fills the icon, day label, item name and reward count. SetIconStatus marks the
 * tile state through the Get marker and icon graying.
 */
using Zalsatra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SignIcon : MonoBehaviour
{
    public int SignId;
    public Image Image_Icon;
    public Text Text_Day;
    public Text Text_Name;
    public Text Text_Value;
    public GameObject Obj_Get;
    // Use this for initialization

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitSignInfo(int id)
    {
        SignId = id;
        var signInfo = ResManager.Config.GetDailySignById(id);
        var iteminfo = ResManager.Config.GetItemByid(signInfo.ItemId);
        Image_Icon.sprite = UIManager.GetSprite(iteminfo.Icon);
        Text_Day.text = UILocalize.Get("Activity_Day_Info", GetSignDay());
        Text_Name.text = UILocalize.Get(iteminfo.Name);
        Text_Value.text = signInfo.Number.ToString();
    }

    /// <summary>
    /// Maps the id onto a 1 to 30 day cycle: 30 gives 30, 31 gives 1, 45 gives 15. Any id above 30
    /// also sets SignSystem.IsRepeatSign, so calling this has a side effect.
    /// </summary>
    public int GetSignDay()
    {
        int day = 0;
        if (SignId/30f>1)
        {
            SignSystem.Instance.IsRepeatSign = true;
        }
        if (SignId % 30 == 0)
        {
            day = 30;
        }
        else
        {
            day = SignId % 30;
        }
        return day;
    }

    /// <summary>
    /// Only Get shows the claimed marker. Get and Reach call GrayBack and Approach calls GrayTo;
    /// any other value changes nothing.
    /// </summary>
    public void SetIconStatus(EnumSignType type)
    {
        switch (type)
        {
            case EnumSignType.Get:
                Obj_Get.SetActive(true);
                UIManager.GrayBack(Image_Icon);
                break;
            case EnumSignType.Reach:
                Obj_Get.SetActive(false);
                UIManager.GrayBack(Image_Icon);
                break;
            case EnumSignType.Approach:
                Obj_Get.SetActive(false);
                UIManager.GrayTo(Image_Icon);
                break;
        }
    }
}
