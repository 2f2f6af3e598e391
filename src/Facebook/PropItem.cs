/*
 * Per-frame view of one prop slot. InitPropInfo hands the same PropItemData and battle to the
 * attached BattleDrag. Update swaps the icon to the "bag" sprite while the prop cools down, and
 * draws the forbidden overlay from the controller's timers.
 */
using UnityEngine;
using Object = System.Object;
using UnityEngine.UI;
using table;

public class PropItem : MonoBehaviour
{
    public Image        Icon;
    public PropItemData PropData;
    public BattleDrag   BattleDrag;
    /// <summary>
    /// 不能使用道具状态
    /// </summary>
    public Image IconForbiden;
    // Use this for initialization
    void Start()
    {
        
    }
    /// <summary>
    /// 更新cd
    /// </summary>
    void Update()
    {
        if (PropData == null) {
            return;
        }
        if (PropData.CD > Fix64.Zero && PropData.CD <= PropData.TotalCd) {
            // Comparing sprite names avoids fetching a sprite every frame. Outside 0 < CD <=
            // TotalCd, the configured prop icon comes back.
            if (Icon.sprite.name != "bag") {
                Icon.sprite = UIManager.GetSprite("bag");
            }

        } else {
            if (Icon.sprite.name == "bag") {
                Icon.sprite = UIManager.GetSprite(ResManager.Config.GetPropById(PropData.PropID).Icon);
            }
        }
        if (PropData.Battle.PropController.ForBiddenTime > Fix64.Zero) {
            if (!IconForbiden.gameObject.activeSelf) {
                IconForbiden.gameObject.SetActive(true);
            }

            // Fill is countdown over total; for example, 2 left of 5 gives 0.4.
            IconForbiden.fillAmount = (float)(PropData.Battle.PropController.ForBiddenTimeCountDown / PropData.Battle.PropController.ForBiddenTime);
        }
        if(PropData.Battle.PropController.ForBiddenTime == Fix64.Zero && IconForbiden.gameObject.activeSelf)
        {
            IconForbiden.gameObject.SetActive(false);
        }
    }

    public void InitPropInfo(PropItemData propData, Battle battle )
    {
        PropData = propData;
        this.BattleDrag.PropData = propData;
        this.BattleDrag.battle = battle;
    }

}
