/*
 * Drives the invite panel. The player can view, share or copy their own invite code, enter another
 * player's code to bind to them, and see tiered rewards earned from players bound to them.
 * UpdateInfo builds the reward icons once from the player's invite reward records and files them
 * by reward type into three dictionaries keyed by grade. CheckShowReward then picks the single
 * visible icon for each type. ShowTipsRed lights the red marker while any icon is claimable, and
 * closing the panel makes the main UI recheck its own markers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InvitationController : MonoBehaviour
{
    public GameObject Obj_Invitation;
    public GameObject Obj_InviteCode;
    public GameObject Obj_InviteBind;
    public GameObject Obj_TipsRed;
    public Button Button_SelfCode;
    public Button Button_New;
    public Button Button_InputCode;
    public Button Button_InputCodeCancel;
    public Button Button_Share;
    public Button Button_ShareCancel;
    public Button Button_Ok;
    public Button Button_Copy;
    public Text Text_Code;
    //邀请人个数
    public Text Text_InviteInfo;
    public Text Text_InviteInfo_1;
    //绑定人个数
    public Text Text_AreadyBindFriend;
    public InputField Input_Code;

    /// <summary>
    /// Every reward icon cloned by UpdateInfo. Once this is non-empty, UpdateInfo stops rebuilding
    /// icons, and ShowTipsRed scans it for claimable rewards.
    /// </summary>
    public List<BindFriendRewardIcon> RewardList = new List<BindFriendRewardIcon>();

    /// <summary>
    /// Icons keyed by reward grade, one dictionary per reward type. CheckShowReward reads keys 1 to
    /// Count, so the grades for a type must run from 1 upward with no gaps, or its indexer throws.
    /// </summary>
    public Dictionary<int, BindFriendRewardIcon> RewardFriendNumDic = new Dictionary<int, BindFriendRewardIcon>();
    public Dictionary<int, BindFriendRewardIcon> RewardFriendLvDic = new Dictionary<int, BindFriendRewardIcon>();
    public Dictionary<int, BindFriendRewardIcon> RewardHeroNumDic = new Dictionary<int, BindFriendRewardIcon>();

    public BindFriendRewardIcon RewardModel;

    public GameObject Obj_AlreadyBind;
    //绑定我的人数量
    public int BindFriendCount = 0;
    //绑定我的人，账号等级达到的数量
    public int BindFriendLvCount = 0;
    //绑定我的人，英雄达到的数量
    public int BindFriendHeroCount = 0;
    public BindFriendWillGetIcon IconModel;
    /// <summary>
    /// Set after the preview icons for the configured bind reward are cloned, so repeated
    /// UpdateInfo calls do not clone them again.
    /// </summary>
    bool DoOnce;
    void Start()
    {
        // Kept hidden until ShowTipsRed finds a claimable reward.
        Obj_TipsRed.gameObject.SetActive(false);
        Button_SelfCode.onClick.AddListener(OnClickButton_SelfCode);
        Button_New.onClick.AddListener(OnClickButton_New);
        Button_InputCode.onClick.AddListener(OnClickButton_InputCode);
        Button_InputCodeCancel.onClick.AddListener(OnClickButton_InputCodeCancel);
        Button_Share.onClick.AddListener(OnClickButton_Share);
        Button_ShareCancel.onClick.AddListener(OnClickButton_ShareCancel);
        Button_Ok.onClick.AddListener(OnClickButton_Ok);
        Button_Copy.onClick.AddListener(OnClickButton_Copy);
    }

    void Update()
    {
       
    }
    /// <summary>
    /// Leaving the panel asks the main UI to rerun its marker check, so its markers reflect any
    /// change made here.
    /// </summary>
    void OnDisable()
    {
        MainController mainUI = UIManager.GetUI<MainController>(UIPanel.Main);
        mainUI.CheckTipsStatus();
    }
    /// <summary>
    /// Builds the reward icons only on a call where RewardList is still empty; later calls just
    /// refresh the red marker. BindFriendCount is the number of m_InviteInfos entries, and the
    /// other two counts are entries whose level or hero number reaches the configured threshold.
    /// For example, levels 5, 12 and 20 against a threshold of 10 give BindFriendLvCount 2. The
    /// counts are set inside the loop over reward records, so with no records they keep their
    /// previous values.
    /// </summary>
    public void UpdateInfo()
    {
        if (RewardList.Count == 0)
        {
            for (int i = 0; i < PlayerSystem.Instance.m_player.m_InviteRewardInfos.Count; i++)
            {
                BindFriendCount = PlayerSystem.Instance.m_player.m_InviteInfos.Count;
                int friendLvCount = 0;
                int friendHeroCount = 0;
                foreach (var im in PlayerSystem.Instance.m_player.m_InviteInfos.Values)
                {
                    if (im.level >= ResManager.Config.GetCommon().BindFriendLevel)
                    {
                        friendLvCount++;
                    }
                    if (im.heroNumber >= ResManager.Config.GetCommon().BindFriendOwnHeroNumber)
                    {
                        friendHeroCount++;
                    }
                }
                BindFriendLvCount = friendLvCount;
                BindFriendHeroCount = friendHeroCount;
            }
            Text_AreadyBindFriend.text = Zalsatra.UILocalize.Get("Activity_Recruit_Tip_Award", BindFriendCount);
            Text_InviteInfo.text = Zalsatra.UILocalize.Get("Activity_Recruit_Info_Share_3", ResManager.Config.GetCommon().BindFirendLimitLv);
            Text_InviteInfo_1.text = Zalsatra.UILocalize.Get("Activity_Recruit_Info_Share_3", ResManager.Config.GetCommon().BindFirendLimitLv);
            // The template stays hidden, and each clone is hidden too until CheckShowReward
            // chooses which one to show.
            RewardModel.gameObject.SetActive(false);


            for (int i = 0; i < PlayerSystem.Instance.m_player.m_InviteRewardInfos.Count; i++)
            {
                var d = PlayerSystem.Instance.m_player.m_InviteRewardInfos[i];
                BindFriendRewardIcon icon = UIManager.CloneChildren<BindFriendRewardIcon>(RewardModel);
                icon.UpdateInfo((EnumRewardType)d.rewardType, (int)d.rewardGrade, (int)d.rewardStatus);
                icon.gameObject.SetActive(false);
                RewardList.Add(icon);
                // A record of any other type still joins RewardList but no dictionary, so it can
                // light the red marker yet is never shown. A second record with the same type and
                // grade makes Add throw.
                switch ((EnumRewardType)d.rewardType)
                {
                    case EnumRewardType.PlayerNumber:
                        RewardFriendNumDic.Add((int)d.rewardGrade, icon);
                        break;
                    case EnumRewardType.PlayerLevel:
                        RewardFriendLvDic.Add((int)d.rewardGrade, icon);
                        break;
                    case EnumRewardType.HeroNumber:
                        RewardHeroNumDic.Add((int)d.rewardGrade, icon);
                        break;
                    default:
                        break;
                }
            }
            CheckShowReward(RewardFriendNumDic, EnumRewardType.PlayerNumber);
            CheckShowReward(RewardFriendLvDic, EnumRewardType.PlayerLevel);
            CheckShowReward(RewardHeroNumDic, EnumRewardType.HeroNumber);
        }
        ShowTipsRed();
        if (DoOnce == false)
        {
            IconModel.gameObject.SetActive(false);
            // BindFriendReward is a flat list of id and count pairs: entries 0 and 1 form the
            // first item, entries 2 and 3 the second. A list of 5 entries yields 2 icons and
            // ignores the last entry.
            for (int i = 0; i < ResManager.Config.GetCommon().BindFriendReward.Count / 2; i++)
            {
                BindFriendWillGetIcon icon = UIManager.CloneChildren<BindFriendWillGetIcon>(IconModel);
                ItemModel m = new ItemModel();
                m.m_id = ResManager.Config.GetCommon().BindFriendReward[i * 2];
                m.m_count = ResManager.Config.GetCommon().BindFriendReward[i * 2 + 1];
                icon.Init(m);
            }
            DoOnce = true;
        }
    }

    /// <summary>
    /// Shows at most one icon per type: the lowest grade whose Status is 0, or the highest grade
    /// once every grade has Status 1. For grades 1 to 3 with statuses 1, 0, 0, grade 2 shows; with
    /// 1, 1, 1, grade 3 shows. A status other than 0 or 1 counts as neither, so statuses 1 and 2
    /// show nothing.
    /// </summary>
    public void CheckShowReward(Dictionary<int, BindFriendRewardIcon> dic,EnumRewardType type)
    {
        for (int i = 1; i <= dic.Count; i++)
        {
            dic[i].gameObject.SetActive(false);
        }
        int finishedIconIndex = 0;
        for (int i = 1; i <= dic.Count; i++)
        {
            if (dic[i].Status == 1)
            {
                finishedIconIndex++;
            }
        }
        for (int i = 1; i <= dic.Count; i++)
        {
            if (dic[i].Status == 0)
            {
                dic[i].gameObject.SetActive(true);
                break;
            }
        }
        //如果所有的都完成了，并且有完成数量了
        if (finishedIconIndex == dic.Count)
        {
            // Covers the empty dictionary, where the finished count and Count are both 0 and key 0
            // is absent.
            if(dic.ContainsKey(finishedIconIndex))
            dic[finishedIconIndex].gameObject.SetActive(true);
        }
    }

    void OnClickButton_SelfCode()
    {
        // The own code is revealed only from BindFriendViewAppearLv upward; below it, a tip names
        // the level needed.
        if (PlayerSystem.Instance.m_player.m_level >= ResManager.Config.GetCommon().BindFriendViewAppearLv)
        {
            Text_Code.text = PlayerSystem.Instance.m_player.m_InviteCode;
            Obj_InviteCode.SetActive(true);
        }
        else
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Activity_Recruit_LevelOpen_Tip", ResManager.Config.GetCommon().BindFriendViewAppearLv));
        }
    }
    void OnClickButton_New()
    {
        // The already-bound marker is optional, hence the null check.
        if (Obj_AlreadyBind != null)
        {
            Obj_AlreadyBind.SetActive(PlayerSystem.Instance.m_player.m_BindStatus);
        }
        if (PlayerSystem.Instance.m_player.m_BindStatus == true) //已经绑定了
        {
            Obj_InviteBind.SetActive(true);
        }
        else 
        {

            // An unbound player may open the code input only while at or below BindFirendLimitLv.
            if (PlayerSystem.Instance.m_player.m_level <= ResManager.Config.GetCommon().BindFirendLimitLv)
                Obj_Invitation.SetActive(true);
            else
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Activity_Recruit_Level_Tip", ResManager.Config.GetCommon().BindFirendLimitLv));
        }
    }
    void OnClickButton_InputCode()
    {
        // Above the limit the click does nothing and the input panel stays open.
        if (PlayerSystem.Instance.m_player.m_level <= ResManager.Config.GetCommon().BindFirendLimitLv)
        {
            // Concatenating with an empty string turns a null text into an empty string. The panel
            // then closes without waiting for the bind reply.
            string code = Input_Code.text + "";
            PlayerSystem.Instance.CS_BindFriend(code);
            Obj_Invitation.SetActive(false);
        }
    }
    void OnClickButton_InputCodeCancel()
    {
        Obj_Invitation.SetActive(false);
    }
    void OnClickButton_Share()
    {
        ShareManager.Ins.ShareText(PlayerSystem.Instance.m_player.m_InviteCode);
        Debug.Log("分享+" + PlayerSystem.Instance.m_player.m_InviteCode);
    }
    void OnClickButton_ShareCancel()
    {
        Obj_InviteCode.SetActive(false);
    }
    void OnClickButton_Ok()
    {
        Obj_InviteBind.SetActive(false);
    }
    void OnClickButton_Copy()
    {
        Debug.Log("code:" + PlayerSystem.Instance.m_player.m_InviteCode);
        UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Activity_Recruit_Button_Copy"));
        XCopyStr.CopyText(PlayerSystem.Instance.m_player.m_InviteCode);
    }

    /// <summary>
    /// Shows the marker and returns true at the first icon whose CanGet is set. Otherwise the
    /// marker is left hidden and the method returns false, which is always the result while
    /// RewardList is empty.
    /// </summary>
    public bool ShowTipsRed()
    {
        Obj_TipsRed.gameObject.SetActive(false);
        for (int i = 0; i < RewardList.Count; i++)
        {
            if (RewardList[i].CanGet)
            {
                Obj_TipsRed.gameObject.SetActive(true);
                return true;
            }
        }
        return false;
    }
}
