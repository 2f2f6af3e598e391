/*
 * Fills one PVP battle-report row from a server BattleField record and wires its share and replay
 * buttons. Init reads the local player's id, shows win or lose, the medal change and the time
 * elapsed since the battle ended, and stores the record's bf_id in ReplayInfo. The local player's
 * entry fills the left-side widgets and every other entry fills the right side. Start hooks up the
 * buttons, whose handlers send ReplayInfo, so Init must run before a click for them to carry a
 * replay id.
 */
using SprotoType;
using UnityEngine;
using UnityEngine.UI;

public class PvpBattleLog : MonoBehaviour
{
    /// <summary>
    /// Set in Init, then used both as the key into user_info and to decide which side an entry
    /// fills.
    /// </summary>
    int SelfUId;
    public GameObject Obj_Win;
    public GameObject Obj_Lose;
    public Text Text_MedalChange;
    public Text Text_StartTime;

    public Button Button_Share;//分享按钮
    public Button Button_Replay;//回放按钮

    /// <summary>
    /// Holds info.bf_id after Init; both click handlers pass it on unchanged.
    /// </summary>
    public string ReplayInfo;//记录回放文件信息

    //战报双方信息
    //左方
    public RawImage Image_Player1;
    public Text Text_Name1;
    public Text Text_Medal1;
    public Text Text_HeroLevel1;
    public Image Image_Hero1;
    /// <summary>
    /// Template icon: Init hides it and clones it once per tower under the same parent, copying its
    /// scale and position.
    /// </summary>
    public BattleUnitIcon ModelIcon1;
    //右方
    public RawImage Image_Player2;
    public Text Text_Name2;
    public Text Text_Medal2;
    public Text Text_HeroLevel2;
    public Image Image_Hero2;
    public BattleUnitIcon ModelIcon2;

    void Start()
    {
        Button_Share.onClick.AddListener(OnClickShare);
        Button_Replay.onClick.AddListener(OnClickReplay);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Init(SprotoType.pvp.BattleField info)
    {
        // Read on every Init call so the left side matches the player currently logged in.
        SelfUId = PlayerSystem.Instance.m_player.m_player_id;
        //输赢信息
        if (info.battle_basic.winner == SelfUId)
        {
            Obj_Win.SetActive(true);
            Obj_Lose.SetActive(false);
        }
        else
        {
            Obj_Win.SetActive(false);
            Obj_Lose.SetActive(true);
        }
        //奖牌变化
        Text_MedalChange.text = info.user_info[SelfUId].medal_change.ToString();
        //战斗时间
        int masterTime = GameTime.GameSystemTime - (int)info.battle_basic.end_ts;
        Text_StartTime.text = Common.TimeShow(masterTime, false);
        //回放文件
        ReplayInfo = info.bf_id;
        //战报双方信息
        foreach (SprotoType.pvp.PvpUserInfo _userInfo in info.user_info.Values)
        {

            if (_userInfo.uid == SelfUId)
            {//左边
                Text_Name1.text = _userInfo.name;
                // int ToString prints no plus sign, so a zero or positive change gets an explicit
                // "+", while a negative one already carries "-": medal 1200 with 15 shows
                // "1200+15", and with -15 shows "1200-15".
                if (_userInfo.medal_change >= 0)
                {
                    Text_Medal1.text = _userInfo.medal + "+" + _userInfo.medal_change.ToString();
                }
                else
                {
                    Text_Medal1.text = _userInfo.medal + _userInfo.medal_change.ToString(); ;
                }
                Text_HeroLevel1.text = _userInfo.hero.level.ToString();
                Image_Hero1.sprite = UIManager.GetSprite(ResManager.Config.GetHeroByid((int)_userInfo.hero.id, null).Icon);
                FriendSystem.Instance.SetFriendIcon(Image_Player1, (int)_userInfo.uid);        
                ModelIcon1.gameObject.SetActive(false);
                // Each call to Init adds new clones; clones from earlier calls are left in place.
                for (int j = 0; j < _userInfo.towers.Count; j++)
                {
                    GameObject _iconObj = Instantiate(ModelIcon1.gameObject);
                    _iconObj.SetActive(true);
                    _iconObj.transform.SetParent(ModelIcon1.transform.parent);
                    _iconObj.transform.localScale = ModelIcon1.transform.localScale;
                    _iconObj.transform.localPosition = ModelIcon1.transform.localPosition;

                    BattleUnitIcon icon = _iconObj.GetComponent<BattleUnitIcon>();
                    // Each tower type maps to a base unit id, and the icon also gets the owner's
                    // techs list.
                    int unitId = ResManager.Config.GetBaseTowerByType((int)_userInfo.towers[j]);
                    icon.Init(unitId,_userInfo.techs);
                }
            }
            else
            {//右边
                // Every entry whose uid differs from SelfUId writes these same widgets, so if
                // there are more than two entries the last one visited is shown.
                Text_Name2.text = _userInfo.name;
                if (_userInfo.medal_change >= 0)
                {
                    Text_Medal2.text = _userInfo.medal + "+" + _userInfo.medal_change.ToString();
                }
                else
                {
                    Text_Medal2.text = _userInfo.medal + _userInfo.medal_change.ToString(); ;
                }
                Text_HeroLevel2.text = _userInfo.hero.level.ToString();
                Image_Hero2.sprite = UIManager.GetSprite(ResManager.Config.GetHeroByid((int)_userInfo.hero.id, null).Icon);
                FriendSystem.Instance.SetFriendIcon(Image_Player2, (int)_userInfo.uid);
                ModelIcon2.gameObject.SetActive(false);
                for (int j = 0; j < _userInfo.towers.Count; j++)
                {
                    GameObject _iconObj = Instantiate(ModelIcon2.gameObject);
                    _iconObj.SetActive(true);
                    _iconObj.transform.SetParent(ModelIcon2.transform.parent);
                    _iconObj.transform.localScale = ModelIcon2.transform.localScale;
                    _iconObj.transform.localPosition = ModelIcon2.transform.localPosition;

                    BattleUnitIcon icon = _iconObj.GetComponent<BattleUnitIcon>();
                    int unitId = ResManager.Config.GetBaseTowerByType((int)_userInfo.towers[j]);
                    icon.Init(unitId,_userInfo.techs);
                }
            }
        }
    }
    void OnClickShare()
    {
        // The same replay id goes to both the battle system and the share manager.
        BattleSystem.Instance.ShareReplay(ReplayInfo, true);
        ShareManager.Ins.ShareRecord(ReplayInfo, true);
    }
    void OnClickReplay()
    {
        //请求回放文件协议
        PvpSystem.Instance.CSGetPvpBattleLog(ReplayInfo);
        // After sending the replay request, hides the replay view on the Pvp panel.
        PvpController UI = UIManager.GetUI<PvpController>(UIPanel.Pvp);
        UI.ReplayView.gameObject.SetActive(false);
    }
}
