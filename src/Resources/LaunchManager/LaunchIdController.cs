/*
 * Sets up a launch screen for picking an account ID before the game starts. Start records the
 * screen size, and wires three buttons to fixed IDs 1, 2 and 3 and an enter button to a typed ID.
 * Every path ends in EnterGame. EnterGame saves the ID as account data and then swaps this launch
 * scene for the "main" scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LaunchIdController : MonoBehaviour
{
    public InputField m_input;

    public Text m_text_tips;

    public Button m_button_enter;

    public Button m_button_basic;

    public Button m_button_intermediate;

    public Button m_button_high;

    private void Start()
    {
        DeviceController.s_ScreenWidth = Screen.width;
        DeviceController.s_ScreenHeight = Screen.height;
        m_button_basic.onClick.AddListener(() =>
        {
            EnterGame(1);
        });
        m_button_intermediate.onClick.AddListener(() =>
        {
            EnterGame(2);
        });
        m_button_high.onClick.AddListener(() =>
        {
            EnterGame(3);
        });
        m_button_enter.onClick.AddListener(() =>
        {
            int id;
            // Only a whole number is accepted after trimming spaces, so " 42 " gives 42 and "-5"
            // also passes. Text like "4a" leaves the field as it is and shows the tip instead.
            if(int.TryParse(m_input.text.Trim(),out id))
            {
                EnterGame(id);
                return;
            }
            else
            {
                m_text_tips.text = "输入有误,请输入数字!";
            }
        });
    }

    void EnterGame(int account_id)
    {
        XTable table= new XTable();
        table["UserId"] = account_id;
        table["CheckString"] = "auditcheckstring";

        // The account table is written before the scene load starts, so the persistent file
        // already exists when the next scene begins.
        XFile.CreatePersisitentFile("AccountInfo.data", table.ToString());

        StartCoroutine(LoadMainScene());
    }

    System.Collections.IEnumerator LoadMainScene()
    {
        var op = SceneManager.LoadSceneAsync("main", LoadSceneMode.Additive);

        while (!op.isDone)
        {
            yield return null;
        }
        // The current EventSystem is kept across the unload so the loaded scene still gets UI
        // input once "launch_id" is removed.
        GameObject.DontDestroyOnLoad(UnityEngine.EventSystems.EventSystem.current.gameObject);
        SceneManager.UnloadSceneAsync("launch_id");
    }
}
