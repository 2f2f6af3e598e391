/*
 * Holds one placed brush: layer, position, object, types, picture number.
 */
using UnityEngine;

public class BrushInfo
{
    public int Layer;
    public Vector2 Pos;
    public GameObject obj;
    public EnumMapType MapType;
    public EnumBrushType BrushType;
    public int PicNum;
}
