/*
 * Shows a locked prop. InitInfo sets its icon from the prop config for PropId. The detail button
 * shows a normal tip: the config's UnlockTips key, localized with UnlockTipsArgs as format
 * arguments. PropId must be set before either is used.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;
/// <summary>
/// 未解锁的道具
/// </summary>
public class PropLockIcon : MonoBehaviour
{
    public int PropId;
    public Image Image_Icon;
    public Text Text_Condition;
    public Button Button_Detail;
    // Use this for initialization
    void Start()
    {
        Button_Detail.onClick.AddListener(OnClickButtonDetail);

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 任务完成后，改变画面
    /// 但是没有等级和性能的提升
    /// </summary>
    public void InitInfo()
    {
        var detail = ResManager.Config.GetPropById(PropId);
        Image_Icon.sprite = UIManager.GetSprite(detail.Icon);
        Text_Condition.text = Zalsatra.UILocalize.Get("");
    }
    //显示限制条件
    void OnClickButtonDetail()
    {
        var detail = ResManager.Config.GetPropById(PropId);
        UIManager.Instance.Tips.TipsNormal(Zalsatra.UILocalize.Get(detail.UnlockTips,Common.StringListToArray(detail.UnlockTipsArgs)));
    }
}
