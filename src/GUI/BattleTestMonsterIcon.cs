using UnityEngine;

// A monster of the GM test battle's bar: BattleDrag spawns it (MonsterID, with the model ModelIndex) where it is dropped.
public class BattleTestMonsterIcon : MonoBehaviour
{
    public int MonsterID;
    public int ModelIndex;
}
