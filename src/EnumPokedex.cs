// Pokedex page kind (PokedexDefine.Type): 1 a creature, 2 a terrain, as PokedexIcon reads it.
public enum EnumPokedex
{
    Enemy = 1,
    Terrain,
    /// <summary>
    /// Tower is 3, counting on from Enemy = 1.
    /// </summary>
    Tower,
}
