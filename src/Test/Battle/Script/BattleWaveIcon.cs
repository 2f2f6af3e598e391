using UnityEngine;
using UnityEngine.UI;
using table;

// One kind of monster in a wave of the wave list: its icon and how many are still to come.
public class BattleWaveIcon : MonoBehaviour
{
    public Image IconImage;
    public Text CountText;

    public string strIcon;
    public int countValue;

    public void Init(string icon, int count, Battle battle, MonsterDefine monsterDefine, SheetInfo waveDefine)
    {
        strIcon = icon;
        countValue = count;
        IconImage.sprite = UIManager.GetSprite(icon);
        CountText.text = countValue.ToString();
    }

    // one of them has come; false when none was left
    public bool DecCount()
    {
        if (countValue <= 0)
        {
            return false;
        }
        countValue--;
        CountText.text = countValue.ToString();
        return true;
    }
}
