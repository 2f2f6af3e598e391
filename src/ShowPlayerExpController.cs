/*
 * Animates experience gain. Open reads the added exp, previous level and previous exp from
 * Contexts, shows the starting bar and queues the ShowPlayerExp clip. OnPlayAdd then adds a
 * TweenLevelUp component fed with per-level exp caps. Its callbacks update the bar, clone a
 * level-up item for each level reached, and finally queue ShowPlayerExp2. m_now_tween_id is
 * stamped from game time at each Open and lets a late end callback from an earlier opening be
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using Zalsatra;
using UnityEngine;
using UnityEngine.UI;

public class ShowPlayerExpController : UIController
{
    public Animation m_anim;
    public Text m_text_add_value;
    public Text m_text_player_level;
    public Slider m_slider_exp;
    public Text m_text_player_exp;
    public ShowPlayerExpLevelUp m_level_up;
    private int m_add_value;
    private int m_before_level;
    private int m_before_exp;
    private int m_exp_now;
    
    private TweenLevelUp m_now_tween;
    /// <summary>
    /// Token copied into each tween; OnUpdateEnd acts only if it still matches.
    /// </summary>
    private int m_now_tween_id;

    void Start()
    {
    }

    public override void Open()
    {
        base.Open();
        m_add_value = (int) Contexts[0];
        m_before_level = (int) Contexts[1];
        m_before_exp = (int) Contexts[2];
        m_exp_now = m_before_exp;
        m_text_add_value.text = m_add_value + "";
        m_text_player_level.text = m_before_level + "";
        var cur_level_define = ResManager.Config.GetPlayerLevelBylevel(m_before_level);
        // The bar fraction is exp over the level's cap: 30 exp at a cap of 120 gives 0.25 and the
        // text 30/120.
        m_slider_exp.value = (float) m_before_exp / cur_level_define.Exp;
        m_text_player_exp.text = m_before_exp + "/" + cur_level_define.Exp;
        if (m_now_tween != null)
        {
            // Removes a tween left from an earlier opening so two tweens never drive the same bar.
            Destroy(m_now_tween);
        }
        // CompleteOthers starts the clip only after the other playing animations finish.
        m_anim.PlayQueued("ShowPlayerExp", QueueMode.CompleteOthers);
        m_now_tween_id = GameTime.GameSystemTime;
    }

    public override void Close()
    {
        base.Close();
    }

    public void OnPlayAdd()
    {
        List<int> exp_list = new List<int>();
        // Collects caps from the previous level upward, so exp_list[0] is the cap of the level the
        // player started in.
        for (int i = m_before_level; i <= ResManager.Config._player_levels.Count; i++)
        {
            var level_define = ResManager.Config._player_levels[i];
            exp_list.Add(level_define.Exp);
        }
        m_now_tween = gameObject.AddComponent<TweenLevelUp>();
        m_now_tween.Init(m_before_exp, m_add_value, exp_list, m_now_tween_id);
        m_now_tween.m_on_update = (value, max, id) =>
        {
            m_slider_exp.value = (float) value / max;
            m_text_player_exp.text = value + "/" + max;
        };
        m_now_tween.m_on_level_up = (level, id) =>
        {
            // level is added to the starting level: starting at 5 with level 1 shows 6 and reads
            // the entry at index 5.
            m_text_player_level.text = m_before_level + level + "";
            var level_define = ResManager.Config._player_levels[m_before_level + level - 1];
            ShowPlayerExpLevelUp item = UIManager.CloneChildren<ShowPlayerExpLevelUp>(m_level_up);
            item.Init(m_before_level + level, level_define.items.ContainsKey(4000));
        };
        m_now_tween.m_on_end = (id) =>
        {
            StartCoroutine(OnUpdateEnd(id));
        };
    }

    public void OnPlayEnd()
    {
        StartCoroutine(CloseUI());
    }

    IEnumerator CloseUI()
    {
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator OnUpdateEnd(int id)
    {
        yield return new WaitForSeconds(2f);
        // After the 2-second wait, a tween from an older opening no longer matches m_now_tween_id
        // and is left alone.
        if (id == m_now_tween_id)
        {
            Destroy(m_now_tween);
            m_anim.PlayQueued("ShowPlayerExp2", QueueMode.CompleteOthers);
        }
    }
}
