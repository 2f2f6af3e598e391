/*
 * Drives one PVE check point icon on the map, deciding from PveSystem's last cleared check point
 * and the config table whether to hide it, show it, or mark it as the next target. LoadIcon must
 * run first: it finds the "checkpoint", "fx" and "stars" children and records the stars already
 * shown. After that, UpdateIcon picks Show or Hidden. Onclick gates entry by player level and
 * progress before opening a panel. PlayGetStar animates newly earned stars once the main panel is
 * open, then calls UpdateIcon again.
 */
using UnityEngine;
using System.Collections;

public class CheckPointIcon : MonoBehaviour
{
    public int m_level;
    bool m_is_branch;
    bool m_show;

    GameObject m_obj_icon;
    GameObject m_obj_target;
    Animation m_star_anima;
    /// <summary>
    /// Star count the icon currently displays; PlayGetStar animates from this value up to the
    /// model's star count.
    /// </summary>
    int m_star_now;

    Transform m_road;
    /// <summary>
    /// The first Show skips activating the road in its own block. For non-branch icons,
    /// RoadActive(true) turns the road on anyway, so the flag only delays the road for branch
    /// icons.
    /// </summary>
    bool m_first_load_road = true;

    public void LoadIcon(int level, bool is_branch, Transform road)
    {
        m_level = level;
        m_is_branch = is_branch;
        m_road = road;
        m_obj_icon = transform.FindChild("checkpoint").gameObject;
        m_obj_target = m_obj_icon.transform.FindChild("fx").gameObject;
        m_star_anima = m_obj_icon.transform.FindChild("stars").GetComponent<Animation>();
        m_obj_target.SetActive(is_branch);
        gameObject.layer = LayerMask.NameToLayer("PveIcon");
        // Branch icons keep m_star_now at 0.
        if (PveSystem.Instance.m_check_points.ContainsKey(m_level) && !m_is_branch)
        {
            m_star_now = PveSystem.Instance.m_check_points[m_level].m_star;
        }
        UpdateIcon();
    }

    public void UpdateIcon()
    {
        table.CheckPointDefine define = ResManager.Config.GetBaseCheckPointDefine(m_level);
        // Fallback next level used when nothing has been cleared yet.
        int next_level = 101;
        if (PveSystem.Instance.m_last_check_point != null)
        {
            if (PveSystem.Instance.m_last_check_point.m_star == 0)
            {
                Debug.LogError("m_last_check_point 星数为0");
            }
            next_level = PveSystem.Instance.m_last_check_point.Define.next_level;
        }
        // A branch icon shows once the next level is past its own level, or when the next level is
        // a last level that is already cleared. For example, a branch at 105 with next level 107
        // is shown.
        if (m_is_branch)
        {
            table.CheckPointDefine next_define = ResManager.Config.GetBaseCheckPointDefine(next_level);
            if (next_define.is_last_level && PveSystem.Instance.m_check_points.ContainsKey(next_level))
                Show(false);
            else if (next_level > define.Level)
                Show(false);
            else
                Hidden();
        }
        else
        {
            // Cleared levels other than the next one show without a target, and the next level
            // shows as the target unless it is a last level that already has stars.
            if (PveSystem.Instance.m_check_points.ContainsKey(define.Level) && define.Level != next_level)
            {
                Show(false);
            }
            else if (define.Level == next_level)
            {
                if (define.is_last_level && m_star_now > 0)
                {
                    Show(false);
                    PveSystem.Instance.ResetTips();
                }
                else
                {
                    Show(true);
                }
            }
            else
            {
                Hidden();
            }
        }
    }

    void Show(bool tips_target)
    {
        m_show = true;
        m_obj_icon.SetActive(true);

        if (m_road != null)
        {
            if (m_first_load_road)
            {
                m_first_load_road = false;
            }
            else
            {
                m_road.gameObject.SetActive(true);
            }
        }
        if (tips_target)
        {
            PveSystem.Instance.SetTips(this);
        }
        // A last level shows its stars only when it has earned some; other levels hide their stars
        // while they are the target.
        if (!m_is_branch)
        {
            m_obj_target.SetActive(tips_target);
            table.CheckPointDefine define = ResManager.Config.GetBaseCheckPointDefine(m_level);
            if (define.is_last_level)
            {
                m_star_anima.gameObject.SetActive(m_star_now > 0);
            }
            else
            {
                m_star_anima.gameObject.SetActive(!tips_target);
            }
            RoadActive(true);
        }
    }

    void Hidden()
    {
        m_show = false;
        m_obj_icon.SetActive(false);
    }

    public void Onclick()
    {
        if(!GuideManager.Instance.CanClickPve(m_level))
        {
            return;
        }

        bool can_enter = false;
        table.CheckPointDefine define = ResManager.Config.GetBaseCheckPointDefine(m_level);
        if (PlayerSystem.Instance.m_player.m_level >= define.PlayerLevel)
        {
            if (PveSystem.Instance.m_last_check_point == null)
            {
                if (define.big_level == 1 && define.small_level == 1)
                {
                    can_enter = true;
                }
                else
                {
                    UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Pass"));
                }
            }
            else if (PveSystem.Instance.m_last_check_point.m_big_level > define.big_level) // 上一大关通关了
            {
                can_enter = true;
            }
            else if (PveSystem.Instance.m_last_check_point.m_big_level < define.big_level) // 上一大关没有通关
            {
                if (PveSystem.Instance.m_last_check_point.m_is_boss_level && define.small_level == 1) // 如果上一大关最后一关，则打开下一大关第一关
                {
                    can_enter = true;
                }
                else
                {
                    UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Pass"));
                }
            }
            else if (PveSystem.Instance.m_last_check_point.m_small_level + 1 >= define.small_level) // 大关编号一致 最低通关关卡为下一关
            {
                can_enter = true;
            }
            else
            {
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Pass"));
            }
        }
        else
        {
            UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Pve_PlayerLevelUnlock", define.PlayerLevel));
        }
        // Invade takes priority; otherwise Difficult 0 opens the branch panel and any other value
        // opens the normal PVE panel.
        if (can_enter)
        {
            if (PveSystem.Instance.IsInvade(m_level))
            {
                UIManager.Open(UIPanel.PveInvade);
            }
            else if (define.Difficult == 0)
            {
                UIManager.Open(UIPanel.PveBranch, m_level);
            }
            else
            {
                UIManager.Open(UIPanel.Pve, m_level);
            }
        }

        // The click sound plays even when entry is refused.
        AudioManager.Instance.PlaySound("Door_Click");
    }

    public void SetIconEnable(bool enable)
    {
        m_obj_icon.SetActive(enable);
    }

    /// <summary>
    /// The road shows only while the icon itself is shown.
    /// </summary>
    public void RoadActive(bool show)
    {
        if (m_road != null)
        {
            m_road.gameObject.SetActive(m_show && show);
        }
    }

    public void SetInvade(GameObject obj_invaded, bool invade)
    {
        Animation invade_anima = obj_invaded.GetComponent<Animation>();
        if (invade)
        {
            obj_invaded.transform.parent = transform;
            obj_invaded.transform.position = gameObject.transform.position;
            obj_invaded.transform.localEulerAngles = Vector3.zero;
            obj_invaded.SetActive(true);
            invade_anima.Play("stand");
            PveSystem.Instance.SetInvadeTips(this);
        }
        else
        {
            obj_invaded.SetActive(false);
        }
    }

    public void PlayAnima()
    {
        if (m_show)
        {
            if (PveSystem.Instance.m_check_points.ContainsKey(m_level) && !m_is_branch)
            {
                CheckPointModel model = PveSystem.Instance.m_check_points[m_level];
                m_star_anima.Play("star" + model.m_star);
            }
            else
            {
                m_star_anima.Play("star0");
            }
        }
    }

    /// <summary>
    /// Polls every 0.2 seconds until the Main panel is open, then queues getstar clips from
    /// m_star_now+1 to the new count, followed by the idle star clip. For example, going from 1 to
    /// 3 stars queues getstar2, getstar3 and then star3.
    /// </summary>
    public IEnumerator PlayGetStar()
    {
        if (m_show)
        {
            if (PveSystem.Instance.m_check_points.ContainsKey(m_level) &&
                !m_is_branch)
            {
                CheckPointModel model = PveSystem.Instance.m_check_points[m_level];
                if (model.m_star > m_star_now)
                {
                    while (!UIManager.Instance.IsOpened(UIPanel.Main))
                    {
                        yield return new WaitForSeconds(0.2f);
                    }
                    m_star_anima.Stop();
                    for (int i = m_star_now + 1; i <= model.m_star; ++i)
                    {
                        m_star_anima.PlayQueued("getstar" + i, QueueMode.CompleteOthers);
                    }
                    m_star_anima.PlayQueued("star" + model.m_star, QueueMode.CompleteOthers);
                    m_star_now = model.m_star;
                }
            }
            UpdateIcon();
        }
        yield return null;
    }

}
