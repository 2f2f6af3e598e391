/*
 * Forwards Unity drag events from one HUD icon to battle.BattleInput. It picks what is being
 * dragged by a fixed priority: a BattleTowerIcon on the same object, then an assigned activeSkill,
 * then PropData, then a BattleTestMonsterIcon. Each handler returns early while BattleInput is
 * null, so drags made before input exists are dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Battle battle;

    public ActiveSkill activeSkill;

    public PropItemData PropData;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (battle.BattleInput == null)
            return;

        BattleTowerIcon towerIcon = base.GetComponent<BattleTowerIcon>();

        if (towerIcon != null)
        {
            battle.BattleInput.OnBeginDragTower(eventData.position, towerIcon.TowerDefine.id);
        }
        else if (activeSkill != null)
        {
            battle.BattleInput.OnBeginDragSkill(eventData.position, activeSkill);
        }
        else if (PropData != null && PropData.IsCDReady)
        {
            battle.BattleInput.OnBeginDragProp(eventData.position, PropData);
        }
        else
        {
            BattleTestMonsterIcon testMonsterIcon = base.GetComponent<BattleTestMonsterIcon>();
            if (testMonsterIcon != null)
            {
                // The monster drag starts with the icon's MonsterID and ModelIndex; the later
                // events pass only positions.
                battle.BattleInput.OnBeginDragMonster(eventData.position, testMonsterIcon.MonsterID, testMonsterIcon.ModelIndex);
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (battle.BattleInput == null)
            return;

        BattleTowerIcon towerIcon = base.GetComponent<BattleTowerIcon>();

        if (towerIcon != null)
        {
            battle.BattleInput.OnDragTower(eventData.position);
        }
        else if (activeSkill != null)
        {
            // Skill and prop drags pass a world position from ScreenToWorldPos, while tower and
            // monster drags pass the raw screen position.
            battle.BattleInput.OnDragSkill(battle.BattleInput.ScreenToWorldPos(eventData.position));
        }
        else if (PropData != null && PropData.IsCDReady)
        {
            battle.BattleInput.OnDragProp(battle.BattleInput.ScreenToWorldPos(eventData.position));
        }
        else
        {
            BattleTestMonsterIcon testMonsterIcon = base.GetComponent<BattleTestMonsterIcon>();
            if (testMonsterIcon != null)
            {
                battle.BattleInput.OnDragMonster(eventData.position);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (battle.BattleInput == null)
            return;

        BattleTowerIcon towerIcon = base.GetComponent<BattleTowerIcon>();
        if (towerIcon != null)
        {
            battle.BattleInput.OnEndDragTower(eventData.position);
        }
        else if (activeSkill != null)
        {
            battle.BattleInput.OnEndDragSkill(eventData.position);
        }
        else if (PropData != null)
        {
            battle.BattleInput.OnEndDragProp(eventData.position);
        }
        else
        {
            BattleTestMonsterIcon testMonsterIcon = base.GetComponent<BattleTestMonsterIcon>();
            if (testMonsterIcon != null)
            {
                battle.BattleInput.OnEndDragMonster(eventData.position);
            }
        }
    }
}
