/*
 * Shop entry for a chest. After the base setup, it fills the tips for the first id in Items and
 * shows that tip's TotalCount in the localized max-card line.
 */
using UnityEngine;
using System;

public class ChestShopGoods : ShopGoods {
    public ItemIconTips ItemIconTips;

    public override void Init(table.ShopDefine goodsDefine, Action<ShopGoods> BuyAction) {
        base.Init(goodsDefine, BuyAction);
        ItemIconTips.UpdateTips(new ItemModel(goodsDefine.Items[0], 1));
        InfoText.text = Zalsatra.UILocalize.Get("Shop_Chest_MaxCard", ItemIconTips.TotalCount);
    }
}
