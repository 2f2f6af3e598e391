/*
 * Keeps the player's item counts, stored in PlayerSystem's player item dictionary, and sends every
 * change through this component. UseItem and AddItem edit the counts and fire two kinds of change
 * event: the per-item UnityEvents from GetChangeEvent and the global m_item_change_event action.
 * AddItem also routes a few ids to other systems. For piece items it converts pieces beyond what
 * the remaining levels or stars need into another item, chosen through the Lua config. Chest and
 * shop purchases are sent to the server through NetManager: fixed chests and shop goods are
 * applied locally, while random chest contents arrive in SCUseItemChestRandom and go to a callback
 * stored per chest id.
 */
using System;
using System.Collections.Generic;
using SprotoType;
using Zalsatra;
using table;
using UnityEngine;
using UnityEngine.Events;

public class ItemSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other systems reach this component through it, and several methods below also
    /// call Instance rather than this.
    /// </summary>
    public static ItemSystem Instance;

    /// <summary>
    /// Global listener called with the item id after each count change that fires change events, in
    /// addition to that item's own event.
    /// </summary>
    public Action<int> m_item_change_event;

    /// <summary>
    /// Per-item events, created on demand by GetChangeEvent; an id with no entry here gets no
    /// per-item notification.
    /// </summary>
    private Dictionary<int, UnityEvent> m_items_change_event = new Dictionary<int, UnityEvent>();

    public void Awake()
    {
        Instance = this;
    }

    public int GetItemCount(ItemId item_id)
    {
        return GetItemCount((int)item_id);
    }

    /// <summary>
    /// Returns 0 for an id the player has never held, without adding an entry, unlike EnoughItem.
    /// </summary>
    public int GetItemCount(int item_id)
    {
        if (!PlayerSystem.Instance.m_player.m_items.ContainsKey(item_id))
        {
            return 0;
        }
        return PlayerSystem.Instance.m_player.m_items[item_id].m_count;
    }

    public bool UseItem(ItemModel item, bool tips = false)
    {
        return UseItem(item.m_id, item.m_count, tips);
    }

    public bool UseItem(ItemId item_type, int count, bool tips = false)
    {
        return UseItem((int)item_type, count, tips);
    }

    /// <summary>
    /// Deducts only when the full count is available, so this path never takes a count below zero.
    /// Otherwise it returns false with no change, no event and no tip. The tip shows a negative
    /// amount: using 3 shows -3.
    /// </summary>
    public bool UseItem(int item_id, int count, bool tips = false)
    {
        if (!EnoughItem(item_id, count))
        {
            return false;
        }

        PlayerSystem.Instance.m_player.m_items[item_id].m_count -= count;

        InvokChangeEvent(item_id);

        if (tips)
        {
            UIManager.Instance.Tips.TipsGet(item_id, -count);
        }

        return true;
    }

    /// <summary>
    /// All-or-nothing: every entry is checked before any is deducted, so one short item leaves the
    /// whole set untouched. Example: {gold 100, wood 5} with 5 wood but only 50 gold returns false
    /// and removes nothing.
    /// </summary>
    public bool UseItems(Dictionary<int, ItemModel> items)
    {
        bool enough = true;
        foreach (var item in items.Values)
        {
            if (!EnoughItem(item))
            {
                enough = false;
                break;
            }
        }

        if (!enough)
        {
            return false;
        }

        foreach (var item in items.Values)
        {
            // Cannot fail here because every item passed EnoughItem above, so the return value is
            // ignored.
            UseItem(item);
        }

        return true;
    }

    public void AddItem(ItemModel item, bool tips = true)
    {
        AddItem(item.m_id, item.m_count, tips);
    }

    /// <summary>
    /// Besides raising the count, this is where piece items trigger tech, hero or prop updates and
    /// the surplus conversion. Writing to m_items directly would skip all of that.
    /// </summary>
    public void AddItem(int item_id, int count, bool tips = true)
    {
        // Equals count on every branch. It decides whether the change event fires and whether a
        // tip shows, so a zero or negative count is added silently.
        int item_realcount = count;

        // Ids 3 and 4000 never enter the inventory dictionary; their count goes to HeroSystem or
        // WorkerSysten instead, though the tip block below still runs for them.
        if (item_id == 3)//经验卡 特殊处理
        {
            HeroSystem.Instance.AddHeroExpByItem(count, tips);
        }
        else if (item_id == 4000)
        {
            WorkerSysten.Instance.AddWorker(count);
        }
        else
        {
            if (!PlayerSystem.Instance.m_player.m_items.ContainsKey(item_id))
            {
                // Creates a zero-count entry on first receipt so the addition below always has a
                // target.
                PlayerSystem.Instance.m_player.m_items.Add(item_id, new ItemModel(item_id, 0));
            }
            PlayerSystem.Instance.m_player.m_items[item_id].m_count += count;
            item_realcount = count;

            if (item_realcount > 0)
            {
                InvokChangeEvent(item_id);
            }

            // The default check lets ids with no config entry still be stored as plain items.
            table.ItemDefine item_define = ResManager.Config.GetItemByid(item_id);
            if (item_define != default(table.ItemDefine))
            {
                if (item_define.item_type == (int)table.ItemDefine.type.PieceTech)
                {
                    TechSystem.Instance.CheckUnlockTech(item_define.param_int);
                    TechSystem.Instance.UpdateTechTips(item_define.param_int);
                    // Runs after the count is raised, so the surplus includes the new pieces. It
                    // may call UseItem and AddItem again.
                    CheckMaxTech(item_define.param_int, item_id);
                }
                if (item_define.item_type == (int)table.ItemDefine.type.PiecesHero)
                {
                    HeroSystem.Instance.UpdateHeroCount(item_define.param_int, item_id);
                    CheckMaxHero(item_define.param_int, item_id);
                }
                if (item_define.item_type == (int)table.ItemDefine.type.PieceProp)
                {
                    PropSystem.Instance.UpdateProps(item_define.param_int);
                    CheckMaxProp(item_define.param_int, item_id);
                }
            }
        }

        // Chest types get no tip here; OnBuyGoods shows them in the chest panel instead. Unlike
        // the block above, this lookup assumes a config entry exists.
        if (tips && item_realcount > 0)
        {
            int item_type = ResManager.Config.GetItemByid(item_id).item_type;
            if (item_type != (int)table.ItemDefine.type.Chest
                && item_type != (int)table.ItemDefine.type.ChestRandom)
            {
                UIManager.Instance.Tips.TipsGet(item_id, item_realcount);
            }
        }
    }

    public void AddItems(Dictionary<int, ItemModel> items, bool tips = true)
    {
        foreach (var item in items.Values)
        {
            AddItem(item, tips);
        }
    }

    public void AddItems(List<ItemModel> items)
    {
        foreach (var item in items)
        {
            AddItem(item);
        }
    }
    
    /// <summary>
    /// Numeric fields from the network item are narrowed to int, and tips use the default true.
    /// </summary>
    public void AddItems(List<SprotoType.player.Item> items)
    {
        foreach (var item in items)
        {
            AddItem((int)item.id, (int)item.count);
        }
    }

    public bool EnoughItem(ItemModel item)
    {
        return EnoughItem(item.m_id, item.m_count);
    }

    /// <summary>
    /// Side effect: an unknown id gets a zero-count entry inserted, so a check alone can grow the
    /// inventory. Any count of 0 or less counts as enough.
    /// </summary>
    public bool EnoughItem(int item_id, int count)
    {
        if (!PlayerSystem.Instance.m_player.m_items.ContainsKey(item_id))
        {
            PlayerSystem.Instance.m_player.m_items.Add(item_id, new ItemModel(item_id, 0));
        }
        return PlayerSystem.Instance.m_player.m_items[item_id].m_count >= count;
    }

    public UnityEvent GetChangeEvent(ItemId item_type)
    {
        return GetChangeEvent((int)item_type);
    }

    /// <summary>
    /// Creates the event lazily so UI can subscribe before the item ever changes; repeated calls
    /// return the same instance.
    /// </summary>
    public UnityEvent GetChangeEvent(int item_id)
    {
        if (!m_items_change_event.ContainsKey(item_id))
        {
            m_items_change_event.Add(item_id, new UnityEvent());
        }
        return m_items_change_event[item_id];
    }

    /// <summary>
    /// Skips the per-item event when nobody has asked for it, then runs the global action.
    /// </summary>
    void InvokChangeEvent(int item_id)
    {
        if (m_items_change_event.ContainsKey(item_id))
        {
            m_items_change_event[item_id].Invoke();
        }
        if (m_item_change_event != null)
        {
            m_item_change_event(item_id);
        }
    }

    /// <summary>
    /// Maps the tech type to its piece item id through Common, then reads the held count.
    /// </summary>
    public int GetPiecesByTechType(int tech_type)
    {
        return GetItemCount(Common.GetTechPiecesItemId(tech_type));
    }

    public ItemDefine GetDefineByTechType(int tech_type)
    {
        return ResManager.Config.GetItemByid(Common.GetTechPiecesItemId(tech_type));
    }

    /// <summary>
    /// Opens a fixed-content chest: the chest is consumed and its contents are added locally first,
    /// then the server is told. Example: a chest listing {item 100: 5} opened with count 2 adds 10
    /// of item 100. Other item types, or too few chests, only log.
    /// </summary>
    public void UseChest(int item_id, int count)
    {
        if (Instance.EnoughItem(item_id, count))
        {
            var item_define = ResManager.Config.GetItemByid(item_id);
            if (item_define.item_type == (int)ItemDefine.type.Chest)
            {
                if (Instance.UseItem(item_id, count))
                {
                    Dictionary<int, int> items = item_define.GetChestItems();
                    foreach (int key in items.Keys)
                    {
                        // Each content amount is multiplied by the number of chests and added
                        // without tips.
                        AddItem(key, items[key] * count, false);
                    }
                    CSUseItemChest(item_id, count);
                }
            }
            else
            {
                //道具错误
                Debug.Log("道具错误");
            }
        }
        else
        {
            //道具不足
            Debug.Log("道具不足");
        }
    }

    void CSUseItemChest(int item_id, int count)
    {
        UseItemChest.request request = new UseItemChest.request();
        request.item_id = item_id;
        request.count = count;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.openpacket);
    }

    Dictionary<int, Action<int, List<ItemModel>>> on_use_chest_random = new Dictionary<int, Action<int, List<ItemModel>>>();

    /// <summary>
    /// The request goes out before the callback is stored, and the reply is handled later in
    /// SCUseItemChestRandom. A second call for the same chest id before the reply replaces the
    /// earlier callback.
    /// </summary>
    public void UseChestRandom(int item_id, int count, Action<int, List<ItemModel>> action)
    {
        CSUseItemChestRandom(item_id, count);
        on_use_chest_random[item_id] = action;
    }

    void CSUseItemChestRandom(int item_id, int count)
    {
        UseItemChestRandom.request request = new UseItemChestRandom.request();
        request.item_id = item_id;
        request.count = count;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.openrandompacket);
    }

    /// <summary>
    /// Adds each received item without tips and passes the same items, as a list, to the callback
    /// stored for the chest id. The callback is then removed, so it fires at most once. A reply
    /// without items drops the callback without calling it.
    /// </summary>
    public void SCUseItemChestRandom(Sproto.SprotoTypeBase body)
    {
        var response = (UseItemChestRandom.response)body;

        if (response.HasItems)
        {
            int chest_id = (int)response.item_id;

            List<ItemModel> items = new List<ItemModel>();
            foreach (var item in response.items)
            {
                AddItem((int)item.id, (int)item.count, false);
                items.Add(new ItemModel((int)item.id, (int)item.count));
            }

            if (on_use_chest_random.ContainsKey(chest_id))
            {
                on_use_chest_random[chest_id](chest_id, items);
                on_use_chest_random.Remove(chest_id);
            }
        }
        else
        {
            on_use_chest_random.Remove((int)response.item_id);
        }
    }

    /// <summary>
    /// Reads a flat list of id, count pairs and skips pairs whose id is 0: [5,10,0,3,7,2] gives
    /// {5:10, 7:2}. A repeated id makes Dictionary.Add throw.
    /// </summary>
    public static Dictionary<int, ItemModel> ToItems(List<int> items_int)
    {
        Dictionary<int, ItemModel> items = new Dictionary<int, ItemModel>();
        for (int i = 0; i < items_int.Count; i += 2)
        {
            if (items_int[i] != 0)
            {
                items.Add(items_int[i], new ItemModel(items_int[i], items_int[i + 1]));
            }
        }
        return items;
    }

    /// <summary>
    /// Merges add into main in place and returns main. Existing entries are summed: main {5:10}
    /// plus add {5:3, 7:1} gives {5:13, 7:1}. New entries are fresh ItemModel copies, so later
    /// edits to main leave add's models alone.
    /// </summary>
    public static Dictionary<int, ItemModel> AdditionItems(Dictionary<int, ItemModel> main, Dictionary<int, ItemModel> add)
    {
        foreach (int key in add.Keys)
        {
            if (main.ContainsKey(key))
            {
                main[key].m_count += add[key].m_count;
            }
            else
            {
                main.Add(key, new ItemModel(add[key].m_id, add[key].m_count));
            }
        }
        return main;
    }

    /// <summary>
    /// Same merge for a list; repeated ids in the list accumulate into one entry.
    /// </summary>
    public static Dictionary<int, ItemModel> AdditionItems(Dictionary<int, ItemModel> main, List<ItemModel> add)
    {
        foreach (ItemModel item in add)
        {
            if (main.ContainsKey(item.m_id))
            {
                main[item.m_id].m_count += item.m_count;
            }
            else
            {
                main.Add(item.m_id, new ItemModel(item.m_id, item.m_count));
            }
        }
        return main;
    }

    /// <summary>
    /// The price depends on how many times the worker goods have been bought. The Lua config
    /// function worker_price takes that count and returns the price item id and the amount. Lua
    /// numbers arrive as long, hence the double cast.
    /// </summary>
    public ItemModel GetWorkerPrice()
    {
        ShopDefine worker_define = ResManager.Config.WorkerGoods;
        int purchase_count = PlayerSystem.Instance.GetPurchasedCount(worker_define.id);
        object[] worker_price_result = LuaManager.Instance.ConfigCall("worker_price", purchase_count);
        int price_type = (int)(long)worker_price_result[0];
        int price_value = (int)(long)worker_price_result[1];
        return new ItemModel(price_type, price_value);
    }

    /// <summary>
    /// Shows the waiting overlay until OnBuyGoods hides it; nothing is deducted until the server
    /// answers.
    /// </summary>
    public void CSBuyGoods(int goodsID)
    {
        BuyGoods.request request = new BuyGoods.request();
        request.goods_id = goodsID;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.purchase);
        UIManager.Instance.SetActiveWaiting(true);
    }

    /// <summary>
    /// On code 0 the price is deducted and the goods are granted locally. Any other code shows a
    /// localized message keyed by Shop_Goods plus the code.
    /// </summary>
    public void OnBuyGoods(Sproto.SprotoTypeBase body)
    {
        BuyGoods.response response = body as BuyGoods.response;
        UIManager.Instance.SetActiveWaiting(false);

        if (response.code == 0)
        {
            var shop_define = ResManager.Config.GetShopByid((int)response.goods_id);
            if (shop_define.GoodsType == GoodsType.WorkerGoods)
            {
                // The worker price is read before PurchaseGoods records this purchase, so the
                // amount deducted is the price of this purchase, not of the next one.
                ItemModel price_wokrer = GetWorkerPrice();
                UseItem(price_wokrer.m_id, price_wokrer.m_count);
            }
            else
            {
                UseItem(shop_define.PriceType, shop_define.PriceValue);
            }
            PlayerSystem.Instance.PurchaseGoods(shop_define.id);
            // Items is a flat id, count list; the Count - 1 bound keeps i + 1 in range even when
            // the list length is odd.
            for (int i = 0; i < shop_define.Items.Count - 1; i += 2)
            {
                int itemid = shop_define.Items[i];
                int count = shop_define.Items[i + 1];
                var itemdefine = ResManager.Config.GetItemByid(itemid);
                if (itemdefine.item_type == (int)ItemDefine.type.Chest)
                {
                    // Fixed chests are only shown in the chest panel by id; this branch adds no
                    // items.
                    List<Chest> chests = new List<Chest>() { new Chest() { id = itemdefine.id } };
                    var data = new XTable();
                    data["chests"] = chests;
                    UIManager.Open(UIPanel.Chest, data);
                }
                else if (itemdefine.item_type == (int)ItemDefine.type.ChestRandom)
                {
                    // Random chest contents come from the server reply and are shown with the
                    // chest; this branch does not add them.
                    List<ItemModel> chest_items = new List<ItemModel>();
                    foreach (var item in response.items)
                    {
                        chest_items.Add(new ItemModel((int)item.id, (int)item.count));
                    }
                    List<Chest> chests = new List<Chest>() { new Chest() { id = itemdefine.id, items = chest_items } };
                    var data = new XTable();
                    data["chests"] = chests;
                    UIManager.Open(UIPanel.Chest, data);
                }
                else
                {
                    AddItem(new ItemModel(itemid, count));
                }
            }
        }
        else
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Shop_Goods" + response.code));
        }
    }

    /// <summary>
    /// Converts tech pieces beyond what the remaining levels need. The level is taken as 1 if the
    /// tech is not owned, and is raised by one while a worker is upgrading it because that level is
    /// already paid for. Example: at level 2, not upgrading, with LevelCount 5, it sums
    /// GetCost(2)+GetCost(3)+GetCost(4). At 20 each with 70 pieces held, 10 pieces are removed.
    /// </summary>
    private void CheckMaxTech(int tech_type, int item_id)
    {
        TechDefine techdefine = ResManager.Config._tech_types[tech_type];

        int pieces_count = Instance.GetPiecesByTechType(tech_type);

        TechModel tech_lv = TechSystem.Instance.GetTechByType(tech_type);
        int tech_level_real = tech_lv == null ? 1 : tech_lv.m_tech_level;

        WorkingModel tech_working = WorkerSysten.Instance.GetWorkingTech(tech_type);
        if(tech_working != null)
        {
            tech_level_real++;
        }

        int pieces_cost = 0;
        for (int i = tech_level_real; i < techdefine.LevelCount; i++)
        {
            pieces_cost += techdefine.GetCost(i);
        }

        if (pieces_count > pieces_cost)
        {
            int stardust_count = 0;
            int stardust_value = 2;

            // The Lua GetStardust call returns the reward item id first and the amount per surplus
            // piece second. Tower-level techs pass 1 and all other techs pass 3, so the initial 2
            // is always overwritten.
            if (techdefine.TechActionType == TechActionType.UpgradeTowerLevel)
            {
                object[] stardust_result = LuaManager.Instance.ConfigCall("GetStardust", 1);
                stardust_value = (int)(long)stardust_result[0];
                stardust_count = (int)(long)stardust_result[1];
            }
            else
            {
                object[] stardust_result = LuaManager.Instance.ConfigCall("GetStardust", 3);
                stardust_value = (int)(long)stardust_result[0];
                stardust_count = (int)(long)stardust_result[1];
            }


            UseItem(item_id, pieces_count - pieces_cost);
            // Example: a surplus of 10 with a multiplier of 3 adds 30 of the returned item. This
            // AddItem can itself run the piece checks if that item is a piece type.
            AddItem(stardust_value, (pieces_count - pieces_cost) * stardust_count);
        }
    }

    /// <summary>
    /// Hero version of the surplus conversion. It sums CostItemCount for each star above the hero's
    /// current star, up to the number of wake entries for that hero. Pieces beyond that are
    /// converted using GetStardust with argument 4. Assumes GetHero returns a hero.
    /// </summary>
    private void CheckMaxHero(int hero_id,int item_id)
    {
        var hero_model = HeroSystem.Instance.GetHero(hero_id);
        int hero_piece = GetItemCount(item_id);
        int hero_piece_cost = 0;

        for (int i = hero_model.m_star + 1; i <= ResManager.Config._herowake_star[hero_id].Count; i++)
        {
            HeroWakeDefine heroWakeDefine = ResManager.Config._herowake_star[hero_id][i];
            hero_piece_cost += heroWakeDefine.CostItemCount;
        }

        if (hero_piece > hero_piece_cost)
        {
            object[] hero_stardust = LuaManager.Instance.ConfigCall("GetStardust", 4);
            int hero_stardust_id = (int)(long)hero_stardust[0];
            int hero_stardust_vaule = (int)(long)hero_stardust[1];

            UseItem(item_id, hero_piece - hero_piece_cost);
            AddItem(hero_stardust_id, (hero_piece - hero_piece_cost) * hero_stardust_vaule);
        }
    }

    /// <summary>
    /// Prop version of the surplus conversion. The level defaults to 1 when the player has no prop
    /// info for the id, and is raised by one when the worker system returns a working entry for the
    /// same id. Costs from that level to LevelCount - 1 are summed, and the surplus is converted
    /// using GetStardust with argument 2.
    /// </summary>
    private void CheckMaxProp(int prop_id, int item_id)
    {
        PropDefine prop_define = ResManager.Config.GetPropById(prop_id);
        int piece_count = GetItemCount(item_id);

        int prop_lv = PlayerSystem.Instance.m_player.m_prop_info.ContainsKey(prop_id) ? PlayerSystem.Instance.m_player.m_prop_info[prop_id].Level : 1;

        WorkingModel tech_working = WorkerSysten.Instance.GetWorkingTech(prop_id);
        if (tech_working != null)
        {
            prop_lv++;
        }

        int pieces_cost = 0;
        for (int i = prop_lv; i < prop_define.LevelCount; i++)
        {
            pieces_cost += prop_define.GetCostPiece(i);
        }

        if (piece_count > pieces_cost)
        {
            object[] prop_stardust =  LuaManager.Instance.ConfigCall("GetStardust", 2);
            int prop_stardust_id = (int)(long)prop_stardust[0];
            int prop_stardust_vaule = (int)(long)prop_stardust[1];

            UseItem(item_id, piece_count - pieces_cost);
            AddItem(prop_stardust_id, (piece_count - pieces_cost) * prop_stardust_vaule);
        }
    }
}
