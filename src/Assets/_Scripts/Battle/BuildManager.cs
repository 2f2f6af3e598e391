/*
 * Keeps the towers built in a battle and decides whether a build may go ahead, checking the total
 * and per-type caps, gold, and the footprint on the map. BuildTower charges gold and records the
 * tower. SellTower and UpgradeTower despawn a tower through the battle's actions, then refund gold
 * or spawn its upgrade, carrying the spent gold forward; only RemoveTower shrinks the list.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using table;
using Zalsatra;
using PathologicalGames;

#endregion

public class BuildManager
{
    private List<Tower> towers = new List<Tower>();
    /// <summary>
    /// Counts towers whose definition has the given tower type, for comparison against that type's
    /// cap.
    /// </summary>
    private int GetSameTypeTowerCount(int towerType){
        var count = 0;
        foreach(var tower in towers)
        {
            if (tower.Prop.TowerDefine.TowerType == towerType)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returns true when another tower may be placed. It returns false and shows a red tip once the
    /// total cap or the cap for that tower's type is reached.
    /// </summary>
    public bool IsTowerCountLimit(int towerID)
    {
        if (towers.Count >= battle.BattleProperty.TowerCountLimit)
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Battle_Tower_Max"));
            return false;
        }

        var towerType = config.GetTowerByid(towerID).TowerType;
        var canPlace = battle.BattleProperty.GetMaxPlaceCount(towerType) > GetSameTypeTowerCount(towerType);

        if (!canPlace)
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Battle_Tower_Max"));
        return canPlace;
    }

    /// <summary>
    /// Compares the battle's build cost for the definition, not its raw price, against current
    /// gold.
    /// </summary>
    public bool HasEnoughGoldToBuild(int baseTowerID)
    {
        var tower = config.GetTowerByid(baseTowerID);
        return battle.BattleProperty.GetBuildCost(tower) <= battle.Gold;
    }

    private Map map;
    private Battle battle;
    private Config config;

    public BuildManager(Battle battle)
    {
        config = ResManager.Config;

        this.battle = battle;
        map = battle.Map;
    }

    public bool HasPlacedTower(int x, int y)
    {
        foreach (var tower in towers)
        {
            var grid = config.GetGridsByID(tower.Prop.TowerDefine.GridID);
            var pos = new FixVector2((Fix64) x, (Fix64) y);
            // Grid holds flat x,y offset pairs relative to a tower's x and z position, so a tower
            // covers every pair added to its position.
            for (var i = 0; i < grid.Grid.Count; i += 2)
            {
                var towerPos = new FixVector2(tower.Prop.Pos.x + grid.Grid[i], tower.Prop.Pos.z + grid.Grid[i + 1]);
                if (pos == towerPos)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when every footprint cell exists and is free; illegalPos lists the
    /// blocking cells. For example, offsets [0,0,1,0] at (5,7) test cells (5,7) and (6,7).
    /// </summary>
    public bool CheckBuildPoint(int baseTowerID, int x, int y, out List<BattleGrid> illegalPos)
    {
        var tower = config.GetTowerByid(baseTowerID);
        var grid = config.GetGridsByID(tower.GridID);
		
		illegalPos = new List<BattleGrid>();
        var paintId = -1;
		for (var i=0; i< grid.Grid.Count; i+=2)
        {
            var gx = grid.Grid[i] + x;
            var gy = grid.Grid[i + 1] + y;
            var info = map.GetGridInfo(gx, gy);

            if (info == null)
            {
                // A cell off the map rejects the spot at once, leaving illegalPos with only the
                // cells found so far.
                return false;
            }

            if (i == 0)
                paintId = info.BrushDefine.PlatformType;
            else
                if (paintId != info.BrushDefine.PlatformType)
                {
                    // Cells of mixed platform types reject the whole footprint, so every cell is
                    // marked.
                    illegalPos.Clear();
                    for (var j=0; j< grid.Grid.Count; j+=2)
                        illegalPos.Add(new BattleGrid(grid.Grid[j] + x, grid.Grid[j+1] + y));
                    return false;
                }

			var placedTower = HasPlacedTower(gx, gy);
			var isWay = map.IsWay(new BattleGrid(gx, gy));
			// A cell is blocked if it forbids troops, is polluted, is covered by a tower, or lies
			// on the path.
			if (!info.CanSetTroops || info.Polluted > 0 || placedTower || isWay || !battle.Map.CanSetTroops((new BattleGrid(gx, gy))))
                illegalPos.Add(new BattleGrid(gx, gy));
        }

		return illegalPos.Count == 0;
    }

    public Tower BuildTower(int towerID, BattleGrid pos, bool needGold = true)
    {
        var towerData = config.GetTowerByid(towerID);

        var tower = new Tower(battle, towerData);
        var gold = battle.BattleProperty.GetBuildCost(towerData);
        List<BattleGrid> illegalPos;
        // The tower object is created before the checks but is added to the list only once they
        // pass.
        if (!CheckBuildPoint(tower.Prop.TowerDefine.id, pos.x, pos.y, out illegalPos))
        {
            return null;
        }

        // Passing needGold false places the tower for free and leaves SpendGold unchanged.
        if (needGold)
        {
            if (battle.Gold < gold)
            {
                BattleLog.Log("more gold to build");
                return null;
            }

            battle.Gold -= gold;
            battle.BattleResult.SpendGold += gold;
        }
        towers.Add(tower);
        return tower;
    }

    public void SellTower(Tower tower)
    {
        if (tower == null)
            return;

        battle.Actions.DespawnTower(tower);
        
        // The refund is based on CostGold, which UpgradeTower raises by the cost of each earlier
        // level.
        var gold = battle.BattleProperty.GetSellGold(tower.Prop.TowerDefine, tower.Prop.CostGold);
        battle.Gold += gold;

        // The pickup tip appears only when the refund truncates to at least one whole gold.
        if ((int)gold >= 1)
        {
            var item = PoolManager.Pools["UI"].Spawn("TipsAddItem");
            item.GetComponent<ItemIcon>().UpdateIcon(new ItemModel()
            {
                m_id = 200002,
                m_count = (int)gold
            });
            item.SetPos(battle.GameCamera.WorldToScreenPoint(tower.View.transform.position));
        }


    }

    public void SellTower(int towerID)
    {
        SellTower(GetTowerByTowerID(towerID));
    }

    public Tower GetTowerByTowerID(int towerID)
    {
        foreach (var tower in towers)
            if (tower.Prop.TowerID == towerID)
                return tower;
        return null;
    }

    public void UpgradeTower(Tower tower)
    {
        if (tower == null)
        {
            BattleLog.Log("upgrade tower failed， tower is null");
            return;
        }

        battle.Actions.DespawnTower(tower);

        // The upgrade spawns at the old tower's x/z position after the old tower has been
        // despawned.
        var upgraded = battle.Actions.SpawnTower(tower.Prop.TowerDefine.UpgradeTo, tower.Prop.Pos.ToFixVector2());
        if (upgraded == null)
            return;

        // Tag 21 carries over to the upgraded tower.
        if(tower.Tags.HasTag(21))
        {
            upgraded.Tags.AddTags(new List<int>(){21});
        }

        // Adds the earlier spend so the total investment follows the tower.
        upgraded.Prop.CostGold += tower.Prop.CostGold;
    }

    public void UpgradeTower(int towerID)
    {
        UpgradeTower(GetTowerByTowerID(towerID));
    }

    public int GetTowerCount()
    {
        return towers.Count;
    }

    public void RemoveTower(Tower tower)
    {
        towers.Remove(tower);
    }
}
