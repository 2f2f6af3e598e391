/*
 * Displays one referral reward tier and its claim state. UpdateInfo looks up the tier in
 * BindFriendRewardDefine by rewardGrade and uses status to decide which button to show. For an
 * unclaimed tier, it compares the InvitationController's matching counter with AllNum to decide
 * whether Get is usable, then fills in the title, icon and amount. Pressing Get sends a claim
 * request through PlayerSystem and registers SureGetReward as its callback. SureGetReward marks
 * the tier claimed in the controller's dictionary and refreshes the controller's reward list and
 * tips.
 */
using UnityEngine;
using UnityEngine.UI;

public class BindFriendRewardIcon : MonoBehaviour
{
    public InvitationController InvitateCtl;
    public Image Image_Icon;
    public Text Text_Number;
    public Text Text_Title;
    public Button Button_Get;
    public Button Button_CanNotGet;

    /// <summary>
    /// Kept from the last UpdateInfo call so that SureGetReward knows which dictionary and key to
    /// update.
    /// </summary>
    public EnumRewardType RewardType;
    public int RewardGrade;
    public int Status;
    /// <summary>
    /// True only when the tier is unclaimed and its threshold is met. It is set false again on a
    /// claim.
    /// </summary>
    public bool CanGet;

    void Start ()
    {
        Button_Get.onClick.AddListener(OnclickButtonGet);
        Button_CanNotGet.onClick.AddListener(OnclickButtonNotGet);
    }
	
    void Update ()
    {
	    
	}

    public void UpdateInfo(EnumRewardType rewardType, int rewardGrade, int status)
    {
        RewardType = rewardType;
        RewardGrade = rewardGrade;
        Status = status;
        CanGet = false;
        table.BindFriendRewardDefine rewardDefine = ResManager.Config.GetBindFriendRewardById(rewardGrade);

        //判断2个按钮
        if (status == 0)
        {
            // Status 0 means unclaimed, so the Get button shows. Each reward type compares its own
            // controller counter with AllNum. Below the threshold, the button component is
            // disabled and grayed.
            Button_CanNotGet.gameObject.SetActive(false);
            Button_Get.gameObject.SetActive(true);

            switch (rewardType)
            {
                case EnumRewardType.PlayerNumber:
                    if (InvitateCtl.BindFriendCount < rewardDefine.AllNum)
                    {
                        Button_Get.enabled = false;
                        UIManager.GrayTo(Button_Get.GetComponent<Image>());
                    }
                    else
                    {
                        CanGet = true;
                    }
                    break;
                case EnumRewardType.PlayerLevel:
                    if (InvitateCtl.BindFriendLvCount < rewardDefine.AllNum)
                    {
                        Button_Get.enabled = false;
                        UIManager.GrayTo(Button_Get.GetComponent<Image>());
                    }
                    else
                    {
                        CanGet = true;
                    }
                    break;
                case EnumRewardType.HeroNumber:
                    if (InvitateCtl.BindFriendHeroCount < rewardDefine.AllNum)
                    {
                        Button_Get.enabled = false;
                        UIManager.GrayTo(Button_Get.GetComponent<Image>());
                    }
                    else
                    {
                        CanGet = true;
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Any nonzero status is treated as already claimed, so only Button_CanNotGet shows,
            // and its click only logs.
            Button_CanNotGet.gameObject.SetActive(true);
            Button_Get.gameObject.SetActive(false);
        }

        //表格数据
        switch (rewardType)
        {
            case EnumRewardType.PlayerNumber:
                Text_Title.text = Zalsatra.UILocalize.Get("Activity_Recruit_Tip_Award1", rewardDefine.AllNum);

                // Each reward array holds the item id at index 0 and the amount at index 1. The
                // item definition for that id supplies the icon sprite.
                int itemId = rewardDefine.FriendNumReward[0];
                Image_Icon.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid(itemId).Icon); 
                Text_Number.text = rewardDefine.FriendNumReward[1].ToString(); 
                break;
            case EnumRewardType.PlayerLevel:
                Text_Title.text = Zalsatra.UILocalize.Get("Activity_Recruit_Tip_Award2", rewardDefine.AllNum, ResManager.Config.GetCommon().BindFriendLevel);

                int itemId2 = rewardDefine.LevelReward[0];
                Image_Icon.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid(itemId2).Icon);
                Text_Number.text = rewardDefine.LevelReward[1].ToString(); 
                break;
            case EnumRewardType.HeroNumber:
                Text_Title.text = Zalsatra.UILocalize.Get("Activity_Recruit_Tip_Award3", rewardDefine.AllNum, ResManager.Config.GetCommon().BindFriendOwnHeroNumber);

                int itemId3 = rewardDefine.HeroNumReward[0];
                Image_Icon.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid(itemId3).Icon);
                Text_Number.text = rewardDefine.HeroNumReward[1].ToString(); 
                break;
            default:
                break;
        }
    }

    void OnclickButtonGet()
    {
        CSGetReward();
        // SureGetReward is assigned as PlayerSystem's RewardGetCallBack and replaces any earlier
        // callback. The icon pressed last therefore receives the next invocation.
        PlayerSystem.Instance.RewardGetCallBack = SureGetReward;
    }

    void SureGetReward()
    {
        Button_CanNotGet.gameObject.SetActive(true);
        Button_Get.gameObject.SetActive(false);
        CanGet = false;

        //判断是哪个领取
        switch (RewardType)
        {
            case EnumRewardType.PlayerNumber:
                // Status 1 marks the tier claimed in the controller's own data, and
                // CheckShowReward is then given the matching dictionary and type. RewardGrade must
                // be a key of that dictionary.
                InvitateCtl.RewardFriendNumDic[RewardGrade].Status = 1;
                InvitateCtl.CheckShowReward(InvitateCtl.RewardFriendNumDic, EnumRewardType.PlayerNumber);
                break;
            case EnumRewardType.PlayerLevel:
                InvitateCtl.RewardFriendLvDic[RewardGrade].Status = 1;
                InvitateCtl.CheckShowReward(InvitateCtl.RewardFriendLvDic, EnumRewardType.PlayerLevel);
                break;
            case EnumRewardType.HeroNumber:
                InvitateCtl.RewardHeroNumDic[RewardGrade].Status = 1;
                InvitateCtl.CheckShowReward(InvitateCtl.RewardHeroNumDic, EnumRewardType.HeroNumber);
                break;
            default:
                break;
        }

        InvitateCtl.ShowTipsRed();
    }

    void OnclickButtonNotGet()
    {
        Debug.Log("不能领取奖励");
    }

    public void CSGetReward()
    {
        // Sends the claim request for this tier's grade and reward type.
        PlayerSystem.Instance.CS_GetBindReward(RewardGrade, RewardType);
    }
}
