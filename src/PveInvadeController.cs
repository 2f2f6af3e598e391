/*
 * Shows the preview panel for the current invasion checkpoint. Open reads the checkpoint id, map
 * and rewards from PveSystem, fills the level texts, reward icons, enemy icons (one per distinct
 * icon) and limit icons, then loads the map preview into m_map_touch. When no invasion is active
 * it fills only the level texts and stops. Open also hides the Main panel if it was showing, and
 * OnClickClose brings it back. Update runs every frame and switches between the reset countdown
 * and the gray fight button.
 */
using table;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SprotoType;
using Zalsatra;
using Sproto;

public class PveInvadeController : UIController
{
    public Text LevelNumber;
    public Text LevelName;
    public GameObject m_obj_loading;
    public PveMapUITouch m_map_touch;

    public Transform EnemyNodes;
    public CommonIcon EnemyNode;

    public Transform ItemNodes;
    public ItemIcon ItemNode;

    public Transform LimitNodes;
    public PveInvadeLimit LimitNode;

    public Button FightButton;
    public Button CloseButton;
    public Button FightGrayButton;

    public Text ResetTimeText;
    public GameObject BossFlag;
    public GameObject BossFlag1;

    /// <summary>
    /// Both are captured in Open so that OnClickFight can hand the same checkpoint and map to the
    /// EditTeam panel.
    /// </summary>
    private int pveId = 0;
    private MapInfo mapInfo;

    void Awake()
    {
        FightButton.onClick.AddListener(OnClickFight);
        CloseButton.onClick.AddListener(OnClickClose);

		// Initialised once here, before any Open passes m_map_touch to LoadMap.
		m_map_touch.Init ();
    }

    /// <summary>
    /// Set in Open when Main was active, so that OnClickClose reopens Main.
    /// </summary>
    private bool open_main = false;

    public override void Open()
    {
        base.Open();

        pveId = PveSystem.Instance.m_invade_pve_id;
        mapInfo = PveSystem.Instance.m_invade_map;

        // Gives the level, the name and the MapInfo that LoadMap uses at the end of Open.
        var pveInfo=ResManager.Config.GetCheckPointByid(pveId);
        m_obj_loading.SetActive(true);

        if (UIManager.GetUI(UIPanel.Main).gameObject.activeInHierarchy)
        {
            open_main = true;
            UIManager.Close(UIPanel.Main);
        }

        LevelNumber.text = UILocalize.Get("Pve_Checkpoint", pveInfo.Level);
        LevelName.text = UILocalize.Get(pveInfo.Name);

        // With m_invade_id at 0, only the texts are updated. Reward, enemy and limit nodes and the
        // map keep whatever an earlier Open left in them.
        if (PveSystem.Instance.m_invade_id == 0)
        {
            m_obj_loading.SetActive(false);
            return;
        }

        BossFlag.SetActive(mapInfo.InvadeBoss);
        BossFlag1.SetActive(mapInfo.InvadeBoss);

        List<ItemModel> itemList = PveSystem.Instance.m_invade_reward;
        // ClonePrefab is given the wanted count, and the loop then reads children 0..Count-1 by
        // index, so child order must match itemList order.
        UIManager.ClonePrefab(ItemNodes, ItemNode.gameObject, itemList.Count);
        for (int i = 0; i < itemList.Count; ++i)
        {
            ItemIcon item = ItemNodes.GetChild(i).GetComponent<ItemIcon>();
            item.UpdateIcon(itemList[i]);
        }

        List<MonsterDefine> enemyList = new List<MonsterDefine>();
        foreach (SheetInfo info in mapInfo.MapEnemyInfos.EnemyInfoList)
        {
            foreach (int id in info.MonsterID)
            {
                enemyList.Add(ResManager.Config.GetMonsterByid(id));
            }
        }

		// Enemies are merged by icon, and the first monster seen with a given icon is kept. For
		// example, monster ids 5, 5, 7 where 5 and 7 share one icon give a single enemy node.
		Dictionary<string,MonsterDefine> enemyListD = new Dictionary<string,MonsterDefine>();

		foreach (MonsterDefine m in enemyList)
		{
			if(enemyListD.ContainsKey(m.Icon))
				continue;
			enemyListD.Add(m.Icon,m);
		}

        UIManager.ClonePrefab(EnemyNodes, EnemyNode.gameObject, enemyListD.Count);
		// Walks the dictionary values in step with child indexes so that each distinct enemy fills
		// its own cloned node.
		int ei = 0;
		foreach (MonsterDefine m in enemyListD.Values)
        {
			CommonIcon enemy = EnemyNodes.GetChild(ei).GetComponent<CommonIcon>();
			enemy.Init(m.Icon, UILocalize.Get(m.Name), string.Empty);
			enemy.GetComponent<PokedexInfoButton>().Init(m.PokexdexId);
			ei++;
		}

        List<int> limitIDList = new List<int>();
        // Only the ConfigTableLimit entry supplies limit ids. Each Fix64 is cast through long to
        // int, so 12 becomes 12. If the entry is absent the list stays empty and no limit nodes
        // are shown.
        if (mapInfo.MapLimitInfos.LimitDataDic.ContainsKey(EnumLimitType.ConfigTableLimit))
        {
            List<Fix64> idList = mapInfo.MapLimitInfos.LimitDataDic[EnumLimitType.ConfigTableLimit].LimitPara;
            limitIDList = idList.ConvertAll<int>(x => (int)(long)x);
        }

        UIManager.ClonePrefab(LimitNodes, LimitNode.gameObject, limitIDList.Count);
        for (int i = 0; i < limitIDList.Count; ++i)
        {
            PveInvadeLimit item = LimitNodes.GetChild(i).GetComponent<PveInvadeLimit>();
            MapLimitDefine limit = ResManager.Config.GetMapLimitByID(limitIDList[i]);
            item.Init(limit);
        }

        UIManager.Instance.MapPveLoader.LoadMap(pveInfo.MapInfo, m_map_touch);

        m_obj_loading.SetActive(false);
    }

    public override void Close()
    {
        base.Close();

        // Clears the map that Open loaded through the same MapPveLoader.
        UIManager.Instance.MapPveLoader.ClearMap();
    }

    public override void OnClickEscape()
    {
        OnClickClose();
    }

    void OnClickFight()
    {
        UIManager.Open(UIPanel.EditTeam, BattleType.Pve,pveId,mapInfo);
    }

    void OnClickClose()
    {
        UIManager.Close(this);

        if (open_main)
        {
            UIManager.Open(UIPanel.Main);
        }
    }

    void Update()
    {

        // The countdown shows while the reset time is still ahead, or when it is 0. For example,
        // reset 1000 and now 940 give a formatted 60-second remaining time, and the gray button is
        // hidden. Once now reaches 1000 the text hides and the gray button shows.
        if (GameTime.GameSystemTime < PlayerSystem.Instance.m_player.m_invade_reset_time || PlayerSystem.Instance.m_player.m_invade_reset_time == 0)
        {
            ResetTimeText.gameObject.SetActive(true);
            FightGrayButton.gameObject.SetActive(false);
            ResetTimeText.text = UILocalize.Get("PVE_Intrusion_Tip_Time", Common.TimeShow(PlayerSystem.Instance.m_player.m_invade_reset_time - GameTime.GameSystemTime, true));
            // With a reset time of 0 the text object stays active but empty, and the gray button
            // stays hidden.
            if (PlayerSystem.Instance.m_player.m_invade_reset_time == 0)
            {
                ResetTimeText.text = string.Empty;
            }

        }
        else
        {
            ResetTimeText.gameObject.SetActive(false);
            FightGrayButton.gameObject.SetActive(true);

        }
    }
}
