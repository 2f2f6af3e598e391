// Tutorial loop state (GuideManager).
public enum WhileStatus
{
    None,
    RecordStep,
    Listener,
    Whiling,
}
