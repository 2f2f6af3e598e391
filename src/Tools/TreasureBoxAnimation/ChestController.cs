/*
 * Shows reward chests one at a time, in 宝箱 style. Open copies the chests from an XTable context,
 * reads the optional addToItemSys flag and callback, and shows the first chest. ShowChest turns on
 * the matching model and takes that chest off the pending list. Clicking the model starts
 * OpenChestModel, which plays the opening animation and effects and then reveals one icon per item
 * before showing the OK button. OK grants the items when the flag is set, then shows the next
 * pending chest, or closes the panel and runs the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zalsatra;
using table;
using UnityEngine;
using UnityEngine.UI;

public class ChestController : UIController
{
    /// <summary>
    /// 宝箱数据加载的地方
    /// </summary>
    public Transform IconRoot;
    public GameObject ChestIcon;

    /// <summary>
    /// ShowChest picks the model whose GameObject name equals the item definition's Model.
    /// OpenChestModel expects that name to start with "cans", because the rest of the name is used
    /// to name the effect objects.
    /// </summary>
    public List<GameObject> ChestModels = new List<GameObject>();
    /// <summary>
    /// 里面有多个宝箱模型, 这个指宝箱播放动画的地方
    /// </summary>
    public Transform chestModelRoot;
    public Button OKButton;
    /// <summary>
    /// 表示数据储存的地方
    /// </summary>
    public GameObject WindowGo;
    /// <summary>
    /// 表示播放动画的地方, 宝箱打开房间的地方
    /// </summary>
    public GameObject ModelGo;
    public Text ChestNameText;
    public GameObject TextNode;
    public Button ClickButton;
    /// <summary>
    /// 储存的宝箱列表
    /// </summary>
    private List<Chest> chests;
    private Transform effect1;
    private Transform effect2;

    private GameObject curChest;
    private Chest curChestData;

    /// <summary>
    /// Defaults to true and is reset on every Open, so a flag passed by an earlier caller does not
    /// carry over.
    /// </summary>
    private bool addToItemSystem = true;

    private Action openComplete;
    private static Action<GameObject> ard;

    private void Awake()
    {
        OKButton.onClick.AddListener(OnclickOk);
        ClickButton.onClick.AddListener(OnclickModel);
    }
    /// <summary>
    /// 打开宝箱界面的代码, 前面是显示盖子
    /// </summary>
    public override void Open()
    {
        base.Open();
        // Contexts[0] must be an XTable whose "chests" entry holds at least one Chest. Building a
        // new list means the removals in ShowChest leave the caller's list unchanged.
        XTable table = Contexts[0] as XTable;
        List<Chest> cs = table["chests"] as List<Chest>;
        chests = new List<Chest>();
        chests.AddRange(cs);

        addToItemSystem = true;
        if (table.Contains("addToItemSys"))
            addToItemSystem = (bool)table["addToItemSys"];

        openComplete = null;
        if (table.Contains("callback"))
            openComplete = (Action)table["callback"];

        ShowChest(chests[0]);
    }
    public override void Close()
    {
        base.Close();
    }
    /// <summary>
    /// 播放结束之后, 前面显示盖子, 中间显示货币
    /// </summary>
    private void OnclickOk()
    {
        if (addToItemSystem)
            foreach (var item in curChestData.items)
                ItemSystem.Instance.AddItem(item);
        effect1.gameObject.SetActive(false);
        effect2.gameObject.SetActive(false);
        ModelGo.SetActive(false);
        if (chests.Count == 0)
        {
            UIManager.Close(this);
            if (openComplete != null)
                openComplete.Invoke();
        }
        else
        {
            ShowChest(chests[0]);
        }
    }

    private void OnclickModel()
    {
        TextNode.SetActive(false);
        ClickButton.enabled = false;
        StartCoroutine(OpenChestModel());
    }
    /// <summary>
    /// 播放动画的地方
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenChestModel()
    {
        // The model name minus the "cans" prefix gives the effect suffix. A model named cans3 uses
        // line3 and cansbroken3, loaded from Treasure/eff the first time and renamed under
        // chestModelRoot, so later openings find them instead of loading them again.
        string index = curChest.name.Substring("cans".Length);
        effect1 = chestModelRoot.Find("line" + index);
        effect2 = chestModelRoot.Find("cansbroken" + index);
        if (effect1 == null)
        {
            GameObject g1 = Resources.Load<GameObject>("Treasure/eff/line" + index);
            GameObject g2 = Resources.Load<GameObject>("Treasure/eff/cansbroken" + index);

            effect1 = GameObject.Instantiate(g1).transform;
            effect2 = GameObject.Instantiate(g2).transform;

            effect1.parent = chestModelRoot;
            effect2.parent = chestModelRoot;
            effect1.localPosition = Vector3.zero;
            effect2.localPosition = Vector3.zero;
            effect1.gameObject.name = "line" + index;
            effect2.gameObject.name = "cansbroken" + index;
        }
        // Both effects are switched off first so that switching them on below restarts them. The
        // line effect shows at once, the broken effect after 0.1 s, and the item window after
        // another 0.3 s.
        effect1.gameObject.SetActive(false);
        effect2.gameObject.SetActive(false);
        curChest.GetComponent<Animation>().Play("death");
        effect1.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        effect2.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        OKButton.gameObject.SetActive(false);
        WindowGo.SetActive(true);
        if (curChestData.items == null)
        {
            ItemDefine item = ResManager.Config.GetItemByid(curChestData.id);
            if (item.item_type != ITEM_TYPE.GIFTBOX)
            {
                Debug.LogError("chest data is error!");
                yield return null;
            }
            curChestData.items = new List<ItemModel>();
            // Item definition params are read as pairs passed to ItemModel. The five values
            // 101,5,102,3,9 yield (101,5) and (102,3); the odd trailing value is skipped because
            // the loop stops before Count - 1.
            for (int i = 0; i < item.param_int_list.Count - 1; i = i + 2)
                curChestData.items.Add(new ItemModel(item.param_int_list[i], item.param_int_list[i + 1]));
        }
        UIManager.ClonePrefab(IconRoot, ChestIcon, curChestData.items.Count);
        // Every child is hidden before the first items.Count children are enabled, so children
        // beyond this chest's item count stay hidden.
        for (int i = 0; i < IconRoot.childCount; i++)
            IconRoot.GetChild(i).gameObject.SetActive(false);
        for (int i = 0; i < curChestData.items.Count; i++)
        {
            var cell = IconRoot.GetChild(i);
            ItemModel data = curChestData.items[i];
            cell.gameObject.SetActive(true);
            cell.GetComponent<Animation>().Play();
            cell.GetComponent<ChestIcon>().InitIcon(curChestData.items[i]);
            // Icons appear 0.2 s apart, and the OK button shows only after the last one.
            yield return new WaitForSeconds(0.2f);
        }
        //这个是把確定按钮显示出来
        OKButton.gameObject.SetActive(true);
    }

    private void ShowChest(Chest chest)
    {
        WindowGo.SetActive(false);
        ModelGo.SetActive(true);
        ClickButton.enabled = true;
        TextNode.SetActive(true);

        ChestModels.ForEach(go => { go.SetActive(false); });

        ItemDefine chestDef = ResManager.Config.GetItemByid(chest.id);
        curChest = ChestModels.Find(go => go.name == chestDef.Model);

        curChest.SetActive(true);

        ChestNameText.text = UILocalize.Get(chestDef.Name);

        curChestData = chest;
        chests.Remove(chest);
    }
}
