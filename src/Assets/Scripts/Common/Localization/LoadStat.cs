namespace Zalsatra
{
    // Load status of the localisation table (LoadingController waits for LoadFinish).
    public enum LoadStat
    {
        NotLoad,
        Loading,
        LoadFinish,
    }
}
