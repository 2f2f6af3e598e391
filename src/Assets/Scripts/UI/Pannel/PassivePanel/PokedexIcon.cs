/*
 * One pokedex cell. Init looks up the entry for PokedexID and takes the icon from the monster
 * config (Type 1) or the brush config (Type 2). It shows the lock overlay when the player's
 * PokedexDic value for that id is 0. Clicking the introduce button opens the enemy or terrain
 * pokedex panel only when that value is 1, and clears the new marker as it does. The have-no
 * button only shows a red locked tip. PokedexID must be set before Init.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图鉴里每个生物的显示
/// </summary>
public class PokedexIcon : MonoBehaviour
{
    /// <summary>
    /// 图鉴id
    /// </summary>
    public int PokedexID;
    //头像
    public Image Image_Icon;
    //头像是否显示未遇到
    public Image Image_LockIcon;
    //查看生物说明按钮
    public Button Button_Introduce;
    /// <summary>
    /// Clicking it shows the red locked tip; nothing in this class switches it on or off.
    /// </summary>
    public Button Button_HaveNo;
    public GameObject Obj_new;
    // Use this for initialization
    void Start()
    {
        Button_Introduce.onClick.AddListener(OnClickIntroduce);
        Button_HaveNo.onClick.AddListener(OnClickHaveNo);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    ///  图鉴里面每个生物的显示
    /// </summary>
    public void Init()
    {
        //拿到图鉴的信息

        var pokedex = ResManager.Config.GetPokedexById(PokedexID);
        // Type selects which config table Typeid indexes: 1 is a monster id and 2 is a brush id.
        // Any other type leaves the icon and the lock overlay untouched.
        if (pokedex.Type == 1)//生物
        {
            var monster = ResManager.Config.GetMonsterByid(pokedex.Typeid);
            Image_Icon.sprite = UIManager.GetSprite(monster.Icon);
            // When PokedexDic has no entry for this id, the overlay keeps whatever state it
            // already had.
            if (PlayerSystem.Instance.PokedexDic.ContainsKey(PokedexID))
            {
                if (PlayerSystem.Instance.PokedexDic[PokedexID] == 0)
                {
                    Image_LockIcon.gameObject.SetActive(true);
                }
                else
                {
                    Image_LockIcon.gameObject.SetActive(false);
                }
            }
        }
        else if (pokedex.Type == 2)//地块
        {
            var detail = ResManager.Config.GetBrushByid(pokedex.Typeid);
            Image_Icon.sprite = UIManager.GetSprite(detail.Picture);
            if (PlayerSystem.Instance.PokedexDic.ContainsKey(PokedexID))
            {
                if (PlayerSystem.Instance.PokedexDic[PokedexID] == 0)
                {
                    Image_LockIcon.gameObject.SetActive(true);
                }
                else
                {
                    Image_LockIcon.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 点击说明
    /// </summary>
    void OnClickIntroduce()
    {
        if (PlayerSystem.Instance.PokedexDic[PokedexID] == 1)
        {
            Obj_new.SetActive(false);
            var pokedex = ResManager.Config.GetPokedexById(PokedexID);
            if (pokedex.Type == 1)
            {
                //打开生物界面的图鉴  注意:pokedex.Type 和typeid 是2个东西
                UIManager.Open(UIPanel.PokedexEnemy, PokedexID);

            }
            else if (pokedex.Type == 2)
            {
                //打开地块界面的图鉴
                UIManager.Open(UIPanel.PokedexTerrain, PokedexID);
            }
        }
    }
    void OnClickHaveNo()
    {
        UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pokedex_Tip_Lock"));
    }
}
