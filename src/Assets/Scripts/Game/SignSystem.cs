/*
 * Runs the daily sign-in. CS_SignGet asks the server for the reward, and SC_GetReward either shows
 * a failure tip or grants the reward picked from the daily sign table through
 * GetSignItemId(CurrentSignId). CS_GetNextSignTime asks for the next sign timestamp, and
 * SC_NextSignTime stores the seconds left in NextUpdateTime, which Update counts down while
 * SignSymbol is set. CurrentSignId must hold the claimed day before the reward reply comes in.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignSystem : MonoBehaviour
{
    [HideInInspector]
    public  int CurrentSignId = 0;
    /// <summary>
    /// Set true after a granted reward and false after a failed one; it also controls the countdown
    /// in Update.
    /// </summary>
    public bool SignSymbol = false;
    [HideInInspector]
    public bool IsRepeatSign = false;
    public static SignSystem Instance;
    /// <summary>
    /// The countdown only runs while SignSymbol is set, and SC_NextSignTime overwrites it.
    /// </summary>
    public Fix64 NextUpdateTime = (Fix64)99999;

    public void Awake()
    {
        SignSystem.Instance = this;
    }

    public void Update()
    {
        if (SignSystem.Instance.SignSymbol)
            NextUpdateTime -= (Fix64)Time.deltaTime;
    }

    public void CS_SignGet()
    {
        SprotoType.SignGetReward.request send = new SprotoType.SignGetReward.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.SignGetReward.tag);
    }

    public void SC_GetReward(Sproto.SprotoTypeBase body)
    {
        SprotoType.SignGetReward.response response = (SprotoType.SignGetReward.response)body;
        EventController eventController = UIManager.GetUI<EventController>(UIPanel.Event);
        // Code 0 is the failure branch here: it shows the lost tip and shows the sign button
        // again. Every other code grants the reward.
        if ((int)response.code == 0)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Activity_Sign_Tip_Lost"));
            SignSymbol = false;
            eventController.SignView.ShowButton(true);
        }
        else
        {
            SignSymbol = true;
            int itemId = ResManager.Config.GetDailySignById(GetSignItemId(CurrentSignId)).ItemId;
            var itemdefine = ResManager.Config.GetItemByid(itemId);

            // A chest reward opens the Chest panel with the items the server sent. Any other item
            // is added locally, using the count from the daily sign table.
            if (itemdefine.item_type == (int)ItemType.ITEM_TYPE_CHEST)
            {
                Chest cheest = new Chest();
                List<Chest> chests = new List<Chest>();
                cheest.id = itemId;

                List<ItemModel> temp = new List<ItemModel>();
                for (int i = 0; i < response.items.Count; i++)
                {
                    ItemModel model = new ItemModel();
                    model.m_id = (int)response.items[i].id;
                    model.m_count = (int)response.items[i].count;
                    temp.Add(model);
                }
                cheest.items = temp;

                chests.Add(cheest);
                XTable win = new XTable();
                win["chests"] = chests;
                UIManager.Open(UIPanel.Chest, win);
            }
            else
            {
                int count = ResManager.Config.GetDailySignById(GetSignItemId(CurrentSignId)).Number;
                ItemSystem.Instance.AddItem(new ItemModel(itemdefine.id, count));
            }

            eventController.SignView.UpdateSignView(CurrentSignId);

        }
    }

    public void CS_GetNextSignTime()
    {
        SprotoType.SignGetTimestamp.request send = new SprotoType.SignGetTimestamp.request();
        send.uid = PlayerSystem.Instance.m_player.m_player_id;
        NetManager.Instance.SendToServer(send, (int)SprotoType.SignGetTimestamp.tag);
    }

    public void SC_NextSignTime(Sproto.SprotoTypeBase body)
    {
        SprotoType.SignGetTimestamp.response response = (SprotoType.SignGetTimestamp.response)body;
        Debug.Log((Fix64)((int)response.ts - GameTime.GameSystemTime));
        // Seconds until the next sign, such as ts 1000 at game time 400 giving 600.
        NextUpdateTime = (Fix64)((int)response.ts - GameTime.GameSystemTime);
    }

    /// <summary>
    /// 获取该签到需要的id
    /// </summary>
    public int GetSignItemId(int signid)
    {
        // Maps a sign count onto ids 1 to 60. Counts above 30 set IsRepeatSign and shift into 31
        // to 60. For example, 45 gives 45, 30 gives 30, 60 gives 60, 31 gives 31 and 0 gives 30.
        // IsRepeatSign is never reset here, so once it is set, a later count of 5 gives 35.
        int id = 0;

        if (signid/30f > 1)
            IsRepeatSign = true;

        if (signid % 30 == 0)
        {
            id = 30;
            if (IsRepeatSign)
                id = 60;
        }
        else
        {
            id = signid % 30;
            if (IsRepeatSign)
                id = id + 30;
        }
        return id;
    }
}
