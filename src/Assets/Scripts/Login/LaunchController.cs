/*
 * Startup screen where the user picks a server entry, a client version and offline, local config
 * and guide switches, then loads the main scene. The server index and version are kept in
 * PlayerPrefs and restored in Awake. Pressing start copies every choice into Setting and runs a
 * coroutine that loads the main scene additively, then unloads this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class LaunchController : MonoBehaviour
{
    public InputField VersionInput;
    public Toggle OfflineToggle;
    public Toggle LocalConfigToggle;
    public Toggle GuideToggle;
    public Button StartButton;
    public Dropdown IPInput;
    // Use this for initialization
    void Awake()
    {
        DeviceController.s_ScreenWidth = Screen.width;
        DeviceController.s_ScreenHeight = Screen.height;
        int ip = PlayerPrefs.GetInt("ip", 0);
        IPInput.value = ip;
        string version = PlayerPrefs.GetString("version", Setting.ClientVersion);
        // A stored version is replaced by the built-in one when CompareVersion returns true for
        // the pair.
        if (Common.CompareVersion(version, Setting.ClientVersion))
            version = Setting.ClientVersion;
        VersionInput.text = version;
        StartButton.onClick.AddListener(OnClickStart);
    }

    void OnClickStart()
    {
        // The server id is the option text up to its first space, so an option "3 Test" gives "3".
        Setting.ServerId = IPInput.options[IPInput.value].text.Split(' ')[0];
        Setting.ClientVersion = VersionInput.text;
        Setting.OffLine = OfflineToggle.isOn;
        Setting.NoCheckVersion = LocalConfigToggle.isOn;
        // The toggle means guide on, so it is inverted into CloseGuide.
        Setting.CloseGuide = !GuideToggle.isOn;
        PlayerPrefs.SetInt("ip", IPInput.value);
        PlayerPrefs.SetString("version", VersionInput.text);
        StartCoroutine(LoadMainScene());
        // Hiding the button stops a second click from starting another load.
        StartButton.gameObject.SetActive(false);
    }

    IEnumerator LoadMainScene()
    {
        var op = SceneManager.LoadSceneAsync("main", LoadSceneMode.Additive);
        while (!op.isDone)
            yield return null;
        // The event system is moved out of the launch scene before that scene is unloaded;
        // otherwise it would be destroyed with the scene.
        DontDestroyOnLoad(EventSystem.current.gameObject);
        SceneManager.UnloadSceneAsync("launch");
    }
}
