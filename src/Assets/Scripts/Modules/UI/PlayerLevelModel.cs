// Experience of a player level, as MainController reads it from Config.GetPlayerLevelBylevel
// (which gives a table.PlayerLevelDefine, hence the conversion).
public class PlayerLevelModel
{
    public int Exp;

    public static implicit operator PlayerLevelModel(table.PlayerLevelDefine define)
    {
        if (define == null)
            return null;
        PlayerLevelModel model = new PlayerLevelModel();
        model.Exp = define.Exp;
        return model;
    }
}
