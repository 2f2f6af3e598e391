// Stand-in for Unity Standard Assets' Blur image effect (UnityStandardAssets.ImageEffects.Blur): a camera component switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }
}
