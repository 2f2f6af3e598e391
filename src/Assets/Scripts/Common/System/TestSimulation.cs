using UnityEngine;

// The offline session's keyboard (GameApp adds it when Setting.OffLine): the hot-keys the GM console's help
// promises, ctrl+q hides or shows the UI and ctrl+w pauses or resumes the game (F1, the console itself, is
// GMSystem's). GmController disables it while the console is open, so typing there triggers nothing.
public class TestSimulation : MonoBehaviour
{
    public KeyCode m_key_hide_ui = KeyCode.Q;
    public KeyCode m_key_pause = KeyCode.W;

    public bool m_paused;
    private float m_time_scale = 1f;
    private Battle m_paused_battle;

    void Update()
    {
        bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        if (ctrl && Input.GetKeyDown(m_key_hide_ui))
        {
            ToggleUI();
        }
        if (ctrl && Input.GetKeyDown(m_key_pause))
        {
            TogglePause();
        }
    }

    // the whole UI canvas (the 3D scene stays)
    public void ToggleUI()
    {
        GameObject uiroot = GameObject.Find("UIRoot");
        Canvas canvas = uiroot != null ? uiroot.GetComponent<Canvas>() : null;
        if (canvas != null)
        {
            canvas.enabled = !canvas.enabled;
        }
    }

    // stops the clock, and the battle being played (so its frames stop even at a speed set by the HUD)
    public void TogglePause()
    {
        if (!m_paused)
        {
            m_paused = true;
            m_time_scale = Time.timeScale;
            Time.timeScale = 0;
            m_paused_battle = CurrentBattle();
            if (m_paused_battle != null)
            {
                m_paused_battle.Pause = true;
            }
        }
        else
        {
            m_paused = false;
            Time.timeScale = m_time_scale;
            if (m_paused_battle != null)
            {
                m_paused_battle.Pause = false;
                m_paused_battle = null;
            }
        }
    }

    static Battle CurrentBattle()
    {
        if (UIManager.Instance == null || !UIManager.Instance.IsOpened(UIPanel.Battle))
        {
            return null;
        }
        return UIManager.GetUI<BattleController>(UIPanel.Battle).battle;
    }
}
