// Login flow state (AccountSystem).
public enum LoginStatus
{
    Login,
    Create,
    LoadPlayer,
    Finish,
}
