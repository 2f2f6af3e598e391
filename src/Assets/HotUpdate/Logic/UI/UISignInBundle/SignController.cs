/*
 * Drives a 30-day sign-in panel. It builds one SignIcon per day from a template across three rows
 * and marks each day as claimed, claimable or upcoming against the current day. Update polls
 * SignSystem's countdown; at zero it requests the next sign time and, if today was already
 * claimed, advances CurrentSignId and refreshes the view. The sign button requests the reward and
 * greys itself out. Hiding the panel makes the main panel recheck its tip markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SignController : MonoBehaviour
{


    public SignIcon Model;

    public Transform Transform11_20;

    public Transform Transform21_30;

    public Text Text_AlreadySignDay;

    public Button Button_Sign;
  
    public int ViewSignId ;

    public GameObject Obj_TipsRed;


    /// <summary>
    /// Filled once by InitView and reused by every later UpdateSignView.
    /// </summary>
    List<SignIcon> SignList = new List<SignIcon>();
   

    private void Awake()
    {
        Button_Sign.onClick.AddListener(OnClickSign);
    }

    // Use this for initialization
    void Start()
    {
        Obj_TipsRed.gameObject.SetActive(false); 

    }

    // Update is called once per frame
    void Update()
    {

        if (SignSystem.Instance.NextUpdateTime <= Fix64.Zero)
        {
            // Parking the countdown at a large value keeps this block from firing again on the
            // next frame while the next sign time is requested.
            SignSystem.Instance.NextUpdateTime = (Fix64)99999;
            SignSystem.Instance.CS_GetNextSignTime();
            // SignSymbol is treated throughout as "current day already claimed". When it is set at
            // expiry, a new day starts: the flag is cleared, the id advances and the button is
            // re-enabled.
            if (SignSystem.Instance.SignSymbol)
            {
                SignSystem.Instance.SignSymbol = false;
                SignSystem.Instance.CurrentSignId++;
                UpdateSignView(SignSystem.Instance.CurrentSignId);
                ShowButton(true);
            }
        }
    }

    #region update
    public void UpdateSignView(int signId)
    {
        // GetSignDay maps the id into 1..30 and can set IsRepeatSign before InitView reads it.
        ViewSignId = GetSignDay(signId);
        Model.gameObject.SetActive(false);

        if (SignList.Count == 0)
        {
            InitView(SignSystem.Instance.IsRepeatSign);
            UpdateView(ViewSignId);
        }
        else
        {
            UpdateView(ViewSignId);
        }
        // The red tip shows while the current day is unclaimed.
        if (!SignSystem.Instance.SignSymbol)
        {
            Obj_TipsRed.gameObject.SetActive(true); 
        }
        else 
        {
            Obj_TipsRed.gameObject.SetActive(false); 
        }
     
    }
    /// <summary>
    /// Both branches are the same apart from an offset of 0 or 30. With isRepeat, ids run 31..60:
    /// 41..50 go under Transform11_20, 51..60 under Transform21_30, and 31..40 are not reparented.
    /// </summary>
    void InitView(bool isRepeat)
    {
        int repeat = 0;
        ShowButton(!SignSystem.Instance.SignSymbol);
        if (isRepeat) repeat = 30;
        for (int i = 1 + repeat; i <= 30 + repeat; i++)
        {
            if (repeat == 30)
            {
                SignIcon clone = UIManager.CloneChildren<SignIcon>(Model);
                if (i > (10 + repeat) && i <= (20 + repeat))
                {
                    clone.transform.SetParent(Transform11_20);
                }
                else if (i > (20 + repeat))
                {
                    clone.transform.SetParent(Transform21_30);
                }
                clone.InitSignInfo(i);
                SignList.Add(clone);
            }
            else
            {
                SignIcon clone = UIManager.CloneChildren<SignIcon>(Model);
                if (i > 10 && i <= 20)
                {
                    clone.transform.SetParent(Transform11_20);
                }
                else if (i > 20)
                {
                    clone.transform.SetParent(Transform21_30);
                }
                clone.InitSignInfo(i);
                SignList.Add(clone);
            }
        }
    }
    void UpdateView(int viewSignId)
    {
        for (int i = 0; i < SignList.Count; i++)
        {
            // Days are compared rather than ids, so icons 31..60 line up with the view day.
            // Example: with viewSignId 5, days 1–4 show Get, day 5 shows Get or Reach, and days
            // 6–30 show Approach.
            if (GetSignDay(SignList[i].SignId) < viewSignId)
            {
                SignList[i].SetIconStatus(EnumSignType.Get);
            }
            else if (GetSignDay(SignList[i].SignId) == viewSignId)
            {
                if (SignSystem.Instance.SignSymbol)
                {
                    SignList[i].SetIconStatus(EnumSignType.Get);
                }
                else
                {
                    SignList[i].SetIconStatus(EnumSignType.Reach);
                }
            }
            else
            {
                SignList[i].SetIconStatus(EnumSignType.Approach);
            }
        }
        Text_AlreadySignDay.text = Zalsatra.UILocalize.Get("Activity_Day_Tip", viewSignId);

    }

    /// <summary>
    /// Examples: 30 gives 30, 31 gives 1, 45 gives 15, 60 gives 30, and 0 gives 30. Any id above 30
    /// sets IsRepeatSign to true; nothing here sets it back to false.
    /// </summary>
    public int GetSignDay(int signid)
    {
        int day = 0;
        if (signid / 30f > 1)
        {
            SignSystem.Instance.IsRepeatSign = true;
        }
        if (signid % 30 == 0)
        {
            day = 30;
        }
        else
        {
            day = signid % 30;
        }
        return day;
    }
    void OnClickSign()
    {
        if (!SignSystem.Instance.SignSymbol)
        {
            SignSystem.Instance.CS_SignGet();
            // The button is greyed at once, without waiting for the sign request to complete.
            ShowButton(false);
        }
    }

    /// <summary>
    /// Disabling the Button component stops clicks while the greyed image stays visible.
    /// </summary>
    public void ShowButton(bool symbol)
    {
        if (symbol)
        {
            UIManager.GrayBack(Button_Sign.GetComponent<Image>());
            Button_Sign.enabled = true;
        }
        else
        {
             UIManager.GrayTo(Button_Sign.GetComponent<Image>());
             Button_Sign.enabled = false;
        }
    }
    #endregion

    void OnDisable()
    {
        // Runs whenever this panel is disabled, so the main panel's tips reflect the latest sign
        // state.
        MainController _sy = UIManager.GetUI<MainController>(UIPanel.Main);
        _sy.CheckTipsStatus();
    }
}
