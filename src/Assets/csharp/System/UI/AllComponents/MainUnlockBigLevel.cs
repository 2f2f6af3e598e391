/*
 * Labels a chapter with its localized number and name, and shows itself only while that chapter is
 * locked.
 */
using Zalsatra;
using UnityEngine.UI;
using UnityEngine;

public class MainUnlockBigLevel : MonoBehaviour
{
    public Text m_text_name;
    public UIFollowTarget m_follow_target;

    private void Start()
    {

    }

    public void Init(int big_level)
    {
        m_text_name.text = UILocalize.Get("ChapterNumber", big_level) + " " + UILocalize.Get("Chapter_Name" + big_level);
    }

    public void UpdateLock(bool locked)
    {
        gameObject.SetActive(locked);
    }
}
