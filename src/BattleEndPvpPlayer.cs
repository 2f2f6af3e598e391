using UnityEngine;
using UnityEngine.UI;

// One player's card on the PvP replay result: name, medals, hero and whether that side won.
public class BattleEndPvpPlayer : MonoBehaviour
{
    public Text NameText;
    public Text MedalText;
    public Image HeroIcon;
    public GameObject WinMark;

    public void Init(Battle battle)
    {
        // With no battle the card keeps whatever it showed before.
        if (battle == null)
        {
            return;
        }
        BattleInfo info = battle.BattleInfo;
        NameText.text = info.Playerinfo.name;
        MedalText.text = info.Playerinfo.medal.ToString();
        HeroIcon.sprite = UIManager.GetSprite(battle.Hero.Prop.HeroDefine.Icon);
        // The mark shows only when this side's state is Win; every other state hides it.
        WinMark.SetActive(info.GameState == GameState.Win);
    }
}
