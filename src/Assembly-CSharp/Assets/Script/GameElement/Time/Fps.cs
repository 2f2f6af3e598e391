/*
 * Shows the frame rate on screen, recomputed every updateInterval seconds of real time as frames
 * counted divided by the seconds elapsed.
 */
using UnityEngine;

public class Fps : MonoBehaviour {
	double lastInterval;
	int frames = 0;
	float fps;
	public float updateInterval = 0.5f;
	// Use this for initialization
	void Start () {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void OnGUI()
	{
		GUILayout.Label (string.Empty + fps.ToString ("f2"));
	}

	// Update is called once per frame
	void Update () {
		++frames;
		float timenow = Time.realtimeSinceStartup;
		if(timenow > lastInterval + updateInterval)
		{
			// Example: 31 frames over 0.52 s gives about 59.62, shown with two decimals.
			fps = (float)(frames / (timenow - lastInterval));
			frames = 0;
			lastInterval = timenow;
		}
	}
}
