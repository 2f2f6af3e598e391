/*
 * Drives the settings panel: audio toggles, graphics quality, account binding, language and
 * shortcuts to other panels. Start wires every button once and shows the saved quality, while Open
 * re-reads the player id, audio flags and binding state each time the panel appears. Quality goes
 * through two steps: OnclickQuality preselects a toggle from the saved level, then
 * OnclickQualityOK stores the chosen level, saves it and starts a resolution change. Binding
 * results come back through AccountSystem callbacks that pick a localized tip by result code.
 */
using DG.Tweening;
using Zalsatra;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingController : UIController
{
    #region unity common
    public Text m_text_player_id;
    public Button m_button_music;
    public GameObject m_obj_music_on;
    public GameObject m_obj_music_off;
    public Button m_button_sound;
    public GameObject m_obj_sound_on;
    public GameObject m_obj_sound_off;
    public Button m_button_achi;
    public Button m_button_rank;
    public Button m_button_rename;
    public Button m_button_language;
    public Button m_button_rate;
    public Button m_button_fackbook;
    public GameObject m_button_fackbook_loged;
    public Button m_button_googleplay;
    public GameObject m_button_googleplay_loged;
    public Button m_button_back_login;
    public Button m_button_help;
    public Button m_button_feedback;
    public Button m_button_cancel_setting;

    public GameObject m_obj_language;
    public Button m_button_lan_cancel;

    public Button m_button_quality;
    public Text m_text_quality;
    public GameObject m_window_Quality;
    public Button m_button_qualityOk;
    public Toggle m_toggle_qualityHigh;
    public Toggle m_toggle_qualityMedium;
    public Toggle m_toggle_qualityLow;

    public Button Button_Rate;

    #endregion
    #region unity event
    /// <summary>
    /// Runs once for the component's life, so listeners are added only once even when the panel is
    /// opened many times; the quality label is set here from the saved level.
    /// </summary>
    void Start()
    {
        m_button_music.onClick.AddListener(OnclickMusic);
        m_button_sound.onClick.AddListener(OnclickSound);
        m_button_rename.onClick.AddListener(() =>
        {
            UIManager.Open(UIPanel.Rename);
        });

        m_button_language.onClick.AddListener(() =>
        {
            m_obj_language.SetActive(true);
        });
        m_button_lan_cancel.onClick.AddListener(() =>
        {
            m_obj_language.SetActive(false);
        });

       m_button_achi.onClick.AddListener(() =>
       {
           PlatformServiceManager.Ins.ShowAchi();
       });
       m_button_rank.onClick.AddListener(() =>
       {
           PlatformServiceManager.Ins.ShowRank();
       });

        m_button_fackbook.onClick.AddListener(OnclickFackbook);
        m_button_googleplay.onClick.AddListener(OnclickGooglePlay);
        m_button_back_login.onClick.AddListener(OnclickBackLogin);
        m_button_help.onClick.AddListener(OnclickHelp);
        m_button_quality.onClick.AddListener(OnclickQuality);
        m_button_qualityOk.onClick.AddListener(OnclickQualityOK);
        m_button_cancel_setting.onClick.AddListener(() => 
        {
            UIManager.Close(this);
        });

        Button_Rate.onClick.AddListener(ShowRateView);

        updateQualityButtonText();
    }
    public override void Open()
    {
        base.Open();

        // Open runs on every show, so the id, audio state and bind buttons always reflect the
        // current state, and the language sub-window starts closed.
        m_text_player_id.text = PlayerSystem.Instance.m_player.m_player_id + "";

        RefreshMusicSound();
        RefreshBindButton();

        m_obj_language.SetActive(false);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }
    #endregion

    #region  button click
    /// <summary>
    /// Flips the shared AudioManager flag, then redraws so the on and off markers stay mutually
    /// exclusive.
    /// </summary>
    void OnclickMusic()
    {
        AudioManager.Instance.m_battle_music_on = !AudioManager.Instance.m_battle_music_on;
        RefreshMusicSound();
    }
    void OnclickSound()
    {
        AudioManager.Instance.m_battle_sound_on = !AudioManager.Instance.m_battle_sound_on;
        RefreshMusicSound();
    }

    void RefreshMusicSound()
    {
        m_obj_music_on.SetActive(AudioManager.Instance.m_battle_music_on);
        m_obj_music_off.SetActive(!AudioManager.Instance.m_battle_music_on);
        m_obj_sound_on.SetActive(AudioManager.Instance.m_battle_sound_on);
        m_obj_sound_off.SetActive(!AudioManager.Instance.m_battle_sound_on);
    }

    void ShowRateView()
    {
        // Hands off to the rate view owned by the main panel, then closes settings so the rate
        // view is not covered.
        MainController mainController = UIManager.GetUI<MainController>(UIPanel.Main);
        mainController.RateView.OpenView();
        UIManager.Close(this);
    }
   
    void OnclickHelp()
    {
        UIManager.Instance.OpenHelp("HelpLink");
    }

    void OnclickQuality()
    {
        // Level 3 preselects High, 2 selects Medium, and any other value selects Low.
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            m_toggle_qualityHigh.GetComponent<Toggle>().isOn = true;
            m_toggle_qualityMedium.GetComponent<Toggle>().isOn = false;
            m_toggle_qualityLow.GetComponent<Toggle>().isOn = false;
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            m_toggle_qualityHigh.GetComponent<Toggle>().isOn = false;
            m_toggle_qualityMedium.GetComponent<Toggle>().isOn = true;
            m_toggle_qualityLow.GetComponent<Toggle>().isOn = false;
        }
        else
        {
            m_toggle_qualityHigh.GetComponent<Toggle>().isOn = false;
            m_toggle_qualityMedium.GetComponent<Toggle>().isOn = false;
            m_toggle_qualityLow.GetComponent<Toggle>().isOn = true;
        }
        m_window_Quality.SetActive(true);
    }

	/// <summary>
	/// Coroutine: waits for the end of the frame, disables every camera, applies the resolution,
	/// waits one more frame, then re-enables the same cameras. The camera array is captured before
	/// the change, so a camera created in between is not touched.
	/// </summary>
	IEnumerator setResolution (int width, int height, bool fullscreen) {
        Debug.Log("self SetResolution");
        yield return new WaitForEndOfFrame();
        Camera[] camlist = Camera.allCameras;
        foreach (Camera cam in camlist) {
                cam.enabled = false;
        }
        Screen.SetResolution(width, height, fullscreen);
        yield return new WaitForEndOfFrame();
        foreach (Camera cam in camlist) {
                cam.enabled = true;
        }
	}
    void OnclickQualityOK()
    {
        Debug.Log("quality ok");
        // High keeps the device width up to 1920; wider devices drop to 1920 and keep the current
        // aspect ratio. On a 2560x1440 screen: 1440*1920/2560 = 1080, giving 1920x1080.
        if (m_toggle_qualityHigh.GetComponent<Toggle>().isOn)
        {
            Debug.Log("quality ok 3");
            SaveManager.Instance.m_setting.QualityLevel = 3;
            if(DeviceController.s_ScreenWidth > 1920){
                Debug.Log("quality ok 31");
                // Multiplying before dividing keeps integer precision; dividing first would give
                // 1440/2560 = 0.
                StartCoroutine (setResolution (1920, Screen.height * 1920 / Screen.width, true));
            }else{
                Debug.Log("quality ok 32");
                Debug.Log("size : " + DeviceController.s_ScreenWidth + ", "+ DeviceController.s_ScreenHeight);
                StartCoroutine (setResolution (DeviceController.s_ScreenWidth, DeviceController.s_ScreenHeight, true));
            }
        }
        else if (m_toggle_qualityMedium.GetComponent<Toggle>().isOn)
        {
            Debug.Log("quality ok 2");
            SaveManager.Instance.m_setting.QualityLevel = 2;
          	// Medium fixes the width at 1080. On 2560x1440: 1440*1080/2560 = 607 after integer
          	// truncation, giving 1080x607.
          	StartCoroutine (setResolution (1080, Screen.height * 1080 / Screen.width, true));
        }
        else
        {
            Debug.Log("quality ok 1");
            SaveManager.Instance.m_setting.QualityLevel = 1;
            // Low fixes the width at 720. On 2560x1440 that gives 720x405.
            StartCoroutine (setResolution (720, Screen.height * 720 / Screen.width, true));
        }

        // Persists the level right away; the resolution coroutine is still running at this point.
        SaveManager.Instance.Save();

        updateQualityButtonText();

        m_window_Quality.SetActive(false);
    }

    private void updateQualityButtonText()
    {
        string qualityStr = string.Empty;

        // Level 1 shows Low, 2 shows Medium, and any other value shows High.
        if (SaveManager.Instance.m_setting.QualityLevel == 1)
        {
            qualityStr = UILocalize.Get("UI_Setting_Graphics_Low");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            qualityStr = UILocalize.Get("UI_Setting_Graphics_Medium");
        }
        else
        {
            qualityStr = UILocalize.Get("UI_Setting_Graphics_High");
        }
        // The localized template is passed back into Get as the key, with the level name as its
        // argument.
        string text = UILocalize.Get(UILocalize.Get("UI_Setting_Graphics"), qualityStr);
        m_text_quality.text = text;
    }

    void OnclickFackbook()
    {
        // Code 0 shows the success tip and loads the player's own texture into the main panel
        // icon. Codes -1 to -4 each show their own tip, and any other code shows nothing.
        AccountSystem.Instance.BindFaceBook(code =>
        {
            if (code == 0)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_1"));
                FriendSystem.Instance.m_me.OnTextureLoad(texture =>
                {
                    MainController mainController = UIManager.GetUI<MainController>(UIPanel.Main);
                    mainController.m_image_icon.texture = texture;
                });
            }
            else if (code == -1)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_2"));
            }
            else if (code == -2)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_3"));
            }
            else if (code == -3)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_4"));
            }
            else if (code == -4)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_5"));
            }
        });
    }

    void OnclickGooglePlay()
    {
        // Same code scheme as the Facebook binding, with the same tips for 0 and -2 but different
        // tips for -1, -3 and -4. Success does not update the icon here.
        AccountSystem.Instance.BindGooglePlay(code =>
        {
            if (code == 0)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_1"));
            }
            else if (code == -1)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_6"));
            }
            else if (code == -2)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_3"));
            }
            else if (code == -3)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_7"));
            }
            else if (code == -4)
            {
                UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Bind_Tip_8"));
            }
        });
    }
    void OnclickBackLogin()
    {
        // Login info is cleared before the reload, so the reloaded level starts without the stored
        // login.
        AccountSystem.Instance.ClearLoginInfo();
        GameApp.ReloadLevel();
    }

    public void RefreshBindButton()
    {
        // An AccountType of 1 always shows Facebook as bound, whatever LoginFB holds; otherwise
        // any nonzero LoginFB counts as bound.
        if (SaveManager.Instance.m_setting.AccountType == 1)
        {
            m_button_fackbook.gameObject.SetActive(false);
            m_button_fackbook_loged.SetActive(true);
        }
        else
        {
            m_button_fackbook.gameObject.SetActive(SaveManager.Instance.m_setting.LoginFB == 0);
            m_button_fackbook_loged.SetActive(SaveManager.Instance.m_setting.LoginFB != 0);
        }

        // An AccountType of 2 shows Google Play as bound and enables achievements and rank.
        // Otherwise a nonzero LoginGP shows the bound marker, but achievements and rank appear
        // only when LoginGP is exactly 1; for example, LoginGP = 2 shows bound with both buttons
        // hidden.
        if (SaveManager.Instance.m_setting.AccountType == 2)
        {
            m_button_googleplay.gameObject.SetActive(false);
            m_button_googleplay_loged.SetActive(true);
            m_button_achi.gameObject.SetActive(true);
            m_button_rank.gameObject.SetActive(true);
        }
        else
        {
            m_button_googleplay.gameObject.SetActive(SaveManager.Instance.m_setting.LoginGP == 0);
            m_button_googleplay_loged.SetActive(SaveManager.Instance.m_setting.LoginGP != 0);
            m_button_achi.gameObject.SetActive(SaveManager.Instance.m_setting.LoginGP == 1);
            m_button_rank.gameObject.SetActive(SaveManager.Instance.m_setting.LoginGP == 1);
        }
    }
    #endregion
}
