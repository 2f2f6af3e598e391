/*
 * Shows the PvP matching panel; its one button cancels the pending match through PvpSystem and
 * closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchingController : UIController
{
    /// <summary>
    /// 取消匹配按钮
    /// </summary>
    public Button m_button_match_cancel;

	void Start ()
	{
        m_button_match_cancel.onClick.AddListener(OnclickMatchCancel);
	}
	
	public override void Open()
	{
		base.Open();
    }

    public override void Close()
    {
		base.Close();
    }

    private void OnclickMatchCancel()
    {
        PvpSystem.Instance.CSCancelPvpMatch();
        UIManager.Close(UIPanel.Matching);
    }
}
