/*
 * Page of prop icons split into unlocked and locked sets. Open hides both templates, builds or
 * updates an icon for every prop in config, then refreshes the unlocked ones. The two dictionaries
 * keyed by prop id keep one icon per prop across repeated Opens, and a prop that becomes unlocked
 * loses its locked icon. Prop change events refresh unlocked icons, and Sort reorders them by
 * config order or by level.
 */
using System.Collections.Generic;
using UnityEngine;
using table;
using UnityEngine.UI;

public class TechPvpItemPage : MonoBehaviour
{
    public PropUnlockIcon UnlockModel;
    public PropLockIcon LockModel;

    public Dictionary<int, PropUnlockIcon> UnlockIconDic = new Dictionary<int, PropUnlockIcon>();
    public Dictionary<int, PropLockIcon> LockIconDic = new Dictionary<int, PropLockIcon>();

    void Awake()
    {
        // Registered in Awake, so UpdateInfo runs on every prop change; before Open the
        // dictionaries are empty and it does nothing.
        PropSystem.Instance.EventPropChange.AddListener(UpdateInfo);
    }
    public void Open()
    {
        UnlockModel.gameObject.SetActive(false);
        LockModel.gameObject.SetActive(false);
        InitShowInfo();
        UpdateInfo();
    }
    public void InitShowInfo()
    {
        foreach (var item in ResManager.Config.Prop)
        {
            // A prop counts as unlocked when the player has an entry for it or holds at least one
            // of its item.
            if (PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(item.Id)
                || ItemSystem.Instance.GetItemCount(item.ItemId) > 0)
            {
                if (!UnlockIconDic.ContainsKey(item.Id))
                {
                    // Clones go under the template's parent with its scale and position, so they
                    // sit in the same grid.
                    GameObject go = GameObject.Instantiate(UnlockModel.gameObject);
                    go.transform.SetParent(UnlockModel.transform.parent);
                    go.transform.localScale = UnlockModel.transform.localScale;
                    go.transform.localPosition = UnlockModel.transform.localPosition;
                    go.gameObject.SetActive(true);
                    PropUnlockIcon icon = go.GetComponent<PropUnlockIcon>();
                    icon.PropId = item.Id;
                    icon.InitInfo();
                    UnlockIconDic.Add(item.Id, icon);
                }
                // A locked icon is destroyed once its prop is unlocked; nothing here removes an
                // unlocked icon.
                if (LockIconDic.ContainsKey(item.Id))
                {
                    Destroy(LockIconDic[item.Id].gameObject);
                    LockIconDic.Remove(item.Id);
                }
            }
            else
            {
                if (!LockIconDic.ContainsKey(item.Id))
                {
                    GameObject go = GameObject.Instantiate(LockModel.gameObject);
                    go.transform.SetParent(LockModel.transform.parent);
                    go.transform.localScale = LockModel.transform.localScale;
                    go.transform.localPosition = LockModel.transform.localPosition;
                    go.gameObject.SetActive(true);
                    PropLockIcon icon = go.GetComponent<PropLockIcon>();
                    icon.PropId = item.Id;
                    icon.InitInfo();
                    LockIconDic.Add(item.Id, icon);
                }
            }
        }
    }

    public void UpdateInfo()
    {
        foreach (var lvicon in UnlockIconDic.Values)
        {
            lvicon.InitInfo();
        }
    }

    public void Sort(SortType type)
    {

        // Default orders by each prop's config Sort value. Any other type orders by level, using 0
        // for props held only as items. The flag passed to Common.Sort differs between the two.
        if (type == SortType.Default)
        {
            Dictionary<int, int> sortDic = new Dictionary<int, int>();
            foreach (var item in UnlockIconDic.Keys)
            {
                PropDefine define = ResManager.Config.GetPropById(item);
                sortDic.Add(item, define.Sort);
            }
            var _tower_sorted = Common.Sort(sortDic, false);

            foreach (var item in _tower_sorted)
            {
                var item_ui = UnlockIconDic[item];
                // Moving each icon to last sibling in sorted order leaves the unlocked icons in
                // that order at the end of the parent.
                item_ui.transform.SetAsLastSibling();
            }
        }
        else
        {
            Dictionary<int, int> sortDic = new Dictionary<int, int>();
            foreach (var item in UnlockIconDic.Keys)
            {
                int level = PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(item) ? PlayerSystem.Instance.m_player.m_prop_info[item].Level : 0;
                sortDic.Add(item, level);
            }
            var _tower_sorted = Common.Sort(sortDic, true);

            foreach (var item in _tower_sorted)
            {
                var item_ui = UnlockIconDic[item];
                item_ui.transform.SetAsLastSibling();
            }
        }

        // Turning the grid object off and on makes the GridLayoutGroup lay out again with the new
        // sibling order.
        var grid = UnlockModel.transform.parent.GetComponent<GridLayoutGroup>();
        grid.gameObject.SetActive(false);
        grid.gameObject.SetActive(true);
    }
}
