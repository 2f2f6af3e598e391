/*
 * Drives the overlay that counts down to the next wave and lets the player start it early. Init
 * caches the battle and spawn manager and shows the initial start button. OnWavePreStart reopens
 * the plate and stores the frame at which the countdown began. Update turns
 * SpawnManager.SpawnWaveExprieTick into a progress fill and a seconds label, and OnWaveStart hides
 * the plate. Both buttons share one handler, which records a SpawnWave input in the battle record
 * instead of spawning directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleWavePlate : MonoBehaviour {
    public Image FightNowProgress;
    public Button FightNowButton;
    public Button StartButton;
    public Text FightNowText;
    public Text TimeText;

    Battle battle;
    BattleController battleController;
    SpawnManager spawnManager;
    int startFrameID;
    int wave;

    void Awake() {
        FightNowButton.onClick.AddListener(OnClickFightNow);
        StartButton.onClick.AddListener(OnClickFightNow);

    }

    public void Init(BattleController battleController) {
        this.battleController = battleController;
        battle = battleController.battle;
        spawnManager = battle.SpawnManager;
        FightNowProgress.fillAmount = 0;
        FightNowText.gameObject.SetActive(true);
        TimeText.gameObject.SetActive(false);
        StartButton.gameObject.SetActive(true);
        FightNowButton.gameObject.SetActive(false);
    }

    void OnClickFightNow() {
        // During auto play the click is ignored, so no input is recorded.
        if (battle.BattleInfo.IsAutoPlay) {
            return;
        }
        battle.BattleInfo.BattleRecord.Record(InputType.SpawnWave);
        gameObject.SetActive(false);

        // wave is the value stored by the latest OnWavePreStart. The start sound plays only for
        // wave 0.
        if (wave == 0) {
            AudioManager.Instance.PlaySound("start_war");
        }
        StartButton.gameObject.SetActive(false);
    }

    public void OnWavePreStart(int wave) {
        gameObject.SetActive(true);
        FightNowProgress.fillAmount = 0;
        startFrameID = battle.Frame;
        this.wave = wave;
    }

    public void OnWaveStart(int wave) {
        gameObject.SetActive(false);
        StartButton.gameObject.SetActive(false);
    }

    void Update() {
        // Before Init, spawnManager is null. An expire tick of 0 means no countdown is running. In
        // both cases nothing is updated.
        if (spawnManager == null) {
            return;
        }
        if (spawnManager.SpawnWaveExprieTick == 0) {
            return;
        }
        // Once the battle frame reaches the expire tick, the plate hides itself.
        if (spawnManager.SpawnWaveExprieTick <= battle.Frame) {
            gameObject.SetActive(false);
            return;
        }
        int leftTime = spawnManager.SpawnWaveExprieTick - battle.Frame;
        // Progress is measured from the frame stored in OnWavePreStart. For example, start 100,
        // expire 400 and frame 250 give 150 frames left of 300, so the fill is 0.5.
        int totalTime = spawnManager.SpawnWaveExprieTick - startFrameID;
        if (totalTime <= 0) {
            Debug.Log("tick error");
            return;
        }
        
        FightNowProgress.fillAmount = 1f - (float)leftTime / totalTime;

        FightNowText.gameObject.SetActive(false);
        TimeText.gameObject.SetActive(true);

        // Frames left times BattleDefine.FrameLen gives seconds. Values of 10 or more are shown as
        // a truncated whole number (12.7 shows "12"). Smaller values are shown with one decimal
        // (3.24 shows "3.2").
        float leftTimeF = (float)(leftTime * BattleDefine.FrameLen);
        if (leftTimeF >= 10) {
            TimeText.text = ((int)leftTimeF).ToString();
        }
        else {
            TimeText.text = string.Format("{0:F1}", leftTimeF);
        }
    }
}
