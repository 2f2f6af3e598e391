/*
 * Event panel that holds the sign-in, invitation and first-recharge views and a row of tabs. Open
 * refreshes each view, asks SignSystem for the next sign time, then selects a tab; Back and Escape
 * both close the panel.
 */
using Zalsatra;
using UnityEngine;
using UnityEngine.UI;

public class EventController : UIController
{
    public Button Button_Back;
    public SignController SignView;
    public InvitationController BindFriendView;
    public FirstRecharge FirstRecharge;
    public Button m_button_facebook;

    public ToggleGroup ToggleGroup;
    public System.Collections.Generic.List<Toggle> Toggles;

    private void Awake()
    {
        this.Button_Back.onClick.AddListener(this.OnClickBack);
        this.m_button_facebook.onClick.AddListener(OnclickFB);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Open()
    {
        base.Open();
        this.SignView.UpdateSignView(SignSystem.Instance.CurrentSignId);
        SignSystem.Instance.CS_GetNextSignTime();
        FirstRecharge.Init();
        this.BindFriendView.UpdateInfo();

        this.OpenToggle();
    }
    public override void Close()
    {
        base.Close();
    }
    public override void OnClickEscape()
    {
        OnClickBack();
    }

    private void OnClickBack()
    {
        UIManager.Close(UIPanel.Event);
    }

    private void OpenToggle()
    {
        int i = 0;
        // Contexts[0], when given, is the index of the tab to select, with 0 as the default. All
        // toggles are switched off first so that only that one ends up on.
        if (this.Contexts.Length > 0)
            i = (int)this.Contexts[0];
        this.ToggleGroup.SetAllTogglesOff();
        this.Toggles[i].isOn = true;
    }

    private void OnclickFB()
    {
        // Records a JoinFB task point before opening the localized page address.
        TaskSystem.Instance.AddPoint(TaskType.JoinFB);
        Application.OpenURL(UILocalize.Get("UI_Facebook_HomePage"));
    }
}
