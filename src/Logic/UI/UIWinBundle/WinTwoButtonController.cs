/*
 * Confirm/cancel popup configured by an XTable in Contexts[0]. Its "type" value picks the layout:
 * 1 shows info text, 2 a title and info, 3 a title and a grid of item icons; other values show
 * none. Optional "ok" and "cancel" entries are Actions. "p_type" and "p_value" tie the popup to a
 * tech so it closes when that tech finishes. OK closes and then runs its callback; cancel runs its
 * callback and then closes; Escape acts as cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带"确定""取消"按钮的弹窗
/// </summary>
public class WinTwoButtonController : UIController
{
    public GameObject Type1;
    public GameObject Type2;
    public GameObject Type3;

    public Text Info1;

    public Text Title2;
    public Text Info2;

    public Text Title3;

    public GameObject Grid;

    public ItemIcon Item;

    public Button ButtonOK;
    public Button ButtonCancel;

    [HideInInspector]
    public int m_type;
    [HideInInspector]
    public int m_value;


    private System.Action action_ok;        // 回调，点确定
    private System.Action action_cancel;    // 回调，点取消

    // Use this for initialization
    void Start()
    {
        ButtonOK.onClick.AddListener(OnclickOk);
        ButtonCancel.onClick.AddListener(OnclickCancel);
        // Lets an open popup tied to a tech close itself when TechSystem reports that tech
        // finished.
        TechSystem.Instance.on_tech_finish += OnTechFinish;
    }

    public override void Open()
    {
        base.Open();

        XTable table = Contexts[0] as XTable;

        Type1.SetActive(false);
        Type2.SetActive(false);
        Type3.SetActive(false);

        action_ok = null;
        action_cancel = null;
        // m_value is not reset, but it only matters when m_type is 1.
        m_type = 0;

        // This cast needs a boxed int under "type".
        int type = (int)table["type"];
        if (type == 1)
        {
            Type1.SetActive(true);
            Info1.text = Zalsatra.UILocalize.Get(table["info"] as string);
        }
        else if (type == 2)
        {
            Type2.SetActive(true);
            Title2.text = Zalsatra.UILocalize.Get(table["title"] as string);
            Info2.text = Zalsatra.UILocalize.Get(table["info"] as string);
        }
        else if (type == 3)
        {
            Type3.SetActive(true);
            Title3.text = Zalsatra.UILocalize.Get(table["title"] as string);

            List<ItemModel> list = table["items"] as List<ItemModel>;
            // The loop reads Grid's children by index, one ItemIcon per item in the list.
            UIManager.ClonePrefab(Grid.transform, Item.gameObject, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ItemIcon icon = Grid.transform.GetChild(i).GetComponent<ItemIcon>();
                icon.UpdateIcon(list[i]);
            }
        }

        if (table.Contains("ok"))
        {
            action_ok = (System.Action)table["ok"];
        }
        if (table.Contains("cancel"))
        {
            action_cancel = (System.Action)table["cancel"];
        }

        if (table.Contains("p_type"))
        {
            m_type = (int)table["p_type"];
        }
        if (table.Contains("p_value"))
        {
            m_value = (int)table["p_value"];
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        OnclickCancel();
    }

    private void OnclickOk()
    {
        UIManager.Close(this);

        if (action_ok != null)
        {
            action_ok();
        }
    }

    private void OnclickCancel()
    {
        if (action_cancel != null)
        {
            action_cancel();
        }

        UIManager.Close(this);
    }

    private void OnTechFinish(int tech_type)
    {
        // Example: with p_type 1 and p_value 12, finishing tech 12 closes the popup, while tech 13
        // is ignored.
        if (m_type == 1 && m_value == tech_type)
        {
            UIManager.Close(this);
        }
    }
}
