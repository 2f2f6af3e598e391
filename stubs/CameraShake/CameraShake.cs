// Stand-in for Thinksquirrel's Camera Shake (ThinksquirrelSoftware.Utilities.CameraShake): keeps its settings and the shake asked for; nothing is drawn.
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        public int numberOfShakes = 2;
        public Vector3 shakeAmount = new Vector3(1, 1, 0);
        public Vector3 rotationAmount = new Vector3(1, 1, 0);
        public float distance = 0.1f;
        public float speed = 50;
        public float decay = 0.2f;
        public float guiShakeModifier = 1;
        public bool multiplyByTimeScale = true;

        private float shakeUntil = -1;

        public bool IsShaking()
        {
            return Time.time < shakeUntil;
        }

        // one shake is a move of `distance` out and back at `speed`; each shake is `decay` weaker
        public void DoShake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale)
        {
            float oneShake = speed > 0 ? 2 * distance / speed : 0;
            shakeUntil = Time.time + numberOfShakes * oneShake;
        }

        public void CancelShake()
        {
            shakeUntil = -1;
        }
    }
}
