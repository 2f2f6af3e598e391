/*
 * Sets a red dot's visibility every frame from tipsType. For ShopMonthlyCard, the dot shows when
 * the player's monthly card state equals 1.
 */
using UnityEngine;

public class TipsRed : MonoBehaviour
{
    public TipsType tipsType;

    public GameObject RedPointGo;

    void Update()
    {
        UpdateRedState();
    }

    private void UpdateRedState()
    {
        // Any type without a case below leaves the dot visible.
        bool active = true;

        switch (tipsType)
        {
            case TipsType.ShopMonthlyCard:
                active = PlayerSystem.Instance.m_player.monthly_card_state == 1;
                break;
            default:
                break;
        }
        RedPointGo.SetActive(active);
    }

    public enum TipsType
    {
        ShopMonthlyCard,
    }
}
