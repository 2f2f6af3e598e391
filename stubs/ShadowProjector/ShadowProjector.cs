// Stand-in for the Fast Shadow Projector asset (ShadowProjector): keeps the area it was set up to cover; no shadow is drawn.
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
    public Vector2 center;
    public int sizeX;
    public int sizeY;

    public void Init(Vector2 center, int sizeX, int sizeY)
    {
        this.center = center;
        this.sizeX = sizeX;
        this.sizeY = sizeY;
    }
}
