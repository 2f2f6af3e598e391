// Start-up stages; LoadingController steps them with ++ from Begin and shows (int)stage / 11 as progress, so Begin is 0 and Finished 11.
public enum LoadingStage
{
    Begin,
    CreateConnect,
    DataVersion,
    HttpCheckVersion,
    CheckVersion,
    UpdateResources,
    LoadResources,
    LoginAccount,
    LoadPlayer,
    PreLoadRes,
    EnterGame,
    Finished,
}
