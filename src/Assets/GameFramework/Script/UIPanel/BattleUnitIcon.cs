using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using table;

// A tower of a player's card set in the PvP battle log: its icon, name, and the level its tech had in that battle.
public class BattleUnitIcon : MonoBehaviour
{
    public Image IconImage;
    public Text NameText;
    public Text LevelText;

    public void Init(int towerId, List<SprotoType.rep.Tech> techs)
    {
        TowerDefine tower = ResManager.Config.GetTowerByid(towerId);
        if (tower == null)
        {
            return;
        }
        IconImage.sprite = UIManager.GetSprite(tower.Icon);
        NameText.text = Zalsatra.UILocalize.Get(tower.Name);
        long level = 0;
        if (techs != null)
        {
            foreach (SprotoType.rep.Tech tech in techs)
            {
                TechDefine define = ResManager.Config.GetTechByTechType((int)tech.type);
                if (define != null && define.TowerType == tower.TowerType)
                {
                    level = tech.level;
                    break;
                }
            }
        }
        LevelText.text = level > 0 ? level.ToString() : string.Empty;
    }
}
