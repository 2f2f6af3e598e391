// Stand-in for DOTween's hidden DOTweenComponent: lives on a DontDestroyOnLoad object and steps the tweens each frame.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            // Only Update steps tweens in this stub; DOTween's component also steps its late and
            // fixed update tweens in LateUpdate and FixedUpdate.
            DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
