/*
 * Fades in a background image on the loading screen. When the fade completes, it sets the output
 * resolution from the saved quality level and swaps the "main" scene for the "game" scene. Start
 * stores the native screen size in DeviceController. Update raises the image alpha each frame and
 * triggers the resolution change and scene load once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.EventSystems;


public class MainLoad : MonoBehaviour
{
    public RawImage m_bg;
    float m_fBgAlpha = 0;

    bool m_bAlreadyLoadMainScene = false;

    /// <summary>
    /// Cameras stay off from the end of the frame where the resolution is set until the end of the
    /// next frame, then every camera captured in the list is turned back on.
    /// </summary>
    IEnumerator setResolution(int width, int height, bool fullscreen)
    {
        Debug.Log("self SetResolution");
        //暂时关闭所有摄像机，否则会因为渲染到屏幕中间帧，导致黑屏
        yield return new WaitForEndOfFrame();
        Camera[] camlist = Camera.allCameras;
        foreach (Camera cam in camlist)
        {
            cam.enabled = false;
        }
        Screen.SetResolution(width,height,fullscreen);


        //恢复摄像机
        yield return new WaitForEndOfFrame();
        foreach (Camera cam in camlist)
        {
            cam.enabled = true;
        }
    }


    private void Awake() {
        m_bg.color = new Color(1f, 1f, 1f, 0f);
    }

    // Use this for initialization
    void Start ()
    {
        Debug.Log("分辨率是(" + Screen.width +  ":"+  Screen.height  + ")");
        DeviceController.s_ScreenWidth = Screen.width;
        DeviceController.s_ScreenHeight = Screen.height;
    }

    void Update()
    {
        if (!m_bAlreadyLoadMainScene)
        {
            // Alpha grows by elapsed seconds, so the fade from 0 to 1 takes about one second
            // whatever the frame rate.
            m_fBgAlpha += Time.deltaTime;
            m_bg.color = new Color(1f,1f,1f, m_fBgAlpha);

            if (m_fBgAlpha >= 1)
            {
                // Quality 3 keeps native size but caps the width at 1920, keeping the aspect
                // ratio; a 2560x1440 screen becomes 1920x1080. Quality 2 and lower use widths of
                // 1080 and 720, and the height is scaled with integer division, so 1920x1080 at
                // quality 2 gives 1080x607.
                if (SaveManager.Instance.m_setting.QualityLevel == 3)
                {
                    if (DeviceController.s_ScreenWidth > 1920)
                    {
                        StartCoroutine(setResolution(1920, Screen.height * 1920 / Screen.width, true));
                    }
                    else
                    {
                        StartCoroutine(setResolution(DeviceController.s_ScreenWidth, DeviceController.s_ScreenHeight, true));
                    }
                }
                else if (SaveManager.Instance.m_setting.QualityLevel == 2)
                {
                    StartCoroutine(setResolution(1080, Screen.height * 1080 / Screen.width, true));
                }
                else
                {
                    StartCoroutine(setResolution(720, Screen.height * 720 / Screen.width, true));
                }
                // Setting this flag stops further alpha updates and keeps the resolution change
                // and scene load from starting again on later frames.
                m_bAlreadyLoadMainScene = true;
                StartCoroutine(LoadMainScene());
            } 
        }
    }

    IEnumerator LoadMainScene()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync("game", LoadSceneMode.Additive);

        while (!op.isDone)
        {
            yield return null;
        }
        // The EventSystem is kept alive across the unload so UI input keeps working in the
        // additively loaded "game" scene.
        GameObject.DontDestroyOnLoad(UnityEngine.EventSystems.EventSystem.current.gameObject);
        SceneManager.UnloadSceneAsync("main");
    }

}
