// Error codes in CheckVersion.response.code (LoginManager.SCCheckVersion); any other code, 0 among them, is success.
public enum GameErrorCode
{
    ERROR_SERVER_MAINTENANCE = 1,
    ERROR_CLIENT_VERSION,
    ERROR_PLAYER_JUMP_SERVER,
    ERROR_DATA_UPDATE,
    ERROR_INVALID_SIGNATURE,
}
