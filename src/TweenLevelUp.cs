using System;
using System.Collections.Generic;
using UnityEngine;

// Counts experience up on the player-exp panel: from exp (of the current level) by add, over the levels whose
// needs exp_list gives (the current level first). Reports each step (value, need of the level, id), each level
// gained (levels gained so far, id) and the end (id); the id tells the caller's tween apart from an older one.
public class TweenLevelUp : MonoBehaviour
{
    public Action<int, int, int> m_on_update;
    public Action<int, int> m_on_level_up;
    public Action<int> m_on_end;

    public float m_seconds = 1.5f;

    int m_value;
    int m_left;
    int m_level;
    float m_speed;
    float m_carry;
    List<int> m_exp_list;
    int m_id;
    bool m_running;

    public void Init(int exp, int add, List<int> exp_list, int id)
    {
        m_value = exp;
        m_left = add;
        m_exp_list = exp_list;
        m_id = id;
        m_level = 0;
        m_carry = 0;
        // At least one point a second, so a tiny add still finishes; add 300 over 1.5 s gives 200
        // points a second.
        m_speed = Mathf.Max(1f, add / m_seconds);
        m_running = true;
    }

    int Need
    {
        get { return m_level < m_exp_list.Count ? m_exp_list[m_level] : 0; }
    }

    void Update()
    {
        if (!m_running)
        {
            return;
        }
        // Unscaled time, so the count keeps running while Time.timeScale is 0.
        m_carry += m_speed * Time.unscaledDeltaTime;
        // Only whole points move; the fraction carries to the next frame, and a step never passes
        // what is left to add.
        int step = Mathf.Min(m_left, (int)m_carry);
        m_carry -= step;
        m_left -= step;
        m_value += step;
        // Several levels can pass in one frame; Need is 0 past the end of exp_list, which ends the
        // loop.
        while (Need > 0 && m_value >= Need)
        {
            m_value -= Need;
            m_level++;
            if (m_on_level_up != null)
            {
                m_on_level_up(m_level, m_id);
            }
        }
        if (m_on_update != null)
        {
            m_on_update(m_value, Need, m_id);
        }
        // Ends when the add is used up or when exp_list has no level left.
        if (m_left <= 0 || Need <= 0)
        {
            m_running = false;
            if (m_on_end != null)
            {
                m_on_end(m_id);
            }
        }
    }
}
