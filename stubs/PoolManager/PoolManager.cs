// Stand-in for PoolManager (PathologicalGames.PoolManager): the static registry of spawn pools by name.
namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
