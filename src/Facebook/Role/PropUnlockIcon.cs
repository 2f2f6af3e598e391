/*
 * Card for an unlocked prop. InitInfo reads the prop config and the player's level (0 when there
 * is no entry), and asks WorkerSysten whether the prop is being upgraded. If it is, the card shows
 * the upgrade bar, the remaining time and the effect objects; otherwise it shows piece progress
 * toward the next level. Update keeps the bar and the time live only while that worker exists, and
 * only InitInfo fetches it again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Zalsatra;
/// <summary>
/// 已经解锁的道具
/// </summary>
public class PropUnlockIcon : MonoBehaviour
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public int PropId;
    /// <summary>
    /// 头像
    /// </summary>
    public Image Image_Icon;
    /// <summary>
    /// 等级
    /// </summary>
    public Text Text_Level;
    /// <summary>
    /// 升级时间
    /// </summary>
    public Text Text_Time;
    /// <summary>
    /// 碎片
    /// </summary>
    public Slider Slider_Piece;
    public Text Text_Piece;
    /// <summary>
    /// 已经收集到足量的碎片
    /// </summary>
    public GameObject Obj_UpGrade;
    public Button Button_DetailInfo;
    /// <summary>
    /// 进度条
    /// </summary>
    public Slider Slider_Upgrade;

    //升级工作者信息

    private WorkingModel Worker;

    /// <summary>
    /// 火力全开
    /// </summary>
    public List<GameObject> UpgradeList = new List<GameObject>();


    void Start()
    {
        Button_DetailInfo.onClick.AddListener(OnclickDetailInfo);
    }

    void Update()
    {
        if (Worker != null)
        {
            // Refreshed each frame from the worker, so the bar and the time count down without
            // another InitInfo.
            Slider_Upgrade.value = Worker.LeftUpgradeTimePercent;
            Text_Time.text = Common.TimeShow((int)Worker.LeftUpgradeTime);
        }
    }

    /// <summary>
    /// 任务完成后，改变画面
    /// 但是没有等级和性能的提升
    /// </summary>
    public void InitInfo()
    {
        Obj_UpGrade.SetActive(false);
        var detail = ResManager.Config.GetPropById(PropId);
        var level = PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(PropId) ? PlayerSystem.Instance.m_player.m_prop_info[PropId].Level : 0;
        Worker = WorkerSysten.Instance.GetWorkingProp(detail.Id);
        Image_Icon.sprite = UIManager.GetSprite(detail.Icon);
        Text_Level.text = level.ToString();
        if (Worker != null)
        {
            Text_Time.text =  Common.TimeShow((int)Worker.LeftUpgradeTime);
            Obj_UpGrade.SetActive(false);
            ShowEffect(true);
        }
        else
        {
            ShowEffect(false);
            if (!detail.IsMaxLevel(level))
            {
                // Pieces held over pieces needed for this level: 30 of 50 gives 0.6 and the text
                // "30/50". The float cast keeps the division from truncating.
                Slider_Piece.value = ItemSystem.Instance.GetItemCount(detail.ItemId) / (float)detail.GetCostPiece(level);
                Text_Piece.text = ItemSystem.Instance.GetItemCount(detail.ItemId)+"/"+detail.GetCostPiece(level);

                // The upgrade marker shows once enough pieces are held; it was hidden at the start
                // of InitInfo.
                if (ItemSystem.Instance.GetItemCount(detail.ItemId) >= detail.GetCostPiece(level))
                {
                    Obj_UpGrade.SetActive(true);
                }
            }
            else
            {
                // At max level the bar is full and shows the localized max-level text instead of a
                // count.
                Slider_Piece.value = 1;
                Text_Piece.text = Zalsatra.UILocalize.Get("Tech_Level_Max");
            }

        }
    }
    void OnclickDetailInfo()
    {
        UIManager.Open(UIPanel.InfoPvpItem, PropId);
    }
    /// <summary>
    /// The effect objects follow the same flag as the time display.
    /// </summary>
    void ShowEffect(bool isStart)
    {
        for (int i = 0; i < UpgradeList.Count; i++)
        {
            UpgradeList[i].SetActive(isStart);
        }
        SetTimeShow(isStart);

    }
    /// <summary>
    /// True shows the upgrade bar and the time and hides the piece bar; false does the reverse.
    /// Each SetActive runs only when the state differs.
    /// </summary>
    void SetTimeShow(bool isActive)
    {
        if (isActive)
        {
            if (!Slider_Upgrade.gameObject.activeSelf)
            {
                Slider_Upgrade.gameObject.SetActive(isActive);
            }
            if (!Text_Time.gameObject.activeSelf)
            {
                Text_Time.gameObject.SetActive(isActive);
            }
            if(Slider_Piece.gameObject.activeSelf){
                Slider_Piece.gameObject.SetActive(!isActive);
            }
        }
        else
        {

            if (Slider_Upgrade.gameObject.activeSelf)
            {
                Slider_Upgrade.gameObject.SetActive(isActive);
            }
            if (Text_Time.gameObject.activeSelf)
            {
                Text_Time.gameObject.SetActive(isActive);
            }
            if (!Slider_Piece.gameObject.activeSelf)
            {
                Slider_Piece.gameObject.SetActive(!isActive);
            }
        }
    }

}
