/*
 * Keeps the HUD's wave text current by re-reading the spawn manager every frame once Init has
 * supplied one; PvP and checkpoints whose difficulty is 0 show an infinity mark as the total.
 */
using UnityEngine;
using UnityEngine.UI;

// The wave count of the battle on the HUD ("current/total"; endless levels and PvP have no last wave).
public class BattleWaveInfo : MonoBehaviour
{
    public Text WaveText;

    Battle battle;
    SpawnManager spawnManager;

    public void Init(Battle battle, SpawnManager spawnManager)
    {
        this.battle = battle;
        this.spawnManager = spawnManager;
        Refresh();
    }

    void Update()
    {
        if (spawnManager != null)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        string total = spawnManager.TotalWave.ToString();
        if (battle.BattleInfo.IsPvp)
        {
            total = "∞";
        }
        else if (battle.BattleInfo.PveID != 0)
        {
            table.CheckPointDefine define = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID);
            if (define != null && define.Difficult == 0)
            {
                total = "∞";
            }
        }
        // CurWave is clamped at 0 and shown one-based, so -1 and 0 both read 1 and 2 reads 3.
        WaveText.text = string.Format("{0}/{1}", Mathf.Max(spawnManager.CurWave, 0) + 1, total);
    }
}
