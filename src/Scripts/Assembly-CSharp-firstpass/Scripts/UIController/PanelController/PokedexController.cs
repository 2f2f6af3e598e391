/*
 * Runs the pokedex panel with enemy, terrain and tower tabs, switching between their views through
 * three toggles. On open it hides the new-entry markers on the main panel and the enemy tab. It
 * then fills the enemy and terrain grids from the Pokedex config rows with PageNumber 1 and 2,
 * cloning a hidden template icon for each row. The icons are kept in dictionaries keyed by Typeid,
 * so each grid is built once and later opens only re-run Init on the existing icons. Init does the
 * same one-time build outside Open and sets a flag so it runs only once.
 */
using UnityEngine;
using UnityEngine.UI;
using table;
using System.Collections.Generic;

public class PokedexController : UIController
{
    public PokedexIcon ModelMonster;
    public PokedexIcon ModelTerrain;
    public PokedexIcon ModelNeutralTower;
    public Button Button_Close;


    public Toggle Toggle_Enemy;
    public Toggle Toggle_Terrain;
    public Toggle Toggle_Tower;

    public GameObject Obj_EnemyView;
    public GameObject Obj_TerrainView;
    public GameObject Obj_TowerView;

    public GameObject Obj_EnemyNew;
    public GameObject Obj_TerrainNew;

    /// <summary>
    /// Keyed by the config Typeid; Dictionary.Add throws if two rows on the same page share a
    /// Typeid.
    /// </summary>
    public Dictionary<int, PokedexIcon> MonsterPokedexDic = new Dictionary<int, PokedexIcon>();
    public Dictionary<int, PokedexIcon> TerrainPokedexDic = new Dictionary<int, PokedexIcon>();
    public Dictionary<int, PokedexIcon> NeutralTowerPokedexDic = new Dictionary<int, PokedexIcon>();

    /// <summary>
    /// Set at the end of Init so any later call returns at once.
    /// </summary>
    bool DoOnceSymbol;
    // Use this for initialization
    void Start()
    {
        DoOnceSymbol = false;
        Button_Close.onClick.AddListener(() => { UIManager.Close(UIPanel.Pokedex); });
        Toggle_Enemy.onValueChanged.AddListener(ShowEnemy);
        Toggle_Terrain.onValueChanged.AddListener(ShowTerrain);
        Toggle_Tower.onValueChanged.AddListener(ShowTower);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Open()
    {
        base.Open();
        MainController main = UIManager.GetUI<MainController>(UIPanel.Main);
        // Opening the pokedex hides the main panel's pokedex marker and the enemy tab marker.
        main.m_obj_pokedex_new.SetActive(false);
        Obj_EnemyNew.SetActive(false);
        // An empty dictionary means the grid has not been built yet; after that, opens only
        // re-initialise the stored icons.
        if (MonsterPokedexDic.Count == 0)
        {
            
            // The template stays hidden so that only the clones appear as entries.
            ModelMonster.gameObject.SetActive(false);
            foreach (PokedexDefine define in ResManager.Config.Pokedex)
            {
                if(define.PageNumber == 1)
                {
                    var icon = GameObject.Instantiate(ModelMonster.gameObject);
                    // SetParent keeps the world position by default, which changes the local
                    // values, so the template's local scale and position are copied onto the clone
                    // afterwards.
                    icon.transform.SetParent(ModelMonster.transform.parent);
                    icon.transform.localScale = ModelMonster.transform.localScale;
                    icon.transform.localPosition = ModelMonster.transform.localPosition;
                    icon.SetActive(true);
                    var pi = icon.GetComponent<PokedexIcon>();
                    pi.PokedexID = define.Id;
                    pi.Init();
                    MonsterPokedexDic.Add(define.Typeid, pi);
                }
            }
        }
        else
        {
            // Each stored icon is re-initialised instead of rebuilding the grid.
            foreach (KeyValuePair<int, PokedexIcon> icon in MonsterPokedexDic)
            {
                icon.Value.Init();
            }
        }

        if (TerrainPokedexDic.Count == 0)
        {
            ModelTerrain.gameObject.SetActive(false);
            foreach (PokedexDefine define in ResManager.Config.Pokedex)
            {
                if (define.PageNumber == 2)
                {
                    var icon = GameObject.Instantiate(ModelTerrain.gameObject);
                    icon.transform.SetParent(ModelTerrain.transform.parent);
                    icon.transform.localScale = ModelTerrain.transform.localScale;
                    icon.transform.localPosition = ModelTerrain.transform.localPosition;
                    icon.SetActive(true);
                    var pi = icon.GetComponent<PokedexIcon>();
                    pi.PokedexID = define.Id;
                    pi.Init();
                    TerrainPokedexDic.Add(define.Typeid, pi);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<int, PokedexIcon> icon in TerrainPokedexDic)
            {
                icon.Value.Init();
            }
        }
    }
    public void Init()
    {
        if(DoOnceSymbol)
        {
            return;
        }
        // Each dictionary is checked on its own, so a grid already built by Open is not built a
        // second time.
        if (MonsterPokedexDic.Count == 0)
        {
            foreach (PokedexDefine define in ResManager.Config.Pokedex)
            {
                ModelMonster.gameObject.SetActive(false);
                if (define.PageNumber == 1)
                {
                    var icon = GameObject.Instantiate(ModelMonster.gameObject);
                    icon.transform.SetParent(ModelMonster.transform.parent);
                    icon.transform.localScale = ModelMonster.transform.localScale;
                    icon.transform.localPosition = ModelMonster.transform.localPosition;
                    icon.SetActive(true);
                    var pi = icon.GetComponent<PokedexIcon>();
                    pi.PokedexID = define.Id;
                    pi.Init();
                    MonsterPokedexDic.Add(define.Typeid, pi);
                 }
            }
        }

        // The terrain grid is built the same way from the page-2 rows, using the terrain template.
        if (TerrainPokedexDic.Count == 0)
        {
            ModelTerrain.gameObject.SetActive(false);
            foreach (PokedexDefine define in ResManager.Config.Pokedex)
            {
                if (define.PageNumber == 2)
                {
                    var icon = GameObject.Instantiate(ModelTerrain.gameObject);
                    icon.transform.SetParent(ModelTerrain.transform.parent);
                    icon.transform.localScale = ModelTerrain.transform.localScale;
                    icon.transform.localPosition = ModelTerrain.transform.localPosition;
                    icon.SetActive(true);
                    var pi = icon.GetComponent<PokedexIcon>();
                    pi.PokedexID = define.Id;
                    pi.Init();
                    TerrainPokedexDic.Add(define.Typeid, pi);
                }
            }
        }
        DoOnceSymbol = true;
    }
    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    void ShowEnemy(bool value)
    {
        // Toggles in a group also fire with false on deselection, so only the selected tab acts:
        // it shows its view, hides the other two and clears the enemy new marker.
        if (value)
        {
            Obj_EnemyView.SetActive(true);
            Obj_TerrainView.SetActive(false);
            Obj_TowerView.SetActive(false);
            Obj_EnemyNew.SetActive(false);
        }
    }

    void ShowTerrain(bool value)
    {
        // Works like ShowEnemy for the terrain view, but clears the terrain new marker instead.
        if (value)
        {
            Obj_EnemyView.SetActive(false);
            Obj_TerrainView.SetActive(true);
            Obj_TowerView.SetActive(false);
            Obj_TerrainNew.SetActive(false);
        }
    }

    void ShowTower(bool value)
    {
        // Shows the tower view; this tab has no new marker to clear.
        if (value)
        {
            Obj_EnemyView.SetActive(false);
            Obj_TerrainView.SetActive(false);
            Obj_TowerView.SetActive(true);
        }
    }
}
