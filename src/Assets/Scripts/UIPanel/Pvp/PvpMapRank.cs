/*
 * Fills one row of the PVP country ranking with a rank label, a top-three image, the avatar, the
 * name and the medal count, and stores the uid so the info button can visit that player. Large
 * ranks are shown in bands rather than exact numbers, and onlyShowSelf forces the row to display
 * as first place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpMapRank : MonoBehaviour
{
    public Text Text_Rank;
    public RawImage ImageIcon;
    public Image CountryFlag;
    public Text PlayerName;
    public Text Medal;
    public Button ButtonPlayerInfo;
    public Image Image_Rank;

    private int PlayerId;

    // Use this for initialization
    void Start()
    {
        if (ButtonPlayerInfo != null)
        {
            ButtonPlayerInfo.gameObject.SetActive(true);
            ButtonPlayerInfo.onClick.AddListener(OnclickPlayerInfo);
        }
    }

    public void Init(SprotoType.pvp.PvpCountryRank rank, bool onlyShowSelf = false)
    {
        // The object name uses a rank padded to two digits, e.g. rank 7 gives "PvpMapRank07",
        // while rank 123 stays "PvpMapRank123".
        this.gameObject.name = "PvpMapRank" + rank.rank.ToString().PadLeft(2, '0');
        Text_Rank.text = rank.rank.ToString();

        // Ranks above 100 are banded by their lower bound. For example, 150 shows "100+", 1000
        // shows "500+" and 1001 shows "1000+".
        if (rank.rank > 100 && rank.rank <= 200)
        {
            Text_Rank.text = "100+";
        }
        else if (rank.rank > 200 && rank.rank <= 500)
        {
            Text_Rank.text = "200+";
        }
        else if (rank.rank > 500 && rank.rank <= 1000)
        {
            Text_Rank.text = "500+";
        }
        else if (rank.rank > 1000)
        {
            Text_Rank.text = "1000+";
        }

        // Ranks of 3 or less pick the sprite "top" plus the rank, e.g. "top2". Other ranks disable
        // the image while keeping its object.
        if ((int)rank.rank <= 3)
        {
            if (Image_Rank != null)
            {
                this.Image_Rank.enabled = true;
                Image_Rank.sprite = UIManager.GetSprite("top" + (int)rank.rank);
            }
        }
        else
        {
            if (Image_Rank != null)
            {
                this.Image_Rank.enabled = false;
            }
        }

        // onlyShowSelf overrides both the text and the image with first place, after the banding
        // and rank image above have run.
        if (onlyShowSelf)
        {
            Text_Rank.text = "1";
            this.Image_Rank.enabled = true;
            Image_Rank.sprite = UIManager.GetSprite("top" + 1);
        }

        FriendSystem.Instance.SetFriendIcon(ImageIcon, (int)rank.player.uid);
        PlayerName.text = rank.player.name;
        Medal.text = rank.player.medal.ToString();
        PlayerId = (int)rank.player.uid;
    }

    /// <summary>
    /// 点击战斗力，获取玩家队伍的信息
    /// </summary>
    private void OnclickPlayerInfo()
    {
        PlayerSystem.Instance.VisitPlayer(PlayerId, (player) =>
        {
            UIManager.Instance.SetActiveWaiting(false);
        });
        UIManager.Instance.SetActiveWaiting(true);
    }
}
