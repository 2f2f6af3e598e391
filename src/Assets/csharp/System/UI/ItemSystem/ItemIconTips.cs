/*
 * Fills an item tooltip with the item's localized name and description. For items of type 6 it
 * checks the item's chest ids. For the first chest with RandomType 2, it replaces the description
 * with a total piece count and a minimum drop count for each node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using table;
using Zalsatra;

public class ItemIconTips : MonoBehaviour
{
    public Text ItemName;
    public Text ItemContent;

    public GameObject TotalGo;
    public GameObject IncludeGo;

    public Text TotalCountText;

    public List<GameObject> IncludeNodes;
    public List<Text> IncludeCountTexts;

    [HideInInspector]
    public int TotalCount;

    public void UpdateTips(int itemId, int count)
    {
        var itemDefine = ResManager.Config.GetItemByid(itemId);
        // An unknown item id leaves the texts from the previous call in place.
        if (itemDefine == null)
            return;

        ItemName.text = UILocalize.Get(itemDefine.Name).ToString();
        ItemContent.text = UILocalize.Get(itemDefine.Desc).ToString();

        ItemContent.gameObject.SetActive(true);
        TotalGo.SetActive(false);
        IncludeGo.SetActive(false);

        if (itemDefine.item_type == 6)
        {
            foreach (var chestId in itemDefine.param_int_list)
            {
                var chestProbabilityDefine = ResManager.Config.GetChestRandomByid(chestId);
                if (chestProbabilityDefine == null)
                    continue;
                
                if (chestProbabilityDefine.RandomType != 2)
                    continue;
                TotalGo.SetActive(true);
                ItemContent.gameObject.SetActive(false);

                TotalCount = chestProbabilityDefine.PieceNumber;
                TotalCountText.text = TotalCount.ToString();

                // DropMin is copied before reversing, so the table row stays unchanged. With
                // DropMin [0, 3, 5] the reversed list is [5, 3, 0]. The loop covers indexes 0 and
                // 1, showing nodes with 5 and 3, and the last reversed value gets no node.
                List<int> list = new List<int>(chestProbabilityDefine.DropMin);
                list.Reverse();

                for(int i=0; i<list.Count - 1; i++)
                {
                    if(list[i] > 0)
                    {
                        IncludeGo.SetActive(true);
                        IncludeNodes[i].SetActive(true);
                        IncludeCountTexts[i].text = list[i].ToString();
                    }
                    else
                    {
                        IncludeNodes[i].SetActive(false);
                    }
                }
                break;
            }
        }
    }

    public void UpdateTips(ItemModel itemModel)
    {
        UpdateTips(itemModel.m_id, itemModel.m_count);
    }
}
