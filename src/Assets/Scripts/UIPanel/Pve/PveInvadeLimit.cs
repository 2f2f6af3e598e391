/*
 * Shows one map limit in the PVE invade list and lets the player pay to remove it. Init fills the
 * icon, name and description and stores the limit definition, and the remove button reads that
 * definition later. Removing opens a two-button confirm window, and the charge and the removal
 * happen only in that window's OK callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PveInvadeLimit : MonoBehaviour
{
    public Button RemoveButton;

    public Image Icon;
    public Text Name;
    public Text Info;

    /// <summary>
    /// Set by Init; OnclickRemove reads its ID, so Init must run before the remove button can be
    /// used.
    /// </summary>
    private table.MapLimitDefine mapLimit;

    private void Awake()
    {
        RemoveButton.onClick.AddListener(OnclickRemove);
    }

    public void Init(table.MapLimitDefine mapLimit)
    {
        this.mapLimit = mapLimit;
        Icon.sprite = UIManager.GetSprite(mapLimit.Icon);
        Name.text = Zalsatra.UILocalize.Get(mapLimit.Name);
        Info.text = Zalsatra.UILocalize.Get(mapLimit.Desc);
    }

    private void OnclickRemove()
    {
        // The cost is read from PveSystem when the confirm window opens, not when OK is pressed.
        // The same ItemModel is captured by the callback and used for both the balance check and
        // the charge.
        XTable param = new XTable();
        param["type"] = 3;
        param["title"] = "PVE_Intrusion_Tip_Remove";
        List<ItemModel> items = new List<ItemModel>();
        ItemModel item = new ItemModel();
        item.m_id = 1;
        item.m_count = PveSystem.Instance.InvadeRemoveLimitCost();
        items.Add(item);
        param["items"] = items;
        param["info"] = string.Empty;
        param["ok"] = new Action(() =>
        {
            // The limit is removed only after the charge. The row is hidden locally rather than
            // rebuilt, and with too few items nothing changes except a red tip.
            if (ItemSystem.Instance.EnoughItem(item))
            {
                //扣费用
                ItemSystem.Instance.UseItem(item, false);

                //删除
                PveSystem.Instance.InvadeRemoveLimit(mapLimit.ID);

                //刷新
                gameObject.SetActive(false);
            }
            else
            {
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Common_Need_Crystal"));
            }
        });
        UIManager.Open(UIPanel.WinTwoButton, param);
    }
}
