/*
 * Debug console window with two input fields. The client field runs commands through
 * GMSystem.DoString, and the server field sends its text as a GmDebug request. Each client command
 * is appended to the Info log, and the command list in GMSystem.GMRecord is rebuilt as buttons
 * that rerun a command on click. Opening the window disables the TestSimulation component on
 * GameApp, and closing it re-enables that component.
 */
using UnityEngine;
using UnityEngine.UI;

public class GmController : UIController
{
    public Button CloseButton;
    public Button SubmitButton;
    public InputField InputField;
    public Text Info;
    public Text HelpInfo;
    //server info
    public Text m_text_server_info;
	public InputField m_input_server;
	public Button m_button_to_server;

    public Transform RecordParent;
    public Button RecordButton;

    void Awake()
    {
        CloseButton.onClick.AddListener(OnClickClose);
        SubmitButton.onClick.AddListener(OnClickSubmit);
        m_button_to_server.onClick.AddListener(this.OnclickToServer);
        // Both help texts are static syntax lists, one for local commands and one for server
        // commands.
        HelpInfo.text = @"
AddLife(100) -- 添加100生命 
AddGold(100) -- 添加100金币
AddMP(10) -- 添加10点行动力
SetSpd(5) -- 设置最大播放速度为5
SetWave(3) -- 调到第3波
PrintActiveSkillDesc(1) -- 打印所有主动技能的描述
PrintPassiveSkillDesc(1)-- 打印所有被动技能的描述
Replay(true, abc) -- 播放id为abc的录像 第一个参数是否为pvp
ResetSkillCD()-- 重置技能cd
Pve(1)-- 玩PVE关卡
ShowFps(true) -- 显示fps
AddItem(1,100) -- 添加道具(道具id,数量)
SpawnMonster(1) -- 创建一个ID为1的怪(测试关卡只能创建id为1的怪)
KillUnit(1)  -- 杀死id为1的单位
AddActiveSkill(1, 2) -- 对id为1的单位添加id为2的主动技能
AddPassiveSkill(1, 2) -- 对id为1的单位添加id为2的被动技能
SkipPve(true) -- 开启跳过pve
StartAI(true) -- 开启AI,需要在非战斗界面使用
AIRandomBuild(true) -- 开启AI随机建造
AppointTowerId(0) -- 指定建造塔ID
Pvp() -- 机器人pvp
Test(1, mapName) -- 测试场景 参数为英雄id 地图名选填
AutoTest() -- 自动测试
ctrl+q 隐藏ui
ctrl+w 暂停游戏";
        m_text_server_info.text = @"
add_item 1 100--添加道具1,数量100
age 5--开启第5时代
add_all_item 100--添加所有道具，每样100个
add_exp 100 --添加玩家经验
open_all_pvp_chest 开打所有pvp宝箱 
add_medal 10 添加10个勋章
open_pve_progress 101 通关到101
reset_invade_battle 重置入侵
modify_ability 100  增减匹配值
open_all_pokedex 开启所有图鉴
add_hero_exp 1 1000 为英雄id为1的添加1000点经验
";
    }
    
    void OnClickClose()
    {
        UIManager.Close(this);
    }

    void OnClickSubmit()
    {
        GMSystem.Instance.DoString(InputField.text);
        Info.text += InputField.text + "\n";

        // Rebuilt after every submit so the buttons follow GMRecord's current list.
        InitRecordButtons();
    }

    public override void Open()
    {
        var tsim = GameApp.Instance.gameObject.GetComponent<TestSimulation>();
        if (tsim != null)
            tsim.enabled = false;

        InitRecordButtons();
    }

    public override void Close()
    {
        var tsim = GameApp.Instance.gameObject.GetComponent<TestSimulation>();
        if (tsim != null)
            tsim.enabled = true;
    }
    // Update is called once per frame
    void Update()
    {
    }

    void OnclickToServer()
	{
        // The typed text is appended to the server info text as a log, then sent as the request's
        // args.
        m_text_server_info.text += m_input_server.text + "\n";
		var request = new SprotoType.GmDebug.request();
		request.args = m_input_server.text;
		NetManager.Instance.SendToServer(request, 1020);
	}

    void InitRecordButtons()
    {
        GMRecord record = GMSystem.Instance.GMRecord;
        // The loop reads child i of RecordParent for each recorded command, so it relies on
        // ClonePrefab leaving at least that many children.
        UIManager.ClonePrefab(RecordParent, RecordButton.gameObject, record.CMDList.Count);
        for (int i = 0; i < record.CMDList.Count; i++)
        {
            string cmd = record.CMDList[i];
            Button bt = RecordParent.GetChild(i).GetComponent<Button>();
            RecordParent.GetChild(i).GetComponentInChildren<Text>(true).text = cmd;

            // The same child buttons can be bound again on each rebuild, so old listeners are
            // removed first; otherwise one click would run several commands.
            bt.onClick.RemoveAllListeners();
            bt.onClick.AddListener(
                () =>
                {
                    // cmd is declared inside the loop, so each closure captures its own command; a
                    // click also copies that command into the input field.
                    InputField.text = cmd;
                    GMSystem.Instance.DoString(cmd);
                }
            );
        }
    }
}
