// Result of a replay check (code of the server's check notify).
public enum ReplayCheck
{
    /// <summary>
    /// Codes start at 1 and count up, so inserting a member renumbers every later code.
    /// </summary>
    Pass = 1,
    UnPass,
    RunError,
    VersionError,
    IncompleteLog,
    Timeout,
    NoPass,
}
