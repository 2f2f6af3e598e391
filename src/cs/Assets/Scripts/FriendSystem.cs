/*
 * Keeps the friend list. LoadFriends fills m_me from FBManager and starts
 * FBManager.Ins.LoadFriends with LoadFriendData as its callback; that method requests game data
 * for the account ids currently keyed in m_friends. SCGetFriendsInfo stores the returned data,
 * indexes friends by player id, marks the list loaded and runs the listeners queued through
 * OnFriendLoaded. Nothing in this class adds entries to m_friends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SprotoType;
using Sproto;


public class FriendSystem : MonoBehaviour
{
    public static FriendSystem Instance;
    public bool m_loaded = false;
    public FriendModel m_me = new FriendModel(AccountType.Local, string.Empty, string.Empty);

    //friend dic account -> player
    public Dictionary<string, FriendModel> m_friends = new Dictionary<string, FriendModel>();
    /// <summary>
    /// Filled only from server responses, so it holds only friends the server returned.
    /// </summary>
    public Dictionary<int, FriendModel> m_friend_player_id = new Dictionary<int, FriendModel>();

    private UnityEvent on_loaded = new UnityEvent();

    public void Awake()
    {
        FriendSystem.Instance = this;
        // PlayerSystem.Instance must already be set when this Awake runs, or this line throws.
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    private void OnPlayerLoad()
    {

    }

    /// <summary>
    /// Runs the action at once if friends are loaded; otherwise it queues the action until
    /// SCGetFriendsInfo.
    /// </summary>
    public void OnFriendLoaded(UnityAction action)
    {
        if (m_loaded)
        {
            action();
        }
        else
        {
            on_loaded.AddListener(action);
        }
    }

    public void LoadFriends()
    {
        m_me.m_account_id = FBManager.Ins.m_user_id;
        m_me.m_account_name = FBManager.Ins.m_me_name;
        m_me.m_account_type = AccountType.Facebook;
        m_me.m_player_id = PlayerSystem.Instance.m_player.m_player_id;
        // Each call adds another handler to on_profile_pic_load.
        FBManager.Ins.on_profile_pic_load += (Texture2D pic) =>
        {
            m_me.SetTexture(pic);
        };
        m_friends.Clear();
        m_friend_player_id.Clear();
        FBManager.Ins.LoadFriends(this.LoadFriendData);
    }
    
    private void LoadFriendData()
    {
        GetFriendsInfo.request request = new GetFriendsInfo.request();
        request.account_type = 1L;
        request.account_ids = new List<string>();
        foreach (string id in this.m_friends.Keys)
        {
            request.account_ids.Add(id);
        }
        NetManager.Instance.SendToServer(request, 106);
    }

    public void SCGetFriendsInfo(SprotoTypeBase body)
    {
        GetFriendsInfo.response response = body as GetFriendsInfo.response;
        if (response.friends != null)
        {
            foreach (player.FriendBaseInfo data in response.friends)
            {
                // Every returned account_id must already be a key in m_friends, and player ids
                // must be distinct, because both the indexer and Add throw otherwise.
                FriendModel friend = m_friends[data.account_id];
                friend.m_player_id = (int)data.uid;
                friend.m_level = (int)data.level;
                friend.m_cp_max_level = (int)data.cp_max_level;
                friend.m_medal = (int)data.medal;
                m_friend_player_id.Add(friend.m_player_id, friend);
            }
        }
        m_loaded = true;
        on_loaded.Invoke();
        // Listeners are removed after running, so each queued action runs once.
        on_loaded.RemoveAllListeners();
    }

    /// <summary>
    /// Uses m_me if the id matches the local player, then a known friend, and otherwise sets the
    /// default player icon.
    /// </summary>
    public void SetFriendIcon(RawImage image, int player_id)
    {
        FriendModel fm = null;
        if (m_me.m_player_id == player_id)
        {
            fm = m_me;
        }
        else if (m_friend_player_id.ContainsKey(player_id))
        {
            fm = m_friend_player_id[player_id];
        }
        if (fm == null)
        {
            image.texture = UIManager.GetSpritePlayerIcon();
        }
        else
        {
            fm.OnTextureLoad((Texture2D texture) => { image.texture = texture; });
        }
    }
    
    public List<string> GetFriendAccountIds()
    {
        List<string> ids = new List<string>();
        foreach (string id in Instance.m_friends.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }
}
