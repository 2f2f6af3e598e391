/*
 * Pop-up shown during battle for a newly met pokedex entry. Init reads the entry for PokedexID
 * and, by its EnumPokedex type (enemy, terrain or tower), picks the icon from the matching config
 * and a localized headline. The more-info button freezes the game, opens the matching pokedex
 * panel and lowers LifeTime to 1.
 */
using table;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 战斗中新遇到boss,地块.战塔的弹窗显示
/// </summary>
public class PokedexTipInBattle : MonoBehaviour
{
    public int PokedexID;
    public Button Button_MoreInfo;
    public Image Image_Icon;
    public Text TextInfo;

    /// <summary>
    /// Starts at 20; this class only lowers it, in OnclickMoreInfo, and never reads it.
    /// </summary>
    public float LifeTime = 20;
    // Use this for initialization
    void Start()
    {
        Button_MoreInfo.onClick.AddListener(OnclickMoreInfo);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnclickMoreInfo()
    {
        // Time.timeScale 0 stops scaled time, and the battle controller is paused as well, before
        // the detail panel opens over the battle.
        Time.timeScale = 0;
        UIManager.GetUI<BattleController>(UIPanel.Battle).PauseByPokedex();
        var pokedex = ResManager.Config.GetPokedexById(PokedexID);
        switch ((EnumPokedex)pokedex.Type)
        {
            case EnumPokedex.Enemy:
                UIManager.Open(UIPanel.PokedexEnemy, PokedexID);
                break;
            case EnumPokedex.Terrain:
                UIManager.Open(UIPanel.PokedexTerrain, PokedexID);
                break;
            case EnumPokedex.Tower:
                UIManager.Open(UIPanel.PokedexTower, PokedexID);
                break;
            default:
                break;
        }
        LifeTime = 1;
    }
    public void Init()
    {
        var pokedex = ResManager.Config.GetPokedexById(PokedexID);
        // Each case fetches the entry's Typeid again and uses it as an id into the monster, brush
        // or tower table. A type not listed here leaves the icon and the text as they were.
        switch ((EnumPokedex)pokedex.Type)
        {
            case EnumPokedex.Enemy:
                var typeid = ResManager.Config.GetPokedexById(PokedexID).Typeid;
                var monster = ResManager.Config.GetMonsterByid(typeid);
                Image_Icon.sprite = UIManager.GetSprite(monster.Icon);
                TextInfo.text = Zalsatra.UILocalize.Get("Pokedex_Title_Battle_NewMonster");
                break;
            case EnumPokedex.Terrain:
                var tyid1 = ResManager.Config.GetPokedexById(PokedexID).Typeid;
                var detail = ResManager.Config.GetBrushByid(tyid1);
                Image_Icon.sprite = UIManager.GetSprite(detail.Picture);
                TextInfo.text = Zalsatra.UILocalize.Get("Pokedex_Title_Battle_NewBox");
                break;
            case EnumPokedex.Tower:
                var tyid2 = ResManager.Config.GetPokedexById(PokedexID).Typeid;
                var tadetail = ResManager.Config.GetTowerByid(tyid2);
                Image_Icon.sprite = UIManager.GetSprite(tadetail.Icon);
                TextInfo.text = Zalsatra.UILocalize.Get("Pokedex_Title_Battle_NewTower");
                break;
            default:
                break;
        }
    }
}
