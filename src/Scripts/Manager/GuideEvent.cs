// One step of a tutorial: t the opcode (GuideEventType), s the step number reported to analytics,
// p its parameter text (numbers, names, or keys into GuideConfig.names, split by GuideManager).
public class GuideEvent
{
    public int t;
    public int s;
    public string p = string.Empty;
}
