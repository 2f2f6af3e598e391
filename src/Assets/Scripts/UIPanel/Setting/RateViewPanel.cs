/*
 * A rating dialog: the player picks one to five stars and submits. The dialog then hides and shows
 * a follow-up popup that depends on the platform and on whether the rating is at least four. The
 * chosen star count is saved to SaveManager's setting each time a star is clicked, and OpenView
 * redraws the saved count when the dialog opens. Submit stays disabled and grayed until a star is
 * picked in the current opening.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateViewPanel : MonoBehaviour
{
    public Button Button_Cancel;
    public Button Button_Submit;

    public Button Button_Star1;
    public Button Button_Star2;
    public Button Button_Star3;
    public Button Button_Star4;
    public Button Button_Star5;

    public Button Button_AndRateUp4_OK;
    public Button Button_AndRateDown4_OK;
    public Button Button_AndRateDown4_Cancel;

    public GameObject Obj_And_Rate_Up4;
    public GameObject Obj_And_Rate_Down4;
    public GameObject Obj_Ios_Rate_Up4;
    public GameObject Obj_Ios_Rate_Down4;   

    /// <summary>
    /// The star count picked in this session. OpenView does not reset it; it only redraws the stars
    /// from the saved RateStar.
    /// </summary>
    public int StarNumber = 0;

    /// <summary>
    /// The star objects are in order: index i-1 is star i.
    /// </summary>
    public List<GameObject> StarObjList = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        Button_Star1.onClick.AddListener(OnClickStar1);
        Button_Star2.onClick.AddListener(OnClickStar2);
        Button_Star3.onClick.AddListener(OnClickStar3);
        Button_Star4.onClick.AddListener(OnClickStar4);
        Button_Star5.onClick.AddListener(OnClickStar5);
        Button_Submit.onClick.AddListener(OnClickSubit);
        Button_Cancel.onClick.AddListener(OnClickCancel);

        Button_AndRateUp4_OK.onClick.AddListener(OnClickStarUp4OK);
        Button_AndRateDown4_OK.onClick.AddListener(OnClickStarDown4OK);
        Button_AndRateDown4_Cancel.onClick.AddListener(OnClickStarDown4Canel);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenView()
    {
        // Submit is disabled and grayed on every open, even when a saved rating is drawn below, so
        // the player has to click a star again before submitting.
        this.Button_Submit.enabled = false;
        UIManager.GrayTo(Button_Submit.GetComponent<Image>());
        this.gameObject.SetActive(true);

        // With 5 objects and a saved RateStar of 3, objects 0 to 2 are turned on and 3 to 4 are
        // turned off.
        for (int i = 1; i <= StarObjList.Count; i++)
        {
            if (i <= SaveManager.Instance.m_setting.RateStar)
            {
                StarObjList[i - 1].SetActive(true);
            }
            else
            {
                StarObjList[i - 1].SetActive(false);
            }
        }
    }

    private void OnClickStar1()
    {
        ShowStar(1);
    }

    private void OnClickStar2()
    {
        ShowStar(2);
    }

    private void OnClickStar3()
    {
        ShowStar(3);
    }

    private void OnClickStar4()
    {
        ShowStar(4);
    }

    private void OnClickStar5()
    {
        ShowStar(5);
    }

    /// <summary>
    /// Enables submit, lights the first number stars, and saves the count to the setting right
    /// away, so the rating is kept even if the player then cancels.
    /// </summary>
    private void ShowStar(int number)
    {
        this.Button_Submit.enabled = true;
        UIManager.GrayBack(Button_Submit.GetComponent<Image>());

        for (int i = 1; i <= StarObjList.Count; i++)
        {
            if (i <= number)
            {
                StarObjList[i - 1].SetActive(true);
            }
            else
            {
                StarObjList[i - 1].SetActive(false);
            }
        }
        StarNumber = number;
        SaveManager.Instance.m_setting.RateStar = StarNumber;
        SaveManager.Instance.Save();
    }

    private void OnClickCancel()
    {
        this.gameObject.SetActive(false);
    }

    private void OnClickSubit()
    {
        this.gameObject.SetActive(false);

        // A rating of 4 or 5 shows the "Up4" popup and anything lower shows the "Down4" popup. The
        // iOS or Android variant is chosen by Application.platform, and the other popup of the
        // same pair is hidden.
        if (StarNumber >= 4)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Obj_Ios_Rate_Down4.SetActive(false);
                Obj_Ios_Rate_Up4.SetActive(true);
            }
            else
            {
                Obj_And_Rate_Down4.SetActive(false);
                Obj_And_Rate_Up4.SetActive(true);
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Obj_Ios_Rate_Down4.SetActive(true);
                Obj_Ios_Rate_Up4.SetActive(false);
            }
            else
            {
                Obj_And_Rate_Down4.SetActive(true);
                Obj_And_Rate_Up4.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Every follow-up button first hides both popups for the current platform. On non-iPhone
    /// platforms this OK button also opens an external page with Application.OpenURL.
    /// </summary>
    private void OnClickStarUp4OK()
    {
        this.HideRateView();
        if (Application.platform ==RuntimePlatform.IPhonePlayer)
        {
           
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
        }
    }

    private void OnClickStarDown4OK()
    {
        this.HideRateView();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else
        {
        }
    }

    private void OnClickStarDown4Canel()
    {
        this.HideRateView();
    }

    /// <summary>
    /// Only the popups of the running platform are hidden, which matches those that OnClickSubit
    /// showed.
    /// </summary>
    private void HideRateView()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Obj_Ios_Rate_Down4.SetActive(false);
            Obj_Ios_Rate_Up4.SetActive(false);
        }
        else
        {
            Obj_And_Rate_Down4.SetActive(false);
            Obj_And_Rate_Up4.SetActive(false);
        }
    }
}
