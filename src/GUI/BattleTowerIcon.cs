using UnityEngine;
using UnityEngine.UI;
using table;

// A tower of the skill bar: BattleDrag starts building it (TowerDefine.id) when it is dragged onto the map.
public class BattleTowerIcon : MonoBehaviour
{
    public TowerDefine TowerDefine;
    public Text CostText;

    public void SetCost(long cost, bool affordable)
    {
        CostText.text = cost.ToString();
        CostText.color = affordable ? Color.white : Color.red;
    }
}
