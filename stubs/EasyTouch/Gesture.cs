// Stand-in for EasyTouch 5 (HedgehogTeam.EasyTouch.Gesture): what a gesture event tells its handlers.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public int touchCount;
        public Vector2 startPosition;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float actionTime;
        public float deltaTime;
        public float deltaPinch;
        public float twistAngle;
        public bool isOverGui;
        public GameObject pickedUIElement;
    }
}
