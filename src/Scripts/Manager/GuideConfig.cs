using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The tutorials and the object names their steps refer to by index. GuideManager reads it as JSON through
// LitJson from the player's guide.dat, or, with Setting.LoadByCode, through Load() from StreamingAssets/guide.dat.
public class GuideConfig
{
    public const string FileName = "guide.dat";

    public List<GuideModel> guides = new List<GuideModel>();
    public List<string> names = new List<string>();

    public void Load()
    {
        // Cleared first, so a missing file leaves both lists empty rather than holding stale data.
        guides.Clear();
        names.Clear();
        string path = Path.Combine(Application.streamingAssetsPath, FileName);
        // A path containing "://" is a URL that File.Exists cannot check, so it goes to
        // ResManager.OpenStreamingFile unchecked.
        if (!path.Contains("://") && !File.Exists(path))
        {
            Debug.Log("no guide data: " + path);
            return;
        }
        GuideConfig config;
        using (StreamReader reader = new StreamReader(ResManager.OpenStreamingFile(path)))
            config = LitJson.JsonMapper.ToObject<GuideConfig>(reader.ReadToEnd());
        // Lists absent from the JSON stay null after mapping and are skipped.
        if (config.guides != null)
            guides.AddRange(config.guides);
        if (config.names != null)
            names.AddRange(config.names);
    }
}
