/*
 * Shows the original price beside a discounted ShopGoods entry on the same object, derived from
 * the price that entry already chose and the config Discount percent. It runs on each enable and
 * does nothing if the entry or its define is missing.
 */
using DG.Tweening;
using Zalsatra;
using table;
using UnityEngine;
using UnityEngine.UI;

// 折扣价格
public class ShopGoodsDiscount : MonoBehaviour
{
    public Image CostTypeBefore;
    public Text CostValueBefore;
    public Text CostDiscount;
    public GameObject CostBefore;

    public void OnEnable()
    {
        var sg = GetComponent<ShopGoods>();
        if (sg == null)
        {
            return;
        }

        if (sg.goodsDefine == null)
        {
            return;
        }

        // Discount 100 means full price, so the original-price block is hidden.
        if (sg.goodsDefine.Discount == 100)
        {
            CostBefore.SetActive(false);
            return;
        }

        CostBefore.SetActive(true);
        ItemDefine priceType = ResManager.Config.GetItemByid(sg.priceType);
        CostTypeBefore.sprite = UIManager.GetSprite(priceType.Icon);
        // Integer division recovers the undiscounted price: priceValue 80 at Discount 80 gives
        // 8000 / 80 = 100, and 50 at Discount 30 gives 166.
        CostValueBefore.text = (sg.priceValue * 100 / sg.goodsDefine.Discount).ToString();
        CostDiscount.text = sg.goodsDefine.Discount.ToString() + "%";
    }
}
