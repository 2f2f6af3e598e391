/*
 * Fills one shop section with a ShopGoods entry for each config row whose ShowGroup equals group.
 * It clones the template under GoodsParent to match the row count, then initialises child i with
 * row i and ShopController.BuyGoods as the buy callback.
 */
using Zalsatra;
using System.Collections.Generic;
using System.Linq;
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShopGroup : MonoBehaviour
{
    public int group;
    public Transform GoodsParent;
    public ShopGoods ShopGoods; // 商品

    List<ShopDefine> goodsList;

    public void Init()
    {
        // The filtered list is built on the first Init only and reused afterwards.
        if (goodsList == null) goodsList = ResManager.Config.Shop.Where(x => x.ShowGroup == group).ToList();

        UIManager.ClonePrefab(GoodsParent, ShopGoods.gameObject, goodsList.Count);

        for (int i = 0; i < goodsList.Count; i++)
        {
            ShopDefine goods = goodsList[i];

            var go = GoodsParent.transform.GetChild(i).GetComponent<ShopGoods>();
            go.Init(goods, UIManager.GetUI<ShopController>(UIPanel.Shop).BuyGoods);
        }
    }
}
