/*
 * Shows a pooled monster model that follows the finger, then spawns the real monster where the
 * finger is released. OnEnter takes the monster id and model index from args, and OnDragMonster
 * moves the preview. OnEndDragMonster returns the preview to the Unit pool and then calls
 * Battle.Actions.SpawnMonster at the converted world point.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using table;
using DG.Tweening;
using PathologicalGames;


/// <summary>
/// 拖拽召唤小怪的状态
/// </summary>
public class DragMonsterState : BaseInputState
{
    private Transform monster;
    private int monsterID;
    private int modelIndex;
    public DragMonsterState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        battleInput.SwipeEnable = false;
        monsterID = (int)args[0];
        modelIndex = (int)args[1];
        MonsterDefine monsterDefine = ResManager.Config.GetMonsterByid(monsterID);
        string model = monsterDefine.Model[modelIndex];

        monster = PoolManager.Pools["Unit"].Spawn(model);
        monster.gameObject.SetActive(true);
    }

    public override void OnExit()
    {
        battleInput.SwipeEnable = true;
    }

    public void OnEndDragMonster(Vector2 position)
    {
        PoolManager.Pools["Unit"].Despawn(monster);
        Vector2 pos = BattleFunc.ToVector2(battleInput.ScreenToWorldPos(position));

        battle.Actions.SpawnMonster(monsterID, new FixVector2((Fix64)pos.x, (Fix64)pos.y), Fix64.Zero, Fix64.One, Fix64.One, false, true);
    }

    public void OnDragMonster(Vector2 position)
    {
        Vector2 pos = BattleFunc.ToVector2(battleInput.ScreenToWorldPos(position));
        // The world point's x and y become the preview's X and Z, with the preview raised 0.2
        // units.
        monster.transform.localPosition = new Vector3(pos.x, 0.2f, pos.y);
    }
}
