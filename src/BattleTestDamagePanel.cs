using UnityEngine;
using UnityEngine.UI;

// The panel over a tower in a GM test battle (Actions spawns it from the UI pool and sets unit): the tower's
// id, for the GM commands that take a unit id, and its name.
public class BattleTestDamagePanel : MonoBehaviour
{
    public Tower unit;
    public Text InfoText;

    void Update()
    {
        // Until Actions sets unit, the pooled panel skips the update and the text keeps whatever
        // it last showed.
        if (unit == null)
        {
            return;
        }
        InfoText.text = string.Format("{0} {1}", unit.Prop.ID, Zalsatra.UILocalize.Get(unit.Prop.TowerDefine.Name));
    }
}
