/*
 * Shows a player profile panel. When the panel is opened with a context object it shows another
 * player's visible data; otherwise it reads the local player's systems. Both paths fill the same
 * local values: id, level, name, medals, PVE star and cup totals, hero, and tower list. Shared
 * code then writes those values into the labels and rebuilds one tower icon per tower from a
 * hidden template image. When the account type is non-zero, the default icon may later be replaced
 * by a texture delivered through a load callback.
 */
using UnityEngine;
using Sproto;
using SprotoType;
using Zalsatra;
using System.Collections.Generic;
using UnityEngine.UI;

public class InfoPlayerController : UIController
{
    public Button m_button_close;
    public Text m_text_level;
    public Text m_text_name;
    public Text m_text_player_id;
    public RawImage m_image_icon;
    public Button m_button_rename;
    public Image m_image_grade;
    public Text m_text_grade_name;
    public Text m_text_grade_value;
    public Text m_text_medal;
    public Text m_text_medal_max;


    public Text m_text_pve_star;
    public Text m_text_cup_1;

    public Image m_image_hero;
    public Image m_image_tower_model;
    List<Image> m_tower_icons = new List<Image>();

    void Awake()
    {
        m_button_close.onClick.AddListener(delegate 
        {
            UIManager.Close(this);
        });
        m_button_rename.onClick.AddListener(delegate
        {
            UIManager.Open(UIPanel.Rename);
        });
        // The template is kept hidden; Open builds the visible tower row from copies of it.
        m_image_tower_model.gameObject.SetActive(false);



    }

    public override void Open()
    {
        base.Open();

        // The default icon is set first so something shows even if a loaded texture replaces it
        // later through the callback below.
        m_image_icon.texture = UIManager.GetSpritePlayerIcon();
        
        int m_id = 0;
        int m_level = 0;
        string m_name = string.Empty;
        int m_medal_level = 0;
        int m_medal = 0;
        int m_medal_max = 0;
        int m_star = 0;
        int m_cup1 = 0;

        int m_hero = 0;
        List<int> m_tower = new List<int>();

        // A non-empty Contexts means another player is being viewed, so the rename button and the
        // id label are hidden for them.
        if (Contexts != null && Contexts.Length > 0)
        {
            m_button_rename.gameObject.SetActive(false);
            m_text_player_id.transform.gameObject.SetActive(false);

            var contexts = Contexts[0] as player.VisiPlayer;
            m_id = (int)contexts.uid;
            m_level = (int)contexts.level;
            m_name = contexts.name;
            m_medal_level = BattleFunc.GetGrade((int)contexts.medal).Level;
            m_medal = (int)contexts.medal;
            m_medal_max = (int)contexts.medal_max;

            // Only checkpoints whose define has Difficult above zero are counted. A star value of
            // 4 or more adds one cup and is capped at 3 stars. For example, stars 2, 4 and 3 give
            // 2+3+3 = 8 stars and 1 cup.
            foreach (var item in contexts.check_points.Values)
            {
                var check_point = ResManager.Config.GetBaseCheckPointDefine((int)item.level);
                if (check_point.Difficult > 0)
                {
                    if (item.star >= 4)
                    {
                        m_cup1 += 1;
                        m_star += 3;
                    }
                    else
                    {
                        m_star += (int)item.star;
                    }
                }
            }

            m_hero = (int)contexts.card_sets.hero;
            foreach (var item in contexts.card_sets.towers)
            {
                m_tower.Add((int)item);
            }

            if (SaveManager.Instance.m_setting.AccountType != 0)
            {
                // The other player's loaded texture is only used when that uid is in the friend
                // map; otherwise the default icon stays.
                if (FriendSystem.Instance.m_friend_player_id.ContainsKey(m_id))
                {
                    FriendSystem.Instance.m_friend_player_id[m_id].OnTextureLoad(delegate(Texture2D texture)
                    {
                        m_image_icon.texture = texture;
                    });                    
                }
            }
        }
        else
        {
            // The local player path shows the rename button and the id label.
            m_button_rename.gameObject.SetActive(true);
            m_text_player_id.transform.gameObject.SetActive(true);

            m_id = PlayerSystem.Instance.m_player.m_player_id;
            m_level = PlayerSystem.Instance.m_player.m_level;
            m_name = PlayerSystem.Instance.m_player.m_name;
            m_medal_level = BattleFunc.GetGrade(PlayerSystem.Instance.m_player.m_medal).Level;
            m_medal = PlayerSystem.Instance.m_player.m_medal;
            m_medal_max = PlayerSystem.Instance.m_player.m_medal_max;

            
            // Applies the same star and cup rule as above, but across every local checkpoint, with
            // no difficulty filter.
            foreach (var item in PveSystem.Instance.m_check_points.Values)
            {
                if (item.m_star >= 4)
                {
                    m_cup1 += 1;
                    m_star += 3;
                }
                else
                {
                    m_star += item.m_star;
                }
            }
            
            // The hero and towers come from the card set returned by GetCardSetEnable.
            m_hero = CardSetSystem.Instance.GetCardSetEnable().m_hero;
            foreach (var item in CardSetSystem.Instance.GetCardSetEnable().m_towers)
            {
                m_tower.Add(item);
            }

            if (SaveManager.Instance.m_setting.AccountType != 0)
            {
                FriendSystem.Instance.m_me.OnTextureLoad(delegate(Texture2D texture)
                {
                    m_image_icon.texture = texture;
                });
            }
        }

        m_text_player_id.text = m_id + string.Empty;
        m_text_level.text = UILocalize.Get("Tech_U_level", m_level);
        m_text_name.text = m_name;
        // The grade is looked up again from the medal count to get the arena icon, the description
        // (formatted with the grade level) and the name.
        var define = BattleFunc.GetGrade(m_medal);
        m_image_grade.sprite = UIManager.GetSprite(define.ArenaIcon);
        m_text_grade_name.text = UILocalize.Get(define.Des, define.Level);
        m_text_grade_value.text = UILocalize.Get(define.Name);
        m_text_medal.text = m_medal + string.Empty;
        m_text_medal_max.text = m_medal_max + string.Empty;
        m_text_pve_star.text = m_star + string.Empty;
        m_text_cup_1.text = m_cup1 + string.Empty;
        m_image_hero.sprite = UIManager.GetSprite(ResManager.Config.GetHeroByid(m_hero).Icon);
        // Icons cloned on a previous Open are cleared first, so reopening the panel does not stack
        // duplicate rows.
        UIManager.ClearChildren<Image>(m_tower_icons);
        foreach (var item in m_tower)
        {
            var image = UIManager.CloneChildren<Image>(m_image_tower_model);
            // Each tower type is shown with its level-1 icon, whatever level the player owns.
            image.sprite = UIManager.GetSprite(ResManager.Config.GetTowerByTypeAndLevel(item, 1).Icon);
            m_tower_icons.Add(image);
        }
    }

    public override void Close()
    {
        base.Close();
    }


    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }
}
