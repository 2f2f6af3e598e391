/*
 * A language button: clicking it stores its m_type as the language setting, saves it and reloads
 * the level through GameApp.ReloadLevel. When m_type is already the current language, nothing is
 * saved and no reload happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLanguage : MonoBehaviour
{
    /// <summary>
    /// Set per button in the Inspector; English is used when no other language is set.
    /// </summary>
    public LanguageType m_type = LanguageType.English;

    // Use this for initialization
    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(Onclick);
    }

    private void Onclick()
    {
        if (SaveManager.Instance.m_setting.Language != m_type)
        {
            SaveManager.Instance.m_setting.Language = m_type;
            SaveManager.Instance.Save();
            GameApp.ReloadLevel();
        }
    }
}
