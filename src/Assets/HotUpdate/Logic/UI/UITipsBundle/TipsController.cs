/*
 * Shows stacked toast tips built from a template in three styles (red, normal, item gain). Each
 * new tip is added at the end of the list, and every older tip still alive is moved up 100 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsController : MonoBehaviour
{
    public TipsInfo m_tips_info_model;

    private List<TipsInfo> m_list_tips = new List<TipsInfo>();

	// Use this for initialization
	private void Start()
    {

    }

    public void TipsRed(string text)
    {
        TipsInfo info = UIManager.CloneChildren<TipsInfo>(m_tips_info_model);
        info.InitRed(text);
        m_list_tips.Add(info);

        UpdatePosition();
    }

    public void TipsNormal(string text)
    {
        TipsInfo info = UIManager.CloneChildren<TipsInfo>(m_tips_info_model);
        info.InitNormal(text);
        m_list_tips.Add(info);

        UpdatePosition();
    }

    public void TipsGet(int item_id, int count)
    {
        TipsInfo info = UIManager.CloneChildren<TipsInfo>(m_tips_info_model);
        info.InitGet(item_id, count);
        m_list_tips.Add(info);

        UpdatePosition();
    }

    private void UpdatePosition()
    {

        for (int i = m_list_tips.Count - 1; i >= 0; i--)
        {
            // Destroyed Unity objects compare equal to null, so tips that have gone away are
            // pruned here. Walking backwards keeps the indices valid during RemoveAt.
            if (m_list_tips[i] == null)
            {
                m_list_tips.RemoveAt(i);
            }
        }

        // Stops before the last entry, so the newest tip stays where it spawned. Example: with
        // three live tips, the first two rise 100 and the third is untouched.
        for (int i = 0; i < m_list_tips.Count - 1; i++)
        {
            Vector3 pos = m_list_tips[i].transform.localPosition;
            m_list_tips[i].transform.localPosition = new Vector3(pos.x, pos.y + 100, pos.z);
        }
    }
}
