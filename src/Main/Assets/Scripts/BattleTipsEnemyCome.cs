/*
 * Shows the tip when a wave is announced and hides it when that wave starts or ShowSeconds later,
 * whichever comes first.
 */
using UnityEngine;

// The "enemies are coming" tip: shown when a wave is announced (WavePreStart), hidden when it starts.
public class BattleTipsEnemyCome : MonoBehaviour
{
    public float ShowSeconds = 2f;

    Battle battle;
    float hideTime;

    public void Init(BattleController battleController)
    {
        // Unhooks the previous battle's events before hooking the new one, so a second Init
        // neither leaves handlers on an old battle nor fires twice.
        if (battle != null)
        {
            battle.BattleEvent.WavePreStart -= OnWavePreStart;
            battle.BattleEvent.WaveStart -= OnWaveStart;
        }
        battle = battleController.battle;
        battle.BattleEvent.WavePreStart += OnWavePreStart;
        battle.BattleEvent.WaveStart += OnWaveStart;
        gameObject.SetActive(false);
    }

    void OnWavePreStart(int wave)
    {
        gameObject.SetActive(true);
        hideTime = Time.time + ShowSeconds;
    }

    void OnWaveStart(int wave)
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (Time.time >= hideTime)
        {
            gameObject.SetActive(false);
        }
    }
}
