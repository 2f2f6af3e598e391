using System.Collections.Generic;

// One tutorial: how it starts (trigger: GuideTriggerType, with its parameter trigger_p), its steps,
// and when it may be skipped (skip: GuideSkip, 0 never, with its parameter skip_p).
public class GuideModel
{
    public int id;
    public int trigger;
    public string trigger_p = string.Empty;
    public List<GuideEvent> steps = new List<GuideEvent>();
    public int skip;
    public string skip_p = string.Empty;
}
