/*
 * Shows one entry in the battle wave list: its wave number against the total, a cooldown fill that
 * tracks the time left until the wave starts, and one BattleWaveIcon for each distinct monster
 * icon with its count still to spawn. Init must run before Update, because Update reads the battle
 * and the totalTime captured in Init. The owner forwards spawn events to OnSpawnMonster. That
 * method counts the matching icon down and reports whether every icon's count has reached zero or
 * below.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleWaveList : MonoBehaviour {

    public GameObject CDBg;
    public Image CDIcon;
    public Text WaveText;
    public GameObject IconGo;
    public HorizontalOrVerticalLayoutGroup layeroutGroup;

    Battle battle;
    int waveID;
    List<BattleWaveIcon> waveIcons;

    /// <summary>
    /// Seconds until this wave starts, read once in Init. Update divides the live remaining time by
    /// it to get the fill.
    /// </summary>
    float totalTime;

    public void Init(Battle battle, BattleWaveInfo battleWaveInfo, int wave, int totalWave, bool nextWave, SheetInfo waveDefine) {
        this.gameObject.name = "wave" + wave;
        this.battle = battle;
        waveID = wave;
        totalTime = (float)battle.SpawnManager.GetWaveStartLeftTime(wave);
        waveIcons = new List<BattleWaveIcon>();
        string totalWaveS = totalWave.ToString();
        // A non-PvP checkpoint battle whose definition has Difficult 0 shows an endless total. A
        // PvP battle does the same.
        if (!battle.BattleInfo.IsPvp && battle.BattleInfo.PveID != 0) {
            table.CheckPointDefine pveDefine = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID);
            if (pveDefine != null && pveDefine.Difficult == 0) {
                totalWaveS = "∞";
            }
        }
        if (battle.BattleInfo.IsPvp) {
            totalWaveS = "∞";
        }
        // wave is zero-based, so wave 0 with a total of 5 shows "1/5".
        WaveText.text = string.Format("{0}/{1}", wave + 1, totalWaveS);

        // 需要显示的小兵
        Dictionary<string, int> activeMonsterCount = new Dictionary<string, int>();
        Dictionary<string, table.MonsterDefine> md = new Dictionary<string, table.MonsterDefine>();
        // Entries that share an Icon merge into one counter. For example, entries of 3 × Count 2
        // and 1 × Count 4 on the same icon give that icon 10. md keeps the last definition seen
        // for each icon. MonsterNumber is read at the same index as MonsterID, so it must be at
        // least as long.
        for (int i = 0; i < waveDefine.MonsterID.Count; i++) {
            int monsterID = waveDefine.MonsterID[i];
            table.MonsterDefine monsterDefine = ResManager.Config.GetMonsterByid(monsterID);
            int count = waveDefine.MonsterNumber[i] * monsterDefine.Count; 
            if (activeMonsterCount.ContainsKey(monsterDefine.Icon)) {
                activeMonsterCount[monsterDefine.Icon] += count;
            }
            else {

                activeMonsterCount[monsterDefine.Icon] = count;
            }
            md[monsterDefine.Icon] = monsterDefine;
        }
        // One icon child is cloned from IconGo for each distinct monster icon and is explicitly
        // activated.
        foreach (KeyValuePair<string, int> pair in activeMonsterCount) {
            BattleWaveIcon icon = XUtility.AddChild(layeroutGroup.gameObject, IconGo).GetComponent<BattleWaveIcon>();
            icon.gameObject.SetActive(true);
            icon.Init(pair.Key, pair.Value, battle, md[pair.Key], waveDefine);
            waveIcons.Add(icon);
        }

        SetStyle(nextWave);
    }

    public void SetStyle(bool nextWave) {
        nextWave = true;
        GetComponent<Image>().color = nextWave ? new Color(0f, 0, 0, 0.6f) : new Color(1, 0.5294118f, 0, 0.7843137f);
        foreach (var item in waveIcons) {
            item.GetComponent<CanvasGroup>().alpha = nextWave? 0.6f : 1f;
        }
    }

    void Update() {
        Fix64 wsLeftTime = battle.SpawnManager.GetWaveStartLeftTime(waveID);
        // The fill stays full once the start time has passed. It also stays full while CurWave is
        // -1 in a non-PvP battle.
        if (wsLeftTime <= Fix64.Zero || (battle.SpawnManager.CurWave == -1 && !battle.BattleInfo.IsPvp)) {
            CDIcon.fillAmount = 1;
        }
        else {
            CDIcon.gameObject.SetActive(true);
            // The fill rises as time runs out. With totalTime 10 and 4 seconds left, it is 1 - 0.4
            // = 0.6.
            CDIcon.fillAmount = 1 - (float)wsLeftTime / totalTime;
        }
    }

    public void OnWaveStart(int wave) {
    }

    // 返回值表示该wave是否已经刷完
    public bool OnSpawnMonster(int waveID, int groupID, int monsterID) {
        if (waveID != this.waveID) {
            return false;
        }
        table.MonsterDefine monsterDefine = ResManager.Config.GetMonsterByid(monsterID);
        bool found = false;
        foreach (var item in waveIcons) {
            if (item.strIcon == monsterDefine.Icon) {
                found = item.DecCount();
                break;
            }
        }
        if (!found){
            return false;
        }

        if (found) {
            foreach (var item in waveIcons) {
                if (item.countValue > 0) {
                    return false;
                }
            }
        }

        return true;
    }
}
