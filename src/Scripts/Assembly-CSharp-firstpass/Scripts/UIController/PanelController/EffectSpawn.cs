using UnityEngine;

// Put on a pokedex model shown in a panel: plays the particle effects the model carries each time it is shown.
public class EffectSpawn : MonoBehaviour
{
    void OnEnable()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play(false);
        }
    }
}
