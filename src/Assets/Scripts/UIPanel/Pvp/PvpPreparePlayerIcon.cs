/*
 * Shows one teammate on the PVP prepare screen with name, avatar and medal count, plus a ready or
 * waiting marker. Init always resets the entry to waiting, and SetReady switches it to ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpPreparePlayerIcon : MonoBehaviour
{
    /// <summary>
    /// 玩家名
    /// </summary>
    public Text m_text_name;

    /// <summary>
    /// 图片
    /// </summary>
    public RawImage m_image_icon;

    /// <summary>
    /// 积分
    /// </summary>
    public Text m_text_medal;

    /// <summary>
    /// 准备图片
    /// </summary>
    public GameObject m_obj_ready;

    /// <summary>
    /// 等待图片
    /// </summary>
    public GameObject m_obj_wait;

    /// <summary>
    /// 队友信息
    /// </summary>
    private SprotoType.pvp.PvpUserInfo m_user_info;

    /// <summary>
    /// 是否已经准备
    /// </summary>
    public bool m_is_ready;

    /// <summary>
    /// Each call resets the ready flag to false, so a reused icon does not keep an earlier ready
    /// state.
    /// </summary>
    public void Init(SprotoType.pvp.PvpUserInfo user_info)
    {
        m_user_info = user_info;

        m_text_name.text = m_user_info.name;
        FriendSystem.Instance.SetFriendIcon(m_image_icon, (int)m_user_info.uid);
        m_text_medal.text = m_user_info.medal.ToString();
        m_obj_ready.SetActive(false);
        m_obj_wait.SetActive(true);
        m_is_ready = false;
    }

    /// <summary>
    /// Only shows the ready marker and hides the waiting one; it does not change the stored user
    /// info.
    /// </summary>
    public void SetReady()
    {
        m_obj_ready.SetActive(true);
        m_obj_wait.SetActive(false);
        m_is_ready = true;
    }
}
