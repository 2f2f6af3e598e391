/*
 * Builds flat coloured meshes that cover the grid cells of one side's map, and switches their
 * visibility together with highlight outlines. InitOneRegion turns each cell into one quad and
 * packs all of them into a single mesh. Both Init overloads create the self region and the
 * opponent region. The first hides them; the second tints them and shows them. SetRegionVisible
 * activates or hides a region and adds or removes its Highlighter from the shared Highlight
 * component, so Init must run before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRegion : MonoBehaviour 
{
    /// <summary>
    /// The quads are raised slightly above the ground at y = 0.02.
    /// </summary>
    private const float Height = 0.02f;
    /// <summary>
    /// Half the width of a cell, so each quad spans one unit centred on the cell position.
    /// </summary>
    private const float HalfGrid = 0.5f;

    private GameObject SelfRegion;
    private GameObject OpponentRegion;
    Highlight highlight;

    public GameObject InitOneRegion(int side, Transform parent, MapInfo mapInfo)
    {
        // Side 0 takes the map's self cell list; any other value takes the enemy list.
        List<MapGridInfo> mapGridlist = side == 0 ? mapInfo.MapGridSelfList : mapInfo.MapGridEnemyList;

        GameObject go = new GameObject();
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;

        go.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();

        Mesh mesh = go.GetComponent<MeshFilter>().mesh;        
        meshRenderer.material = Resources.Load<Material>("Shader/redcr");

        List<Vector3> verticesList = new List<Vector3>();
        List<int> trianglesList = new List<int>();
        for (int i = 0; i < mapGridlist.Count; i++ )
        {
            MapGridInfo gridInfo = mapGridlist[i];
            // The four corners are walked in order: (-,-), (-,+), (+,+), (+,-) around the cell
            // centre on the x/z plane.
            Vector3 vec1 = new Vector3(gridInfo.GridPosX - HalfGrid, Height, gridInfo.GridPosY - HalfGrid);
            Vector3 vec2 = new Vector3(gridInfo.GridPosX - HalfGrid, Height, gridInfo.GridPosY + HalfGrid);
            Vector3 vec3 = new Vector3(gridInfo.GridPosX + HalfGrid, Height, gridInfo.GridPosY + HalfGrid);
            Vector3 vec4 = new Vector3(gridInfo.GridPosX + HalfGrid, Height, gridInfo.GridPosY - HalfGrid);
            verticesList.Add(vec1);
            verticesList.Add(vec2);
            verticesList.Add(vec3);
            verticesList.Add(vec4);

            // Each cell adds two triangles, (0,1,2) and (0,2,3), offset by four vertices per cell.
            // Example: cell 2 uses indices 8, 9, 10 and 8, 10, 11.
            trianglesList.Add(0 + i * 4);
            trianglesList.Add(1 + i * 4);
            trianglesList.Add(2 + i * 4);
            trianglesList.Add(0 + i * 4);
            trianglesList.Add(2 + i * 4);
            trianglesList.Add(3 + i * 4);

        }
        mesh.vertices = verticesList.ToArray();
        mesh.triangles = trianglesList.ToArray();

        return go;
    }

	public void Init(Battle battle, Battle opponentBattle)
	{
		highlight = battle.GameCamera.GetComponent<Highlight> ();

        SelfRegion = InitOneRegion(battle.BattleInfo.Side, battle.BattleGo.transform, battle.Map.mapInfo);
		OpponentRegion = InitOneRegion( opponentBattle.BattleInfo.Side, battle.BattleGo.transform, opponentBattle.Map.mapInfo);

		// default hide
		SelfRegion.gameObject.SetActive (false);
		OpponentRegion.gameObject.SetActive (false);
	}

	public void Init(int selfSide, Transform parent, MapInfo selfMapInfo, MapInfo opponentMapInfo)
	{
		// This overload creates the Highlight on the parent if it is missing and sets a dark grey
		// outline colour, instead of reading the Highlight from the game camera.
		highlight = parent.gameObject.AddMissingComponent<Highlight> ();
		highlight.outLineColor = new Color (45f/255, 45f/255, 45f/255);
        SelfRegion = InitOneRegion(selfSide, parent, selfMapInfo);        
        SelfRegion.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(72f / 255, 0f, 255f / 255, 60f / 255));
        // The opponent side is the other of 0 and 1: (0 + 1) % 2 = 1 and (1 + 1) % 2 = 0.
        OpponentRegion = InitOneRegion((selfSide + 1) % 2, parent, opponentMapInfo);
        OpponentRegion.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(255f / 255, 0f, 0f, 60f / 255));
		SetRegionVisible (true, true);
		SetRegionVisible (false, true);
	}

	public void SetRegionVisible(bool self, bool visible)
	{
		// Before Init has built the regions, calls do nothing.
		if (SelfRegion == null) 
		{
			return;
		}
		if (self) {
			SetRegionVisible (SelfRegion, visible);
		} else {
			SetRegionVisible (OpponentRegion, visible);
		}
	}

	void SetRegionVisible(GameObject region, bool visible)
	{
		region.SetActive (visible);
		if (visible) {
			// AddMissingComponent returns the same Highlighter each time, so removing it later
			// matches the one that was added.
			highlight.AddHighlighter (region.AddMissingComponent<Highlighter> ());
		} else {
			highlight.RemoveHighlighter (region.AddMissingComponent<Highlighter> ());
		}
	}
}
