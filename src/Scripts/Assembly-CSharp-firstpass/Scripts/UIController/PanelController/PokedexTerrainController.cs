/*
 * Shows the detail page for one terrain pokedex entry. It maps the pokedex id from Contexts[0]
 * through its row's Typeid to a brush definition, fills the localized name, info and tip texts,
 * and displays the brush model. Model handling follows the enemy page: a spawn pool created on
 * first display, hidden between displays and dropped when bundles are cleaned. Models are found by
 * name among all prefabs loaded from the common bundle.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;

public class PokedexTerrainController : UIController
{
    public int PokedexId;
    public Button Button_Close;

    public Text Text_Name;
    public Text Text_Info;
    public Text Text_Intro;
    UISpawnPool Pool;
    public ModelTouch ModelRotate;
    GameObject Model;
    public Transform ModelParent;

    void Start()
    {
        Button_Close.onClick.AddListener(() => { UIManager.Close(UIPanel.PokedexTerrain); });
        ResManager.Instance.CleanedAllBundle += OnCleanBundle;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void Open()
    {
        base.Open();
        // The context must be a boxed int, or this cast throws.
        PokedexId = (int)Contexts[0];
        UpdateShowInfo();
        if (ModelRotate != null)
        {
            ModelRotate.RefreshRotateObj();
        }
        else
        {
            Debug.Log("modelrotate is null");
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    public void UpdateShowInfo()
    {
        int typeId = ResManager.Config.GetPokedexById(PokedexId).Typeid;
        var data = ResManager.Config.GetBrushByid(typeId);

        Text_Name.text = UILocalize.Get(data.Name);
        Text_Info.text = UILocalize.Get(data.Info);
        Text_Intro.text = UILocalize.Get(data.Tip);

        if (Pool == null)
        {
            Pool = UISpawnPool.CreatePool("UI_UNIT", ModelParent.parent);
        }
        else if (Model != null)
        {
            Pool.Despawn(Model.transform);
        }
        if (Pool.m_objs.Count > 0)
        {
            foreach (var element in Pool.m_objs)
            {
                element.Value.SetActive(false);
            }
        }
        // Each model name is added to the pool once, by scanning every prefab in the common bundle
        // for a matching name.
        if (Pool.m_objs.ContainsKey(data.Model) == false)
        {
            foreach (GameObject obj in ResManager.Instance.LoadAllPrefab("common"))
            {
                if (obj.name == data.Model)
                {
                    GameObject InsObj = obj;

                    //为所有子物体上的粒子播放
                    foreach (Transform child in XUtility.FindAllChildren(InsObj.transform))
                    {
                        if (child.GetComponent<ParticleSystem>()!=null)
                        {
                            child.gameObject.SetActive(true);
                            // Particle children are turned on and scaled to a twelfth before the
                            // prefab is pooled.
                            child.gameObject.transform.localScale = Vector3.one / 12f;
                        }
                    }

                    Pool.Create(InsObj);
                }
            }
        }
        Model = Pool.Spawn(data.Model).gameObject;

        if (Model.gameObject.GetComponent<EffectSpawn>() == null)
        {
            Model.gameObject.AddComponent<EffectSpawn>();
        }
        Model.SetLayerRecursively("UI");
        Model.transform.SetParent(ModelParent);
        Model.transform.localPosition = Vector3.zero;
        Model.transform.localRotation = new Quaternion(0, 0, 0, 0);
        // Terrain models keep unit scale, unlike monsters, which take their scale from the pokedex
        // Size.
        Model.transform.localScale = Vector3.one;
        Animation anim = Model.GetComponent<Animation>();
        string anim_name = table.AnimState.stand.ToString();
        if (anim != null && anim[anim_name] != null)
        {
            StartCoroutine(anim.Play(anim_name, (Time.timeScale > 0)));
        }
    }

    /// <summary>
    /// Dropping the pool after a bundle cleanup makes the next display build a new one.
    /// </summary>
    void OnCleanBundle()
    {
        if (Pool != null)
        {
            Pool.Clear();
            Pool = null;
        }
    }
}
