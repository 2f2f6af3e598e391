using UnityEngine;
using UnityEngine.UI;

// One player of a PvP battle on the HUD: name and hero life.
public class BattlePvpPlayer : MonoBehaviour
{
    public Text NameText;
    public Text HPText;
    public Slider HPSlider;

    public void Init(Battle battle)
    {
        if (battle == null)
        {
            return;
        }
        NameText.text = battle.BattleInfo.Playerinfo.name;
        RefreshHP(battle.Hero.Prop.Life, battle.Hero.Prop.MaxLife);
    }

    public void RefreshHP(int life, int maxLife)
    {
        HPText.text = string.Format("{0}/{1}", life, maxLife);
        HPSlider.value = maxLife > 0 ? (float)life / maxLife : 0f;
    }
}
