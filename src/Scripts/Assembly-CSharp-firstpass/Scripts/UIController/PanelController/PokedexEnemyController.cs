/*
 * Shows the detail page for one monster pokedex entry: localized texts, stats, defense rows, skill
 * tips and a 3D model posed in the UI. Open takes the pokedex id from Contexts[0] and maps it
 * through its pokedex row's Typeid to a monster definition. UpdateShowInfo then rebuilds the whole
 * page from that definition. The model comes from a spawn pool that is created on first display,
 * reused on later opens and dropped when the resource manager reports that all bundles were
 * cleaned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using table;
using Zalsatra;

public class PokedexEnemyController : UIController
{
    /// <summary>
    /// Set from the open context each time the panel opens.
    /// </summary>
    int PokedexId;
    public GameObject Obj_Physic;
    public GameObject Obj_Magic;
    public Text Text_Name;
    public Text Text_Info;
    public Text Text_Hp;
    public Text Text_Level;
    public Text Text_Speed;
    public Text Text_MoveType;
    public Text Text_Damage;
    public Text Text_MagicDefense;
    public Text Text_PhysicDefense;
    public PokedexTipIcon TipsModel;

    public ModelTouch ModelRotate;
    GameObject Model;
    public Transform ModelParent;
    /// <summary>
    /// Created on first display and set back to null by OnCleanBundle, so it is rebuilt after
    /// bundles are cleaned.
    /// </summary>
    UISpawnPool Pool;

    public Button Button_Close;
    /// <summary>
    /// Every tip clone, hidden ones included, is kept here so that the next display can destroy
    /// them all.
    /// </summary>
    public List<PokedexTipIcon> PokedexTipList = new List<PokedexTipIcon>();

    private void Start()
    {
        Button_Close.onClick.AddListener(() => { UIManager.Close(UIPanel.PokedexEnemy); });
        // Subscribed in Start, so only bundle cleanups after the panel first starts reset the
        // pool.
        ResManager.Instance.CleanedAllBundle += OnCleanBundle;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void Open()
    {
        base.Open();
        // The context must be a boxed int; PokedexInfoButton passes one, and any other type makes
        // this cast throw.
        PokedexId = (int)Contexts[0];
        UpdateShowInfo(PokedexId);
        if(ModelRotate != null)
        {
            ModelRotate.RefreshRotateObj();
        }else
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

    void UpdateShowInfo(int pokedexId)
    {
        int typeId = ResManager.Config.GetPokedexById(pokedexId).Typeid;
        var data = ResManager.Config.GetMonsterByid(typeId);

        Text_Name.text = UILocalize.Get(data.Name);
        Text_Info.text = UILocalize.Get(data.Desc);
        Text_Hp.text = UILocalize.Get(data.HPLevel.ToString());
        Text_Speed.text = UILocalize.Get(Common.GetMoveSpeedTextKey(data.MoveSpeed));
        Text_Level.text = UILocalize.Get(Common.GetMonsterTypeKey(data.MonsterType));
        // The air key gets 1 when the monster's tags include type_fly, and 0 otherwise.
        Text_MoveType.text = Zalsatra.UILocalize.Get(Common.GetMonsterAirKey(data.Tag.Contains((int)table.Tag.type_fly) ? 1 : 0));
        Text_Damage.text = data.Damage.ToString();

        // Both rows are hidden first so that a row from the previous monster does not stay. Each
        // is shown only for a value above zero; for example, PDEF 30 shows 30%.
        Obj_Magic.SetActive(false);
        Obj_Physic.SetActive(false);
        if (data.PDEF > 0)
        {
            Obj_Physic.SetActive(true);
            Text_PhysicDefense.text = data.PDEF + "%";
        }
        if (data.MDEF > 0)
        {
            Obj_Magic.SetActive(true);
            Text_MagicDefense.text = data.MDEF + "%";
        }

        // Tips from the previous display are destroyed before the new set is built.
        if(PokedexTipList.Count>0)
        {
            for (int i = 0;i< PokedexTipList.Count;i++)
            {
                GameObject.Destroy(PokedexTipList[i].gameObject);
            }
            PokedexTipList.Clear();
        }
        TipsModel.gameObject.SetActive(false);
        for(int i = 0;i< data.ActiveSkill.Count;i++)
        {
            var icon = GameObject.Instantiate(TipsModel.gameObject);
            icon.transform.SetParent(TipsModel.transform.parent);
            icon.transform.localScale = TipsModel.transform.localScale;
            icon.transform.localPosition = TipsModel.transform.localPosition;

            ActiveSkillDefine activeSkillDefine = ResManager.Config.GetActiveSkillByid(data.ActiveSkill[i]);
            // A hidden skill still gets an inactive clone, so it enters PokedexTipList and is
            // destroyed with the rest.
            icon.gameObject.SetActive(!activeSkillDefine.Hide);
            var pi = icon.GetComponent<PokedexTipIcon>();
            ActiveSkillDefine MonsterPSD = ResManager.Config.GetActiveSkillByid(data.ActiveSkill[i]);
            pi.Init(MonsterPSD.Icon, MonsterPSD.Name, ResManager.Config.GetActiveSkillDesc(MonsterPSD.id));
            PokedexTipList.Add(pi);
        }
        // Passive skill tips follow the active ones under the same parent.
        for (int i = 0; i < data.PassiveSkill.Count; i++)
        {
            var icon = GameObject.Instantiate(TipsModel.gameObject);
            icon.transform.SetParent(TipsModel.transform.parent);
            icon.transform.localScale = TipsModel.transform.localScale;
            icon.transform.localPosition = TipsModel.transform.localPosition;

            PassiveSkillDefine passiveSkillDefine = ResManager.Config.GetPassiveSkillByid(data.PassiveSkill[i]);
            icon.gameObject.SetActive(!passiveSkillDefine.Hide);
            var pi = icon.GetComponent<PokedexTipIcon>();
            PassiveSkillDefine MonsterPSD = ResManager.Config.GetPassiveSkillByid(data.PassiveSkill[i]);
            pi.Init(MonsterPSD.Icon, MonsterPSD.Name, ResManager.Config.GetPassiveSkillDesc(MonsterPSD.id));
            PokedexTipList.Add(pi);
        }


        // The pool is parented to ModelParent's parent. On later displays the previous model is
        // returned to the pool, then every pooled model is hidden.
        if (Pool == null)
        {
            Pool = UISpawnPool.CreatePool("UI_UNIT",ModelParent.parent);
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
        // Each model name is loaded only once per pool. Its particle children switch to local
        // scaling and a third of their scale before the prefab is pooled.
        if (Pool.m_objs.ContainsKey(data.Model[0]) == false)
        {
            GameObject InsObj = ResManager.Instance.LoadPrefab(data.Model[0]);
            foreach (var child in InsObj.transform.FindAllChildren())
            {
                if (child.GetComponent<ParticleSystem>() != null)
                {
                    ParticleSystem.MainModule main = child.GetComponent<ParticleSystem>().main;
                    main.scalingMode = ParticleSystemScalingMode.Local;
                    child.gameObject.SetActive(true);
                    child.gameObject.transform.localScale = Vector3.one / 3f;
                }
            }
            Pool.Create(InsObj);
        }
        // Only the first entry of the monster's model list is used.
        Model = Pool.Spawn(data.Model[0]).gameObject;

        if (Model.gameObject.GetComponent<EffectSpawn>() == null)
        {
            Model.gameObject.AddComponent<EffectSpawn>();
        }
        Model.SetLayerRecursively("UI");
        Model.transform.SetParent(ModelParent);
        Model.transform.localPosition = Vector3.zero;
        // Flying monsters sit 0.33 higher than ground monsters.
        if (data.Tag.Contains((int)table.Tag.type_fly))
        {
            Model.transform.localPosition = new Vector3(0, 0.33f, 0);
        }
        Model.transform.localRotation = new Quaternion(0, 0, 0, 0);
        Debug.Log("ResManager.Config.GetPokedexById(pokedexId).Size" + ResManager.Config.GetPokedexById(pokedexId).Size);
        // Size is read as a percentage: Size 150 gives a scale of 1.5, because the multiply by a
        // vector makes the division by 100 a float division.
        Model.transform.localScale = Vector3.one * ResManager.Config.GetPokedexById(pokedexId).Size / 100;
        Animation anim= Model.GetComponent<Animation>();
        string anim_name = table.AnimState.stand.ToString();
        // The stand clip plays only when the model has an Animation with that clip; the flag
        // passed tells whether game time is running.
        if (anim != null && anim[anim_name] != null)
        {
            StartCoroutine(anim.Play(anim_name, (Time.timeScale > 0)));
        }
    }

    /// <summary>
    /// Clears and drops the pool after a bundle cleanup so that its pooled models are not reused
    /// and the next display creates a new pool.
    /// </summary>
    void OnCleanBundle()
    {
        if(Pool != null)
        {
            Pool.Clear();
            Pool = null;
        }
    }
}
