using UnityEngine;

// The weather effect of a map (rain, snow...: one child of the map's weather object, MapInfoLoad adds it):
// the map file's four numbers for it (Para1..Para4, "a_b_c_d"); Para1 is how strong it is, 0 for none.
// UpdateInitInfo applies them: the effect shows and plays when it is on.
public class MapWeatherController : MonoBehaviour
{
    public ParticleSystem Ps;
    public int Para1;
    public int Para2;
    public int Para3;
    public int Para4;

    public void UpdateInitInfo(bool play)
    {
        // Zero or a negative Para1 counts as off. The object is shown or hidden before the Ps
        // check, so a missing particle system only skips playback.
        bool on = Para1 > 0;
        gameObject.SetActive(on);
        if (Ps == null)
        {
            return;
        }
        ParticleSystem.EmissionModule emission = Ps.emission;
        emission.enabled = on;
        if (on && play)
        {
            Ps.Play();
        }
        else
        {
            Ps.Stop();
        }
    }
}
