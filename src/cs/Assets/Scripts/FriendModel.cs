using System;
using System.Collections.Generic;
using UnityEngine;

// A friend (or the player, FriendSystem.m_me): the account it comes from, its player data, and its avatar,
// which arrives later (SetTexture) and is handed to whoever asked for it (OnTextureLoad).
public class FriendModel
{
    public AccountType m_account_type;
    public string m_account_id;
    public string m_account_name;
    public int m_player_id;
    public int m_level;
    public int m_medal;
    public int m_cp_max_level;
    public Texture2D m_texture;

    private List<Action<Texture2D>> m_texture_waiters = new List<Action<Texture2D>>();

    public FriendModel(AccountType account_type, string account_id, string account_name)
    {
        m_account_type = account_type;
        m_account_id = account_id;
        m_account_name = account_name;
    }

    public void OnTextureLoad(Action<Texture2D> action)
    {
        if (action == null)
            return;
        if (m_texture != null)
            action(m_texture);
        else
            m_texture_waiters.Add(action);
    }

    public void SetTexture(Texture2D texture)
    {
        m_texture = texture;
        if (texture == null)
            return;
        List<Action<Texture2D>> waiters = m_texture_waiters;
        m_texture_waiters = new List<Action<Texture2D>>();
        foreach (Action<Texture2D> action in waiters)
        {
            action(texture);
        }
    }
}
