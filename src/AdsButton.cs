/*
 * Shows a rewarded-ad button only when an ad can play, and on click plays the ad and queues a
 * cooldown cut for one worker item. Update polls ad readiness about once a second and shows or
 * hides Obj_Button. For tech and prop types it also needs a working item with upgrade time left.
 * Every frame it hides the button once the player's ad count reaches the configured limit. A click
 * stores a callback on the shared AdsController that calls CS_ReduceWorkerCD with TypeId.
 */
using Polymer;
using Zalsatra;
using UnityEngine;
using UnityEngine.UI;


public class AdsButton : MonoBehaviour
{
    [HideInInspector]
    public Button Button_AdsPlay;
    public Image Image_Button;

    [HideInInspector]
    public Text TextTime;
    public EnumAdsCdDownType AdsCdDownType;
    public int TypeId;

    private bool AdsReady = false;
    private bool SymbolOnce = false;   //仅在初始化时继承一次
    public GameObject Obj_Button;
    /// <summary>
    /// Starts at 1, so the first readiness poll comes about one second after the object goes live.
    /// </summary>
    private float CountDownTime = 1f;

    // Start is called before the first frame update
    void Start()
    {
        if (Button_AdsPlay != null)
        {
            Button_AdsPlay.onClick.AddListener(OnClickButtonAdsPlay);
        }

    }

    // Update is called once per frame
    void Update()
    {
        CountDownTime -= Time.deltaTime;
        //设计间隔，以免consuming过强
        if (CountDownTime < 0)
        {
            // Reset to 1 rather than adding 1, so any overshoot is dropped; a value of -0.02
            // becomes 1.
            CountDownTime = 1f;
            //调用小Ad是否已经准备好pub
            AdsReady = PolyADSDK.isRewardReady();

            //如果未ready，按钮设置为不可见；
            if (!AdsReady)
            {
                Obj_Button.gameObject.SetActive(false);
            }
            else
            {
                Obj_Button.gameObject.SetActive(true);
            }


            //显示speedUp tech forging按钮的逻辑
            if (AdsCdDownType == EnumAdsCdDownType.tech)
            {
                // For tech and prop types this overrides the readiness result. The button shows
                // only if an item is working, its LeftUpgradeTime is above 0 and an ad is ready;
                // with LeftUpgradeTime 0 it is hidden even when an ad is ready.
                if (WorkerSysten.Instance.GetWorkingTech(TypeId) != null)
                {
                    if (WorkerSysten.Instance.GetWorkingTech(TypeId).LeftUpgradeTime > 0 && AdsReady)
                    {
                        Obj_Button.gameObject.SetActive(true);
                    }
                    else
                        Obj_Button.gameObject.SetActive(false);
                }
                else
                    Obj_Button.gameObject.SetActive(false);
            }

            if (AdsCdDownType == EnumAdsCdDownType.prop)
            {
                if (WorkerSysten.Instance.GetWorkingProp(TypeId) != null)
                {
                    if (WorkerSysten.Instance.GetWorkingProp(TypeId).LeftUpgradeTime > 0 && AdsReady)
                    {
                        Obj_Button.gameObject.SetActive(true);
                    }
                    else
                        Obj_Button.gameObject.SetActive(false);
                }
                else
                    Obj_Button.gameObject.SetActive(false);
            }
        }

        // Runs on the first frame that config exists; SymbolOnce then stops the label being
        // rebuilt every frame.
        if (ResManager.Config != null && SymbolOnce == false)
        {
            var allTime = ResManager.Config.GetCommon().ADReduceTime;
            TextTime.text = UILocalize.Get(Common.TimeShow(allTime, true));
            SymbolOnce = true;
        }

        // This runs every frame, outside the one-second block, so it hides the button again right
        // after a poll shows it. With a limit of 5 and a count of 5, the button stays hidden.
        if (ResManager.Config != null && PlayerSystem.Instance.m_player.m_ads_limit >= ResManager.Config.GetCommon().ADTimesLimit)
        {
            Obj_Button.gameObject.SetActive(false);
        }
    }


    public void InitButtonData(int id)
    {
       // The next poll picks up the new id.
       TypeId = id;

    }
    #region Operate
    /// <summary>
    /// 小广告播放
    /// </summary>
    private void OnClickButtonAdsPlay()
    {
        Debug.Log("点击广告播放按钮" + AdsCdDownType.ToString());
        // This value comes from the last poll, so it can be up to about a second old.
        if (AdsReady)
        {
            PolyADSDK.showRewardAd(AdsCdDownType.ToString());

            switch (AdsCdDownType)
            {
                // The none type plays the ad but queues no reward.
                case EnumAdsCdDownType.none:
                    break;
                case EnumAdsCdDownType.prop:
                    ReduceCDByPropID();
                    Debug.Log("Prop");
                    break;
                case EnumAdsCdDownType.tech:
                    ReduceCDByTechID();
                    Debug.Log("Tech");
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 广告观看胜利后执行的参数输入
    /// </summary>
    public void ReduceCDByPropID()
    {
        // Overwrites any earlier action on the shared controller. The lambda reads TypeId and
        // AdsCdDownType when it runs, not when it is assigned.
        AdsController.Instance.Action_AdsButton = () =>
        {
            Debug.Log("ReduceCDByPropID()");
            WorkerSysten.Instance.CS_ReduceWorkerCD(TypeId, AdsCdDownType);
        };
    }
    /// <summary>
    /// 广告观看胜利后执行的参数输入
    /// </summary>
    public void ReduceCDByTechID()
    {
        AdsController.Instance.Action_AdsButton = () =>
        {
            Debug.Log("ReduceCDByTechID()");
            WorkerSysten.Instance.CS_ReduceWorkerCD(TypeId, AdsCdDownType);
        };
    }
    #endregion
}
