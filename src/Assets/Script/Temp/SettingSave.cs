using System.Collections.Generic;

// The settings SaveManager keeps in Saved.data (JSON through LitJson): sound, account, language, quality,
// login flags, the daily notice, the rating, and the tutorial progress.
public class SettingSave
{
    public bool BattleMusicOn = true;
    public bool BattleSoundOn = true;
    // 0 local, 1 Facebook, 2 Google Play (AccountType); -1 after unbinding
    public int AccountType;
    public LanguageType Language = LanguageType.English;
    // 0 until the device level is measured, then 1..3
    public int QualityLevel;
    public int LoginFB;
    public int LoginGP;
    public int NoticeDay;
    public int RateStar;
    // the local tutorial progress: current guide id, then the finished ones (GuideManager)
    public string Guide = string.Empty;
    // last step reported for each guide id (DataAnalytics)
    public List<int> GstepSave = new List<int>();
    public int GidSave;
}
