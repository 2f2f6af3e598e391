using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using table;

// The hero of the card set on the result screen: its icon, level and experience bar; AddHeroExp fills the bar
// with the experience the battle gave (the hero's model is updated by the item the server grants, not here).
public class BattleEndHeroExp : MonoBehaviour
{
    public Image HeroIcon;
    public Text LevelText;
    public Text ExpText;
    public Slider ExpSlider;
    public float Seconds = 1f;

    HeroModel hero;
    HeroDefine define;
    int level;
    int exp;

    public void SetHero(HeroModel hero)
    {
        this.hero = hero;
        if (hero == null)
        {
            return;
        }
        define = ResManager.Config.GetHeroByid(hero.m_hero_id);
        level = hero.m_level;
        exp = hero.m_exp;
        HeroIcon.sprite = UIManager.GetSprite(define.Icon);
        Refresh(exp);
    }

    public void SetHeroVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public IEnumerator AddHeroExp(int add)
    {
        // A missing hero or define ends the coroutine at once, so a result screen with no hero
        // waits for nothing.
        if (hero == null || define == null)
        {
            yield break;
        }
        float shown = 0;
        int given = 0;
        while (given < add)
        {
            // unscaledDeltaTime keeps the bar moving while Time.timeScale is 0. Over Seconds the
            // sum reaches add: add 100, Seconds 1, 60 frames of about 0.0167 s each add roughly
            // 1.67 per frame.
            shown += add * Time.unscaledDeltaTime / Seconds;
            // Each frame gives at least 1 and never passes add. With given 3 and shown 3.4, step
            // is 1; with shown 9.8, step is 6.
            int step = Mathf.Min(add, Mathf.Max(given + 1, (int)shown)) - given;
            given += step;
            exp += step;
            int need = define.GetUpgradeExpByLevel(level);
            // need > 0 keeps a level with no upgrade cost from looping forever. At LevelMax the
            // experience stays in exp and is no longer spent on levels.
            while (need > 0 && exp >= need && level < define.LevelMax)
            {
                exp -= need;
                level++;
                need = define.GetUpgradeExpByLevel(level);
            }
            Refresh(exp);
            yield return null;
        }
    }

    void Refresh(int value)
    {
        int need = define.GetUpgradeExpByLevel(level);
        LevelText.text = level.ToString();
        ExpText.text = value + "/" + need;
        // A level with no upgrade cost, such as the last one, shows a full bar.
        ExpSlider.value = need > 0 ? (float)value / need : 1f;
    }
}
