using UnityEngine;
using UnityEngine.UI;
using table;

// The page that describes what the player picked in battle: an enemy, a tower, a hero, a hero skill being cast
// or a prop being used. BattleController hides it (OnclickGround) and calls OnHidden.
public class BattleInfoPage : MonoBehaviour
{
    public Image IconImage;
    public Text NameText;
    public Text LevelText;
    public Text DescText;

    void Show(string icon, string name, int level, string desc)
    {
        gameObject.SetActive(true);
        IconImage.sprite = UIManager.GetSprite(icon);
        NameText.text = Zalsatra.UILocalize.Get(name);
        LevelText.text = level > 0 ? level.ToString() : string.Empty;
        DescText.text = Zalsatra.UILocalize.Get(desc);
    }

    public void ShowEnemy(Monster monster)
    {
        if (monster == null)
        {
            return;
        }
        MonsterDefine define = monster.Prop.MonsterDefine;
        Show(define.Icon, define.Name, 0, define.Desc);
    }

    public void ShowTower(Tower tower)
    {
        if (tower == null)
        {
            return;
        }
        TowerDefine define = tower.Prop.TowerDefine;
        Show(define.Icon, define.Name, define.Level, define.Desc);
    }

    public void ShowHero(Hero hero)
    {
        if (hero == null)
        {
            return;
        }
        HeroDefine define = hero.Prop.HeroDefine;
        Show(define.Icon, define.Name, hero.Prop.Level, define.Desc);
    }

    public void ShowHeroSkill(ActiveSkillDefine skill, int level)
    {
        Show(skill.Icon, skill.Name, level, skill.Desc);
    }

    public void ShowProp(PropDefine prop, int level)
    {
        Show(prop.Icon, prop.Name, level, prop.Des);
    }

    public void OnHidden()
    {
    }
}
