/*
 * Runs startup as a chain of stages. StartLoading sets the stage to Begin, and each NextStage call
 * advances the static m_current_stage one step and starts that stage's work, passing NextStage as
 * the completion callback. Offline mode and the no-version-check switch make the network and
 * version stages advance at once. The slider follows the stage number. The login buttons resume
 * the chain when automatic account login asks for a manual choice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingController : UIController
{
    /// <summary>
    /// Static, so the stage is shared through the type and outlives this panel; Update reads it
    /// every frame.
    /// </summary>
    public static LoadingStage        m_current_stage = default(LoadingStage);
    public Slider        m_slider_load;
    public Text          m_text_load_progress;
    public Text          m_text_data_ver;
    public Text          m_text_client_ver;
    public GameObject    m_obj_tips;
    public Text          m_text_tips;
    public GameObject    m_obj_login;
    public Button        m_button_guest;
    public Button        m_button_facebook;
    public Button        m_button_googleplay;

    void Start()
    {
        m_text_data_ver.text = string.Empty;
        m_button_guest.onClick.AddListener(OnclickGuest);
        m_button_facebook.onClick.AddListener(OnclickFaceBook);
        m_button_googleplay.onClick.AddListener(OnclickGooglePlay);
        m_slider_load.gameObject.SetActive(false);
    }

    void Update()
    {
        // The stage's ordinal divided by 11 sets the fill, so the slider moves an equal step per
        // stage.
        m_slider_load.value = (int)m_current_stage / 11f;
        if (m_text_load_progress.gameObject.activeInHierarchy)
        {
            // Guards the division: with a total of 0 the text is cleared. With 30 of 120 updates
            // done, the key is formatted with 25.
            if (ResManager.Instance.update_number_total > 0)
                m_text_load_progress.text = Zalsatra.UILocalize.Get(
                       "UI_Updata_Tips",
                       ResManager.Instance.update_number / (float)ResManager.Instance.update_number_total * 100f);
            else
                m_text_load_progress.text = string.Empty;
        }
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public void StartLoading()
    {
        m_slider_load.gameObject.SetActive(true);
        m_current_stage = LoadingStage.Begin;
        m_text_client_ver.text = string.Empty + Setting.ClientVersion;
        // Begin itself has no work; this call moves straight on to the stage after it.
        NextStage();
    }

    /// <summary>
    /// Increments the stage before switching on it, so each call handles the stage after the
    /// current one. Skipped stages call NextStage again directly, so several stages can pass in one
    /// call. A stage with no case here does nothing, and the chain stops there.
    /// </summary>
    void NextStage()
    {
        m_current_stage++;
        Debug.Log("Loading加载阶段:" + m_current_stage + "  " + Time.realtimeSinceStartup);
        switch (m_current_stage)
        {
            case LoadingStage.CreateConnect:
                if (Setting.OffLine)
                    NextStage();
                else
                    StartCoroutine(EnterCreateConnect());
                break;
            case LoadingStage.DataVersion:
                if (Setting.OffLine || Setting.NoCheckVersion)
                    NextStage();
                else
                    LoginManager.Instance.DataVersion(() => { NextStage(); });
                break;
            case LoadingStage.HttpCheckVersion:
                if (Setting.OffLine || Setting.NoCheckVersion)
                    NextStage();
                else
                    LoginManager.Instance.HttpCheckVersion(() => { NextStage(); });
                break;
            case LoadingStage.CheckVersion:
                if (Setting.OffLine || Setting.NoCheckVersion)
                    NextStage();
                else
                    LoginManager.Instance.CheckVersion(() => { NextStage(); });
                break;
            case LoadingStage.UpdateResources:
                if (Setting.OffLine || Setting.NoCheckVersion)
                    NextStage();
                else
                {
                    // The progress text is shown only during the update stage and hidden again in
                    // its completion callback.
                    m_text_load_progress.gameObject.SetActive(true);
                    ResManager.Instance.UpdateResources(() => { NextStage(); m_text_load_progress.gameObject.SetActive(false); });
                }
                break;
            case LoadingStage.LoadResources:
                // Runs in every mode; only the config load's callback advances the stage.
                ResManager.Instance.LoadAssetBundleMainfest();
                ResManager.Instance.LoadConfig(() => { NextStage(); });
                break;
            case LoadingStage.LoginAccount:
                // Calls Update directly so the slider and progress text are refreshed before login
                // starts.
                Update();
                if (Setting.OffLine)
                {
                    m_text_data_ver.text = string.Empty + Setting.DataVersion;
                    NextStage();
                }
                else
                {
                    m_text_data_ver.text = string.Empty + (Setting.NoCheckVersion ? Setting.DataVersion : LoginManager.Instance.DataList.version);
                    // Code 0 continues. Code 1 shows the login buttons and hides the slider so the
                    // player can pick an account type, and those handlers resume the chain. Any
                    // other code leaves the stage waiting.
                    AccountSystem.Instance.LoginAccount((int code) =>
                    {
                        if (code == 0)
                            NextStage();
                        else if (code == 1)
                        {
                            m_obj_login.SetActive(true);
                            m_slider_load.gameObject.SetActive(false);
                        }
                    });
                }
                break;
            case LoadingStage.LoadPlayer:
                if (Setting.OffLine)
                    NextStage();
                else
                    AccountSystem.Instance.LoadPlay(() => { NextStage(); });
                break;
            case LoadingStage.PreLoadRes:
                ResManager.Instance.TestLoadRes(() => { NextStage(); });
                break;
            case LoadingStage.EnterGame:
                if (Setting.OffLine)
                    PlayerSystem.Instance.TestLoad();
                Zalsatra.UILocalize.SetLanguage((Zalsatra.Localize_language)SaveManager.Instance.m_setting.Language);
                StartCoroutine(EnterGame());
                break;
        }
    }

    /// <summary>
    /// Waits one second, then polls the connection every half second with no time limit.
    /// </summary>
    IEnumerator EnterCreateConnect()
    {
        yield return new WaitForSeconds(1f);
        while (!NetManager.Instance.mNetClient.IsConnected())
            yield return new WaitForSeconds(0.5f);
        NextStage();
    }

    /// <summary>
    /// Each wait polls every half second without a timeout. Offline, the wait on the main panel's
    /// icons is skipped.
    /// </summary>
    IEnumerator EnterGame()
    {
        while (Zalsatra.UILocalize.load != Zalsatra.LoadStat.LoadFinish)
            yield return new WaitForSeconds(0.5f);

        PveSystem.Instance.LoadMap();
        while (!PveSystem.Instance.m_loaded_map)
            yield return new WaitForSeconds(0.5f);

        if (!Setting.OffLine)
            GuideManager.Instance.LoadGuide();
        UIManager.Open(UIPanel.Main);

        MainController main = UIManager.GetUI<MainController>(UIPanel.Main);
        while (!main.LoadedIcon && !Setting.OffLine)
            yield return new WaitForSeconds(0.5f);

        UIManager.Close(UIPanel.Loading);
        PveSystem.Instance.ReconectBattle();

        if (!Setting.OffLine)
            GuideManager.Instance.StartGuide();

        // Finished is set only after every step above, so code watching the stage can tell that
        // loading has ended.
        m_current_stage = LoadingStage.Finished;
    }

    /// <summary>
    /// Saves account type 0 before retrying login. On code 1 the login buttons return, but unlike
    /// the automatic path the slider stays visible.
    /// </summary>
    void OnclickGuest()
    {
        m_obj_login.SetActive(false);
        m_slider_load.gameObject.SetActive(true);
        SaveManager.Instance.m_setting.AccountType = 0;
        SaveManager.Instance.Save();
        AccountSystem.Instance.LoginAccount((int code) =>
        {
            if (code == 0)
                NextStage();
            else if(code == 1)
                m_obj_login.SetActive(true);
        });
    }

    /// <summary>
    /// Hides the buttons and starts the platform login; nothing in this method advances the stage.
    /// </summary>
    void OnclickFaceBook()
    {
        m_obj_login.SetActive(false);
        m_slider_load.gameObject.SetActive(true);
        AccountSystem.Instance.LoginFacebook();
    }

    void OnclickGooglePlay()
    {
        m_obj_login.SetActive(false);
        m_slider_load.gameObject.SetActive(true);
        AccountSystem.Instance.LoginGooglePlay();
    }
}
