/*
 * Fills one arena card in the UI from caller values and from the config tables in
 * ResManager.Config. Init must run first. It stores the arena id, sets the background, grade and
 * name texts, and works out the medal range from the grade that BattleFunc.GetGrade returns. It
 * then toggles the lock by player level and clones the hidden Model image once per tech, prop and
 * hero id. UpdateInfo repeats only the lock check, so it can refresh the card after the player's
 * level changes without rebuilding the icons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using table;
using Zalsatra;

public class ArenaInfoIcon : MonoBehaviour
{
    //擂台id
    public int ArenaId;
    //擂台背景板
    public Image BackGround;
    //擂台品级
    public Text GradeLevel;
    //擂台名称
    public Text ArenaName;
    //勋章数量
    public Text LimitMedal;
    //阵容
    public Image Model;
    //锁
    public GameObject Obj_Lock;
    //描述
    public Text Text_LockDes;

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 初始化擂台信息
    /// </summary>
    /// <param name="arenaId">Arena唯一ID</param>
    /// <param name="bgName">背景图片名称</param>
    /// <param name="gradeLevel">擂台等级</param>
    /// <param name="arenaName">擂台名称</param>
    /// <param name="medal">擂台入场勋章要求</param>
    /// <param name="heroList">擂台中英雄Id列表</param>
    /// <param name="techList">擂台中科技Id列表</param>
    /// <param name="propList">擂台中道具Id列表</param>
    public void Init( int arenaId, 
                      string bgName, 
                      int gradeLevel, 
                      string arenaName, 
                      int medal, 
                      int playerLevel, 
                      List<int> techList, 
                      List<int> propList, 
                      List<int> heroList )
    {
        // ArenaId is stored first because the grade text below looks up the arena config through
        // it.
        ArenaId = arenaId;

        //设置背景板
        BackGround.sprite = UIManager.GetSprite(bgName);

        //描述
        GradeLevel.text = UILocalize.Get(ResManager.Config.GetArenaByid(ArenaId).Des, gradeLevel);

        //设置名称
        ArenaName.text = UILocalize.Get(arenaName);

        //判断名次
        ArenaDefine gradeLevelDefine = BattleFunc.GetGrade(medal);

        //勋章数量范围
        LimitMedal.text = medal.ToString();
        // The card is unlocked when the player's level is at or above playerLevel; e.g. level 10
        // against a requirement of 12 shows the lock with the localized unlock text.
        if (PlayerSystem.Instance.m_player.m_level >= playerLevel)
        {
            Obj_Lock.gameObject.SetActive(false);
        }
        else
        {
            Text_LockDes.text = UILocalize.Get("PropUpgrade_Player_Unlock", playerLevel);
            Obj_Lock.gameObject.SetActive(true);
            
        }

        // Overwrites the plain medal count set above with a range. When the config holds more
        // arenas than the grade id, the upper bound is one below the next arena's threshold, e.g.
        // thresholds 400 and 800 give "400~799". Otherwise the grade is treated as the last one
        // and shows "400+".
        if (ResManager.Config.Arena.Count > gradeLevelDefine.id)
        {
            LimitMedal.text = gradeLevelDefine.LimitMedalNumber.ToString() + "~" + (ResManager.Config.GetArenaByid(gradeLevelDefine.id + 1).LimitMedalNumber - 1).ToString();
        }
        else
        {
            LimitMedal.text = gradeLevelDefine.LimitMedalNumber.ToString() + "+";
        }

        //英雄
        Model.gameObject.SetActive(false);
        // Model acts as a hidden template. Each tech, prop and hero id gets its own active clone
        // under Model's parent, copying Model's scale and local position, so the parent's layout
        // decides where the icons land. Clones are added in tech, prop, hero order, and clones
        // from an earlier Init call are not removed here.
        for (int i = 0; i < techList.Count; i++)
        {
            TechDefine td = ResManager.Config._tech_types[techList[i]];
            GameObject go = GameObject.Instantiate(Model.gameObject);
            go.transform.SetParent(Model.transform.parent);
            go.transform.localScale = Model.transform.localScale;
            go.transform.localPosition = Model.transform.localPosition;
            go.GetComponent<Image>().sprite = UIManager.GetSprite(td.Icon);
            go.SetActive(true);
        }

        for(int i = 0; i< propList .Count; i ++)
        {
            PropDefine pd = ResManager.Config.GetPropById(propList[i]);
            GameObject go = GameObject.Instantiate(Model.gameObject);
            go.transform.SetParent(Model.transform.parent);
            go.transform.localScale = Model.transform.localScale;
            go.transform.localPosition = Model.transform.localPosition;
            go.GetComponent<Image>().sprite = UIManager.GetSprite(pd.Icon);
            go.SetActive(true);
        }

        for(int i = 0; i < heroList.Count; i++)
        {
            HeroDefine hd = ResManager.Config.GetHeroByid(heroList[i]);
            GameObject go = GameObject.Instantiate(Model.gameObject);
            go.transform.SetParent(Model.transform.parent);
            go.transform.localScale =Model.transform.localScale;
            go.transform.localPosition = Model.transform.localPosition;
            go.GetComponent<Image>().sprite = UIManager.GetSprite(hd.Icon);
            go.SetActive(true);
        }

    }

    /// <summary>
    /// Re-runs only the lock check from Init against the current player level; the icons and texts
    /// stay as they are.
    /// </summary>
    public void UpdateInfo(int playerLevel)
    {
        if (PlayerSystem.Instance.m_player.m_level >= playerLevel)
        {
            Obj_Lock.gameObject.SetActive(false);
        }
        else
        {
            Text_LockDes.text = UILocalize.Get("PropUpgrade_Player_Unlock", playerLevel);
            Obj_Lock.gameObject.SetActive(true);

        }
    }
}
