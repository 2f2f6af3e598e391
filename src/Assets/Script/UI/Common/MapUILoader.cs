using UnityEngine;

// The root of the tower-preview backdrop ("TowerBGUIRoot" in the uipanel scene), which UIManager keeps as MapLoader;
// the panels that show a model put it under their own roots, so it holds nothing of its own.
public class MapUILoader : MonoBehaviour
{
}
