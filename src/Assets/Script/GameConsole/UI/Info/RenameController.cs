/*
 * Open asks the Lua config for the price of this rename on every opening, shows that item's icon
 * and count, and clears the name box. OK rejects an empty name and checks the price locally before
 * asking the server. On success it writes the name into the Main panel and closes; on failure it
 * shows an error tip. m_cost is a single instance that each Open overwrites.
 */
using UnityEngine.UI;
using Zalsatra;

// The rename panel (Main for a new account, InfoPlayer, Settings): the new name, the Lua price of this rename
// (RenameCost of the player's rename count) and OK, which asks the server (PlayerSystem.ReName).
public class RenameController : UIController
{
    public InputField m_input_name;
    public Image m_image_cost;
    public Text m_text_cost;
    public Button m_button_ok;
    public Button m_button_close;
    private ItemModel m_cost = new ItemModel();

    void Awake()
    {
        m_button_close.onClick.AddListener(() => UIManager.Close(this));
        m_button_ok.onClick.AddListener(OnclickOk);
    }

    public override void Open()
    {
        base.Open();
        object[] ret = LuaManager.Instance.ConfigCall("RenameCost", PlayerSystem.Instance.m_player.m_rename_count);
        // Lua returns numbers as long, so the value is unboxed as long and then narrowed. ret must
        // hold the item id first and the count second.
        m_cost.m_id = (int)(long)ret[0];
        m_cost.m_count = (int)(long)ret[1];
        m_image_cost.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid(m_cost.m_id).Icon);
        m_text_cost.text = m_cost.m_count + string.Empty;
        m_input_name.text = string.Empty;
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    private void OnclickOk()
    {
        string name = m_input_name.text;
        // Only an empty name is refused here; any other text goes to the server.
        if (name.Length == 0)
            return;
        if (!ItemSystem.Instance.EnoughItem(m_cost))
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Common_Need_Crystal"));
            return;
        }
        PlayerSystem.Instance.ReName(name, code =>
        {
            if (code == 0)
            {
                // The name is captured by the callback, so the Main panel gets the text that was
                // sent, even if the box has changed since.
                UIManager.GetUI<MainController>(UIPanel.Main).m_text_name.text = name;
                UIManager.Close(this);
            }
            else
            {
                UIManager.Instance.Tips.TipsRed(UILocalize.Get("Player_Game_Error"));
            }
        });
    }
}
