/*
 * Splits a reward batch into items handed out directly and chests to open, and shows both in icon
 * grids. SetItems(items) is server mode: fixed chests are expanded from item config, while
 * server-random chests are opened through ItemSystem by UseChest, whose replies append chests.
 * SetItems(items, chests) is local mode, where the chests are already built. OpenChest passes the
 * chest list to the Chest panel; in server mode this happens only after a coroutine has waited for
 * one reply per random chest.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

/// <summary>
/// One opened chest: its item id and the items it yields.
/// </summary>
public class Chest {
    public int id;
    public List<ItemModel> items;
}

public class ChestHelper : MonoBehaviour
{
    private List<Chest> chests = new List<Chest>();
    private List<ItemModel> notInChestItems = new List<ItemModel>();
    /// <summary>
    /// Server-random chest items still to be opened. getChestsCount counts the replies against this
    /// list's length.
    /// </summary>
    private List<ItemModel> chestsRandom = new List<ItemModel>();
    private List<ItemModel> allItems;
    private int getChestsCount = 0;
    /// <summary>
    /// True after SetItems(items) and false after the two-argument overload. It selects which list
    /// InitChestNodes shows and how OpenChest proceeds.
    /// </summary>
    private bool needServerOpen;

    public bool HasChest {
        get {
            return chests.Count > 0 || chestsRandom.Count > 0;
        }
    }
    public bool HasNotInChestItem {
        get {
            return notInChestItems.Count > 0;
        }
    }

    public List<ItemModel> GetFirstChestContent() {
        if (chests.Count == 0) {
            return null;
        }
        return chests[0].items;
    }

    public void SetItems(List<ItemModel> items) {
        needServerOpen = true;
        
        //服务器本地数据
        chests.Clear();
        chestsRandom.Clear();
        notInChestItems.Clear();
        getChestsCount = 0;
        allItems = items;

        //服务器随机数据（从表格数据中获取数据）
        foreach (ItemModel item in items) {
            var itemDefine = ResManager.Config.GetItemByid(item.m_id);
            // item_type decides the bucket. A fixed chest's param_int_list holds id and count
            // pairs, so [101, 5, 102, 1] gives 5 of 101 and 1 of 102. An odd trailing value is
            // skipped because the loop stops at Count - 1. One Chest is added per entry, whatever
            // the entry's m_count.
            switch (itemDefine.item_type) {
                case ItemType.ChestFixed:
                    List<ItemModel> list = new List<ItemModel>();
                    for (int i = 0; i < itemDefine.param_int_list.Count - 1; i += 2) {
                        list.Add(new ItemModel(itemDefine.param_int_list[i], itemDefine.param_int_list[i + 1]));
                    }
                    chests.Add(new Chest { id = itemDefine.id, items = list });
                    break;
                case ItemType.ChestRandomServer:
                    chestsRandom.Add(item);
                    break;
                default:
                    notInChestItems.Add(item);
                    break;
            }
        }

        SortItem();
    }

    public void SetItems(List<ItemModel> items, List<Chest> chestsArg) {
        needServerOpen = false;

        chests.Clear();
        chestsRandom.Clear();
        notInChestItems.Clear();
        getChestsCount = 0;

        // Both lists are the caller's own objects, not copies. SortItem therefore reorders the
        // caller's item list in place, and later additions to chests go into chestsArg.
        notInChestItems = items;
        // allItems is a copy of items with one count-1 entry appended for each chest.
        allItems = new List<ItemModel>(items);
        chests = chestsArg;
        foreach (var chest in chests) {
            allItems.Add(new ItemModel(chest.id, 1));
        }
        SortItem();
    }

    private void SortItem() {
        notInChestItems.Sort((ItemModel a, ItemModel b) => a.m_id.CompareTo(b.m_id));
    }

    public void InitAllItemNodes(Transform itemParent, ItemIcon itemIcon) {
        InitItemNodes(itemParent, itemIcon, allItems);
    }

    public void InitNotChestNodes(Transform itemParent, ItemIcon itemIcon) {
        InitItemNodes(itemParent, itemIcon, notInChestItems);
    }

    public void InitChestNodes(Transform itemParent, ItemIcon itemIcon) {
        List<ItemModel> items;
        if (needServerOpen) {
            items = chestsRandom;
        }
        else {
            // In local mode, each chest is shown as a single item of its id.
            items = chests.Select(x => new ItemModel(x.id, 1)).ToList();
        }
        InitItemNodes(itemParent, itemIcon, items);
    }
    
    private void InitItemNodes(Transform itemParent, ItemIcon itemIcon, List<ItemModel> items) {
        // Child i is read for each item, so the parent needs at least items.Count children after
        // ClonePrefab.
        UIManager.ClonePrefab(itemParent, itemIcon.gameObject, items.Count());
        for (int i = 0; i < items.Count; i++) {
            ItemModel item = items[i];
            ItemIcon ico = itemParent.GetChild(i).GetComponent<ItemIcon>();
            ico.UpdateIcon(item);
        }
    }

    public void UseNotInChestItems() {
        ItemSystem.Instance.AddItems(notInChestItems);
    }

    public void UseChest() {
        if (needServerOpen) {
            // Each random chest is requested separately. OnUseChestRandom appends each returned
            // content as a new Chest and counts the reply.
            foreach (ItemModel randomChest in chestsRandom) {
                ItemSystem.Instance.UseChestRandom(randomChest.m_id, randomChest.m_count, OnUseChestRandom);
            }
        }
    }
    
    private void OnUseChestRandom(int itemId, List<ItemModel> items) {
        chests.Add(new Chest { id = itemId, items = items });
        getChestsCount++;
    }

    /// <summary>
    /// Does nothing when there is no chest. In server mode, the coroutine waits until
    /// getChestsCount reaches chestsRandom.Count, and only OnUseChestRandom raises that count, so
    /// UseChest has to run first.
    /// </summary>
    public void OpenChest(bool addToItemSys = true, Action callback = null) {
        if (needServerOpen) {
            if (HasChest) {
                //打开箱子界面
                StartCoroutine(openChest(addToItemSys, callback));
            }
        }
        else {
            //打开箱子界面（显示随机信息）
            if (HasChest) {
                XTable data = new XTable();
                data["chests"] = chests;
                data["addToItemSys"] = addToItemSys;
                if (callback != null) {
                    data["callback"] = callback;
                }
                UIManager.Open(UIPanel.Chest, data);
            }
        }
    }

    IEnumerator openChest(bool addToItemSys, Action callback) {
        UIManager.Instance.SetActiveWaiting(true);
        // Polls every 0.2 seconds while the waiting indicator is shown. With no random chests, the
        // loop is skipped at once.
        while (getChestsCount < chestsRandom.Count) {
            yield return new WaitForSeconds(0.2f);
        }
        UIManager.Instance.SetActiveWaiting(false);

        XTable data = new XTable();
        data["chests"] = chests;
        data["addToItemSys"] = addToItemSys;
        if (callback != null) {
            data["callback"] = callback;
        }
        UIManager.Open(UIPanel.Chest, data);
    }
}
